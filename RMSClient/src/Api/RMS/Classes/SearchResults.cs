/*
 * Response body for search-style calls: one page of results with a total count and a more-pages
 * flag. Each result holds raw object fields, named reference ids and metadata.
 */
using System.Collections.Generic;

using CommonClient;

namespace RMSClient.Api.RMS.Classes {
    public class SearchResults : IHttpBody {
        public bool HasMore { get; set; }

        public List<Result> Results { get; set; }

        public long Total { get; set; }

        public class Result {
            public Dictionary<string, object> Object { get; set; }

            public Dictionary<string, long> Refs { get; set; }

            public ResultMeta Meta { get; set; }

            /// <summary>
            /// This is an unboxing cast of the "id" entry: it throws KeyNotFoundException if the
            /// entry is absent, and InvalidCastException unless the boxed value is exactly a long.
            /// </summary>
            private long GetNumericId() {
                return (long)Object["id"];
            }

            public ObjectId GetId() {
                return new ObjectId(GetNumericId());
            }

            /// <summary>
            /// An unknown reference name throws KeyNotFoundException from the Refs indexer.
            /// </summary>
            public ObjectId GetRefId(string reference) {
                return new ObjectId(Refs[reference]);
            }
        }

        public class ResultMeta {
            public string Type { get; set; }

            public List<string> Writable { get; set; }

            public List<string> Screened { get; set; }

            public bool CanDelete { get; set; }
        }
    }
}
