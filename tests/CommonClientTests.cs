/*
 * Tests for the client helpers: how service calls wrap HTTP failures in ServiceException, a switch
 * that ignores certificate errors, an upload argument check, percent-encoding of file names, a
 * millisecond JSON date converter and query-string building. ServeOnce starts an HttpListener that
 * answers one request with a chosen status, so a ping meets a real HTTP reply. The certificate
 * test instead reaches the licence server from the class fixture on port 443. The query-string
 * test runs QueryString.Format in a throwaway AppDomain and reads its result back through domain
 * data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using CommonClient.Exceptions;
using CommonClient.Utils;
using Newtonsoft.Json;
using RMSClient.Client.Http;
using Xunit;

namespace Backend.Tests
{
    public class CommonClientTests : IClassFixture<LicenseServerFixture>
    {
        // Answers one request with the given status, so a service call sees that reply.
        private static string ServeOnce(HttpStatusCode status)
        {
            // Start() is called before the address is returned, so a request sent right after
            // ServeOnce returns is accepted and waits in the listener rather than being refused.
            var listener = new HttpListener();
            string address = "http://127.0.0.1:" + StandIn.FreePort() + "/";
            listener.Prefixes.Add(address);
            listener.Start();
            // GetContext blocks, so the reply is served on a pool thread while the test thread
            // goes on to make the call.
            Task.Run(() =>
            {
                var context = listener.GetContext();
                context.Response.StatusCode = (int)status;
                context.Response.Close();
                // After the single reply the listener stops, so any later request to this address
                // gets no answer from it.
                listener.Stop();
            });
            return address;
        }

        [Fact]
        public void HttpServiceRmsTurnsAServerErrorIntoServiceException()
        {
            var client = new HttpClientRMS(ServeOnce(HttpStatusCode.InternalServerError));

            // A 500 reply makes the framework raise a WebException, and the test expects
            // ServicePing to rethrow it as the inner exception of a ServiceException.
            var e = Assert.Throws<ServiceException>(() => client.ServicePing().Ping());

            Assert.IsType<WebException>(e.InnerException);
        }

        [Fact]
        public void IgnoringCertificateErrorsReachesAServerWhoseCertificateNamesOtherHosts()
        {
            // The licence stand-in on 443 has a certificate for its host names, not for 127.0.0.1.
            var client = new HttpClientRMS("https://127.0.0.1/", "https://127.0.0.1/", "/usr/local/share/ca-certificates/licenseserver.crt", "", true);
            // The last constructor argument is the flag that ignores certificate errors.
            try
            {
                var e = Assert.Throws<ServiceException>(() => client.ServicePing().Ping());

                // ProtocolError means the TLS handshake succeeded and the server answered with an
                // HTTP error status, which shows the mismatched certificate did not stop the
                // request.
                Assert.Equal(WebExceptionStatus.ProtocolError, ((WebException)e.InnerException).Status);
            }
            finally
            {
                // ServerCertificateValidationCallback is process-wide, so clearing it keeps any
                // handler set up for this client from also relaxing validation in later tests in
                // the same process.
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }

        [Fact]
        public void StreamUploadWithoutNameIsRefusedBeforeSending()
        {
            // Nothing listens on port 1, so a request that was actually sent would fail with a
            // connection error instead of the message the test checks for.
            var client = new HttpClientRMS("http://127.0.0.1:1/");

            var e = Assert.Throws<ServiceException>(() => client.ServiceUpload().Upload(new MemoryStream(new byte[] { 1 }), null));

            // This inner message can only come from the argument check, which shows the null name
            // was refused before any network call.
            Assert.Equal("file name cannot be null", e.InnerException.Message);
        }

        [Fact]
        public void ExtendedParameterCodecEncodesUnsafeBytesAndDecodesThemBack()
        {
            // Worked example: "å" is the UTF-8 bytes C3 A5 and becomes %C3%A5, and the space
            // becomes %20. The letters, "~" and "." are kept as they are.
            string encoded = ExtendedParameterCodec.Encode("å b~.txt", Encoding.UTF8);

            // Decoding the encoded text with the same encoding must give back the exact input, so
            // Encode and Decode must stay inverses of each other.
            Assert.Equal("%C3%A5%20b~.txt", encoded);
            Assert.Equal("å b~.txt", ExtendedParameterCodec.Decode(encoded, Encoding.UTF8));
        }

        private class Stamped
        {
            /// <summary>
            /// The converter is attached to this one property, so only When is written as a number
            /// and other DateTime members would keep the default JSON format.
            /// </summary>
            [JsonConverter(typeof(JsonLongToDateTimeConverter))]
            public DateTime When { get; set; }
        }

        [Fact]
        public void JsonLongToDateTimeConverterUsesMillisecondsSinceEpoch()
        {
            // This instant is one and a half seconds after the Unix epoch, in UTC, so it should
            // serialise to 1500 milliseconds.
            var stamped = new Stamped { When = new DateTime(1970, 1, 1, 0, 0, 1, 500, DateTimeKind.Utc) };

            Assert.Equal("{\"When\":1500}", JsonConvert.SerializeObject(stamped));
            // A quoted "1500" is read back to the same instant, so the converter accepts the count
            // as a string as well as a number.
            Assert.Equal(stamped.When, JsonConvert.DeserializeObject<Stamped>("{\"When\":\"1500\"}").When);
            // A fractional number is rejected with NotSupportedException rather than being rounded
            // to whole milliseconds.
            Assert.Throws<NotSupportedException>(() => JsonConvert.DeserializeObject<Stamped>("{\"When\":1.5}"));
        }

        /// <summary>
        /// A single-member enum makes the expected text of the enumerable parameter just that
        /// member's name.
        /// </summary>
        private enum Order { Ascending }

        // Under Mono, HttpUtility's first encoding in a domain without an entry assembly swaps the
        // domain's configuration for the web one, which hides tests/App.config from TokenHelper;
        // so Format encodes in a domain of its own.
        private static void FormatPairs()
        {
            var pairs = new LinkedList<KeyValuePair<string, string>>();
            pairs.AddLast(new KeyValuePair<string, string>("q", "a b&c"));
            pairs.AddLast(new KeyValuePair<string, string>("t", "x"));
            // FormatPairs runs inside the other domain, so its result comes back through that
            // domain's data slot instead of a return value.
            AppDomain.CurrentDomain.SetData("query", QueryString.Format(pairs));
        }

        [Fact]
        public void QueryStringEncodesValuesAndJoinsParameters()
        {
            // Passing the current SetupInformation gives the new domain the same base directory
            // and configuration file, so the tests' assemblies load there too.
            AppDomain domain = AppDomain.CreateDomain("QueryString", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(FormatPairs);
            // Worked example: "a b&c" becomes "a+b%26c", with the space as "+" and "&" escaped,
            // and the pairs are joined with "&" in the order they were added.
            Assert.Equal("q=a+b%26c&t=x", domain.GetData("query"));
            // The data is read before Unload because a domain cannot be reached once it has been
            // unloaded.
            AppDomain.Unload(domain);

            string query = "search?";
            // These appenders take the string by ref and extend it in place. The expected result
            // shows no separator right after "?" and "&" between the later pairs, with the bool
            // written as "True".
            QueryString.AddIntParam(ref query, "limit", 5);
            QueryString.AddEnumarableParam(ref query, "sort", new[] { Order.Ascending });
            QueryString.AddBoolParam(ref query, "all", true);
            Assert.Equal("search?limit=5&sort=Ascending&all=True", query);
        }
    }
}
