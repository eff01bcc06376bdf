using System;
using System.Globalization;
using AccpacCOMAPI;

namespace DownloadRates
{
    /// <summary>
    /// Runs one SELECT through the Sage 300 query view and steps through its rows.
    /// </summary>
    public class CSQuery : IDisposable
    {
        private readonly AccpacViewHandle _view = new AccpacViewHandle("CS0120");

        public CSQuery(AccpacDBLink link, string sql)
        {
            _view.Open(link);
            _view.Browse(sql, true);
        }

        public bool QueryFetch()
        {
            return _view.Fetch();
        }

        /// <summary>
        /// The value of column index (from 0) of the current row.
        /// </summary>
        public string QueryFieldValue(int index)
        {
            return Convert.ToString(_view.GetValue(index + 1), CultureInfo.InvariantCulture);
        }

        public void Dispose()
        {
            _view.Close();
        }
    }
}
