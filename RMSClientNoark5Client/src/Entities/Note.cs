namespace RMSClient.Noark5.Entities
{
    /// <summary>
    /// A note on a file, record or document.
    /// </summary>
    public class Note : NoarkEntity
    {
        public string Text { get; private set; }

        public NoteType Type { get; private set; }

        public string ScreeningCode { get; set; }

        public Note(string text, NoteType type)
        {
            Text = text;
            Type = type;
        }
    }
}
