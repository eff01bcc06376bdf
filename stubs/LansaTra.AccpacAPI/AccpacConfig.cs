// Stand-in for AccpacConfig of the maker's LansaTra.AccpacAPI library, which can't be had here: it
// reads the Sage 300 installation from the Sage 300 stand-in's data folder, named by the environment
// variable SAGE300_SHARED_DATA (companies under COMPANY, the site's client ID in SITE\CLIENTID.txt).
using System;
using System.IO;

namespace LansaTra.AccpacAPI
{
    public class AccpacConfig
    {
        public const string DataFolderVariable = "SAGE300_SHARED_DATA";

        private AccpacConfig()
        {
        }

        public static AccpacConfig GetInstance()
        {
            return new AccpacConfig();
        }

        private static string SharedDataDirectory => Environment.GetEnvironmentVariable(DataFolderVariable) ?? string.Empty;

        public bool IsInstalled => SharedDataDirectory.Length > 0 && Directory.Exists(SharedDataDirectory);

        /// <summary>
        /// True when a file can be written in the shared data folder.
        /// </summary>
        public bool CanAccessSharedDataDirectory
        {
            get
            {
                try
                {
                    var probe = Path.Combine(SharedDataDirectory, Guid.NewGuid().ToString("N") + ".tmp");
                    File.WriteAllText(probe, string.Empty);
                    File.Delete(probe);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public string ClientID
        {
            get
            {
                var file = Path.Combine(SharedDataDirectory, "SITE", "CLIENTID.txt");
                return File.Exists(file) ? File.ReadAllText(file).Trim() : string.Empty;
            }
        }

        public string CompanyPath => Path.Combine(SharedDataDirectory, "COMPANY");
    }
}
