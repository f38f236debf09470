/*
 * Holds per-client settings that CommonHttpClient reads on every request: the normalized server
 * address, the Json.NET settings used for bodies, an optional client certificate and a settable
 * bearer token. Only AuthToken can change after construction.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace CommonClient
{
    public abstract class HttpClient
    {
        public JsonSerializerSettings MapperSettings { get; private set; }
        public X509Certificate2 Certificate { get; private set; }
        public string AuthToken { get; set; }
        public string ServerAddress { get; private set; }

        protected HttpClient(string serverAddress)
        {
            // Makes the address end in a separator: "base" becomes "base/", while a trailing slash
            // or backslash is kept. A null address throws NullReferenceException.
            if (!serverAddress.EndsWith("/") && !serverAddress.EndsWith("\\"))
            {
                serverAddress += "/";
            }
            this.ServerAddress = serverAddress;
            // Properties are camel-cased except dictionary keys. Null members are dropped,
            // reference loops are skipped, and dates carry seven fractional digits plus the
            // offset.
            MapperSettings = new JsonSerializerSettings()
            {
                DateFormatString = "yyyy-MM-dd'T'HH:mm:ss.fffffffK",
                NullValueHandling = NullValueHandling.Ignore,
                Formatting = Formatting.None,
                ContractResolver = new CamelCaseExceptDictionaryKeysResolver(),
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
        }
        protected HttpClient(string serverAddress, string certificatePath, string certificatePass, bool ignoreCertificateErrors)
            : this(serverAddress)
        {
            // Both branches change ServicePointManager, which is static, so the choice applies to
            // every HttpWebRequest in the process and not just this client.
            if (ignoreCertificateErrors)
            {
                ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertificates);
            }
            else
            {
                ServicePointManager.ServerCertificateValidationCallback = null;
                ServicePointManager.MaxServicePointIdleTime = 0;
            }

            // The certificate is loaded after the static settings change, so a bad path or
            // password throws only after those settings have already taken effect.
            this.Certificate = new X509Certificate2(certificatePath, certificatePass);
        }

        private bool AcceptAllCertificates(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return true;
        }
    }
    /// <summary>
    /// Keeps dictionary keys exactly as given while properties are camel-cased: a property MyProp
    /// is written as myProp, but an HttpBodyDictionary key MyKey stays MyKey.
    /// </summary>
    class CamelCaseExceptDictionaryKeysResolver : CamelCasePropertyNamesContractResolver
    {
        protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
        {
            var contract = base.CreateDictionaryContract(objectType);

            contract.DictionaryKeyResolver = propertyName => propertyName;

            return contract;
        }
    }
}
