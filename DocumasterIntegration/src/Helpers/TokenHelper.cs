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
	/// appSettings: IdentityServerUrl, ServerClientId and ServerClientSecret.
	/// </summary>
	public static class TokenHelper
	{
		public static string GetServerAuthHeader(string scope)
		{
			var form = new FormUrlEncodedContent(new Dictionary<string, string>
			{
				{ "grant_type", "client_credentials" },
				{ "client_id", ConfigurationManager.AppSettings["ServerClientId"] },
				{ "client_secret", ConfigurationManager.AppSettings["ServerClientSecret"] },
				{ "scope", scope }
			});

			using (HttpClient client = new HttpClient())
			{
				HttpResponseMessage response = client.PostAsync(ConfigurationManager.AppSettings["IdentityServerUrl"].TrimEnd('/') + "/connect/token", form).Result;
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
