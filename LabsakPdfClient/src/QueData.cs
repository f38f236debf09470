/*
 * Carries one queue row's file name, date added and document id, as filled by PdfQue.LoadQue.
 */
using System;

namespace LabsakPdfClient
{
    public class QueData
    {
        public String Filename { get; set; }
        public DateTime DateAdded { get; set; }
        public Int32 DocId { get; set; }
    }
}
