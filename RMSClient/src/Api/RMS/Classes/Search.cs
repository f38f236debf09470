/*
 * Request body for a search: target type, query text and paging, plus alias, parameter and
 * sort-order dictionaries. Each dictionary is created empty so builders can add to it directly.
 */
using System.Collections.Generic;

using CommonClient;

namespace RMSClient.Api.RMS.Classes {

    public class Search : IHttpBody {
        /// <summary>
        /// SearchServiceHttp stores these as their name text, so asc goes into SortOrder as "asc",
        /// not as 0.
        /// </summary>
        public enum SortOrderEnum {
            asc = 0,
            desc = 1
        }

        /// <summary>
        /// Keys are alias names and values are reference fields, matching how
        /// SearchServiceHttp.Alias adds entries.
        /// </summary>
        private Dictionary<string, string> aliases = new Dictionary<string, string>();

        private Dictionary<string, object> parameters = new Dictionary<string, object>();

        private Dictionary<string, string> sortOrder = new Dictionary<string, string>();

        public string Type { get; set; }

        public long Start { get; set; }

        public long PageSize { get; set; }

        public string Query { get; set; }

        public Dictionary<string, string> Aliases {
            get { return aliases; }
            set { this.aliases = value; }
        }

        public Dictionary<string, object> Params {
            get { return parameters; }
            set { this.parameters = value; }
        }

        public Dictionary<string, string> SortOrder {
            get { return sortOrder; }
            set { this.sortOrder = value; }
        }
    }
}
