/*
 * Holds one rate response after deserialization: a success flag, a Unix timestamp in seconds, a
 * source code and a quotes map, with ratedate converting the timestamp to local time.
 */
using System;
using System.Collections.Generic;

namespace DownloadRates
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class APILayerRate
    {
        public bool success { get; set; }
        public long timestamp { get; set; }
        public string source { get; set; }

        public Dictionary<string, decimal> quotes;

        public DateTime ratedate
        {
            get
            {
                var utcTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                return utcTime.AddSeconds(timestamp).ToLocalTime();
            }
        }
    }
}
