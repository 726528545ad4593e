/*
 * Base64-encodes a byte array, and passes null through as null rather than throwing.
 */
using System;

namespace Obvino.Models.Extensions
{
    public static class ByteArrayExtensions
    {
        public static string ToString64(this byte[] bytes)
        {
            if (bytes == null) return null;
            return Convert.ToBase64String(bytes);
        }
    }
}
