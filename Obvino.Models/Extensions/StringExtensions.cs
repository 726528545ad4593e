/*
 * String helpers for shortened display, GUID parsing and Base64 decoding.
 */
using System;
using System.Linq;

namespace Obvino.Models.Extensions
{
    public static class StringExtensions
    {
        public static string ToShortStr(this string s)
        {
            // Keeps at most the first 8 characters: 'abcdefghij' gives 'abcdefgh', 'abc' stays
            // 'abc', and null gives null.
            return s?.Substring(0, Math.Min(8, s.Length));

        }

        public static Guid? ToGuidNull(this string s)
        {
            // Unparseable or null input yields null here, while ToGuid below throws instead.
            if (!Guid.TryParse(s, out var guid)) return null;
            return guid;
        }
        
        public static Guid ToGuid(this string s)
        {
            return Guid.Parse(s);
        }

        public static byte[] ToByteArray64(this string base64str)
        {
            if (string.IsNullOrWhiteSpace(base64str)) return null;
            return Convert.FromBase64String(base64str);
        }
    }
}
