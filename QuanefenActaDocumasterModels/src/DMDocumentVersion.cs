/*
 * One stored file version with name, extension, format, checksum, size and path. Nothing here
 * computes or checks the checksum.
 */
using System;

namespace Quanefen.Acta.DocumasterModels
{
    public class DMDocumentVersion : DMBaseObject
    {

        public string FileName { get; set; }

        public string Extension { get; set; }
        public string DocumasterFileId { get; set; }

        public DMKodeValue VarientFormat { get; set; }

        /// <summary>
        /// Version is text and VersionNumber is an int; nothing keeps them in step, and an unset
        /// VersionNumber reads 0.
        /// </summary>
        public string Version { get; set; }

        public int VersionNumber { get; set; }

        public string Checksum { get; set; }
        public string FormatDetails { get; set; }
        public string ChecksumAlgorithem { get; set; }
        public long FileSize { get; set; }

        public string Thumbanail { get; set; }

        public string FilePath { get; set; }

    }
}
