using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace DocumasterIntegration.Helpers
{
	/// <summary>
	/// Gets the server's own access token from the identity server's token endpoint (client
	/// credentials). The identity server address and the client come from the calling program's
	/// appSettings: IdentityServerUrl, ServerClientId and ServerClientSecret, read from its config file at
	/// each call.
	/// </summary>
	public static class TokenHelper
	{
		public static string GetServerAuthHeader(string scope)
		{
			KeyValueConfigurationCollection settings = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings;
			var form = new FormUrlEncodedContent(new Dictionary<string, string>
			{
				{ "grant_type", "client_credentials" },
				{ "client_id", settings["ServerClientId"].Value },
				{ "client_secret", settings["ServerClientSecret"].Value },
				{ "scope", scope }
			});

			using (HttpClient client = new HttpClient())
			{
				HttpResponseMessage response = client.PostAsync(settings["IdentityServerUrl"].Value.TrimEnd('/') + "/connect/token", form).Result;
				string body = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode)
				{
					throw new Exception("Kunne ikke hente token fra identitetsserveren: " + body);
				}

				return (string)JObject.Parse(body)["access_token"];
			}
		}
	}
}
