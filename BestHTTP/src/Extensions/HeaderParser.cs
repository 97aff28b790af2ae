/*
 * Splits the header on commas and trims each token, skipping tokens that end up empty. Each token
 * becomes a key, with a value when it holds '='. TryGet then scans these pairs in their original
 * order. A null headerStr throws at the Split call.
 */
using System;
using System.Collections.Generic;

namespace BestHTTP.Extensions
{
    /// <summary>
    /// Splits a comma-separated header into its key=value or bare key tokens.
    /// </summary>
    public sealed class HeaderParser
    {
        public List<HeaderValue> Values { get; private set; }

        public HeaderParser(string headerStr)
        {
            Values = new List<HeaderValue>();
            // Commas inside quotes are not treated specially, so a="x,y" yields two tokens: one
            // with key a and value "x, and one with the bare key y".
            foreach (string token in headerStr.Split(','))
            {
                string part = token.Trim();
                if (part.Length == 0)
                    continue;
                // Only the first '=' splits the token, so "a=b=c" gives key "a" and value "b=c".
                // Surrounding double quotes are then trimmed from the value.
                int eq = part.IndexOf('=');
                if (eq < 0)
                    Values.Add(new HeaderValue(part, null));
                else
                    Values.Add(new HeaderValue(part.Substring(0, eq).Trim(), part.Substring(eq + 1).Trim().Trim('"')));
            }
        }

        // Keys are matched without regard to case.
        public bool TryGet(string name, out HeaderValue value)
        {
            // The first match is returned, so when a key appears twice the earlier token wins.
            foreach (HeaderValue v in Values)
                if (string.Equals(v.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    value = v;
                    return true;
                }
            value = null;
            return false;
        }
    }
}
