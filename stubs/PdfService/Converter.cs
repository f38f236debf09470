// Part of the stand-in for the PDF conversion service (see Program.cs): the conversion and merge,
// done with PdfSharpCore. A PDF passes through; text, Word (.docx) and image files are laid out on
// A4 pages; anything else can't be converted.
using System.IO.Compression;
using System.Text;
using System.Xml.Linq;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.IO;

namespace PdfService
{
    public static class Converter
    {
        private static readonly string[] TextTypes = { ".txt", ".csv", ".xml", ".log" };
        private static readonly string[] ImageTypes = { ".png", ".jpg", ".jpeg", ".gif", ".bmp" };

        /// <summary>The file as a PDF; NotSupportedException (in Norwegian, for the reply) when it can't be made.</summary>
        public static byte[] ToPdf(byte[] data, string extension, out bool wasPdf)
        {
            extension = (extension ?? "").ToLowerInvariant();
            wasPdf = extension == ".pdf";
            if (data.Length == 0)
                throw new NotSupportedException("Filen er tom");
            try
            {
                if (wasPdf)
                {
                    // Passed through unchanged once it opens as a PDF.
                    using (PdfReader.Open(new MemoryStream(data), PdfDocumentOpenMode.Import)) { }
                    return data;
                }
                if (TextTypes.Contains(extension))
                    return TextPdf(DecodeText(data));
                if (extension == ".docx")
                    return TextPdf(DocxText(data));
                if (ImageTypes.Contains(extension))
                    return ImagePdf(data);
            }
            catch (Exception e) when (!(e is NotSupportedException))
            {
                throw new NotSupportedException("Kunne ikke lese filen som " + extension + ": " + e.Message);
            }
            throw new NotSupportedException("Filtypen '" + extension + "' kan ikke konverteres til pdf");
        }

        /// <summary>All pages of the PDFs, in order, in one document.</summary>
        public static byte[] Merge(IEnumerable<byte[]> pdfs)
        {
            using (var merged = new PdfDocument())
            {
                foreach (byte[] pdf in pdfs)
                {
                    using (PdfDocument source = PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import))
                    {
                        foreach (PdfPage page in source.Pages) merged.AddPage(page);
                    }
                }
                return Save(merged);
            }
        }

        private static string DecodeText(byte[] data)
        {
            try
            {
                return new UTF8Encoding(false, true).GetString(data).TrimStart('\uFEFF');
            }
            catch (DecoderFallbackException)
            {
                return Encoding.Latin1.GetString(data);
            }
        }

        /// <summary>The paragraphs of word/document.xml, one line each (tabs and breaks kept).</summary>
        private static string DocxText(byte[] data)
        {
            XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
            using (var zip = new ZipArchive(new MemoryStream(data)))
            {
                ZipArchiveEntry entry = zip.GetEntry("word/document.xml") ?? throw new NotSupportedException("Word-filen mangler word/document.xml");
                XDocument document = XDocument.Load(entry.Open());
                var text = new StringBuilder();
                foreach (XElement paragraph in document.Descendants(w + "p"))
                {
                    foreach (XElement run in paragraph.Descendants())
                    {
                        if (run.Name == w + "t") text.Append(run.Value);
                        else if (run.Name == w + "tab") text.Append('\t');
                        else if (run.Name == w + "br") text.Append('\n');
                    }
                    text.Append('\n');
                }
                return text.ToString();
            }
        }

        private static byte[] TextPdf(string text)
        {
            using (var document = new PdfDocument())
            {
                var font = new XFont("DejaVu Sans", 10);
                const double margin = 50;
                XGraphics gfx = null;
                double y = 0, width = 0, bottom = 0;
                void NewPage()
                {
                    gfx?.Dispose();
                    PdfPage page = document.AddPage();
                    page.Size = PdfSharpCore.PageSize.A4;
                    gfx = XGraphics.FromPdfPage(page);
                    y = margin;
                    width = page.Width.Point - 2 * margin;
                    bottom = page.Height.Point - margin;
                }
                NewPage();
                double lineHeight = font.GetHeight();
                foreach (string paragraph in text.Replace("\r\n", "\n").Replace('\t', ' ').Split('\n'))
                {
                    foreach (string line in Wrap(gfx, font, paragraph, width))
                    {
                        if (y + lineHeight > bottom) NewPage();
                        gfx.DrawString(line, font, XBrushes.Black, new XRect(margin, y, width, lineHeight), XStringFormats.TopLeft);
                        y += lineHeight;
                    }
                }
                gfx.Dispose();
                return Save(document);
            }
        }

        private static IEnumerable<string> Wrap(XGraphics gfx, XFont font, string paragraph, double width)
        {
            string line = "";
            foreach (string word in paragraph.Split(' '))
            {
                string candidate = line.Length == 0 ? word : line + " " + word;
                if (line.Length > 0 && gfx.MeasureString(candidate, font).Width > width)
                {
                    yield return line;
                    line = word;
                }
                else
                {
                    line = candidate;
                }
            }
            yield return line;
        }

        private static byte[] ImagePdf(byte[] data)
        {
            using (var document = new PdfDocument())
            {
                PdfPage page = document.AddPage();
                page.Size = PdfSharpCore.PageSize.A4;
                using (XImage image = XImage.FromStream(() => new MemoryStream(data)))
                using (XGraphics gfx = XGraphics.FromPdfPage(page))
                {
                    // Scaled down to fit inside the margins, never up.
                    double margin = 40, width = page.Width.Point - 2 * margin, height = page.Height.Point - 2 * margin;
                    double scale = Math.Min(1, Math.Min(width / image.PointWidth, height / image.PointHeight));
                    gfx.DrawImage(image, margin, margin, image.PointWidth * scale, image.PointHeight * scale);
                }
                return Save(document);
            }
        }

        private static byte[] Save(PdfDocument document)
        {
            var stream = new MemoryStream();
            document.Save(stream, false);
            return stream.ToArray();
        }
    }
}
