/*
 * Starts the Windows Forms app on Form1 and supplies two helpers over Accpac COM views: one lines
 * up a view's composite views by view ID, the other formats a view key's field values as a
 * dash-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AccpacCOMAPI;
using System.Runtime.InteropServices;

namespace DownloadRates
{
    static class Program
    {
        /// <summary>
        /// Main entry point
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }

    static class ViewHelper
    {
        /// <summary>
        /// Returns an object array in the same order as the composite names. Slot i holds the first
        /// view in views whose trimmed ViewID equals the trimmed i-th name, and stays null if none
        /// matches. Returns null when there are no composite names.
        /// </summary>
        public static object Composites(AccpacView view, List<AccpacView> views)
        {
            AccpacViewCompositeNames compositeNames = view.CompositeNames;
            if (compositeNames == null)
                return null;
            if (compositeNames.Count < 1)
                return null;

            object[] compArr = new object[compositeNames.Count];
            for (int i = 0; i < compositeNames.Count; i++)
            {
                foreach (AccpacView compView in views)
                {
                    string viewId = compositeNames.Item(i).Trim();
                    if (compView.ViewID.Trim().Equals(viewId))
                    {
                        compArr[i] = compView;
                        break;
                    }
                }
            }

            if (Marshal.IsComObject(compositeNames)) Marshal.FinalReleaseComObject(compositeNames);
            return compArr;
        }

        public static string ViewDisplayKey(AccpacView view, int iKey)
        {
            // The fields of key iKey are joined in order with "-" between them, and date fields
            // use the short date format. For example, fields "A1" and 5 give "A1-5".
            AccpacViewKey vKey = view.Keys[iKey];
            try
            {
                System.Text.StringBuilder sbKey = new System.Text.StringBuilder();
                for (int i = 0; i < vKey.FieldCount; i++)
                {
                    if (sbKey.Length > 0)
                        sbKey.Append("-");

                    if (vKey[i].Type == tagFieldTypeEnum.aviDate)
                    {
                        DateTime dValue = (DateTime)vKey[i].Value;
                        sbKey.Append(dValue.ToString("d"));
                    }
                    else
                    {
                        sbKey.Append(vKey[i].Value);
                    }
                }
                return sbKey.ToString();
            }
            catch
            {
                // Any failure while reading a field, such as a failed DateTime cast, gives an
                // empty string instead of throwing.
                return string.Empty;
            }
            finally
            {
                // Runs on both the success and the failure path, so the key's COM reference is
                // released either way.
                if (Marshal.IsComObject(vKey)) Marshal.FinalReleaseComObject(vKey);
            }
        }
    }
}
