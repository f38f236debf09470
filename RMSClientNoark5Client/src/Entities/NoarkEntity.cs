using System.Collections.Generic;
using RMSClient.Api.RMS.Classes;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// Base of the objects NoarkClient writes. Id starts as a temporary id; the push that writes
    /// the object replaces its value with the id the server gives it.
    /// </summary>
    public abstract class NoarkEntity
    {
        /// <summary>
        /// Gets the id of the object.
        /// </summary>
        public ObjectId Id { get; private set; } = new ObjectId();

        /// <summary>
        /// Gets the extra fields sent with the object, field name to value.
        /// </summary>
        public Dictionary<string, object> Fields { get; private set; } = new Dictionary<string, object>();
    }
}
