using RMSClient.Api.RMS.Classes;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// The id an object has in an external system.
    /// </summary>
    public class ExternalId
    {
        public ObjectId Id { get; private set; } = new ObjectId();

        /// <summary>
        /// Gets the name of the external system.
        /// </summary>
        public string SystemName { get; private set; }

        /// <summary>
        /// Gets the id valid in the external system.
        /// </summary>
        public string ExtId { get; private set; }

        public ExternalId(string systemName, string extId)
        {
            SystemName = systemName;
            ExtId = extId;
        }
    }
}
