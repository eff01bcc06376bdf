// Stand-in for Sage 300's COM API (AccpacCOMAPI), which can't be had here. It holds only the members
// that the program calls. The Sage 300 data folder is named by the environment variable
// SAGE300_SHARED_DATA; each company's database is the file COMPANY\<company ID>.xml under it, read
// when a session opens and written when a rate table is inserted or updated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace AccpacCOMAPI
{
    public enum tagDBLinkTypeEnum
    {
        DBLINK_COMPANY = 1,
        DBLINK_SYSTEM = 2
    }

    public enum tagDBLinkFlagsEnum
    {
        DBLINK_FLG_READWRITE = 0,
        DBLINK_FLG_READONLY = 1
    }

    public class AccpacError
    {
        public AccpacError(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    public class AccpacErrors
    {
        private readonly List<AccpacError> _errors = new List<AccpacError>();

        public int Count => _errors.Count;

        public AccpacError Item(int index) => _errors[index];

        public void Clear() => _errors.Clear();

        /// <summary>
        /// Records the error in the list and gives the exception to throw, as the COM API does for a
        /// failed call: the list says why.
        /// </summary>
        internal Exception Raise(string description)
        {
            _errors.Add(new AccpacError(description));
            return new COMException("The Sage 300 call failed.");
        }
    }

    public class AccpacSession
    {
        public const string DataFolderVariable = "SAGE300_SHARED_DATA";

        public AccpacErrors Errors { get; } = new AccpacErrors();
        public bool IsOpened { get; private set; }
        public string CompanyName { get; private set; }
        internal XDocument Database { get; private set; }
        private string _databasePath;
        private bool _initialized;

        public void Init(string objectHandle, string appID, string programName, string appVersion)
        {
            _initialized = true;
        }

        public void Open(string userID, string password, string companyID, DateTime sessionDate)
        {
            if (!_initialized)
                throw Errors.Raise("The session has not been initialized.");
            var dataFolder = Environment.GetEnvironmentVariable(DataFolderVariable);
            if (string.IsNullOrEmpty(dataFolder) || !Directory.Exists(dataFolder))
                throw Errors.Raise("Sage 300 is not installed: " + DataFolderVariable + " names no folder.");
            _databasePath = Path.Combine(dataFolder, "COMPANY", (companyID ?? string.Empty).Trim().ToUpperInvariant() + ".xml");
            if (!File.Exists(_databasePath))
                throw Errors.Raise("Company " + companyID + " does not exist.");
            var database = XDocument.Load(_databasePath);
            var user = database.Root.Elements("USER").FirstOrDefault(u =>
                string.Equals((string)u.Attribute("ID"), (userID ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase));
            if (user == null || !string.Equals((string)user.Attribute("PASSWORD"), password ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                throw Errors.Raise("Invalid user ID or password for company " + companyID + ".");
            Database = database;
            CompanyName = (string)database.Root.Attribute("NAME");
            IsOpened = true;
        }

        public AccpacDBLink OpenDBLink(tagDBLinkTypeEnum linkType, tagDBLinkFlagsEnum flags)
        {
            if (!IsOpened)
                throw Errors.Raise("The session is not open.");
            // linkType is ignored in this stub, so a system link and a company link both reach the
            // same company file, unlike Sage 300, which opens the system database for
            // DBLINK_SYSTEM and the company database for DBLINK_COMPANY.
            return new AccpacDBLink(this, flags == tagDBLinkFlagsEnum.DBLINK_FLG_READONLY);
        }

        internal void SaveDatabase()
        {
            Database.Save(_databasePath);
        }

        public void Close()
        {
            IsOpened = false;
            Database = null;
        }
    }

    public class AccpacDBLink
    {
        internal AccpacDBLink(AccpacSession session, bool readOnly)
        {
            Session = session;
            ReadOnly = readOnly;
        }

        public AccpacSession Session { get; }
        internal bool ReadOnly { get; }

        public void OpenView(string viewID, out AccpacView view)
        {
            var id = viewID.Trim();
            if (id != AccpacView.QueryViewID && !ViewDefinition.All.ContainsKey(id))
                throw Session.Errors.Raise("View " + id + " is not available.");
            view = new AccpacView(this, id);
        }
    }
}
