/*
 * Percent-encodes bytes for extended HTTP header parameters and decodes them back. Encode keeps a
 * fixed set of ASCII characters and writes every other byte as '%' followed by two uppercase hex
 * digits; the string overload first converts the text with the given encoding. Decode turns each
 * "%XY" back into one byte and copies every other character, so with UTF-8, decoding an encoded
 * string returns the original text. CommonHttpClient uses it for the filename* value of
 * Content-Disposition.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace CommonClient.Utils
{
    public class ExtendedParameterCodec
    {

        private static char escapeChar = '%';
        private static int radix = 16;
        /// <summary>
        /// Indexed by byte value 0-255, where a set bit means the byte is written unchanged. The
        /// static constructor fills it once with ASCII letters, digits and ! # $ &amp; + - . ^ _ `
        /// | ~.
        /// </summary>
        private static BitArray safeChars;

        static ExtendedParameterCodec()
        {
            safeChars = new BitArray(256);
            for (int i = (int)'a'; i <= (int)'z'; i++)
                safeChars.Set(i, true);
            for (int j = (int)'A'; j <= (int)'Z'; j++)
                safeChars.Set(j, true);
            for (int k = (int)'0'; k <= (int)'9'; k++)
                safeChars.Set(k, true);
            safeChars.Set((int)'!', true);
            safeChars.Set((int)'#', true);
            safeChars.Set((int)'$', true);
            safeChars.Set((int)'&', true);
            safeChars.Set((int)'+', true);
            safeChars.Set((int)'-', true);
            safeChars.Set((int)'.', true);
            safeChars.Set((int)'^', true);
            safeChars.Set((int)'_', true);
            safeChars.Set((int)'`', true);
            safeChars.Set((int)'|', true);
            safeChars.Set((int)'~', true);
        }

        /// <summary>
        /// A null array returns null, and an empty array returns an empty string. For example, the
        /// UTF-8 bytes of "a é" are 61 20 C3 A9, which encode to a%20%C3%A9.
        /// </summary>
        public static string Encode(byte[] originalStringBytes)
        {

            if (originalStringBytes == null) return null;

            byte[] resultBytes;

            using (MemoryStream result = new MemoryStream())
            {
                foreach (byte originalByte in originalStringBytes)
                {
                    int b = (int)originalByte;
                    if (b < 0) { b += 256; }
                    if (safeChars.Get(b))
                    {
                        result.WriteByte((byte)b);
                    }
                    else
                    {
                        result.WriteByte((byte)escapeChar);
                        // The high nibble is written first: for byte 0xC3, (0xC3 >> 4) & 0xF = 12
                        // gives 'C', and 0xC3 & 0xF = 3 gives '3'.
                        char hexadecimal1 = Convert.ToString((b >> 4) & 0xF, radix).ToUpper()[0];
                        char hexadecimal0 = Convert.ToString((b) & 0xF, radix).ToUpper()[0];
                        result.WriteByte((byte)hexadecimal1);
                        result.WriteByte((byte)hexadecimal0);
                    }
                }
                resultBytes = result.ToArray();
            }

            return System.Text.Encoding.ASCII.GetString(resultBytes);
        }

        public static string Encode(string originalString, Encoding encoding)
        {
            return Encode(encoding.GetBytes(originalString));
        }

        /// <summary>
        /// Accepts upper- or lowercase hex after '%'. Input characters outside ASCII become '?'
        /// through the ASCII encoder before decoding. For example, "a%20b" yields the bytes 61 20
        /// 62.
        /// </summary>
        public static byte[] Decode(string encodedString)
        {

            byte[] encodedStringBytes = System.Text.Encoding.ASCII.GetBytes(encodedString);

            if (encodedStringBytes == null) return null;

            byte[] resultBytes;

            using (MemoryStream result = new MemoryStream())
            {
                for (int i = 0; i < encodedStringBytes.Length; i++)
                {
                    int b = (int)encodedStringBytes[i];
                    if (b == escapeChar)
                    {

                        // Each escape consumes the next two characters by advancing i, so "%C3"
                        // becomes (12 << 4) + 3 = 195.
                        int h1 = Convert.ToInt32(((char)encodedStringBytes[++i]).ToString(), radix);
                        int h0 = Convert.ToInt32(((char)encodedStringBytes[++i]).ToString(), radix);
                        result.WriteByte((byte)((h1 << 4) + h0));

                    }
                    else
                    {
                        result.WriteByte((byte)b);
                    }
                }
                resultBytes = result.ToArray();
            }

            return resultBytes;
        }

        /// <summary>
        /// Decodes to bytes first, then reads them with the given encoding, which needs to match
        /// the one used for Encode.
        /// </summary>
        public static string Decode(string encodedString, Encoding encoding)
        {
            return encoding.GetString(Decode(encodedString));
        }
    }
}
