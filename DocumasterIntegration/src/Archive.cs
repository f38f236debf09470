/*
 * Plain data holder: an integer AlisteId plus Name and AdmUnit strings.
 */
namespace DocumasterIntegration
{
    public class Archive
    {
        public int AlisteId { get; set; }
        public string Name { get; set; }
        public string AdmUnit { get; set; }
    }
}
