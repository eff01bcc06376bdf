using System;
using AccpacCOMAPI;

namespace DownloadRates
{
    /// <summary>
    /// A Sage 300 session signed on to one company, with a read-write link to the system database,
    /// where the currency views live.
    /// </summary>
    public class AccpacLink
    {
        public string CompanyId { get; set; }
        public string UserId { get; set; }
        public string Password { get; set; }
        public AccpacSession Session { get; private set; }
        public AccpacDBLink SystemDbLink { get; private set; }

        /// <summary>
        /// Returns false after logging why the sign-on failed: on the Log tab only for a test sign-on,
        /// in the run's log otherwise.
        /// </summary>
        public bool Login(Logging log, bool test = false)
        {
            try
            {
                Session = new AccpacSession();
                Session.Init(string.Empty, "XY", "XY1000", "65A");
                Session.Open(UserId, Password, CompanyId, DateTime.Today);
                SystemDbLink = Session.OpenDBLink(tagDBLinkTypeEnum.DBLINK_SYSTEM, tagDBLinkFlagsEnum.DBLINK_FLG_READWRITE);
                return true;
            }
            catch (Exception ex)
            {
                if (test)
                    log.Screen(Session, "Login", ex);
                else
                    log.Append(Session, "Login", ex);
                return false;
            }
        }

        public void Logoff()
        {
            SystemDbLink = null;
            if (Session == null) return;
            if (Session.IsOpened) Session.Close();
            Session = null;
        }
    }
}
