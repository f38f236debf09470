namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A fonds, written together with its creator.
    /// </summary>
    public class Fonds : NoarkEntity
    {
        public string Title { get; private set; }

        public FondsCreator Creator { get; private set; }

        public Fonds(string title, FondsCreator creator)
        {
            Title = title;
            Creator = creator;
        }
    }
}
