namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A series in a fonds.
    /// </summary>
    public class Series : NoarkEntity
    {
        public string Title { get; private set; }

        public Series(string title)
        {
            Title = title;
        }
    }
}
