/*
 * Copies one stream into another in 32768-byte chunks, from the source's current position to its
 * end. It then rewinds the destination when it can seek, so the caller can read the result from
 * the start. Neither stream is closed.
 */
using System.IO;

namespace CommonClient.Utils
{
    public static class StreamUtils
    {
        public static readonly int STREAM_LENGTH = 32768;

        public static void Copy(Stream source, Stream destination)
        {
            byte[] buffer = new byte[STREAM_LENGTH];
            int bytesRead;

            while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                destination.Write(buffer, 0, bytesRead);
            }

            if (destination.CanSeek)
            {
                destination.Seek(0, SeekOrigin.Begin);
            }
        }
    }
}
