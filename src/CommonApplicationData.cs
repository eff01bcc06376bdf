using System;
using System.IO;

namespace DownloadRates
{
    /// <summary>
    /// The program's folder under the machine's common application data folder, created when missing.
    /// </summary>
    public class CommonApplicationData
    {
        public CommonApplicationData(string companyName, string productName)
        {
            ApplicationFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                companyName, productName);
            Directory.CreateDirectory(ApplicationFolderPath);
        }

        public string ApplicationFolderPath { get; }
    }
}
