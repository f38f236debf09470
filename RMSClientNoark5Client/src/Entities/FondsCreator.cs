/*
 * Carries a fonds creator's id and name, both fixed by the constructor; a Fonds takes one as its
 * creator.
 */
namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// The creator of a fonds.
    /// </summary>
    public class FondsCreator : NoarkEntity
    {
        public string FondsCreatorId { get; private set; }

        public string Name { get; private set; }

        public FondsCreator(string fondsCreatorId, string name)
        {
            FondsCreatorId = fondsCreatorId;
            Name = name;
        }
    }
}
