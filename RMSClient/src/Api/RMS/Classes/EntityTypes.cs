/*
 * Wraps a linked list of entity-type names that starts empty, so readers get an empty list until a
 * caller replaces it.
 */
using System.Collections.Generic;

using CommonClient;

namespace RMSClient.Api.RMS.Classes {
    public class EntityTypes : IHttpBody {
        private LinkedList<string> entities = new LinkedList<string>();

        public LinkedList<string> Entities {
            get { return entities; }
            set { entities = value; }
        }
    }
}
