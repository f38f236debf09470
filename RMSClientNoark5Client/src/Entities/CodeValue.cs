namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// Base of the code values: Value is the code from one of the lists in N5Constants.
    /// </summary>
    public abstract class CodeValue
    {
        /// <summary>
        /// Gets the code sent to the server.
        /// </summary>
        public string Value { get; private set; }

        protected CodeValue(string value)
        {
            Value = value;
        }
    }
}
