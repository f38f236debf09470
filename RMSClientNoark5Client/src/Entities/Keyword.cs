using RMSClient.Api.RMS.Classes;

namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A keyword on a file or record.
    /// </summary>
    public class Keyword
    {
        public ObjectId Id { get; private set; } = new ObjectId();

        public string Value { get; private set; }

        public string ScreeningCode { get; set; }

        public Keyword(string value)
        {
            Value = value;
        }
    }
}
