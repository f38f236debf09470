/*
 * Plain data holder pairing a long Id with a Title string.
 */
namespace DocumasterIntegration
{
    public class DocumasterSerie
    {
        public long Id { get; set; }
        public string Title { get; set; }
    }
}
