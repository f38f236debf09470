using System.Collections.Generic;
using CommonClient;

namespace RMSClient.Api.RMS.Classes {
    /// <summary>
    /// All three sets start empty rather than null unless a setter replaces them. As HashSets, they
    /// store a repeated role or code only once.
    /// </summary>
    public class Identity : IHttpBody {
        public Identity() {
            this.Roles = new HashSet<string>();
            this.AccessCodes = new HashSet<string>();
            this.AccessCodesGrant = new HashSet<string>();
        }

        public HashSet<string> Roles { get; set; }

        public HashSet<string> AccessCodes { get; set; }

        public HashSet<string> AccessCodesGrant { get; set; }

        /** ID of the user that is logged in on the client side. */
        public string RealUserId { get; set; }

        /** ID of the user that logged in, or the user that has delegated his access to the real user. */
        public string EffectiveUserId { get; set; }

        public string Name { get; set; }
    }
}
