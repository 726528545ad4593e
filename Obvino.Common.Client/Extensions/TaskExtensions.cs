/*
 * Small extension helpers for checking task success, converting strings to Guids and decoding
 * Base64.
 */
using System;
using System.Threading.Tasks;

namespace Obvino.Common.Client.Extensions;

public static class TaskExtensions
{
    public static bool IsCompletedSuccessfully(this Task t)
    {
        return t.Status == TaskStatus.RanToCompletion &&
                               !t.IsFaulted && !t.IsCanceled;
    }

    public static Guid? ToGuidNull(this string s)
    {
        // Returns null for null or unparsable input instead of throwing. ToGuid below throws on
        // such input.
        if (!Guid.TryParse(s, out var guid))
        {
            return null;
        }

        return guid;
    }

    public static Guid ToGuid(this string s)
    {
        return Guid.Parse(s);
    }

    /// <summary>
    /// Null or whitespace input gives null. Any other invalid text makes Convert throw
    /// FormatException.
    /// </summary>
    public static byte[] ToByteArray64(this string base64str)
    {
        if (!string.IsNullOrWhiteSpace(base64str))
        {
            return Convert.FromBase64String(base64str);
        }

        return null;
    }
}
