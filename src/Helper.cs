using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DownloadRates
{
    internal static class Helper
    {
        /// <summary>
        /// Any failure, such as a missing file or malformed XML, is reported through
        /// Logging.DisplayException and yields null, so callers must check for null. The reader is
        /// closed in finally on both paths.
        /// </summary>
        public static CurrencyList LoadCurrencyList()
        {
            var currencyListPath = Path.Combine(Application.StartupPath, "Currencies.xml");
            TextReader textReader = null;
            try
            {
                var serializer = new XmlSerializer(typeof(CurrencyList));
                textReader = new StreamReader(currencyListPath);
                return (CurrencyList)serializer.Deserialize(textReader);
            }
            catch (Exception e)
            {
                Logging.DisplayException("LoadCurrencyList", e);
                return null;
            }
            finally
            {
                textReader?.Close();
            }
        }

        /// <summary>
        /// Trims every element and joins them with Path.Combine, starting from the first non-empty
        /// one, so " C:\data " and "rates" give C:\data\rates. Path.Combine drops everything before
        /// an element that is rooted.
        /// </summary>
        public static string AppendPath(params string[] elements)
        {
            return elements.Select(t => t.Trim())
                            .Aggregate(string.Empty, 
                                        (current, element) => (!string.IsNullOrEmpty(current) ? Path.Combine(current, element) : element));
        }

        /// <summary>
        /// Hours excludes whole days, so a 25-hour reading prints as 01. A reading of 65.25 seconds
        /// prints as 00:01:05.250.
        /// </summary>
        public static string ElapsedTime(Stopwatch stopWatch)
        {
            return $"{stopWatch.Elapsed.Hours:00}:{stopWatch.Elapsed.Minutes:00}:{stopWatch.Elapsed.Seconds:00}.{stopWatch.Elapsed.Milliseconds:000}";
        }

        #region Assembly properties

        public static string AssemblyTitle
        {
            get
            {
                var attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    var titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
                // Falls back to the assembly file name when the title attribute is absent or
                // empty.
                return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public static string AssemblyProduct
        {
            get
            {
                var o = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                return o.Length == 0 ? "" : ((AssemblyProductAttribute)o[0]).Product;
            }
        }

        public static string AssemblyVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public static string AssemblyCopyright
        {
            get
            {
                var o = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                return o.Length == 0 ? "" : ((AssemblyCopyrightAttribute)o[0]).Copyright;
            }
        }

        public static string BuildNumber
        {
            get
            {
                var v = new Version(AssemblyVersion);
                return $"Build {v.Build} created on {BuildDate:yyyy/MM/dd}";
            }
        }

        /// <summary>
        /// Treats Build as days after the baseline and Revision as half the seconds since midnight.
        /// Revision 21600 therefore adds 43200 seconds, which is 12:00. No time zone adjustment is
        /// made.
        /// </summary>
        public static DateTime BuildDate
        {
            get
            {
                var version = new Version(AssemblyVersion);
                var baseline = new DateTime(2000, 1, 1);
                var days = new TimeSpan(version.Build, 0, 0, version.Revision * 2);
                return baseline.Add(days);
            }
        }

        #endregion

    }
}
