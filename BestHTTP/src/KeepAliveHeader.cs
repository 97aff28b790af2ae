using System;
using System.Collections.Generic;

using BestHTTP.Extensions;

namespace BestHTTP
{
    /// <summary>
    /// Represents a parsed Keep-Alive header.
    /// </summary>
    internal sealed class KeepAliveHeader
    {
        /// <summary>
        /// A timeout value from the header. If the timeout value can't be parsed
        /// it's set to a TimeSpan.MaxValue value.
        /// </summary>
        public TimeSpan TimeOut { get; private set; }
        
        /// <summary>
        /// The maximum numbers of request that will be sent trough the current connection. This field is optional.
        /// </summary>
        public int MaxRequests { get; private set; }

        /// <summary>
        /// Parse the header.
        /// </summary>
        /// <param name="headerValues"></param>
        public void Parse(List<string> headerValues)
        {
            // Only the first header value is parsed; an empty list throws.
            HeaderParser parser = new HeaderParser(headerValues[0]);
            
            HeaderValue headerValue;
            // A key present without a value is ignored, like an absent key.
            if (parser.TryGet("timeout", out headerValue) && headerValue.HasValue)
            {
                int timeout = 0;
                // An unparsable timeout becomes TimeSpan.MaxValue, so the connection is never
                // closed for idleness; a missing timeout leaves the previous value.
                if (int.TryParse(headerValue.Value, out timeout))
                    this.TimeOut = TimeSpan.FromSeconds(timeout);
                else
                    this.TimeOut = TimeSpan.MaxValue;
            }

            if (parser.TryGet("max", out headerValue) && headerValue.HasValue)
            {
                int max = 0;
                // An unparsable max becomes int.MaxValue, meaning no request limit; "max=5" gives
                // 5.
                if (int.TryParse(headerValue.Value, out max))
                    this.MaxRequests = max;
                else
                    this.MaxRequests = int.MaxValue;
            }
        }
    }
}
