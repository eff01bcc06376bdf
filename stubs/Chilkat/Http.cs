// Stand-in for Chilkat.Http of the Chilkat library, which can't be had here: QuickGetStr sends a
// real HTTP GET through the framework's WebClient, and with VerboseLogging on writes the request to
// the debug log and the request and response to the session log.
using System;
using System.IO;
using System.Net;

namespace Chilkat
{
    public class Http
    {
        public string UserAgent { get; set; }
        public string DebugLogFilePath { get; set; }
        public string SessionLogFilename { get; set; }
        public bool VerboseLogging { get; set; }
        public bool LastMethodSuccess { get; private set; }
        public int ConnectFailReason { get; private set; }

        public string QuickGetStr(string url)
        {
            Log(DebugLogFilePath, "GET " + url + Environment.NewLine + "User-Agent: " + UserAgent);
            Log(SessionLogFilename, "GET " + url);
            try
            {
                using (var client = new WebClient())
                {
                    if (!string.IsNullOrEmpty(UserAgent))
                        client.Headers.Add(HttpRequestHeader.UserAgent, UserAgent);
                    var response = client.DownloadString(url);
                    Log(SessionLogFilename, response);
                    LastMethodSuccess = true;
                    ConnectFailReason = 0;
                    return response;
                }
            }
            catch (WebException e)
            {
                Log(DebugLogFilePath, e.Message);
                Log(SessionLogFilename, e.Message);
                LastMethodSuccess = false;
                ConnectFailReason = (int)e.Status;
                return null;
            }
        }

        private void Log(string path, string text)
        {
            if (VerboseLogging && !string.IsNullOrEmpty(path))
                File.AppendAllText(path, text + Environment.NewLine);
        }
    }
}
