/*
 * Parses strings of the form k1=v1&k2=v2 into a dictionary with lowercase keys, which derived
 * types read and write through GetParam and SetParam, and rebuilds such strings with ToQrString.
 * Parse records the first problem in Error instead of throwing, and IsValid holds only while Error
 * is blank.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Obvino.Models.Data
{
    public class QrKeyValueBase
    {
        public Dictionary<string, string> Params;
        public string Error;

        public QrKeyValueBase()
        {
            Params = new Dictionary<string, string>();
        }

        public bool IsValid => string.IsNullOrWhiteSpace(Error);

        public string GetParam(string key)
        {
            if (!Params.ContainsKey(key)) return string.Empty;
            return Params[key];
        }

        public void SetParam(string key, string value)
        {
            Params[key] = value;
        }

        public void Parse(string qr)
        {
            Error = null;
            // This check runs before splitting, so one bad character rejects the whole string and
            // leaves Params unchanged.
            if (Regex.Match(qr, @"[^ -~]").Success)
            {
                Error = "QR string contains invalid characters with ascii codes outside of 32..126 range";
                return;
            }
            var parms = new Dictionary<string, string>();
            foreach (var p in qr.Split('&'))
            {
                var idx = p.IndexOf("=");
                // Only the first '=' splits, so 'k=a=b' gives the value 'a=b'. An empty part
                // fails, as from a trailing '&' or an empty input, and so does a part that starts
                // with '='.
                if (idx > 0)
                {
                    // Keys are lowercased before the repeat check, so 'Name=a&name=b' counts as a
                    // repeat.
                    var key = p.Substring(0, idx).ToLower().Trim();
                    var val = p.Substring(idx + 1);
                    val = Uri.UnescapeDataString(val);
                    // A repeated key fails the whole parse.
                    if (!parms.TryAdd(key, val))
                    {
                        Error = "Repeated key '" + key + "'";
                        return;
                    }
                }
                else
                {
                    Error = "Cannot find '=' in '" + p + "'";
                    return;
                }
            }
            // Params is replaced only after every part parses, so a failed parse keeps the earlier
            // values.
            Params = parms;
        }

        public string ToQrString()
        {
            var qr = string.Empty;
            foreach (var key in Params.Keys)
            {
                var val = Params[key];
                // Only values are escaped; keys are written as stored.
                val = Uri.EscapeDataString(val);
                qr = qr + "&" + key + "=" + val;
            }

            return qr.StartsWith("&") ? qr.Substring(1) : qr;
        }
    }
}
