using System;
using System.IO;
using System.Security.Cryptography;

namespace LabsakPdfClient
{
    /// <summary>
    /// Checksum of a document's bytes, stored with each PDF version in tbPdfDocuments so an
    /// unchanged document is not converted again.
    /// </summary>
    public static class FileChecksum
    {
        /// <summary>
        /// Reads the stream from its current position to the end and returns the MD5 hash as
        /// hexadecimal text. The stream is left at its end.
        /// </summary>
        public static String GenerateChecksum(Stream stream)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
            }
        }
    }
}
