/*
 * Bundles the four view handles used for currency rate work, all opened on the system database
 * link taken from an AccpacLink, together with month boundary dates fixed when the object is
 * constructed. Open must run before any handle is used; it opens each handle and composes
 * ViewCSCRH and ViewCSCRD with each other. Close releases the handles in reverse order, and the
 * finalizer calls it if they are still open.
 */
using System;

namespace DownloadRates
{
    public class AccpacCurrencyViews
    {
        private bool _bViewsOpen;

        public AccpacViewHandle ViewCSCCD { get; set; }
        public AccpacViewHandle ViewCSCRT { get; set; }
        public AccpacViewHandle ViewCSCRH { get; set; }
        public AccpacViewHandle ViewCSCRD { get; set; }
        public AccpacCOMAPI.AccpacDBLink DbLink { get; internal set; }
        public DateTime FirstDayOfThisMonth { get; internal set; }
        public DateTime FirstDayOfLastMonth { get; internal set; }
        public DateTime LastDayOfLastMonth { get; internal set; }

        public AccpacCurrencyViews()
        {
            // On the 15th, AddDays(1 - 15) moves back 14 days to the 1st; the day before that is
            // the last day of the previous month, and the same step applied to that day gives the
            // previous month's 1st.
            FirstDayOfThisMonth = DateTime.Today.AddDays(1.0 - DateTime.Today.Day);
            LastDayOfLastMonth = FirstDayOfThisMonth.AddDays(-1);
            FirstDayOfLastMonth = LastDayOfLastMonth.AddDays(1.0 - LastDayOfLastMonth.Day);
        }

        public void Open(AccpacLink accpac)
        {
            if (_bViewsOpen) return;

            DbLink = accpac.SystemDbLink;
            ViewCSCCD = new AccpacViewHandle("CS0003");
            ViewCSCRT = new AccpacViewHandle("CS0004");
            ViewCSCRH = new AccpacViewHandle("CS0005");
            ViewCSCRD = new AccpacViewHandle("CS0006");
            ViewCSCCD.Open(DbLink);
            ViewCSCRT.Open(DbLink);
            ViewCSCRH.Open(DbLink);
            ViewCSCRD.Open(DbLink);
            ViewCSCRH.Compose(ViewCSCRD);
            ViewCSCRD.Compose(ViewCSCRH);

            _bViewsOpen = true;
        }

        public void Close()
        {
            if (!_bViewsOpen) return;
            ViewCSCRD.Close();
            ViewCSCRH.Close();
            ViewCSCRT.Close();
            ViewCSCCD.Close();
            ViewCSCRD = null;
            ViewCSCRH = null;
            ViewCSCRT = null;
            ViewCSCCD = null;
            _bViewsOpen = false;
        }

        ~AccpacCurrencyViews()
        {
            Close();
        }
    }
}
