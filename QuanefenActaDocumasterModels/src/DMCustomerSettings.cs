/*
 * Holds a URL, user name, password and identity-server URL, keyed by SsoId and UserId. The empty
 * constructor leaves the Guids at Guid.Empty, IsActive false and the strings null.
 */
using System;

namespace Quanefen.Acta.DocumasterModels
{   
    public class DMCustomerSettings
    {
        public Guid SsoId { get; set; }
        public string DocumasterUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        public Guid UserId { get; set; }

        public bool IsActive { get; set; }

        public string IdpServerUrl { get; set; }

        public string ExternalSystem { get; set; }

        public DMCustomerSettings()
        {

        }
    }
}
