/*
 * Stores the data manager's tables either in an in-memory DataSet saved as an XML file or in a SQL
 * database reached through OLE DB, ODBC or an external Access process. Storage method and SQL
 * dialect are read lazily from the DB_CONNECT options into static fields, and most methods branch
 * on CurrentSqlMethod: the XML branch edits CurrentDataSet and relies on dsSave, the others build
 * SQL quoted with sL and sR for SqlGetData or SqlExecute. Three system tables, created by
 * DmDatabasePrepare, register tables, hold their settings rows and list drawings. Filling a table
 * turns each block of its drawings into a row, keeping hand-entered columns across refreshes.
 */
namespace lantara.datamngr
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Runtime;
    using Exception = System.Exception;
    using MSDASC;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Odbc;
    using System.Data.OleDb;
    using System.Threading;
    using System.Text;
    using System.Windows.Forms;
    using System.IO;
    using System.Xml;
    using System.Diagnostics;

    using ADOX;
    using ADODB;
    using Excel = Microsoft.Office.Interop.Excel;

    

    /// <summary>
    /// All members are static, so the connection string, catalog, storage method, dialect, cached
    /// data set and logged-in user are shared by every caller in the process; Clear resets the
    /// connection, catalog, user and data set but keeps the resolved method and dialect.
    /// </summary>
    internal class dbUtil
    {


        /// <summary>
        /// The numeric values are what the registry table stores in dmTableType: BaseTable is 1,
        /// View 2, Filter 3 and Query 4, which the literal dmTableType=1 filters elsewhere in this
        /// class rely on. Unknown (0) means no type: DmTableGetId then neither filters by type nor
        /// inserts, and DmGetTables lists every type.
        /// </summary>
        public enum TableType
        {
            Unknown, BaseTable, View, Filter, Query
        };

        /// <summary>
        /// Chooses how data is reached. Xml keeps all tables in one DataSet read from and written
        /// to the catalog file, Ole and Odbc open a new connection for every statement, and Process
        /// hands statements to the dbAccess helper. Unknown only marks that the option has not been
        /// read yet.
        /// </summary>
        public enum SqlMethod
        {
            Unknown, Ole, Odbc, Xml, Process
        };

        /// <summary>
        /// The SQL dialect decides identifier quoting in sL and sR, the column types CreateTable
        /// writes, and which catalog queries list tables, columns and views. It stays Unknown in
        /// Xml mode and is forced to Access for the Process method.
        /// </summary>
        public enum SqlType
        {
            Unknown, Access, MsSql, Oracle, MySql
        };

        /// <summary>
        /// Null means not loaded yet, and the ConnectionString getter then reads it from options
        /// once. An empty string is kept as is, which makes GetConnectionString open the connect
        /// dialog instead of rereading options.
        /// </summary>
        private static string m_connectString = null;
        /// <summary>
        /// Empty means the CurrentCatalog getter derives the catalog again on its next call.
        /// </summary>
        private static string m_currentCatalog = "";

        /// <summary>
        /// Resolved lazily by CurrentSqlMethod; some members read this field directly and so see
        /// Unknown until the property has been read once.
        /// </summary>
        private static SqlMethod m_SqlMethod = SqlMethod.Unknown;
        private static SqlType m_SqlType = SqlType.Unknown;

        /// <summary>
        /// Used only in Xml mode: CurrentDataSet fills it from the catalog file, the XML branches
        /// edit it, dsSave writes it back and DataSetDispose drops it so that the next access reads
        /// the file again.
        /// </summary>
        private static DataSet m_dataSet = null;
        /// <summary>
        /// Helper for the external Access process; the Process method sends SQL text through it and
        /// Clear closes it.
        /// </summary>
        private static dbAccess dbAccess = new dbAccess();
        /// <summary>
        /// Cached login. Null makes the CurrentUser getter run the whole login sequence again,
        /// which CurrentLoginIdString forces when the connection changes.
        /// </summary>
        private static CDmUser m_currentUser = null;

        /// <summary>
        /// Connection string and catalog concatenated at the last IsDmDatabase check, kept next to
        /// that check's result in m_isDmDB.
        /// </summary>
        private static string m_strLastConDB = "";
        private static bool m_isDmDB = false;


        #region Dataset

        
        /// <summary>
        /// Uvolni zdroje
        /// </summary>
        public static void DataSetDispose(bool bSave)
        {            
            // Does nothing when no data set is loaded. With bSave the in-memory tables are written
            // to the current catalog first, so edits made since the last dsSave reach the file
            // before the data set is dropped; without it those edits are lost.
            if (m_dataSet != null)
            {
                if (bSave)
                {
                    dsSave();
                }
                m_dataSet.Dispose();
                // Clearing the field makes the next CurrentDataSet read the catalog file again.
                m_dataSet = null;
            }
        }

        /// <summary>
        /// Return data set
        /// </summary>
        public static DataSet CurrentDataSet
        {
            get
            {
                // This reads the field rather than CurrentSqlMethod, so the guard only passes once
                // the method has been resolved as Xml. Any other method gets a warning and null,
                // which is why callers touch the data set only inside their Xml branches.
                if (m_SqlMethod != SqlMethod.Xml)
                {
                    su.MessageWarning(gc.S("Invalid_DB_definition_mix_XmlMethod_SQL"));
                    return null;
                }

                if (m_dataSet == null)
                {
                    // The fresh data set is assigned to the field before anything else.
                    // DmDatabasePrepare below reaches this property again through its existence
                    // checks, and it then gets this same object instead of starting another load.
                    m_dataSet = new DataSet();
                    // Case-insensitive, so string comparisons in Select filters and sorting ignore
                    // case.
                    m_dataSet.CaseSensitive = false;
                    m_dataSet.DataSetName = "dataManagerDB";

                    // CurrentCatalog falls back to dmdb.xml in the application folder when no
                    // catalog is configured.
                    string strFile = CurrentCatalog;
                    if (!File.Exists(strFile))
                    {
                        // A missing file makes DmDatabasePrepare create the project and system
                        // tables in the empty data set and save them, so the file normally exists
                        // for the read below.
                        DmDatabasePrepare();
                    }
                    else 
                    {
                        // With the BackupDB option at 1, an existing file is copied next to itself
                        // with a .bak extension before loading, e.g. C:\data\plant.xml to
                        // C:\data\plant.bak. The copy is made on every fresh load, replacing the
                        // previous backup.
                        if(Option.GetLastInt("BackupDB")==1)
                        {
                            string bakFile = su.GetDirectoryName(strFile) + '\\' +  su.GetFileNameWithoutExtension(strFile) + ".bak";
                            su.FileCopy(strFile, bakFile);
                        }
                    }

                    // The file is tested again because DmDatabasePrepare may have stopped without
                    // writing it, for example when gc.IsExited is set; the data set then stays
                    // empty.
                    if (!string.IsNullOrEmpty(strFile) && su.FileExists(strFile))
                    {
                        // ReadXml also reads the inline schema that dsSave writes, so column types
                        // and keys are restored with the rows.
                        m_dataSet.ReadXml(strFile);
                    }
                }

                return m_dataSet;
            }
        }

        #endregion

        #region CurrentSqlMethod

        /// <summary>
        /// Return last sql command type
        /// </summary>
        public static SqlMethod CurrentSqlMethod
        {
            get
            {
                // On first read the method comes from options. Process fixes the dialect to
                // Access, Xml leaves it Unknown, and Ole or Odbc read the dialect too unless it
                // was already set.
                if (m_SqlMethod == SqlMethod.Unknown)
                {
                    m_SqlMethod = SetupSqlMethod();
                    gc.DebugMsg("=> m_SqlMethod=" + m_SqlMethod);

                    if (m_SqlMethod == SqlMethod.Process)
                    {
                        m_SqlType = SqlType.Access;
                    }
                    else if (m_SqlMethod != SqlMethod.Xml)
                    {
                        if (m_SqlType == SqlType.Unknown)
                        {
                            m_SqlType = SetupSqlType();
                        }
                    }
                }
                return m_SqlMethod;
            }
            // The setter stores the method only; the dialect, connection string and data set are
            // left as they are.
            set { m_SqlMethod = value; }
        }

        /// <summary>
        /// Return last sql type
        /// </summary>
        public static SqlType CurrentSqlType
        {
            get
            {

                // Resolving CurrentSqlMethod first may already set the dialect. For Xml it stays
                // Unknown, so every dialect test in the SQL branches is false there.
                if (m_SqlType == SqlType.Unknown && CurrentSqlMethod != SqlMethod.Xml)
                {
                    if (CurrentSqlMethod == SqlMethod.Process)
                    {
                        m_SqlType = SqlType.Access;
                    }
                    else if (m_SqlType == SqlType.Unknown)
                    {
                        m_SqlType = SetupSqlType();
                    }
                }

                return m_SqlType;
            }
            set { m_SqlType = value; }
        }

        /// <summary>
        /// Setup CurrentSqlMethod
        /// </summary>
        private static SqlMethod SetupSqlMethod()
        {
            // An empty SqlMethod option means Xml, so a setup with no settings stores its data in
            // an XML file. Matching ignores case, and any value other than odbc, xml or process,
            // such as 'ole' or a typo, gives Ole.
            string strSqlMethod = Option.Get("DB_CONNECT", "SqlMethod");


            gc.DebugMsg("SetupSqlMethod=" + strSqlMethod);

            if (string.IsNullOrEmpty(strSqlMethod))
            {
                su.DebugTrace();
                return SqlMethod.Xml;
            }

            if (strSqlMethod.Equals("odbc", StringComparison.InvariantCultureIgnoreCase))
                return SqlMethod.Odbc;

            if (strSqlMethod.Equals("xml", StringComparison.InvariantCultureIgnoreCase))
                return SqlMethod.Xml;

            if (strSqlMethod.Equals("process", StringComparison.InvariantCultureIgnoreCase))
                return SqlMethod.Process;

            return SqlMethod.Ole;
        }

        /// <summary>
        /// Setup CurrentSqlType
        /// </summary>
        private static SqlType SetupSqlType()
        {
            // An explicit SqlType option wins when it names a known dialect. The value 'unknown'
            // returns Unknown at once, and any other value falls through to guessing from the
            // Provider option.
            string strSqlType = Option.Get("DB_CONNECT", "SqlType");
            if (!string.IsNullOrEmpty(strSqlType))
            {
                if (strSqlType.Equals("access", StringComparison.InvariantCultureIgnoreCase))
                    return SqlType.Access;

                if (strSqlType.Equals("mssql", StringComparison.InvariantCultureIgnoreCase))
                    return SqlType.MsSql;

                if (strSqlType.Equals("mysql", StringComparison.InvariantCultureIgnoreCase))
                    return SqlType.MySql;

                if (strSqlType.Equals("oracle", StringComparison.InvariantCultureIgnoreCase))
                    return SqlType.Oracle;

                if (strSqlType.Equals("unknown", StringComparison.InvariantCultureIgnoreCase))
                    return SqlType.Unknown;
            }


            // Guessing tests lower-case substrings of the provider in a fixed order, so the order
            // decides ties. Text containing 'microsoft' gives Access even if it also contains
            // 'sql'. 'MySQL ODBC' gives MySql before the plain 'sql' test is reached, text
            // containing 'ora' gives Oracle, and 'SQLOLEDB' gives MsSql.
            string connect = Option.Get("DB_CONNECT", "Provider");
            connect = connect.ToLower();

            if (connect.Contains("microsoft"))
                return SqlType.Access;

            if (connect.Contains("mysql"))
                return SqlType.MySql;

            if (connect.Contains("ora"))
                return SqlType.Oracle;

            if (connect.Contains("sql"))
                return SqlType.MsSql;

            return SqlType.Unknown;
        }

        /// <summary>
        /// Setting a login id re-checks the login when there is no user yet or the id differs. When
        /// users are defined in the system table, the cached user is dropped and the CurrentUser
        /// getter is read only for its side effect of logging in again; the resulting user, if any,
        /// then carries the new id.
        /// </summary>
        private static string CurrentLoginIdString
        {
            set
            {
                // Reading CurrentUser here can itself start the login sequence when nobody is
                // logged in yet.
                if (CurrentUser == null || !CurrentUser.LoginIdString.Equals(value))
                {
                    if (HasDefinedUsers)
                    {
                        m_currentUser = null;
                        CDmUser user = CurrentUser;
                    }

                    if (m_currentUser != null)
                    {
                        m_currentUser.LoginIdString = value;
                    }
                }
            }
        }

        public static CDmUser CurrentUser
        {
            get
            {
                // Login runs only while no user is cached. DmDatabasePrepare must succeed first
                // because user rows live in the system table it creates. A failed preparation or
                // an earlier cancelled login returns null without asking again.
                if (m_currentUser == null)
                {
                    if (!DmDatabasePrepare() || gc.IsExited)
                    {
                        return null;
                    }

                    // The last user name and auto-login flag come from the last-used options.
                    string lastName = Option.GetLast("UserName");
                    string lastLogin = Option.GetLast("AutoLogin");

                    // When neither value is stored, the first start logs in as admin with
                    // auto-login and remembers both, so no dialog appears on a fresh setup.
                    if (string.IsNullOrEmpty(lastLogin) && string.IsNullOrEmpty(lastName))
                    {
                        lastName = "admin";
                        lastLogin = "1";

                        Option.SetLast("AutoLogin", lastLogin);
                        Option.SetLast("UserName", lastName);
                    }

                    // Auto-login tries the password kept in the Init2 option. dmGetUser shows a
                    // message and returns null if it does not match, which leads to the dialog
                    // below.
                    if (su.String2Bool(lastLogin))
                    {
                        string pin2 = Option.Get("DB_CONNECT", "Init2");
                        string strPassword = "";
                        // A stored value of one character or less counts as no password, so the
                        // empty string is tried.
                        if(pin2.Length > 1)
                        {
                            // Decoded with su.StrDec, using the same key string that
                            // dmSetNewPassword passes to su.StrEnc.
                            strPassword = su.StrDec(pin2, "64Dv");
                        }
                        m_currentUser = dmGetUser(lastName, strPassword);
                    }

                    // Without auto-login, or after a failed one, the login dialog asks, preset
                    // with the last name.
                    if (m_currentUser == null)
                    {
                        m_currentUser = dbLoginForm.Login(lastName);
                        if (m_currentUser == null)
                        {
                            // A cancelled dialog sets gc.IsExited. After that this getter returns
                            // null without asking again, and DmDatabasePrepare no longer creates
                            // missing tables.
                            gc.IsExited = true;
                        }
                    }
                }
                return m_currentUser;
            }
            // The setter bypasses the login sequence and any password check.
            set { m_currentUser = value; }
        }

        /// <summary>
        /// Doubles single quotes for use inside an SQL string literal and turns null into an empty
        /// string; e.g. O'Neil becomes O''Neil, so the literal reads 'O''Neil'.
        /// </summary>
        private static string EscapeQuotes(string s)
        {
            return s == null ? "" : s.Replace("'", "''");
        }

        /// <summary>
        /// Case-insensitive test against 'admin'; sName must not be null.
        /// </summary>
        public static bool IsAdminName(string sName)
        {
            return sName.Equals("admin", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Changes the logged-in user's password. True comes back only when a user row in the
        /// system table was rewritten; every other path returns false, including the admin one.
        /// </summary>
        public static bool dmSetNewPassword(string strPassword)
        {
            if (m_currentUser == null)
            {
                return false;
            }

            // The admin account has no row in the system table. Its password is kept encoded in
            // the Init1 option, the same one dmGetUser checks.
            if (m_currentUser.IsAdminDm)
            {
                Option.Set("DB_CONNECT", "Init1", su.StrEnc(strPassword, "64Dv"));
                return false;
            }


            // Quotes in the name are doubled so the name can sit inside the SQL literal of the
            // filter.
            string sUserName = m_currentUser.Name == null ? "" : m_currentUser.Name.Replace("'", "''");
            // User rows are global settings rows: dmTableId 0, category 'user', dmName the user
            // name, and dmValue the stored option string.
            string strOpts = SqlGetField(DmTableSystem, "dmValue", "dmTableId = 0 AND dmCategory = 'user' AND dmName='" + sUserName +  "'");
            if (string.IsNullOrEmpty(strOpts))
            {
                return false;
            }
            // CDmUser.GetOpt splits the stored value. Its first part is kept, the new password
            // replaces whatever followed, and the two are joined by ';' and encoded again before
            // the update.
            strOpts = su.StrEnc(CDmUser.GetOpt(strOpts)[0] + ";" + strPassword, "64Dv");
            DmUpdateValueStr(DmTableSystem, "dmValue", strOpts, "dmTableId = 0 AND dmCategory = 'user' AND dmName='" + sUserName + "'");
            
            return true;
        }

        public static bool HasDefinedUsers
        {
            get
            {


                // No system table means no user rows, so dmGetUser can then only accept the admin.
                if (!ExistsTable(DmTableSystem))
                {
                    return false;
                }


                // Counts global rows of category 'user'; one such row is enough.
                return (SqlGetRowsCount(DmTableSystem, "dmTableId = 0 AND dmCategory = 'user'") > 0);
            }
        }

        /// <summary>
        /// Checks a name and password and returns the user object, or null after showing a message.
        /// The admin is checked against the Init1 option alone, so that login works even before the
        /// system table has user rows; its option string is '11111;' followed by the password.
        /// </summary>
        public static CDmUser dmGetUser(string sName, string strPassword)
        {
            string strOpts;

            if (IsAdminName(sName))
            {
                strOpts = Option.Get("DB_CONNECT", "Init1");
                // A value of one character or less is compared raw, so an empty Init1 accepts
                // exactly an empty password.
                if (strOpts.Length > 1)
                {
                    strOpts = su.StrDec(strOpts, "64Dv");
                }

                if (!strOpts.Equals(strPassword))
                {
                    su.MessageInfo(gc.S("Invalid_user_name_or_password"));
                    return null;
                }
                return new CDmUser(1, sName, "11111;" + strOpts);
            }

            // Without user rows, any other name fails silently with null.
            if (!HasDefinedUsers)
            {
                return null;
            }

            // The name is looked up with its quotes doubled. In XML mode the same filter text is
            // handed to DataTable.Select.
            strOpts = SqlGetField(DmTableSystem, "dmValue", "dmTableId = 0 AND dmCategory = 'user' AND dmName='" + sName.Replace("'", "''") + "'");
            if (string.IsNullOrEmpty(strOpts))
            {
                su.MessageInfo(string.Format(gc.S("Invalid_user_name_1"), sName));
                return null;
            }
            // GetOpt must yield at least two parts. The second is the password compared below, and
            // both parts are kept as the new user's option string.
            string[] opt = CDmUser.GetOpt(strOpts);
            strOpts = opt[1];
            if (!strOpts.Equals(strPassword))
            {
                su.MessageInfo(gc.S("Invalid_user_name_or_password"));
                return null;
            }
            return new CDmUser(1, sName, opt[0] + ";" + opt[1]);
        }

        #endregion

        #region CurrentLoginIdString

        /// <summary>
        /// Return connection string
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                if (m_connectString == null)
                {
                    // The first read goes through the setter, so the setter's login check also
                    // runs for a string loaded from options.
                    ConnectionString = Option.Get("DB_CONNECT", "ConnectionString");
                }

                return m_connectString;
            }

            set
            {
                m_connectString = value;
                // Each database keeps its own user rows, so a new non-null string re-checks the
                // login for Ole and Odbc connections. The test reads the raw field, which is still
                // Unknown before CurrentSqlMethod is first read, and Unknown also passes.
                if (m_SqlMethod != SqlMethod.Xml && m_SqlMethod != SqlMethod.Process && value != null)
                {
                    if (!dbConnectForm.IsRunning) //NOTE: => LooP
                    {
                        CurrentLoginIdString = m_connectString;
                    }
                }
            }
        }



        /// <summary>
        /// Finds the catalog name inside the connection string. 'Provider=SQLOLEDB;Data
        /// Source=srv;Initial Catalog=plant' gives 'plant', and 'Provider=...;Data
        /// Source=C:\db\plant.mdb' gives the file path. When neither key is present, or parsing
        /// throws, the CurrentCatalog option is returned.
        /// </summary>
        public static string GetCurrentCatalog()
        {
            try
            {
                // Reading ConnectionString may load it from options first.
                if (m_connectString == null)
                {
                    m_connectString = ConnectionString;
                }
                string[] keyValPair;
                // A server's Data Source may come before its catalog; the Data Source is the
                // catalog only when the string names no other, as an Access file's does.
                string sDataSource = null;
                // Empty segments from doubled or trailing ';' are skipped.
                foreach (string keyVal in m_connectString.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                {
                    // Splitting on '=' keeps only the text up to the next '=', so a value that
                    // itself contains '=' is cut there. A key with an empty value yields one part
                    // and is ignored.
                    keyValPair = keyVal.Split("=".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (keyValPair.Length >= 2)
                    {
                        // Spaces are removed from the key so that 'Initial Catalog' and 'Data
                        // Source' compare equal to the joined spellings.
                        keyValPair[0] = keyValPair[0].Replace(" ", "");
                        // The first Initial Catalog or DATABASE key ends the search at once,
                        // whatever Data Source came before it.
                        if (su.Equals(keyValPair[0], "InitialCatalog") || su.Equals(keyValPair[0], "DATABASE"))
                        {
                            return keyValPair[1];
                        }
                        // Only the first Data Source is remembered.
                        if (su.Equals(keyValPair[0], "DataSource") && sDataSource == null)
                        {
                            sDataSource = keyValPair[1];
                        }
                    }
                }
                if (sDataSource != null)
                {
                    return sDataSource;
                }
            }
            catch (Exception e)
            {
                gc.DebugErrorLog(e, "GetCurrentCatalog");
            }
            return Option.Get("DB_CONNECT", "CurrentCatalog");
        }

        /// <summary>
        /// Return current database file name
        /// </summary>
        public static string CurrentCatalog
        {
            get
            {
                // The catalog is derived only while the cached value is empty. For Ole or Odbc
                // with no catalog in the string or options, it is therefore derived again on every
                // read.
                if (string.IsNullOrEmpty(m_currentCatalog))
                {
                    m_currentCatalog = GetCurrentCatalog();

                    // XML and Process storage fall back to fixed file names in the application
                    // folder: dmdb.xml and dmdb.mdb.
                    if (string.IsNullOrEmpty(m_currentCatalog) && CurrentSqlMethod == SqlMethod.Xml)
                    {
                        m_currentCatalog = su.ApplicationFolder + "dmdb.xml";
                    }

                    if (string.IsNullOrEmpty(m_currentCatalog) && CurrentSqlMethod == SqlMethod.Process)
                    {
                        m_currentCatalog = su.ApplicationFolder + "dmdb.mdb";
                    }
                }

                return m_currentCatalog;
            }
            set
            {
                try
                {
                    // The old catalog's data set is saved and dropped before the field changes,
                    // because dsSave writes to CurrentCatalog. Swapping these steps would write
                    // the old tables into the new file.
                    DataSetDispose(true);
                    string oldName = m_currentCatalog;
                    m_currentCatalog = value;

                    // The new name is persisted, so the option fallback in GetCurrentCatalog and
                    // later sessions see it.
                    Option.Set("DB_CONNECT", "CurrentCatalog" , m_currentCatalog);

                    // In Xml mode the new file is loaded at once, or created by DmDatabasePrepare
                    // when missing, and the login is checked against it.
                    if (CurrentSqlMethod == SqlMethod.Xml)
                    {
                        DataSet ds = CurrentDataSet;
                        CurrentLoginIdString = m_currentCatalog;
                    }
                    else if (CurrentSqlMethod != SqlMethod.Process)
                    {
                        // Nothing is rewritten when either name or the connection string is empty,
                        // or when the name is unchanged and already in the string.
                        if (string.IsNullOrEmpty(oldName) || string.IsNullOrEmpty(m_currentCatalog) ||
                            string.IsNullOrEmpty(m_connectString) ||
                            (su.Equals(oldName, m_currentCatalog) && m_connectString.Contains(oldName)))
                        {
                            return;
                        }
                        // When the cached old name is not literally in the string, for example
                        // because it came from the option, the name parsed from the string is used
                        // instead.
                        if (!m_connectString.Contains(oldName))
                        {
                            oldName = GetCurrentCatalog();
                        }

                        if (m_connectString.Contains(oldName))
                        {
                            // Every occurrence of the old text is replaced: with old 'plantA' and
                            // new 'plantB', '...;Initial Catalog=plantA' becomes '...;Initial
                            // Catalog=plantB'. The Process method keeps only the stored name.
                            m_connectString = m_connectString.Replace(oldName, m_currentCatalog);
                            gc.DebugMsg("CurrentCatalog set  => m_connectString=" + m_connectString);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and the setter never throws; the field and the option
                    // may already hold the new name at that point.
                    gc.DebugError(ex, "TEST CurrentCatalog " + value);
                }
            }
        }
        #endregion

        #region Access

        public static bool TryRunAccess(string strType)
        {
            // Forwards to the dbAccess helper.
            return dbAccess.TryRunAccess(strType);
        }

        public static bool IsRunnedAccess
        {
            get
            {
                return dbAccess.IsRunnedAccess;
            }
        }

        public static void Clear()
        {
            // Saves XML data, closes the Access process and forgets the user, connection string
            // and catalog so that the next use reloads them from options; the resolved method and
            // dialect stay.
            DataSetDispose(true);
            dbAccess.CloseAccess();

            m_currentUser = null;
            m_connectString = null;
            m_currentCatalog = "";
        }
        #endregion

        #region ************************** XML


        /// <summary>
        /// Uloz obsah data setu do XML
        /// </summary>
        /// <returns>TRUE  uspech</returns>
        public static bool dsSave()
        {
            // Writes only when a data set is loaded and a catalog name exists; otherwise returns
            // false. The wait cursor and progress label are restored on success and failure alike,
            // since the catch does not return.
            if (m_dataSet != null && !string.IsNullOrEmpty(CurrentCatalog))
            {
                gc.DebugMsg(" start dsSave");
                Cursor savedC = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                if (gc.Progress != null)
                {
                    gc.Progress.Label3 = gc.S("XML_saving");
                }

                XmlWriter w = null;
                bool b = true;
                try
                {
                    XmlWriterSettings s = new XmlWriterSettings();
                    // Line breaks inside values are normalised to CRLF, and Indent false writes
                    // the document without added whitespace.
                    s.NewLineHandling = NewLineHandling.Replace;
                    s.NewLineChars = "\r\n";
                    s.Encoding = System.Text.Encoding.UTF8;
                    s.ConformanceLevel = ConformanceLevel.Document;
                    s.Indent = false;

                    w = XmlWriter.Create(CurrentCatalog, s);
                    // WriteSchema embeds the schema, which CurrentDataSet's ReadXml uses to
                    // restore column types, keys and the auto-increment first column.
                    m_dataSet.WriteXml(w, XmlWriteMode.WriteSchema);
                }
                catch (Exception e)
                {
                    gc.DebugError(e, "dsSave");
                    b = false;
                }

                // The writer is flushed and closed even after a failed write, so the file handle
                // is released.
                if (w != null)
                {
                    w.Flush();
                    w.Close();
                }

                if (gc.Progress != null)
                {
                    gc.Progress.Label3 = "";
                }

                Cursor.Current = savedC;
                gc.DebugMsg(" stop dsSave");
                return b;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Open an existing or create a new database file (XML or Access)
        /// </summary>
        public static bool OpenOrCreateDB(Form win, bool bNew)
        {
            try
            {
                bool isXml = CurrentSqlMethod == SqlMethod.Xml;
                bool isAccess = CurrentSqlType == SqlType.Access;
                if (!isXml && !isAccess)
                {
                    return false;
                }

                OpenFileDialog dlg = new OpenFileDialog();
                su.AddCustomPlaces(dlg);
                dlg.RestoreDirectory = true;
                dlg.CheckPathExists = true;
                // For a new database the file need not exist yet, so a new name can be typed.
                dlg.CheckFileExists = !bNew;
                dlg.FileName = CurrentCatalog;
                dlg.Title = bNew ? gc.S("New_Database_File") : gc.S("Open_Database_File");

                if (isAccess)
                {
                    dlg.Filter = gc.S("Access_Database") + " (*.mdb)|*.mdb|" + gc.S("Access_Database") + " (*.accdb)|*.accdb|*.* (*.*)|*.*";
                    dlg.DefaultExt = "mdb";
                }
                else
                {
                    dlg.Filter = gc.S("XML_file") + " (*.xml)|*.xml";
                    dlg.DefaultExt = "xml";
                }

                if (dlg.ShowDialog(win) != DialogResult.OK || dlg.FileNames.Length == 0)
                {
                    return false;
                }

                if (isAccess)
                {
                    // The open Access database is closed before its catalog is swapped.
                    dbAccess.CloseDB();
                }

                dm.UserTablePrefix = ""; // no project's prefix while the file is switched: a new file gets what a first start gives it
                // The setter saves and releases the old XML data and stores the new name. For Xml
                // it then loads or creates the file; for Ole it rewrites the Data Source in the
                // connection string.
                CurrentCatalog = dlg.FileName;

                // A new Access file is built by CreateDB, which uses the connection string
                // rewritten above or, for Process, the new catalog name. A new XML file needs no
                // such step, because the setter has already created it.
                if (bNew && isAccess)
                {
                    CreateDB("");
                }
                dm.UserTablePrefix = null; // read again from the new or opened database
                return true;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "OpenOrCreateDB");
            }
            return false;
        }

        #region Names

        /// <summary>
        /// The three system table names share dm.SystemTablePrefix; with the prefix 'dm_' they are
        /// dm_system, dm_table and dm_dwg. This one is the settings table of name/value rows, keyed
        /// by dmTableId, dmCategory, dmName and dmPos.
        /// </summary>
        public static string DmTableSystem
        {
            get { return dm.SystemTablePrefix + "system"; }
        }

        /// <summary>
        /// Registry of user tables, views, filters and queries. Each row holds dmName, dmTableType
        /// (a TableType value) and dmTableParent, which is the registry id of a filter's base
        /// table.
        /// </summary>
        public static string DmTableTable
        {
            get { return dm.SystemTablePrefix + "table"; }
        }

        /// <summary>
        /// Drawing list: one row per drawing path, whose dmId is what data rows store in dmDwgId.
        /// </summary>
        public static string DmTableDwg
        {
            get { return dm.SystemTablePrefix + "dwg"; }
        }

        /// <summary>
        /// Column in every data table that points to the drawing row in DmTableDwg.
        /// </summary>
        public static string DmColumnDwgId
        {
            get { return "dmDwgId"; }
        }

        /// <summary>
        /// Column in every data table holding the block's handle within its drawing; together with
        /// dmDwgId it identifies a row across refreshes.
        /// </summary>
        public static string DmColumnHandle
        {
            get { return "dmHandle"; }
        }

        /// <summary>
        /// First column of every table CreateTable builds; it becomes the auto-increment primary
        /// key.
        /// </summary>
        public static string DmColumnId
        {
            get { return "dmId"; }
        }

        /// <summary>
        /// Column filled from CBlock.GetBlockFlag by Block2Dictionary.
        /// </summary>
        public static string DmColumnFlag
        {
            get { return "dmFlag"; }
        }

        /// <summary>
        /// Full drawing path; lookups by path match this column exactly.
        /// </summary>
        public static string DmColumnDwgPath
        {
            get { return "dwgPath"; }
        }

        /// <summary>
        /// Drawing name without extension; for xref entries the part from the xref delimiter onward
        /// is kept.
        /// </summary>
        public static string DmColumnDwgName
        {
            get { return "dwgName"; }
        }

        #endregion


        /// <summary>
        /// Detects the older layout: a dm_MyDwgList table plus some other table 'dm_X' for which a
        /// table named X also exists, e.g. dm_pipes beside pipes.
        /// </summary>
        public static bool IsDbDM6()
        {

            if (!ExistTables(new string[] { "dm_MyDwgList" }))
            {
                return false;
            }
            // GetTableList leaves out the system tables, and ContainsList tests the name without
            // its 'dm_' prefix.
            List<string> listTables = GetTableList();
            foreach (string sTable in listTables)
            {
                if (sTable.StartsWith("dm_") && sTable != "dm_MyDwgList" && su.ContainsList(listTables, sTable.Substring(3)))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsDmDatabase()
        {
            // True only when all three system tables exist; the connection and catalog checked are
            // recorded with the result.
            m_strLastConDB = m_connectString + m_currentCatalog;        
            m_isDmDB = ExistTables(new string[] { DmTableSystem, DmTableTable, DmTableDwg });
            return m_isDmDB;
        }


        public static bool IsDmSystemTable(string sTableName)
        {
            // Case-insensitive. The project table counts as a system table here, so GetTableList
            // hides it too.
            return (sTableName.Equals(DmTableSystem, StringComparison.InvariantCultureIgnoreCase) ||
                sTableName.Equals(DmTableTable, StringComparison.InvariantCultureIgnoreCase) ||
                sTableName.Equals(DmTableDwg, StringComparison.InvariantCultureIgnoreCase) ||
                sTableName.Equals(dm.ProjectTableName, StringComparison.InvariantCultureIgnoreCase));
        }

        public static bool IsDmSystemColumn(string sColumnName)
        {
            // These are the six columns the data manager maintains itself; everything else in a
            // data table is a user or attribute column.
            return (sColumnName.Equals(DmColumnId, StringComparison.InvariantCultureIgnoreCase) ||
                sColumnName.Equals(DmColumnDwgId, StringComparison.InvariantCultureIgnoreCase) ||
                sColumnName.Equals(DmColumnHandle, StringComparison.InvariantCultureIgnoreCase) ||
                sColumnName.Equals(DmColumnDwgName, StringComparison.InvariantCultureIgnoreCase) ||
                sColumnName.Equals(DmColumnDwgPath, StringComparison.InvariantCultureIgnoreCase) ||
                sColumnName.Equals(DmColumnFlag, StringComparison.InvariantCultureIgnoreCase));
        }

        public static bool IsDmTable(string sTableName)
        {
            // A data table is any non-system table that has both dmDwgId and dmHandle and at least
            // one settings row under its registry entry. The system-table names are compared
            // case-sensitively here.
            if (string.IsNullOrEmpty(sTableName) || sTableName.Equals(DmTableSystem) || sTableName.Equals(DmTableDwg) || sTableName.Equals(DmTableTable))
            {
                return false;
            }

            string[] sCols ={ DmColumnDwgId, DmColumnHandle };
            if (!ExistColumns(sTableName, sCols))
            {
                return false;
            }

            // DmGetSystemData looks the table up with parent -1, so this test never creates a
            // registry entry. No entry and no settings rows both mean 'not a data table'.
            DataTable dtData = DmGetSystemData(sTableName, "", TableType.BaseTable);

            if (dtData == null || dtData.Rows.Count == 0)
            {
                return false;
            }

            return true;
        }

        public static bool ExistsTable(string sTableName)
        {
            // Null or empty names count as absent.
            if (string.IsNullOrEmpty(sTableName))
            {
                return false;
            }

            return ExistTables(new string[] { sTableName });
        }

        public static bool ExistsColumn(string sTableName, string sColumnName)
        {
            // An empty column name is reported as absent without touching the database.
            if (string.IsNullOrEmpty(sColumnName))
            {
                return false;
            }

            string[] sCols ={ sColumnName };
            return ExistColumns(sTableName, sCols);
        }

        /// <summary>
        /// True only when the table exists and contains every listed column. In Xml mode columns
        /// are looked up in the data set; otherwise in the COLUMN_NAME field of GetColumns,
        /// ignoring case. An empty list gives true in Xml mode but false otherwise, because the
        /// flag tested at the end is only set inside the loop.
        /// </summary>
        public static bool ExistColumns(string sTableName, string[] aColumnNames)
        {

            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;

                    if (!ds.Tables.Contains(sTableName))
                    {
                        return false;
                    }
                    foreach (string strCol in aColumnNames)
                    {
                        if (!ds.Tables[sTableName].Columns.Contains(strCol))
                        {
                            return false;
                        }
                    }

                    return true;
                }

                DataTable dtColumns = GetColumns(sTableName);
                if (dtColumns == null)
                {
                    gc.DebugMsg("ExistColumns - dtColumns == null ");
                    return false;
                }
                object val;
                bool b = false;
                foreach (string strCol in aColumnNames)
                {
                    b = false;
                    foreach (DataRow row in dtColumns.Rows)
                    {
                        val = row["COLUMN_NAME"];
                        if (val != null && strCol.Equals(val.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            b = true;
                            break;
                        }
                    }

                    if (!b)
                    {
                        return false;
                    }
                }


                if (b)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "ExistColumn(" + sTableName + "," + su.Array2String(aColumnNames, ";") + ")");
            }
            return false;
        }

        /// <summary>
        /// True only when every listed table exists. Xml checks the data set, while the SQL
        /// dialects ask their catalogs one name at a time and stop at the first missing one. An
        /// empty array is true in Xml mode and false otherwise, since the debug line reads its
        /// first element and the resulting exception is caught.
        /// </summary>
        public static bool ExistTables(string[] aTableNames)
        {
            try
            {


                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;
                    foreach (string strTable in aTableNames)
                    {
                        if (!ds.Tables.Contains(strTable))
                        {
                            return false;
                        }
                    }
                    return true;
                }

                gc.DebugMsg("Test ExistTables (" + aTableNames.Length + ") 1." + aTableNames[0]);

                DataTable dtColumns;
                foreach (string strName in aTableNames)
                {
                    if (CurrentSqlType == SqlType.Oracle)
                    {
                        // Oracle keeps unquoted names in upper case, so UPPER(table_name) is
                        // compared with the upper-cased name.
                        dtColumns = SqlGetData("select * from user_tables where UPPER(table_name) = '" + EscapeQuotes(strName.ToUpper()) + "'");
                    }
                    else if (CurrentSqlType == SqlType.Access)
                    {
                        // Access is asked through MsysObjects rows of type 1. When that read
                        // fails, SqlGetData returns null and the column listing decides instead.
                        dtColumns = SqlGetData("SELECT * from MsysObjects WHERE type = 1 AND name = '" + EscapeQuotes(strName.ToUpper()) + "'");
                        if (dtColumns == null)
                        {
                            gc.DebugMsg("No premission MsysObjects ? => getColumns");
                            dtColumns = GetColumns(strName);
                        }
                    }
                    else
                    {
                        dtColumns = GetColumns(strName);
                    }
                    // A table with no listed columns or no matching row counts as missing.
                    if (dtColumns == null || dtColumns.Rows.Count == 0)
                    {
                        gc.DebugMsg("Table " + strName + " not exists...");
                        return false;
                    }
                }
                gc.DebugMsg(" => OK ");
                return true;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "ExistTable(" + su.Array2String(aTableNames, ";") + ")");
            }
            return false;
        }

        /// <summary>
        /// Creates the table anew with the given columns, dropping any existing one; the first
        /// column always becomes the auto-increment primary key. Returns true when the table was
        /// built and false on any failure.
        /// </summary>
        public static bool CreateTable(String strTable, List<CDmColumn> listCols)
        {
            gc.DebugMsg("CreateTable(" + strTable + ") ");

            bool b = false;
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;
                    if (ds.Tables.Contains(strTable))
                    {
                        // Relations and constraints must be removed before DataSet.Tables.Remove
                        // accepts the table.
                        dsRemoveRelations(strTable);
                        ds.Tables.Remove(strTable);
                    }

                    DataTable dt = new DataTable();
                    dt.TableName = strTable;
                    dt.CaseSensitive = false;

                    // The extended properties mark the table as a base table (1) and stamp
                    // creation and change time; dsSave saves them with the schema.
                    dt.ExtendedProperties.Add("TABLE_TYPE", 1);
                    dt.ExtendedProperties.Add("TABLE_NAME", strTable);
                    dt.ExtendedProperties.Add("DATE_CREATED", DateTime.Now);
                    dt.ExtendedProperties.Add("DATE_MODIFIED", DateTime.Now);

                    string strType;
                    foreach (CDmColumn col in listCols)
                    {
                        // Declared SQL types map to .NET types by substring, tested in this order:
                        // CHAR/TEXT to String, DATE to DateTime, BOOL to Boolean, LONG to Int64,
                        // DOUBLE/REAL/FLOAT to Double, and anything else to Int32. For example,
                        // VARCHAR is String and NUMERIC is Int32.
                        strType = col.Type.ToUpper();
                        if (strType.Contains("CHAR") || strType.Contains("TEXT"))
                        {
                            strType = "String"; //System.String
                        }
                        else if (strType.Contains("DATE"))
                        {
                            strType = "DateTime"; //System.DateTime
                        }
                        else if (strType.Contains("BOOL"))
                        {
                            strType = "Boolean"; //:System.Boolean
                        }
                        else if (strType.Contains("LONG"))
                        {
                            strType = "Int64"; //:System.Int64
                        }
                        else if (strType.Contains("DOUBLE") || strType.Contains("REAL") || strType.Contains("FLOAT"))
                        {
                            strType = "Double"; //:System.Double
                        }
                        else //INTEGER
                        {
                            strType = "Int32"; //System.Int32
                        }

                        // Type.GetType resolves the core System types by full name, e.g.
                        // 'System.Int64'.
                        dt.Columns.Add(col.Name, Type.GetType("System." + strType));
                    }

                    // The first column numbers rows from 1 and serves as primary key, like the
                    // COUNTER or IDENTITY key of the SQL branch.
                    dt.Columns[0].AutoIncrement = true;
                    dt.Columns[0].Unique = true;
                    dt.Columns[0].AutoIncrementSeed = 1;

                    dt.PrimaryKey = new DataColumn[] { dt.Columns[0] };
                    ds.Tables.Add(dt);


                    // System and project tables stop here; data tables also get a relation from
                    // the drawing list.
                    if (IsDmSystemTable(strTable))
                    {
                        return true;
                    }

                    // The relation, named after the table plus the drawing table, links the
                    // drawing list's dmId to this table's dmDwgId, and dsCreateJoinTable follows
                    // it. It needs the drawing table and a dmDwgId column; otherwise Add throws
                    // and false is returned.
                    DataTable dtMother = ds.Tables[DmTableDwg];
                    DataRelation dr = new DataRelation(strTable + DmTableDwg,
                                             dtMother.Columns[DmColumnId], dt.Columns[DmColumnDwgId]);
                    ds.Relations.Add(dr);
                    return true;
                }

                SqlType sType = CurrentSqlType;
                if (sType != SqlType.Access)
                {
                    // Outside Access an existing table is dropped first, with errors only logged,
                    // because the table may simply not exist.
                    SqlExecute("DROP TABLE " + sL + strTable + sR, false);
                }

                string strStm = "create table " + sL + strTable + sR + "(";

                // Keyword appended to the first column for dialects other than Access and Oracle,
                // e.g. IDENTITY or AUTO_INCREMENT.
                string strKey = AutoIncrementKey;

                int i = 0;
                string key1 = "";
                foreach (CDmColumn col in listCols)
                {
                    strStm += sL + col.Name + sR;
                    string strTypeUpper = col.Type.ToUpper();
                    i++;
                    // The first column becomes the key. Access declares COUNTER with an inline
                    // named primary key, and Oracle a NOT NULL NUMBER filled later by a sequence
                    // trigger. Other dialects use their declared type plus the auto-increment
                    // keyword, e.g. '[dmId]INTEGER IDENTITY,'.
                    if (i == 1)
                    {
                        key1 = col.Name;
                        // The constraint is named after the column, e.g. PK_dmId when there is no
                        // user prefix.
                        string strPK = GetObjectName(key1, "PK_");
                        if (sType == SqlType.Access)
                        {
                            strTypeUpper = "COUNTER CONSTRAINT " + strPK + " PRIMARY KEY";
                        }
                        else if (sType == SqlType.Oracle)
                        {
                            strTypeUpper = "NUMBER NOT NULL";
                        }
                        else
                        {
                            strTypeUpper = strTypeUpper + " " + strKey;
                        }

                        strStm += strTypeUpper + ",";
                    }
                    else
                    {
                        int iWidth = col.Width;
                        if (sType == SqlType.Access)
                        {
                            // Access text is capped at 255 characters: a width of 300 becomes
                            // VARCHAR(255), with the width already written.
                            if (iWidth > 255)
                            {
                                iWidth = 255;
                                strTypeUpper = "VARCHAR(" + iWidth + ")";
                            }
                            else if (strTypeUpper == "INTEGER" || strTypeUpper.Contains("NUM"))
                            {
                                // INTEGER and any NUM type become NUMERIC without width.
                                strTypeUpper = "NUMERIC";
                                iWidth = 0;
                            }
                            // Only text types keep a width in Access; dates, numbers and booleans
                            // lose it.
                            if (!strTypeUpper.Contains("CHAR") && !strTypeUpper.Contains("TEXT"))
                            {
                                iWidth = 0;
                            }
                        }
                        else if (sType == SqlType.MsSql)
                        {
                            // SQL Server names: LONG becomes BIGINT, DATE becomes DATETIME, and
                            // any floating type becomes FLOAT.
                            if (strTypeUpper == "LONG")
                            {
                                strTypeUpper = "BIGINT";
                            }
                            else if (strTypeUpper == "DATE")
                            {
                                strTypeUpper = "DATETIME";
                            }
                            else if (strTypeUpper.Contains("DOUBLE") || strTypeUpper.Contains("REAL") || strTypeUpper.Contains("FLOAT"))
                            {
                                strTypeUpper = "FLOAT";
                            }
                        }
                        else if (sType == SqlType.Oracle)
                        {
                            // Oracle names: INT*, NUM* and LONG become NUMBER, TEXT becomes NCLOB,
                            // DATETIME becomes TIMESTAMP and floating types become FLOAT. VARCHAR
                            // becomes VARCHAR2 with character length, e.g. width 50 gives
                            // VARCHAR2(50 CHAR).
                            if (strTypeUpper.StartsWith("INT") || strTypeUpper.Contains("NUM"))
                            {
                                strTypeUpper = "NUMBER";
                            }
                            else if (strTypeUpper == "LONG")
                            {
                                strTypeUpper = "NUMBER";
                            }
                            else if (strTypeUpper == "TEXT")
                            {
                                strTypeUpper = "NCLOB";
                            }
                            else if (strTypeUpper == "DATETIME")
                            {
                                strTypeUpper = "TIMESTAMP";
                            }
                            else if (strTypeUpper.Contains("DOUBLE") || strTypeUpper.Contains("REAL") || strTypeUpper.Contains("FLOAT"))
                            {
                                strTypeUpper = "FLOAT";
                            }

                            if (strTypeUpper == "VARCHAR")
                            {
                                strTypeUpper = "VARCHAR2(" + iWidth + " CHAR)";
                            }
                        }
                        else
                        {
                            // Other dialects store whole numbers as NUMERIC(10,0).
                            if (strTypeUpper == "INTEGER" || strTypeUpper == "LONG")
                            {
                                strTypeUpper = "NUMERIC(10,0)";
                            }
                        }

                        // A positive width is added in parentheses from CDmColumn.WidthPrecision,
                        // unless the type already carries parentheses.
                        if (iWidth > 0 && !strTypeUpper.Contains("("))
                        {
                            strTypeUpper = strTypeUpper + "(" + col.WidthPrecision + ")";
                        }

                        strStm = strStm + strTypeUpper + ",";
                    }
                }

                // Access has already declared its key inline, so only the final comma is replaced
                // by ')'. Other dialects close with a table-level key named from the table, e.g.
                // 'constraint PK_pipes primary key ([dmId]))'.
                if (sType == SqlType.Access)
                {
                    strStm = strStm.Substring(0, strStm.Length - 1) + ")";
                }
                else
                {
                    string strPK = GetObjectName(strTable, "PK_");
                    strStm = strStm + " constraint " + strPK + " primary key (" + sL + key1 + sR + "))";
                }

                gc.DebugMsg("PRED EXecute: " + strStm);
                // The result reflects only the CREATE statement; the Oracle sequence and trigger
                // below do not change it.
                int iR = SqlExecute(strStm);
                b = (iR != -1);
                if (sType == SqlType.Oracle)
                {
                    // Oracle gets a sequence SQ_<table> and a BEFORE INSERT trigger TG_<table>
                    // that fill dmId whenever an insert leaves it null. An old sequence of that
                    // name is dropped first, with errors only logged.
                    string strSQ = GetObjectName(strTable, "SQ_");
                    string strTG = GetObjectName(strTable, "TG_");

                    SqlExecute("DROP SEQUENCE " + strSQ, false);

                    strStm = "CREATE SEQUENCE " + strSQ;
                    SqlExecute(strStm);

                    strStm = "CREATE OR REPLACE TRIGGER " + strTG + " BEFORE INSERT ON " + strTable + " FOR EACH ROW WHEN (new." + DmColumnId + " IS NULL) BEGIN SELECT " + strSQ + ".NEXTVAL INTO :new." + DmColumnId + " FROM dual; END;";
                    SqlExecute(strStm);


                    SqlExecute("COMMIT", false);
                }

            }
            catch (Exception e)
            {
                gc.DebugError(e, "CreateTable");
            }
            return b;
        }


        /// <summary>
        /// Builds a constraint, sequence or trigger name. The user table prefix is stripped from
        /// the table name and put back before the object prefix, and the result is cut to 30
        /// characters. With prefix 'p1_', table 'p1_pipes' and 'SQ_' this gives 'p1_SQ_pipes'.
        /// dm.UserTablePrefix must not be null here.
        /// </summary>
        public static string GetObjectName(string strTable, string strPrefix)
        {
            string strObjName = strTable;
            if (dm.UserTablePrefix.Length > 0 && strTable.StartsWith(dm.UserTablePrefix))
            {
                strObjName = strTable.Substring(dm.UserTablePrefix.Length);
            }

            string strRet = dm.UserTablePrefix + strPrefix + strObjName;
            // The 30-character limit applies to every object name, so two long names may be cut to
            // the same text.
            if (strRet.Length > 30)
            {
                return strRet.Substring(0, 30);
            }
            return strRet;
        }

        public static string AutoIncrementKey
        {
            get
            {
                // An AutoIncrementKey option overrides the keyword. Otherwise Access gets
                // AUTOINCREMENT, MySQL AUTO_INCREMENT, Oracle only 'not null', and SQL Server and
                // unknown dialects IDENTITY.
                string autoIncField = Option.Get("DB_CONNECT", "AutoIncrementKey");
                if(!string.IsNullOrEmpty(autoIncField))
                {
                    return autoIncField;
                }

                SqlType sType = CurrentSqlType;
                if (sType == SqlType.Access)
                {
                    return "AUTOINCREMENT";
                }

                if (sType == SqlType.MySql)
                {
                    return "AUTO_INCREMENT";
                }

                if (sType == SqlType.Oracle)
                {
                    return "not null"; //auto increment is done by sequence and trigger
                }

                return "IDENTITY";
            }
        }

        #region DB content

        /**
        * Nastavi a zascihta DB
        */
        public static bool PrepareProjectTable(bool bClear)
        {
            // Makes sure the project table exists, and with bClear empties an existing one.
            // Returns true when the table existed or was created.
            try
            {
                gc.DebugMsg("PrepareProjectTable");
                if (ExistsTable(dm.ProjectTableName))
                {
                    gc.DebugMsg("ExistsTable(" + dm.ProjectTableName + ") clear=" + bClear);
                    if (bClear)
                    {
                        DmDeleteRows(dm.ProjectTableName, "");
                    }
                    return true;
                }

                System.Collections.Generic.List<CDmColumn> listCols = new System.Collections.Generic.List<CDmColumn>();

                // DmGetAllTables reads dmPrefix of each project row to find that project's
                // registry table.
                listCols.Add(new CDmColumn(DmColumnId, "INTEGER"));
                listCols.Add(new CDmColumn("dmName", "VARCHAR", 50));
                listCols.Add(new CDmColumn("dmPrefix", "CHAR", 15));
                listCols.Add(new CDmColumn("dmDescription", "VARCHAR", 250));
                listCols.Add(new CDmColumn("dmActive", "INTEGER"));
                listCols.Add(new CDmColumn("dmPar", "VARCHAR", 250));
                return CreateTable(dm.ProjectTableName, listCols);
            }
            catch (Exception e)
            {
                gc.DebugError(e, "PrepareProjectTable");
            }
            return false;
        }

        /**
      * Nastavi a zascihta DB
      */
        public static bool DmDatabasePrepare()
        {
            // Creates whatever system tables are missing and reports whether all three exist
            // afterwards. An existing data-manager database returns true at once, even after
            // gc.IsExited was set; otherwise a set exit flag stops here.
            if (IsDmDatabase())
            {
                return true;
            }

            if (gc.IsExited) return false;

            try
            {
                // The project table is created first, without clearing it.
                PrepareProjectTable(false);


                List<CDmColumn> listCols = new List<CDmColumn>();

                // Long text columns get 250 characters on Access, where CreateTable would cap
                // wider text at 255 anyway, and 1024 characters elsewhere.
                int iMax = CurrentSqlType == SqlType.Access ? 250 : 1024;

                if (!ExistsTable(DmTableSystem))
                {
                    gc.DebugMsg("!ExistsTable(" + DmTableSystem + ")");
                    listCols.Clear();
                    // Settings rows: dmTableId is the registry id (0 for global settings), dmName
                    // and dmValue form the pair, dmCategory is a group such as 'struc', 'file' or
                    // 'user', and dmPos gives the order within the group.
                    listCols.Add(new CDmColumn(DmColumnId, "INTEGER"));
                    listCols.Add(new CDmColumn("dmTableId", "INTEGER"));
                    listCols.Add(new CDmColumn("dmName", "VARCHAR", 250));
                    listCols.Add(new CDmColumn("dmValue", "VARCHAR", iMax));
                    listCols.Add(new CDmColumn("dmCategory", "CHAR", 10));
                    listCols.Add(new CDmColumn("dmPos", "INTEGER"));
                    CreateTable(DmTableSystem, listCols);
                }

                if (!ExistsTable(DmTableTable))
                {
                    listCols.Clear();
                    // Registry rows: dmTableParent is 0 except for filters, which carry their base
                    // table's id.
                    listCols.Add(new CDmColumn(DmColumnId, "INTEGER"));
                    listCols.Add(new CDmColumn("dmName", "VARCHAR", 250));
                    listCols.Add(new CDmColumn("dmDesc", "VARCHAR", iMax));
                    listCols.Add(new CDmColumn("dmTableParent", "INTEGER"));
                    listCols.Add(new CDmColumn("dmTableType", "INTEGER"));
                    CreateTable(DmTableTable, listCols);
                }

                if (!ExistsTable(DmTableDwg))
                {
                    listCols.Clear();
                    listCols.Add(new CDmColumn(DmColumnId, "INTEGER"));
                    listCols.Add(new CDmColumn(DmColumnDwgName, "VARCHAR", 250));
                    listCols.Add(new CDmColumn(DmColumnDwgPath, "VARCHAR", iMax));
                    listCols.Add(new CDmColumn("dmDesc", "VARCHAR", iMax));
                    CreateTable(DmTableDwg, listCols);
                }

                // XML storage writes the new tables to the file at once.
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    dsSave();
                }
                else if (CurrentSqlType == SqlType.Access && IsDbDM6())
                {
                    // An Access file in the older layout is reported, not converted.
                    su.MessageInfo("This is old version of datamanager DB.\nUse external program to convert this to DM7 format.");
                }
            }
            catch (Exception e)
            {
                gc.DebugError(e, "DmDatabasePrepare");
            }

            // The result is checked again rather than assumed, since any CreateTable above may
            // have failed.
            return IsDmDatabase();
        }


        #endregion

        #region INSERT

        /// <summary>
        /// Vrati ID v SYSTEM tabuke ktory reprezentuje vykreslu
        /// </summary>
        public static int DmGetDwgId(string strFile)
        {
            // Looks up a drawing's id and adds the drawing when it is not listed yet.
            return DmGetDwgId(strFile, true);
        }

        /// <summary>
        /// Vrati ID v SYSTEM tabuke ktory reprezentuje vykreslu ako XREF
        /// </summary>
        public static int DmGetDwgXrefId(string strFile)
        {
            // Finds the drawing-list id of an xref. Only xref-style paths are considered, and each
            // is resolved with acad.GetValidPathXref before it is compared with strFile. 0 means
            // not found or an error.
            try
            {
                DataRow[] data = SqlGetDataRows(dbUtil.DmTableDwg, "");
                if (data == null || data.Length == 0)
                {
                    return 0;
                }

                string strDwg;
                foreach (DataRow row in data)
                {
                    strDwg = dm.GetValue(row, dbUtil.DmColumnDwgPath);
                    if (!acad.IsXrefPath(strDwg))
                    {
                        continue;
                    }

                    if (su.Equals(strFile, acad.GetValidPathXref(strDwg)))
                    {
                        return su.String2Int(dm.GetValue(row, dbUtil.DmColumnId));
                    }
                }

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmGetDwgId '" + strFile + "'");
            }
            return 0;
        }

        public static string DmGetDwgPath(string sDwgId)
        {
            try
            {
                // sDwgId goes into the filter unquoted, so it must be the numeric id text; an
                // unknown id gives an empty string.
                return SqlGetField(DmTableDwg, DmColumnDwgPath, DmColumnId + "=" + sDwgId);
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmGetDwgPath(" + sDwgId + ")");
            }
            return "";
        }


        /// <summary>
        /// Vrati ID v SYSTEM tabuke ktory reprezentuje vykreslu, ak neexistuje prida ho
        /// </summary>
        public static int DmGetDwgId(string _sDwg, bool bAppendIfNotExist)
        {
            // Returns the drawing's dmId, adding a drawing-list row when the path is missing and
            // bAppendIfNotExist is set. 0 means not found, not added, or an error.
            try
            {
                string sDwg = _sDwg;
                // MySQL reads a backslash in a string literal as an escape, so backslashes are
                // doubled for both the filter and the insert. 'C:\a\b.dwg' is sent as
                // 'C:\\a\\b.dwg' and stored as the original path.
                if (CurrentSqlType == SqlType.MySql)
                {
                    sDwg = _sDwg.Replace("\\", "\\\\"); // Mysql has a problem when it sees '\' insies a string.
                }

                string strWhere = DmColumnDwgPath + "= '" + EscapeQuotes(sDwg) + "'";
                int id = su.String2Int(SqlGetField(DmTableDwg, DmColumnId, strWhere));
                // Ids start above 0, so 0 from an empty lookup means the drawing is not listed.
                if (id > 0)
                {
                    return id;
                }

                if (!bAppendIfNotExist)
                {
                    gc.DebugMsg("file " + sDwg + " is not from db...");
                    return 0;
                }

                string dwgPath = _sDwg;
                // The stored name is the file name without extension. For an xref path, everything
                // from the xref delimiter onward is appended, which keeps entries of different
                // xrefs apart.
                string dwgName = su.GetFileNameWithoutExtension(dwgPath);
                if (acad.IsXrefPath(dwgPath))
                {
                    dwgName += dwgPath.Substring(dwgPath.IndexOf(dm.XREF_NAME_DELIMITER));
                }

                List<string> listKeys = new List<string>() { DmColumnDwgName, DmColumnDwgPath };
                List<object> listValues = new List<object>() { dwgName , sDwg };

                // The new row gets its dmId from the table's auto-increment key, and that id is
                // read back with the same filter rather than taken from the insert.
                DmInsertValues(dbUtil.DmTableDwg, listKeys, listValues);

                id = su.String2Int(SqlGetField(DmTableDwg, DmColumnId, strWhere));
                // An id that is still 0 after the insert is shown as an error, and 0 is returned.
                if (id == 0)
                {
                    gc.DebugMsg(" strFile=" + sDwg + " strWhere=" + strWhere);
                    su.MessageError("File " + sDwg + "\nnot appended into the dwg table...");
                }
                return id;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmGetDwgId '" + _sDwg + "'");
            }
            return 0;
        }


        #endregion

        #region DmTable

        public static string DmTableName(int iTable)
        {
            try
            {
                // Name of the registry entry with this id. An empty string comes back when no row
                // matches; the id as text comes back only when the lookup throws.
                return SqlGetField(DmTableTable, "dmName", DmColumnId + " = " + iTable);
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmTableName");
            }
            return iTable.ToString();
        }


        public static int DmTableType(int iTable)
        {
            try
            {
                // The registry type as a number (a TableType value); 0 when missing.
                return su.String2Int(SqlGetField(DmTableTable, "DmTableType", DmColumnId + " = " + iTable));
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmTableType");
            }
            return 0;
        }

        public static int DmTableType(string sTable)
        {
            try
            {
                // Looks up by name alone, so when a name is registered with several types the
                // first matching row decides.
                return su.String2Int(SqlGetField(DmTableTable, "dmTableType", "dmName = '" + EscapeQuotes(sTable) + "'"));
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmTableType");
            }
            return 0;
        }

        public static int DmTableBaseGetId(string sTable)
        {
            // These wrappers go through DmTableGetId with parent 0, so each of them registers the
            // name when it is not registered yet.
            return DmTableGetId(sTable, TableType.BaseTable, 0);
        }

        public static int DmTableViewGetId(string sName)
        {
            return DmTableGetId(sName, TableType.View, 0);
        }

        public static int DmTableQueryGetId(string sName)
        {
            return DmTableGetId(sName, TableType.Query, 0);
        }


        public static int DmTableGetId(string sTable, TableType tableType)
        {
            return DmTableGetId(sTable, tableType, 0);
        }

        public static int DmTableFilterGetId(string sTable, string sTableParent)
        {
            // A filter is keyed by its parent's registry id. Looking the parent up this way also
            // registers it as a base table when missing.
            return DmTableGetId(sTable, TableType.Filter, DmTableBaseGetId(sTableParent));
        }

        public static int DmTableGetId(string sTable, TableType tableType, int iParentId)
        {
            // Get-or-create lookup in the registry; empty names give 0.
            if (string.IsNullOrEmpty(sTable))
            {
                return 0;
            }

            try
            {
                int iTableType = (int)tableType;
                string strWhere = "dmName = '" + EscapeQuotes(sTable) + "'";
                // Type and parent join the filter only when positive, so Unknown matches any type
                // and parent 0 matches any parent. For example, ('pipes', BaseTable, 0) searches
                // dmName = 'pipes' AND dmTableType=1.
                if (iTableType > 0)
                {
                    strWhere = strWhere + " AND dmTableType=" + iTableType;
                }

                if (iParentId > 0)
                {
                    strWhere = strWhere + " AND dmTableParent=" + iParentId;
                }

                int id = su.String2Int(SqlGetField(DmTableTable, DmColumnId, strWhere));
                // A missing entry is inserted only when a type is given and the parent is not
                // negative. Passing -1 turns the call into a pure lookup, which DmGetSystemData
                // and DmDropTable rely on.
                if (id > 0 || iTableType <= 0 || iParentId < 0)
                {
                    return id;
                }

                List<string> listKeys = new List<string>() { "dmName", "dmTableType", "dmTableParent" };
                List<object> listValues = new List<object>() { sTable, iTableType, iParentId };
                // After the insert the id is read back with the same filter, so in Xml mode it is
                // the value the data table's auto-increment assigned.
                DmInsertValues(dbUtil.DmTableTable, listKeys, listValues);

                return su.String2Int(SqlGetField(DmTableTable, DmColumnId, strWhere));
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmTableGetId");
            }
            return 0;
        }

        #endregion

        #region XLS

        private static string PrepareColName(string sColName)
        {
            // Strips spaces, single quotes and square brackets from both ends of an SQL-style name
            // so it matches a DataTable column: '[dmName]' and 'dmName' in quotes both give
            // dmName.
            return sColName.Trim(" '[]".ToCharArray());
        }



        public static DataTable DataView2Table(DataView obDataView)
        {

            // Copies the rows a DataView shows, in view order and with its filter applied, into a
            // new table of the same structure. A null view throws ArgumentNullException. A row
            // whose copy fails is logged and still added with whatever values were set.
            if (obDataView == null)
            {
                throw new ArgumentNullException("DataView", "Invalid DataView object specified");
            }

            DataTable tbl = obDataView.Table.Clone();

            int i = 0;

            string[] aColNames = new string[tbl.Columns.Count];

            foreach (DataColumn col in tbl.Columns)
            {
                aColNames[i++] = col.ColumnName;
            }

            IEnumerator viewEnumerator = obDataView.GetEnumerator();
            while (viewEnumerator.MoveNext())
            {
                DataRowView drv = (DataRowView)viewEnumerator.Current;
                DataRow dr = tbl.NewRow();

                try
                {
                    foreach (string strColName in aColNames)
                    {
                        dr[PrepareColName(strColName)] = drv[strColName];
                    }

                }
                catch (Exception ex)
                {
                    gc.DebugMsg(ex.Message);
                }
                tbl.Rows.Add(dr);
            }


            return tbl;
        }


        #endregion

        #region OUT

        /// <summary>
        /// Convert dm tag name to database column name
        /// </summary>
        public static string DmTagName2Column(string strTable, string strTag)
        {
            // Resolves a block tag to a column of the data table. A tag that already names a
            // column is returned as is. Otherwise the 'struc' settings are searched for the
            // formula whose tag name equals the tag, and the 'name' row at the same dmPos gives
            // the column: a formula row at position 3 with tag DN leads to the name row at
            // position 3, e.g. PIPE_DN. Null means no match.
            if (ExistsColumn(strTable, strTag))
            {
                return strTag;
            }

            DataTable dt = DmGetSystemData(strTable, "dmCategory = 'struc' AND dmName = 'formula'", TableType.BaseTable);
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }

            DataRow row = null;
            foreach (DataRow rr in dt.Rows)
            {
                if (su.Equals(strTag, CAttrib.Formula2TagName(GetValueStr(rr, "dmValue"))))
                {
                    row = rr;
                    break;
                }
            }

            if (row == null)
            {
                return null;
            }
            int i = 0;

            // Structure settings share dmPos between a column's name, formula, type, width, desc
            // and readonly rows; that position links them.
            i = su.String2Int(GetValueStr(row, "dmPos"));

            dt = DmGetSystemData(strTable, "dmCategory = 'struc' AND dmName = 'name' AND dmPos = " + i, TableType.BaseTable);
            if (dt == null)
            {
                return null;
            }
            try
            {
                // Only the first row is used, since the loop returns at once.
                foreach (DataRow rr in dt.Rows)
                {
                    return GetValueStr(rr, "dmValue");
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmTagName2Column(" + strTable + ", " + strTag + ")");
            }

            return null;
        }

        public static bool ChangedField(string sFile, long lHandle, string strTag, string strValueOld, string strValueNew)
        {
            try
            {
                // Only logs the change; the result is always false.
                gc.DebugMsg(" NIC NEROBIM ChangedField DWG:" + sFile + " lHandle=" + lHandle + "  "  + strTag + "=" + strValueOld + " => " + strValueNew);
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "ChangedField(" + sFile + "," + strTag + "," + strValueOld + "," + strValueNew + ")");
            }
            return false;
        }

        public static bool DmUpdateValues(string sTable, Dictionary<string, string> mapValues, List<CDmColumn> listCols, string strWhere)
        {
            try
            {
                // Sets columns of the rows matching strWhere from a name-to-text map. An empty map
                // changes nothing and returns false.
                if (mapValues.Count == 0)
                {
                    return false;
                }


                if (CurrentSqlMethod == dbUtil.SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;

                    if (!ds.Tables.Contains(sTable))
                    {
                        return false;
                    }

                    DataTable table = ds.Tables[sTable];

                    // Select takes the where clause in DataColumn expression syntax, so SQL-only
                    // functions in strWhere fail here and are caught below.
                    DataRow[] rows = table.Select(strWhere);
                    if (rows == null || rows.Length == 0)
                    {
                        return false;
                    }

                    string strKey;
                    foreach (DataRow row in rows)
                    {
                        foreach (KeyValuePair<string, string> pair in mapValues)
                        {
                            // Keys may be written SQL-style with brackets or quotes. Unknown
                            // columns are skipped silently, and values are converted to each
                            // column's DataType.
                            strKey = PrepareColName(pair.Key);
                            if (table.Columns.Contains(strKey))
                            {
                                row[strKey] = String2Value(pair.Value, table.Columns[strKey]);
                            }
                        }

                    }
                    table.ExtendedProperties["DATE_MODIFIED"] = DateTime.Now;
                    // AcceptChanges commits the edits in memory; nothing reaches the file until
                    // dsSave runs.
                    table.AcceptChanges();
                    return true;
                }

                string strColsVals = "";
                foreach (KeyValuePair<string, string> pair in mapValues)
                {
                    if (strColsVals.Length != 0)
                    {
                        strColsVals += ", ";
                    }

                    // Each value is formatted by its column's declared type in listCols. Outside
                    // Xml, text is quoted with quotes doubled, so the text A'B becomes
                    // [NAME]='A''B'. Dates go through su.String2DateString, empty numbers become
                    // 0, and commas in numbers become dots. Columns missing from listCols are
                    // quoted as text.
                    strColsVals = strColsVals + sL + pair.Key + sR + "=" + GetValueFormat(pair.Key, pair.Value, listCols);
                }

                string strStm = "UPDATE " + sL + sTable + sR + "  SET " + strColsVals + " WHERE " + strWhere;


                int r = SqlExecute(strStm);
                // True means the statement ran, even when it matched no rows; the Xml branch
                // instead returns false when nothing matched.
                return (r != -1);



            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmUpdateValues");
            }
            return false;
        }

        public static int DmGetColumnPos(string strTable, string strColumn)
        {
            // Position of the column's 'name' structure row; 0 when the column has no structure
            // entry, which callers treat as not found.
            DataTable dt = DmGetSystemData(strTable, "dmCategory = 'struc' AND dmName = 'name' AND dmValue = '" + EscapeQuotes(strColumn) + "'", TableType.BaseTable);
            if (dt == null)
            {
                return 0;
            }
            try
            {
                foreach (DataRow rr in dt.Rows)
                {
                    return su.String2Int(GetValueStr(rr, "dmPos"));
                }

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmGetColumnPos(" + strTable + ", " + strColumn + ")");
            }
            return 0;
        }

        public static string DmGetFormula(string strTable, string strColumn)
        {
            // Reads the 'formula' structure row that shares the column's position; null when
            // either row is missing.
            int iPos = DmGetColumnPos(strTable, strColumn);
            if (iPos <= 0)
            {
                gc.DebugMsg("DmGetFormula UNKNOWN - strColumn:" + strColumn + " not found ");
                return null;
            }

            DataTable dt = DmGetSystemData(strTable, "dmCategory = 'struc' AND dmName = 'formula' AND dmPos = " + iPos, TableType.BaseTable);
            if (dt == null)
            {
                return null;
            }

            try
            {
                foreach (DataRow rr in dt.Rows)
                {
                    return GetValueStr(rr, "dmValue");
                }

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmGetFormula(" + strTable + ", " + strColumn + ")");
            }
            return null;
        }

        public static string DmGetDescription(string strTable, string strColumn)
        {
            // Same lookup as DmGetFormula, for the 'desc' row.
            int iPos = DmGetColumnPos(strTable, strColumn);
            if (iPos <= 0)
            {
                gc.DebugMsg("DmGetDescription UNKNOWN - strColumn:" + strColumn + " not found ");
                return null;
            }

            DataTable dt = DmGetSystemData(strTable, "dmCategory = 'struc' AND dmName = 'desc' AND dmPos = " + iPos, TableType.BaseTable);
            if (dt == null)
            {
                return null;
            }

            try
            {
                foreach (DataRow rr in dt.Rows)
                {
                    return GetValueStr(rr, "dmValue");
                }

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmGetDescription(" + strTable + ", " + strColumn + ")");
            }
            return null;
        }

        public static string sL
        {
            get
            {
                // Opening identifier quote per dialect: Oracle uses a space, so names stay
                // unquoted, MySQL uses a backtick, and everything else a square bracket. Together
                // with sR, table 'pipes' is written ' pipes ', '`pipes` ' or '[pipes]'.
                if (CurrentSqlType == SqlType.Oracle)
                {
                    return " ";
                }
                if (CurrentSqlType == SqlType.MySql)
                {
                    return "`";
                }
                return "[";
            }
        }

        public static string sR
        {
            get
            {
                // Closing counterpart of sL; the MySQL one carries a trailing space.
                if (CurrentSqlType == SqlType.Oracle)
                {
                    return " ";
                }
                if (CurrentSqlType == SqlType.MySql)
                {
                    return "` ";
                }
                return "]";
            }
        }

        public static bool DmUpdateValues(string sTable, string strValues, string sWhere)
        {
            try
            {
                // Applies a ready-made SET list such as NAME='x', DN=5 to the rows matching
                // sWhere. In Xml mode the list is parsed into column assignments; a missing table
                // is added empty, and with no matching rows the result is false.
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;

                    if (!ds.Tables.Contains(sTable))
                    {
                        gc.DebugMsg("!table " + sTable);
                        ds.Tables.Add(sTable);
                    }
                    DataTable dt = ds.Tables[sTable];

                    DataRow[] rows = dt.Select(sWhere);
                    if (rows == null || rows.Length == 0)
                    {
                        return false;
                    }

                    // name='value' pairs as SQL takes them: split on commas outside quotes, each on its first '=', '' read as '
                    string[] sValues = System.Text.RegularExpressions.Regex.Split(strValues, ",(?=(?:[^']*'[^']*')*[^']*$)");
                    string[] bb;
                    foreach (DataRow row in rows)
                    {
                        for (int i = 0; i < sValues.Length; i++)
                        {
                            bb = sValues[i].Split("=".ToCharArray(), 2);
                            if (bb.Length > 1)
                            {
                                string v = bb[1].Trim();
                                if (v.Length > 1 && v[0] == '\'' && v[v.Length - 1] == '\'') v = v.Substring(1, v.Length - 2).Replace("''", "'");
                                // For example, the list NAME='a,b', DN=5 sets NAME to a,b and DN
                                // from 5; column names are cleaned by PrepareColName.
                                row[PrepareColName(bb[0])] = v;
                            }
                        }
                    }
                    dt.ExtendedProperties["DATE_MODIFIED"] = DateTime.Now;
                    dt.AcceptChanges();
                    return true;
                }

                // SQL dialects take the SET list verbatim, so its values must already be quoted.
                string strStm = "UPDATE " + sL + sTable + sR + "  SET " + strValues + " WHERE " + sWhere;
                int r = SqlExecute(strStm);
                return (r != -1);

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmUpdateValues");
            }
            return false;
        }

        public static bool DmUpdateValueStr(string sTable, string strColumn, string strValue, string sWhere)
        {
            try
            {

                // Sets one column from text. In SQL the value is always written as a quoted text
                // literal, whatever the column type; DmUpdateValue converts by type instead.
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;

                    if (!ds.Tables.Contains(sTable))
                    {
                        return false;
                    }

                    DataTable dt = ds.Tables[sTable];

                    DataRow[] rows = dt.Select(sWhere);
                    if (rows == null || rows.Length == 0)
                    {
                        return false;
                    }
                    foreach (DataRow row in rows)
                    {
                        // In Xml mode dm.SetValue receives the raw text.
                        dm.SetValue(row, PrepareColName(strColumn), strValue);
                    }
                    dt.ExtendedProperties["DATE_MODIFIED"] = DateTime.Now;
                    dt.AcceptChanges();
                    return true;

                }


                string strSet = sL + strColumn + sR + "=" + GetValueFormat(strValue);
                string strStm = "UPDATE " + sL + sTable + sR + " SET " + strSet + " WHERE " + sWhere;

                int r = SqlExecute(strStm);
                return (r != -1);

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmUpdateValueStr");
            }
            return false;
        }

        public static bool DmUpdateValue(string sTable, string strColumn, string strValue, string sWhere)
        {
            try
            {
                // Like DmUpdateValueStr, except that in SQL the value is converted using the
                // column's type read from the schema. Numbers then go unquoted and text is quoted
                // with its quotes doubled.
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    return DmUpdateValueStr(sTable, strColumn, strValue, sWhere);
                }

                strValue = String2ValueString(strValue, sTable, strColumn);

                string strSet = sL + strColumn + sR + "=" + strValue;
                string strStm = "UPDATE " + sL + sTable + sR + " SET " + strSet + " WHERE " + sWhere;

                int r = SqlExecute(strStm);
                return (r != -1);

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmUpdateValue");
            }
            return false;
        }

        public static Dictionary<string, string> GetColumnFormulas(String strTable)
        {
            // Maps each column name to its formula from the table's structure; an empty formula
            // marks a column the user fills by hand. No structure gives an empty map, and a name
            // listed twice makes Add throw to the caller.
            Dictionary<string, string> retMap = new Dictionary<string, string>();

            List<CDmColumn> listCols = DmGetStructure(strTable);
            if (listCols == null)
            {
                return retMap;
            }

            foreach (CDmColumn col in listCols)
            {
                retMap.Add(col.Name, col.Formula);
            }
            return retMap;
        }

        public static DataTable GetTableWithUserColumns(String strTable)
        {
            // Takes a copy of the hand-filled columns before a refresh wipes the table: columns
            // whose formula is empty, plus the system columns needed to find the rows again.
            // Returns null when the table lacks dmDwgId or dmHandle, when its columns cannot be
            // read, or on error.
            DataTable retTable = null;
            try
            {

                Dictionary<string, string> mapFormula = GetColumnFormulas(strTable);

                DataTable dtSchema = GetColumns(strTable);
                if (dtSchema == null)
                {
                    return null;
                }

                List<string> listColumns = new List<string>();

                string colName;
                foreach (DataRow row in dtSchema.Rows)
                {
                    colName = GetValueStr(row, "COLUMN_NAME");
                    // Columns without any structure entry count as neither and are left out.
                    if ((mapFormula.ContainsKey(colName) && string.IsNullOrEmpty(mapFormula[colName])) ||
                        IsDmSystemColumn(colName))
                    {
                        listColumns.Add(colName);
                    }
                }

                if (!listColumns.Contains(DmColumnDwgId) || !listColumns.Contains(DmColumnHandle))
                {
                    gc.DebugMsg("GetTableWithUserColumns no dm table " + strTable);
                    return null;
                }

                string strCols = "";
                foreach (string s in listColumns)
                {
                    if (strCols.Length > 0)
                    {
                        strCols += ",";
                    }

                    strCols += s;
                }

                gc.DebugMsg(strTable + " no formulas columns=" + strCols);

                // DmGetData fetches only the listed columns, e.g. 'dmId,dmDwgId,dmHandle,NOTE'.
                return DmGetData(strTable, strCols, "", "");
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "GetTableWithUserColumns");
            }
            return retTable;
        }

        public static bool RestoreTableWithUserColumns(String strTable, DataTable dtUser)
        {
            // Writes the snapshot from GetTableWithUserColumns back after a refresh: each snapshot
            // row updates the rebuilt row with the same dmDwgId and dmHandle. A null snapshot, or
            // one without hand-filled columns, is a success with nothing to do.
            if (dtUser == null)
            {
                return true;
            }
            try
            {

                Dictionary<string, string> mapFormula = GetColumnFormulas(strTable);

                List<string> listUserCols = new List<string>();

                foreach (DataColumn col in dtUser.Columns)
                {
                    // Only non-system columns that still have an empty formula are restored, so a
                    // column that has received a formula since the snapshot keeps its computed
                    // values.
                    if (!IsDmSystemColumn(col.ColumnName))
                    {
                        if (mapFormula.ContainsKey(col.ColumnName) && string.IsNullOrEmpty(mapFormula[col.ColumnName]))
                        {
                            listUserCols.Add(col.ColumnName);
                        }
                    }
                }

                gc.DebugMsg(strTable + " RestoreTableWithUserColumns dtUser.Columns=" + dtUser.Columns.Count + " => user col=" + listUserCols.Count);

                if (listUserCols.Count == 0)
                {
                    return true;
                }

                List<CDmColumn> listCols = DmGetStructure(strTable);

                Dictionary<string, string> mapValues = new Dictionary<string, string>();

                string strWhere;
                string strDwgId;
                string strHandle;
                foreach (DataRow row in dtUser.Rows)
                {
                    strDwgId = dm.GetValue(row, DmColumnDwgId);
                    strHandle = dm.GetValue(row, DmColumnHandle);
                    // Rows without both keys cannot be matched and are skipped.
                    if (string.IsNullOrEmpty(strDwgId) || string.IsNullOrEmpty(strHandle))
                    {
                        continue;
                    }
                    mapValues.Clear();
                    foreach (string sColName in listUserCols)
                    {
                        mapValues.Add(sColName, dm.GetValue(row, sColName));
                    }

                    // Both keys go into the filter unquoted, e.g. dmDwgId=4 AND dmHandle=12345. A
                    // block that no longer exists matches nothing, and its values are dropped.
                    strWhere = DmColumnDwgId + "=" + strDwgId + " AND " + DmColumnHandle + "=" + strHandle;

                    DmUpdateValues(strTable, mapValues, listCols, strWhere);
                }

                return true;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "RestoreTableWithUserColumns");
            }
            return false;
        }

        #endregion

        #region Converts

        public static bool DmTableRefresh(string strTable)
        {
            // Rebuilds a whole data table from its drawings. The order matters: the hand-filled
            // columns are copied first, then all rows are deleted, then DmTableFill reinserts the
            // blocks and writes the copy back at its end.
            gc.DebugMsg("DmTableRefresh(" + strTable + ")");
            if (!IsDmTable(strTable))
            {
                gc.DebugMsg("!IsDmTable");
                return false;
            }

            DataTable dtUser = GetTableWithUserColumns(strTable);

            gc.DebugMsg("vyprazdni ju ");
            DmDeleteRows(strTable, "");
            gc.DebugMsg("pred DmTableFill");


            DmTableFill(strTable, dtUser);
            return true;
        }

        public static bool DmTableRefreshDwg(string strTable, List<string> aFiles)
        {
            // Rebuilds only the rows of the listed drawings. Their rows are deleted through a
            // filter like 'dmDwgId IN (3, 7) ' and those drawings are scanned again. The snapshot
            // still covers the whole table, and restoring by dmDwgId and dmHandle leaves the other
            // rows with their own values.
            gc.DebugMsg("DmTableRefresh(" + strTable + ")");
            if (!IsDmTable(strTable))
            {
                gc.DebugMsg("!IsDmTable");
                return false;
            }

            DataTable dtUser = GetTableWithUserColumns(strTable);


            string strWhere = "";
            foreach (string sDwg in aFiles)
            {
                if (strWhere == "")
                {
                    strWhere = DmColumnDwgId + " IN (";
                }
                else
                {
                    strWhere += ", ";
                }

                // DmGetDwgId adds drawings that are not listed yet, so every file gets an id for
                // the filter.
                strWhere += DmGetDwgId(sDwg);
            }
            strWhere += ") ";
            gc.DebugMsg("vyprazdni ju " + strWhere);
            DmDeleteRows(strTable, strWhere);
            gc.DebugMsg("pred DmTableFill");


            DmTableFill(strTable, dtUser, aFiles);
            return true;
        }




        public static bool RefreshSelected(string strTable, CDmRowsObject pRows)
        {

            // Re-reads the selected blocks from their drawings and pushes the values into the open
            // grid through gc.DmForm.SetRowValues; the database rows are not written here. The
            // table defaults to the grid's current one.
            try
            {
                if (string.IsNullOrEmpty(strTable) && gc.DmForm != null)
                {
                    strTable = gc.DmForm.CurrentDmTableName;
                }

                if (string.IsNullOrEmpty(strTable) || pRows == null)
                {
                    return false;
                }

                CScanDbInfo pDbInfo = DmGetScanDbInfo(strTable);
                if (pDbInfo == null)
                {
                    return false;
                }

                List<CDmColumn> listCols = DmGetStructure(strTable);
                if (listCols == null || listCols.Count == 0)
                {
                    return false;
                }
                if (gc.DmForm == null)
                {
                    su.MessageInfo("DEBUG MSG: RefreshSelected gc.DmForm == null");
                }
                CBlock block;
                Dictionary<string, string> mapVals;
                foreach (CDmRowObjectMulti rowMulti in pRows.Rows)
                {
                    gc.DebugMsg("refreshSelected " + rowMulti.File + "\n GetHandle(0)=" + rowMulti.GetHandle(0));

                    Database pDb = acad.GetDatabase(rowMulti.File);

                    if (pDb == null)
                    {
                        // A drawing that cannot be opened ends the loop over drawings.
                        break;
                    }

                    gc.DebugMsg("mam pDb ");
                    int iDwgId = DmGetDwgId(rowMulti.File);
                    gc.DebugMsg("dmDwgId " + iDwgId);

                    // The transaction scopes the reads of the blocks by handle in that drawing.
                    using (Transaction tr = pDb.TransactionManager.StartTransaction())
                    {
                        gc.DebugMsg("start Transaction ");

                        foreach (long handle in rowMulti.Handles)
                        {
                            block = acadUtil.Entity2BlockObj(pDb, handle, pDbInfo);

                            if (acad.IsXrefPath(rowMulti.File))
                            {//NOTE: if file is Xref => base name is always "Model"
                                // The block name gets the xref name and the delimiter in front of
                                // it.
                                block.blockName = acad.GetXrefName(rowMulti.File) + dm.XREF_NAME_DELIMITER + block.blockName;
                            }

                            mapVals = dbUtil.Block2Dictionary(block, listCols);

                            if (gc.DmForm != null)
                            {
                                gc.DmForm.SetRowValues(iDwgId, handle, listCols, mapVals);
                            }
                        }

                    }
                }

                // External drawings are released and XML data saved once, after all drawings are
                // done.
                acad.ExtDwgClear();
                dsSave();
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "RefreshSelected");
            }
            return false;
        }



        /// <summary>
        /// Signature used to marshal FinishedProcessing onto the thread that owns syncCtrl.
        /// </summary>
        private delegate void FinishedProcessingDelegate();

        /// <summary>
        /// Hidden control created on the first caller's thread. Invoke on it runs code on that
        /// thread, and its Name and Tag carry the table name and snapshot to FinishedProcessing.
        /// </summary>
        private static Control syncCtrl = null;


        public static void DmTableFillThread(string strTable, DataTable dtUser)
        {
            // Hands a table and its snapshot to FinishedProcessing on the calling thread by way of
            // a short-lived worker thread. The control is created once and reused, so a second
            // call before the first finishes overwrites Name and Tag.
            if (syncCtrl == null)
            {
                syncCtrl = new Control();
                // CreateControl gives the control a handle on this thread, which Invoke needs.
                syncCtrl.CreateControl();
            }
            syncCtrl.Name = strTable;
            syncCtrl.Tag = dtUser;

            gc.DebugMsg("DmTableFill START");
            Thread thr = new Thread(new ThreadStart(BackgroundProcess));
            thr.Start();
            gc.DebugMsg("DmTableFill STOP");
        }



        /// <summary>
        /// spustene v separatnom threade
        /// </summary>
        public static void BackgroundProcess()
        {
            gc.DebugMsg("BackgroundProcess START");
            // Waits briefly, then runs FinishedProcessing on the control's thread through Invoke,
            // or directly when already on that thread.
            Thread.Sleep(50);

            if (syncCtrl.InvokeRequired)
            {
                syncCtrl.Invoke(new FinishedProcessingDelegate(FinishedProcessing));
            }

            else
            {

                FinishedProcessing();
            }
            gc.DebugMsg("BackgroundProcess STOP");
        }


        public static void FinishedProcessing()
        {

            // Reads back the table name and snapshot stored on syncCtrl; returns early if no
            // control was ever created.
            if (syncCtrl == null)
            {
                gc.DebugMsg("DmTableFill syncCtrl == null");
                return;
            }

            String strTable = syncCtrl.Name;
            object dtUser = syncCtrl.Tag;
        }

        public static void DmTableFill(string strTable, DataTable dtUser)
        {
            // An empty file list tells the main overload to work out the files itself.
            List<string> aFiles = new List<string>();
            DmTableFill(strTable, dtUser, aFiles);
        }

        public static void DmTableFill(string strTable, DataTable dtUser, List<string> aFiles)
        {          

            // Scans drawings and inserts one row per block into the table, then restores the
            // hand-filled columns. With no files given, the table's source setting decides between
            // the current drawing only and every file matched by its 'file' settings. Drawings
            // that cannot be opened or get no id are skipped, and cancelling stops at the next
            // block or file.
            gc.LNDM();
            string strDwg = "";

            Cursor savedC = Cursor.Current;

            try
            {
                // GetTotalMemory forces a full collection before measuring, unless running on
                // Mono.
                gc.DebugMsg("DmTableFill 1 GetTotalMemory( true )=" + GC.GetTotalMemory(Type.GetType("Mono.Runtime") == null) + "   GetTotalMemory( false )=" + GC.GetTotalMemory(false));

                CScanDbInfo dbInfo = DmGetScanDbInfo(strTable);

                if (aFiles.Count <= 0)
                {
                    // bCurrentDWG comes from the last flag of the 'source' resource setting.
                    if (dbInfo.bCurrentDWG)
                    {
                        aFiles = new List<string>();
                        aFiles.Add(acad.CurrentFileName);
                    }
                    else
                    {
                        aFiles = dbUtil.DmGetFiles(strTable);
                    }
                }

                if (dbInfo == null)
                {
                    return;
                }

                if (aFiles == null || aFiles.Count == 0)
                {
                    su.MessageInfo(string.Format(gc.S("None_dwg_for_table_1"), strTable));
                    return;
                }

                List<CDmColumn> listCols = DmGetStructure(strTable);
                if (listCols == null || listCols.Count == 0)
                {
                    gc.DebugMsg("listColumns=0 tab:" + strTable);
                    return;
                }

                Cursor.Current = Cursors.WaitCursor;


                List<CBlock> listBlocks;
                int iDmDwgId;
                int iCountTotal = 0;

                gc.ProgressCreate(gc.DmForm);

                gc.Progress.Label2 = gc.S("Table") + " " + strTable;
                gc.Progress.Label3 = gc.S("data_writting");

                // Progress counts files. Within a file it shows 30% after opening, 50% after
                // reading the blocks, and then 50 + 50 × inserted / total, e.g. 75 after 100 of
                // 200 blocks.
                gc.Progress.TotalFiles = aFiles.Count;

                bool isExited = false;
                foreach (string thisName in aFiles)
                {
                    if (gc.Progress.IsCancelled())
                    {
                        break;
                    }

                    strDwg = thisName;

                    gc.Progress.CurrentFile++;
                    gc.Progress.Label2 = thisName;
                    gc.Progress.Label3 = gc.S("file_opening");
                    gc.DebugMsg("File " + gc.Progress.CurrentFile + " = " + thisName);

                    Database pDb = acad.GetDatabase(thisName);
                    if (pDb == null)
                    {
                        continue;
                    }
                    gc.Progress.PercInCurrentFile = 30;
                    gc.Progress.Label3 = gc.S("attribute_values_loading");
                    // Blocks and their attribute values are read into memory before the drawing is
                    // released, so inserting does not keep the drawing open.
                    listBlocks = acadUtil.GetBlocks(pDb, dbInfo);
                    gc.DebugMsg("Blocks Loaded...");
                    gc.Progress.PercInCurrentFile = 50;
                    
                    acad.Dispose(pDb);

                    gc.Progress.Label3 = gc.S("attribute_values_writting");

                    // Getting the id adds the drawing to the drawing list when missing, so a 0
                    // comes only from a failed insert or lookup.
                    iDmDwgId = DmGetDwgId(thisName);
                    if (iDmDwgId == 0)
                    {
                        gc.DebugMsg("File record " + thisName + "\nnot found in the dwg table...");
                        continue;
                    }

                    int iCount1 = 0;
                    int iTotal = listBlocks.Count;
                    gc.DebugMsg("dwg " + thisName + " id=" + iDmDwgId + " idem zapisovat do DB... pocet blokov:" + iTotal);

                    foreach(CBlock block in listBlocks)
                    {
                        isExited = gc.Progress.IsCancelled();
                        if (isExited)
                        {
                            break;
                        }

                        // A block that reports a different drawing name is stored under that
                        // drawing's id, which is added if needed.
                        int newId = iDmDwgId;

                        if (!string.IsNullOrEmpty(block.dwgName) && !su.Equals(block.dwgName, thisName))
                        {
                            newId = dbUtil.DmGetDwgId(block.dwgName);
                        }

                        // The first failed insert ends this drawing; the next drawing is still
                        // tried.
                        if (!dbUtil.DmInsertBlock(strTable, block, newId, listCols))
                        {
                            gc.DebugMsg(" !DmInsertBlock iCount1=" + iCount1);
                            break;
                        }                        
                       
                        iCountTotal++;
                        iCount1++;
                        gc.Progress.PercInCurrentFile = 50 + 50 * iCount1 / iTotal;

                        // While gc.JeLNDM is false, each drawing stops after dm.UNLEGAL_MAX_BLOCKS
                        // blocks and the whole fill after dm.UNLEGAL_MAX_ROWS rows, the latter
                        // checked between drawings; both show a warning.
                        if (!gc.JeLNDM && iCount1 >= dm.UNLEGAL_MAX_BLOCKS)
                        {
                            su.MessageWarning(string.Format(gc.S("TRIAL_limit_reached_2"), gc.S("limit_sole_dwg_blocks"), dm.UNLEGAL_MAX_BLOCKS));
                            break;
                        }

                        // In Xml mode the data set is saved whenever su.IsDivider accepts the
                        // running total for 2000, so a long fill also writes to disk along the
                        // way.
                        if (m_dataSet != null && su.IsDivider(iCountTotal, 2000))
                        {
                            gc.DebugMsg(" SAVE DataSet at iCountTotal=" + iCountTotal);
                            dsSave();
                        }

                    }

                    gc.DebugMsg("ukonceny zapis do DB...iCount1=" + iCount1);

                    if (isExited)
                    {
                        break;
                    }

                    if (!gc.JeLNDM && iCountTotal >= dm.UNLEGAL_MAX_ROWS)
                    {
                        su.MessageWarning(string.Format(gc.S("TRIAL_limit_reached_2"), gc.S("rows limit"), dm.UNLEGAL_MAX_ROWS));
                        break;
                    }
                    gc.Progress.PercInCurrentFile = 100;
                    if (gc.Progress.IsCancelled())
                    {
                        break;
                    }
                    // DoEvents lets the progress window repaint and react to cancel between
                    // drawings.
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmTableFill " + strDwg + "\n");
                // An exception ends the fill here, before the save, the progress cleanup and the
                // restore below.
                return;
            }

            gc.DebugMsg("DmTableFill 2 GetTotalMemory( true )=" + GC.GetTotalMemory(Type.GetType("Mono.Runtime") == null) + "   GetTotalMemory( false )=" + GC.GetTotalMemory(false));

            // After all drawings, external drawings are released, XML saved, the progress window
            // closed and the cursor restored before the snapshot is written back.
            acad.ExtDwgClear();
            dsSave();

            gc.ProgressDestroy();

            Cursor.Current = savedC;

            gc.DebugMsg("DmTableFill 3 GetTotalMemory( true )=" + GC.GetTotalMemory(Type.GetType("Mono.Runtime") == null) + "   GetTotalMemory( false )=" + GC.GetTotalMemory(false));
            // Restoring comes last so that it updates the rows just inserted.
            RestoreTableWithUserColumns(strTable, dtUser);
        }


        public static Dictionary<String, string> Block2Dictionary(CBlock block, List<CDmColumn> listCols)
        {

            // Turns a block into column-name to text values, one per column of listCols, chosen by
            // each column's formula. Special formulas take the layout, block name, layer,
            // insertion X/Y/Z, X scale or xdata; group columns get no value; any other formula
            // names an attribute. dmFlag is added last, and a null block gives an empty map.
            Dictionary<String, string> mapVals = new Dictionary<string, string>();

            if(block == null )
            {
                return mapVals;
            }

            try
            {

                foreach (CDmColumn col in listCols)
                {
                    if (col == null)
                    {
                        gc.DebugMsg(" !!! Block2Dictionary - col == null ");
                        continue;
                    }
                #region FORMULAS...

                    if (CAttrib.IsEqualFormula(col.Formula, acad.FormulaLayout))
                    {
                        mapVals.Add(col.Name, block.layout);
                    }
                    else if (CAttrib.IsEqualFormula(col.Formula, acad.FormulaBlockName))
                    {
                        mapVals.Add(col.Name, block.blockName);
                    }
                    else if (CAttrib.IsEqualFormula(col.Formula, acad.FormulaGroup))
                    { // NIC
                        continue;
                    }
                    
                    else if (CAttrib.IsEqualFormula(col.Formula, acad.FormulaLayer))
                    {
                        mapVals.Add(col.Name, block.layer);
                    }

                    else if (CAttrib.IsEqualFormula(col.Formula, acad.FormulaInsertX))
                    {
                        mapVals.Add(col.Name, block.pointOrigin.X.ToString());
                    }
                    else if (CAttrib.IsEqualFormula(col.Formula, acad.FormulaInsertY))
                    {
                        mapVals.Add(col.Name, block.pointOrigin.Y.ToString());
                    }
                    else if (CAttrib.IsEqualFormula(col.Formula, acad.FormulaInsertZ))
                    {
                        mapVals.Add(col.Name, block.pointOrigin.Z.ToString());
                    }
                    else if (CAttrib.IsEqualFormula(col.Formula, acad.FormulaScale))
                    {
                        mapVals.Add(col.Name, block.scale.X.ToString());
                    }
                    else if (CAttrib.IsEqualFormula(col.Formula, acad.FormulaLayout))
                    {
                        mapVals.Add(col.Name, block.layout);
                    }
                    else if (CAttrib.IsXDataFormula(col.Formula))
                    {
                        mapVals.Add(col.Name, CAttrib.GetXData(block.dwgName, block.handle, col.Formula));
                    }

                #endregion
                    
                    else
                    { // must have attrib !!!
                        // The formula names the attribute to read.
                        CAttrib attr = acadUtil.GetAttrib(block.pAtribList, col.Formula);

                        string colType = col.Type.ToUpper();
                        bool isText = (colType.Contains("CHAR") || colType.Contains("TEXT"));
                        // A missing attribute leaves numeric columns out. Text columns are filled
                        // with dm.NonAttributeValue when both the formula and that value are set.
                        if (attr == null)
                        {
                            if (!string.IsNullOrEmpty(col.Formula) && !string.IsNullOrEmpty(dm.NonAttributeValue) && isText)
                            {
                                mapVals.Add(col.Name, dm.NonAttributeValue);
                            }
                        }
                        else if (!isText && attr.oValue != null)
                        {
                            // Non-text columns take the attribute's typed value as text, with
                            // commas turned into dots, e.g. 1,5 becomes 1.5. Text columns prefer
                            // the formatted value and fall back to the raw text string.
                            mapVals.Add(col.Name, RemoveComma(attr.oValue.ToString()));
                        }
                        else if (!string.IsNullOrEmpty(attr.valueFormated))
                        {
                            mapVals.Add(col.Name, attr.valueFormated);
                        }
                        else
                        {
                            mapVals.Add(col.Name, attr.textString);
                        }
                    }
                }
                // A second entry for the same column name makes Add throw; the catch then returns
                // the map built so far.
                mapVals.Add(DmColumnFlag, block.GetBlockFlag());
            }
            catch(Exception e)
            {
                gc.DebugError(e, "Block2Dictionary");
            }
            return mapVals;
        }

        public static bool DmInsertBlock(string sTable, CBlock block, int dmDwgId, List<CDmColumn> listCols)
        {

            // Adds the drawing id and block handle to the block's values and inserts the row, each
            // value formatted by its column type from listCols; keys missing from listCols go in
            // as quoted text in SQL.
            Dictionary<String, string> mapVals = Block2Dictionary(block, listCols);
            mapVals.Add("dmDwgId", dmDwgId.ToString());
            mapVals.Add("dmHandle", block.handle.ToString());
            return DmInsertValues(sTable, mapVals, listCols);
        }


        public static bool WriteDataTableToDb(DataTable dt)
        {
            try
            {
                // Replaces the contents of an existing table with the rows of dt, matched by the
                // table name. The table is emptied first. Only columns that dt and the table share
                // are copied, and dmId is left out so that the key is assigned again.
                string sTable = dt.TableName;
                gc.DebugMsg(" WriteDataTableToDb " + sTable);
                if (!ExistsTable(sTable))
                {
                    su.MessageInfo(string.Format(gc.S("Table_not_exists_1"), sTable));
                    return false;
                }

                DmDeleteRows(sTable, "");


                string stCol = "";

                DataTable dtSch = GetColumns(sTable);
                if (dtSch == null)
                {
                    return false;
                }

                Dictionary<string, string> mapCols = new Dictionary<string, string>();

                foreach (DataColumn col in dt.Columns)
                {
                    // dmId is compared case-sensitively here, so only that exact spelling is
                    // skipped.
                    if (col.ColumnName.Equals(dbUtil.DmColumnId))
                    {
                        continue;
                    }

                    foreach (DataRow row in dtSch.Rows)
                    {
                        if (su.Equals(dm.GetValue(row, "COLUMN_NAME"), col.ColumnName))
                        {
                            // The schema's COLUMN_TYPE is kept per column and later used to format
                            // each value.
                            mapCols.Add(col.ColumnName, dm.GetValue(row, "COLUMN_TYPE"));
                            if (stCol.Length > 0)
                            {
                                stCol += ",";
                            }
                            // The column list and the value list follow the same order of
                            // dt.Columns, filtered the same way, so each value lines up with its
                            // column.
                            stCol = stCol + col.ColumnName + " ";
                            break;
                        }
                    }


                }
                gc.DebugMsg(" dt.Columns= " + dt.Columns.Count + " dt.Rows= " + dt.Rows.Count + " mapColumns=" + mapCols.Count);

                DataTable xDt = null;

                DataRow xRow = null;
                if (CurrentSqlMethod == dbUtil.SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;

                    if (!ds.Tables.Contains(sTable))
                    {
                        gc.DebugMsg("!table " + sTable);
                        ds.Tables.Add(sTable);
                    }

                    xDt = ds.Tables[sTable];

                }




                int iCount1 = 0;
                string stVal;
                foreach (DataRow row in dt.Rows)
                {
                    stVal = "";
                    if (CurrentSqlMethod == dbUtil.SqlMethod.Xml)
                    {
                        xRow = xDt.NewRow();
                    }


                    foreach (DataColumn col in dt.Columns)
                    {
                        if (!mapCols.ContainsKey(col.ColumnName))
                        {
                            continue;
                        }

                        if (CurrentSqlMethod == dbUtil.SqlMethod.Xml)
                        {
                            // Xml rows take the original value objects, while SQL text goes
                            // through String2ValueString with the recorded type.
                            dm.SetValue(xRow, PrepareColName(col.ColumnName), dm.GetValueObject(row, col.ColumnName));
                        }
                        else
                        {
                            if (stVal.Length > 0)
                            {
                                stVal += ",";
                            }
                            stVal += String2ValueString(dm.GetValue(row, col.ColumnName), mapCols[col.ColumnName]);

                            if (stVal.Length == 0)
                            {
                                stVal += " ";
                            }


                        }
                    }



                    if (CurrentSqlMethod == dbUtil.SqlMethod.Xml)
                    {
                        xDt.Rows.Add(xRow);
                        xDt.AcceptChanges();
                    }
                    else if (!DmInsertValuesSql(sTable, stCol, stVal))
                    {
                        gc.DebugMsg(" !DmInsertValues " + stCol + " => " + stVal);
                        break;
                    }

                    iCount1++;
                }

                if (CurrentSqlMethod == dbUtil.SqlMethod.Xml)
                {
                    // One save at the end writes all new rows to the file.
                    xDt.ExtendedProperties["DATE_MODIFIED"] = DateTime.Now;
                    xDt.AcceptChanges();
                    dsSave();
                }


                gc.DebugMsg(" Inserted  " + iCount1 + " rows... ");
                return true;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DataTableToDb(" + dt.TableName + ")");
            }
            return false;
        }

        /**
         * Zapise informacie do tebulky
         */
        public static bool DmInsertValues(string sTable, List<string> aCol, List<object> aVal)
        {
            try
            {
                // Inserts one row from parallel lists, using as many pairs as the shorter list
                // has. In SQL every value is sent as a quoted text literal: the values O'Neil and
                // 1 give VALUES ('O''Neil','1'). Empty lists make the trailing-comma cut throw,
                // which returns false.
                int iCount1 = su.Minimum(aCol.Count, aVal.Count);

                if (CurrentSqlMethod == dbUtil.SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;

                    if (!ds.Tables.Contains(sTable))
                    {
                        gc.DebugMsg("!table " + sTable);
                        ds.Tables.Add(sTable);
                    }

                    DataTable dt = ds.Tables[sTable];

                    DataRow row = dt.NewRow();

                    for (int i = 0; i < iCount1; i++)
                    {
                        dm.SetValue(row, PrepareColName(aCol[i]), aVal[i]);
                    }
                    dt.Rows.Add(row);
                    dt.ExtendedProperties["DATE_MODIFIED"] = DateTime.Now;
                    dt.AcceptChanges();
                    return true;
                }

                string sCol = "";
                string sVal = "";

                for (int i = 0; i < iCount1; i++)
                {
                    sCol += aCol[i] + ",";
                    sVal += "'" + EscapeQuotes(su.ToString(aVal[i])) + "',";

                }

                return DmInsertValuesSql(sTable, sCol.Substring(0, sCol.Length - 1), sVal.Substring(0, sVal.Length - 1));

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmInsertValues");
            }
            return false;

        }

        public static bool DmInsertValuesSql(string sTable, string strColumns, string strValues)
        {
            try
            {
                // Runs INSERT with the column and value lists exactly as given, so the caller
                // quotes and formats them. Refused in Xml mode.
                if (CurrentSqlMethod == dbUtil.SqlMethod.Xml)
                {
                    gc.DebugMsg(" !!!! DmInsertValuesSql - CurrentSqlMethod == SqlMethod.Xml ");
                    return false;
                }

                string strSql = "INSERT INTO " + sL + sTable + sR + " (" + strColumns + ") VALUES (" + strValues + ")";

                int iret = SqlExecute(strSql);
                return (iret != -1);

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmInsertValuesSql ");
            }
            return false;
        }


        public static string GetValueFormat(DataGridViewRow row, string sColumn)
        {
            // Quotes a grid cell's value as an SQL text literal.
            return GetValueFormat(dm.GetCellValue(row, sColumn));
        }

        private static string RemoveComma(string str)
        {
            // Normalises a decimal comma to a dot for SQL, e.g. '1,5' to '1.5'; null gives '0'.
            if (str == null)
            {
                return "0";
            }

            if (str.IndexOf(',') >= 0)
            {
                return str.Replace(',', '.');
            }
            return str;
        }

        public static string GetValueFormat( string str)
        {
            // Makes an SQL text literal; in Xml mode the text is returned untouched. Outer quotes
            // are trimmed and doubled quotes reduced before all quotes are doubled again, so input
            // that is already quoted or escaped is not escaped twice: abc, 'abc' and it''s give
            // 'abc', 'abc' and 'it''s', and it's gives 'it''s'. str must not be null.
            if (CurrentSqlMethod == SqlMethod.Xml)
            {
                return str;
            }

            //NOTE: Get out all single qoute
            
                       
                if (str.Contains("'"))//Add single qoute
                {
                    str = str.Trim("'".ToCharArray());
                    if (str.Contains("'"))
                    {//NOTE: Replace single qoute
                        str = str.Replace("''", "'");
                        str = str.Replace("'", "''");
                    }
                }
           
            return "'" + str + "'";
        }

        public static string GetValueFormat(String sColName, String sValue, List<CDmColumn> listCols)
        {
            // Formats a value by its column's declared type in listCols. Outside Xml mode text
            // types become quoted literals. Dates pass through su.String2DateString: an empty
            // result gives null, Oracle gets to_date(..., 'yyyyMMdd') and other dialects a quoted
            // literal. Other empty values give 0, and the rest is converted by type with commas
            // turned into dots. Columns not in listCols, or a null list, are quoted as text.
            if (listCols != null)
            {
                string colType;

                foreach (CDmColumn col in listCols)
                {
                    if (su.Equals(sColName, col.Name))
                    {
                        colType = col.Type.ToLower();
                        if (CurrentSqlMethod != SqlMethod.Xml)
                        {
                            if (colType.Contains("char") || colType.Contains("text"))
                            {
                                return GetValueFormat(sValue);
                            }
                        }

                        if (colType.Contains("date"))
                        {
                            sValue = su.String2DateString(sValue);
                            if (string.IsNullOrEmpty(sValue))
                            {
                                return "null";
                            }
                            if (CurrentSqlType == SqlType.Oracle)
                            {
                                return "to_date('" + sValue + "','yyyyMMdd')";
                            }
                            return "'" + sValue + "'";
                        }

                        if (string.IsNullOrEmpty(sValue))
                        {
                            return "0";
                        }

                        return RemoveComma(String2Object(sValue, colType).ToString());
                    }
                }
            }
            return GetValueFormat(sValue);
        }

        public static object String2Object(string sVal, string strType)
        {
            // Converts text to a typed value by a type name or a numeric type code, and gives the
            // text back for unmatched types. Dates that su.String2Date cannot read give DBNull.
            // Unlike String2Value, a name containing only INT, such as INTEGER, is not taken as a
            // whole number here.
            try
            {
                if (string.IsNullOrEmpty(strType))
                {
                    return sVal;
                }

                strType = strType.ToUpper();
                int t = su.String2Int(strType);
                if (strType.Contains("CHAR") || strType.Contains("TEXT") || strType.Contains("STRING") || t == 130)
                {
                    return sVal;
                }

                if (strType.Contains("DATE") || t == 7 || (t >= 133 && t <= 137))
                {
                    DateTime dt = su.String2Date(sVal);
                    if (dt == DateTime.MinValue)
                    {
                        return DBNull.Value;
                    }

                    return dt;
                }

                if (strType.Contains("BOOL") || t == 11)
                {
                    return su.String2Bool(sVal);
                }

                if (strType.Contains("LONG") || t == 3 || t == 2)
                {
                    return su.String2Long(sVal);
                }

                if (strType.Contains("DOUBLE") || strType.Contains("REAL")
                    || strType.Contains("FLOAT") || strType.Contains("NUMER")
                    || strType.Contains("NUMBER") || strType.Contains("UNSIGN")
                    || t == 131 || t == 139 || t == 4 || t == 5 || t == 14)
                {
                    return su.String2Double(sVal);
                }

                gc.DebugMsg("db.String2Object(" + sVal + ") DataType='" + strType + "'");
                return sVal;
            }
            catch
            {
            }
            return sVal;
        }

        public static string String2ValueString(string sVal, string tblName, string sColName)
        {
            // Looks the column's type up in the schema first; see GetColumnType.
            return String2ValueString(sVal, GetColumnType(tblName, sColName));
        }

        public static string String2ValueString(string sVal, string strType)
        {

            // Returns the value as SQL text. Strings come back already quoted by String2Value,
            // numbers and booleans as their text with commas turned into dots, and dates or
            // unreadable dates through the date formatting of GetValueFormat: a quoted date,
            // to_date(...) on Oracle, or null.
            Object val = String2Value(sVal, strType);
            if (val is DateTime || val is DBNull) // a date is written as the insert path writes it
            {
                // A one-column list whose column is named after strType and typed DATE makes
                // GetValueFormat take its date branch.
                return GetValueFormat(strType, sVal, new List<CDmColumn>() { new CDmColumn(strType, "DATE") });
            }
            string ret = val.ToString();

            if (val.GetType() == "".GetType())
            {
                return ret;
            }

            return RemoveComma(ret);
        }

        public static object String2Value(string sVal, string tblName, string sColName)
        {
            return String2Value(sVal, GetColumnType(tblName, sColName));
        }

        public static object String2Value(string sVal, string strType)
        {
            // Converts text for a column of the given type. Text and unknown types give a quoted
            // SQL literal, dates a DateTime or DBNull, booleans a bool, names with LONG or INT a
            // long, and floating and numeric types a double; Xml mode returns the text untouched.
            // For example, ('O'Neil', 'VARCHAR') gives 'O''Neil'.
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    return sVal;
                }

                gc.DebugMsg("String2Value(" + sVal + "," + strType + ") ");

                if (string.IsNullOrEmpty(strType))
                {
                    return GetValueFormat(sVal);
                }
                strType = strType.ToUpper();

                int t = su.String2Int(strType);
                if (strType.Contains("CHAR") || strType.Contains("TEXT") || strType.Contains("STRING") || t == 130)
                {
                    return GetValueFormat(sVal);
                }

                if (strType.Contains("DATE") || t == 7 || (t >= 133 && t <= 137))
                {
                    DateTime dt = su.String2Date(sVal);
                    if (dt == DateTime.MinValue)
                    {
                        return DBNull.Value;//"NULL"
                    }
                    return dt;
                }

                if (strType.Contains("BOOL") || t == 11)
                {
                    return su.String2Bool(sVal);
                }

                // INT also matches names such as BIGINT, SMALLINT and System.Int32.
                if (strType.Contains("LONG") || strType.Contains("INT") || t == 3 || t == 2)
                {
                    return su.String2Long(sVal);
                }

                if (strType.Contains("DOUBLE") || strType.Contains("REAL")
                    || strType.Contains("FLOAT") || strType.Contains("NUMER")
                    || strType.Contains("NUMBER") || strType.Contains("UNSIGN")
                    || t == 131 || t == 139 || t == 4 || t == 5 || t == 14)
                {
                    return su.String2Double(sVal);
                }

                gc.DebugMsg("db.String2Value(" + sVal + ") DataType='" + strType + "'");
                return GetValueFormat(sVal);

            }
            catch
            {
            }
            // Any conversion error returns the raw text.
            return sVal;
        }

        public static object String2Value(string sVal, DataColumn col)
        {
            // Converts by the DataColumn's .NET type through su.String2Value; with no column the
            // text is returned.
            if (col == null)
            {
                return sVal;
            }

            return su.String2Value(sVal, col.DataType);
        }

        public static bool DmInsertValues(string sTable, Dictionary<string, string> mapValues, List<CDmColumn> listCols)
        {
            // Inserts one row from a column-to-text map. Xml skips unknown columns, strips
            // surrounding single quotes so that values pre-quoted for SQL can be reused, and logs
            // a failing value while still adding the row. SQL formats each value by type when
            // listCols is given and inserts it verbatim when it is null, so the caller must quote
            // it, as DmInsertToSystemTable does.
            try
            {
                if (CurrentSqlMethod == dbUtil.SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;

                    if (!ds.Tables.Contains(sTable))
                    {
                        gc.DebugMsg("!table " + sTable);
                        ds.Tables.Add(sTable);
                    }

                    DataTable dt = ds.Tables[sTable];

                    DataRow row = dt.NewRow();

                    string strKey;
                    foreach (KeyValuePair<string, string> pair in mapValues)
                    {
                        try
                        {
                            strKey = PrepareColName(pair.Key);
                            if (dt.Columns.Contains(strKey))
                            {
                                row[strKey] = String2Value(pair.Value.Trim("'".ToCharArray()), dt.Columns[strKey]);
                            }
                        }
                        catch
                        {
                            gc.DebugMsg("ERROR DmInsertValues:" + pair.Key + "=" + pair.Value);
                        }
                    }

                    dt.Rows.Add(row);
                    dt.ExtendedProperties["DATE_MODIFIED"] = DateTime.Now;
                    dt.AcceptChanges();
                    return true;
                }

                string sCols = "";
                string sVals = "";

                foreach (KeyValuePair<string, string> pair in mapValues)
                {
                    if (sCols.Length != 0)
                    {
                        sCols += ", ";
                        sVals += ", ";
                    }

                    sCols = sCols + sL + pair.Key + sR;
                    if (listCols != null)
                    {
                        sVals += GetValueFormat(pair.Key, pair.Value, listCols);
                    }
                    else
                    {
                        sVals += pair.Value;
                    }
                }
                return DmInsertValuesSql(sTable, sCols, sVals);

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmInsertValues2");
            }
            return false;

        }

        public static int DmInsertToSystemTable(int idTable, List<CDmSettingRow> listRows, string sWhere)
        {
            // Replaces settings rows of one registry id. The rows with dmTableId = idTable,
            // narrowed by sWhere when given, are deleted, then each row of listRows is inserted;
            // idTable 5 with sWhere dmCategory='query' deletes dmTableId=5 AND dmCategory='query'.
            // Returns the count inserted, or -1 at the first failure, with earlier rows left in
            // place.
            try
            {
                string sWhere2 = "";
                if (!string.IsNullOrEmpty(sWhere))
                {
                    sWhere2 = " AND " + sWhere;
                }

                DmDeleteRows(DmTableSystem, "dmTableId=" + idTable + sWhere2);

                int iCountTotal = 0;

                Dictionary<string, string> mapValues = new Dictionary<string, string>();
                // The keys are added once and only their values change per row, so every insert
                // lists the same columns.
                mapValues.Add("dmTableId", "");
                mapValues.Add("dmName", "");
                mapValues.Add("dmValue", "");
                mapValues.Add("dmCategory", "");
                mapValues.Add("dmPos", "");


                foreach (CDmSettingRow r in listRows)
                {
                    mapValues["dmTableId"] = idTable.ToString();
                    // Text values are quoted here because DmInsertValues receives no column list
                    // and passes values on verbatim; the numeric id and position stay unquoted.
                    mapValues["dmName"] = GetValueFormat(r.Name ?? "");
                    mapValues["dmValue"] = GetValueFormat(r.Value ?? "");
                    mapValues["dmCategory"] = GetValueFormat(r.Category ?? "");
                    mapValues["dmPos"] = r.Pos.ToString();

                    if (!DmInsertValues(DmTableSystem, mapValues, null))
                    {
                        return -1;
                    }
                    iCountTotal++;
                }

                return iCountTotal;

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmInsertValues2");
            }
            return -1;
        }



        #endregion

        #region Modify TABLES

        /// <summary>
        /// A method that is used to just delete all the records from a particular Access table
        /// </summary>
        /// <returns>number of deleted records</returns>
        public static int DmDeleteRows(string sTable, string strWhere)
        {
            try
            {
                // Deletes the rows matching strWhere, or all rows for an empty filter, and returns
                // the count; SQL returns the affected rows, or -1 on failure. In Xml mode a
                // missing table gives 0 and the file is saved right away.
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;

                    if (!ds.Tables.Contains(sTable))
                    {
                        return 0;
                    }

                    // DataTable.Select with an empty filter returns every row.
                    DataRow[] rows = ds.Tables[sTable].Select(strWhere);

                    int ll = rows.Length;

                    foreach (DataRow row in rows)
                    {
                        row.Delete();
                    }
                    // AcceptChanges removes the rows marked deleted, so the following save writes
                    // the table without them.
                    ds.Tables[sTable].AcceptChanges();
                    dsSave();
                    return ll;
                }

                string strSql = "DELETE FROM " + sL + sTable + sR;
                if (!string.IsNullOrEmpty(strWhere))
                {
                    strSql += " WHERE " + strWhere;
                }

                return SqlExecute(strSql);
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmDeleteRows");
            }
            return -1;
        }


        /// <summary>
        /// A method that just makes a copy of an existing table. Only works so far in MS Access and MySQL
        /// </summary>
        public static bool SqlMakeCopyTable(String sNameOld, String sNameNew)
        {
            // Copies a table under a new name, dropping any table of that name first, even when
            // the source then turns out to be missing. In Xml mode Clone copies only the
            // structure, not the rows. SQL copies rows with SELECT INTO, or CREATE TABLE AS SELECT
            // on Oracle.
            try
            {
                SqlTableDrop(sNameNew);

                if (!ExistsTable(sNameOld))
                {
                    return false;
                }


                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;

                    DataTable dt = ds.Tables[sNameOld].Clone();
                    dt.TableName = sNameNew;
                    ds.Tables.Add(dt);
                    return true;

                }

                string strStm = "SELECT * INTO " + sL + sNameNew + sR + " FROM " + sL + sNameOld + sR;

                if (CurrentSqlType == SqlType.Oracle)
                {
                    strStm = "CREATE TABLE " + sL + sNameNew + sR + " AS SELECT * FROM " + sL + sNameOld + sR;
                }

                int r = SqlExecute(strStm);
                return (r != -1);

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "SqlMakeCopyTable");
            }
            return false;
        }

        public static bool dsRemoveRelations(String strTable)
        {
            // Removes the data table's relation to the drawing list, found by the name CreateTable
            // gives it, and clears the table's constraints so it can be removed or recreated.
            // Outside Xml mode it does nothing and returns true.
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;
                    if (ds.Relations.Contains(strTable + DmTableDwg))
                    {
                        ds.Relations.Remove(strTable + DmTableDwg);
                    }

                    if (ds.Tables.Contains(strTable))
                    {
                        ds.Tables[strTable].Constraints.Clear();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "dsRemoveRelations(" + strTable + ")");
            }
            return false;
        }

        public static bool SqlRenameTable(String sNameOld, String sNameNew)
        {
            // Renames a table. Xml renames it in place, including its TABLE_NAME property and the
            // drawing relation, and saves; it fails when the old name is missing or the new one is
            // taken. SQL copies the table to the new name and drops the old one, failing when the
            // new name already exists.
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;

                    if (!ds.Tables.Contains(sNameOld) || ds.Tables.Contains(sNameNew))
                    {
                        return false;
                    }

                    ds.Tables[sNameOld].ExtendedProperties["TABLE_NAME"] = sNameNew;
                    ds.Tables[sNameOld].TableName = sNameNew;

                    foreach (DataRelation rr in ds.Relations)
                    {
                        if (rr.RelationName.Equals(sNameOld + DmTableDwg, StringComparison.InvariantCultureIgnoreCase))
                        {
                            rr.RelationName = sNameNew + DmTableDwg;
                        }
                    }
                    dsSave();
                    return true;
                }

                if (ExistsTable(sNameNew))
                {
                    return false;
                }

                if (!SqlMakeCopyTable(sNameOld, sNameNew))
                {
                    return false;
                }

                return SqlTableDrop(sNameOld);
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "SqlRenameTable(" + sNameOld + "," + sNameNew + ")");
            }
            return false;
        }


        public static bool DmTableRename(String sNameOld, String sNameNew)
        {
            // Renames the table and then its base-table registry entry. A failed physical rename
            // is only logged; the registry is updated whenever a table with the new name exists
            // afterwards.
            try
            {
                if (!SqlRenameTable(sNameOld, sNameNew))
                {
                    gc.DebugMsg("DmTableRename STEP1 !SqlRenameTable");
                }

                if (!ExistsTable(sNameNew))
                {
                    gc.DebugMsg("DmTableRename  !ExistsTable(" + sNameNew + ")");

                    return false;
                }

                return DmUpdateValueStr(DmTableTable, "dmName", sNameNew, "dmName='" + EscapeQuotes(sNameOld) + "' AND dmTableType = 1");
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmTableRename(" + sNameOld + "," + sNameNew + ")");
            }
            return false;
        }



        public static bool DmDropTable(string strTable, TableType tType)
        {
            // Removes a table and its registry data. A base table is dropped physically; then the
            // registry entry is looked up without being created, and its settings rows and
            // registry row are deleted. For a base table every child entry and its settings go as
            // well. XML data is saved at the end.
            try
            {


                if (tType == TableType.BaseTable)
                {
                    SqlTableDrop(strTable);
                }

                int id = DmTableGetId(strTable, tType, -1);
                if (id > 0)
                {
                    DmDeleteRows(DmTableSystem, "dmTableId=" + id);
                    DmDeleteRows(DmTableTable, DmColumnId + "=" + id);

                    if (tType == TableType.BaseTable)
                    {
                        // Children are registry rows whose dmTableParent is this id.
                        DataTable dtJoin = DmGetData(DmTableTable, "dmTableParent=" + id, "");
                        if (dtJoin != null)
                        {
                            int iChildId;
                            foreach (DataRow row in dtJoin.Rows)
                            {
                                iChildId = su.String2Int(GetValueStr(row, DmColumnId));
                                if (iChildId > 0)
                                {
                                    DmDeleteRows(DmTableSystem, "dmTableId=" + iChildId);
                                    DmDeleteRows(DmTableTable, DmColumnId + "=" + iChildId);
                                }
                            }
                            DmDeleteRows(DmTableTable, "dmTableParent=" + id);
                        }
                    }
                }

                dsSave();
                return true;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmTableDrop(" + strTable + ")");
            }
            return false;
        }

        /**
         * zrusi tabulku v pripojenej DB, obycajne "dm" tabulky
         */
        public static bool SqlTableDrop(string strTable)
        {
            // Drops a table; a missing table counts as success. Exceptions are swallowed and give
            // false.
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;
                    if (ds.Tables.Contains(strTable))
                    {
                        dsRemoveRelations(strTable);
                        ds.Tables.Remove(strTable);
                    }
                    return true;
                }

                if (ExistsTable(strTable))
                {
                    string strStm = "DROP TABLE " + sL + strTable + sR;

                    int r = SqlExecute(strStm);
                    return (r != -1);
                }
                else
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }


        public static bool OLD_DmTableMakeBackup(string strTable)
        {
            // Copies the table to '<name>_backup'. When name plus suffix exceeds 30 characters,
            // the name is cut to its first 22 characters, so a 28-character name gives 22 + 7 = 29
            // characters.
            string strNewName = strTable + "_backup";
            if (strNewName.Length > 30)
            {
                strNewName = strTable.Substring(0, 22) + "_backup";
            }
            return SqlMakeCopyTable(strTable, strNewName);
        }


        public static bool ExportToXml()
        {
            SqlMethod sqlMethod = CurrentSqlMethod;
            return false;
        }

        public static bool ImportFromXml()
        {
            return false;
        }

        public static bool ImportFromOldMdb()
        {
            SqlType sqlType = CurrentSqlType;
            return false;
        }




        #endregion

        #region GET Data

        public static DataTable DmGetData(string strTable, string strWhat, string strWhere, string strSort)
        {
            // Selects some columns of filtered, sorted rows. Xml filters and sorts through
            // dsGetData and then removes every column not named in strWhat, split on commas, so
            // strWhat must list names here; columns that cannot be removed, such as key columns,
            // stay. SQL builds SELECT strWhat FROM the table.
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {

                    DataTable dt = dsGetData(strTable, strWhere, strSort);
                    if (dt == null)
                    {
                        gc.DebugMsg("DmGetData dt=null ");
                        return dt;
                    }

                    string[] arrCols = strWhat.Split(",".ToCharArray());
                    List<string> listCols = new List<string>();


                    foreach (DataColumn col in dt.Columns)
                    {
                        if (col != null && !su.ContainsList(arrCols, col.ColumnName))
                        {
                            listCols.Add(col.ColumnName);
                        }
                    }


                    foreach (string strCol in listCols)
                    {
                        if (dt.Columns.CanRemove(dt.Columns[strCol]))
                        {
                            dt.Columns.Remove(dt.Columns[strCol]);
                        }
                    }

                    gc.DebugMsg("  => dt=" + dt.Columns.Count);

                    return dt;
                }

                string strState = "SELECT " + strWhat + " FROM " + sL + strTable + sR;
                // Where and sort clauses are added only when longer than three characters, so a
                // clause such as 'a=1' is ignored; null clauses throw and give null.
                if (strWhere.Length > 3)
                {
                    strState = strState + " WHERE " + strWhere;
                }
                if (strSort.Length > 3)
                {
                    strState = strState + " ORDER BY " + strSort;
                }

                return SqlGetData(strState);

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmGetData4");
            }
            return null;
        }


        public static DataTable DmGetData(string strTable, string strWhere, string strSort)
        {
            // Xml mode returns all columns through dsGetData, avoiding the column removal of the
            // four-argument overload.
            if (CurrentSqlMethod == SqlMethod.Xml)
            {
                return dsGetData(strTable, strWhere, strSort);
            }

            return DmGetData(strTable, "*", strWhere, strSort);
        }

        public static DataTable DmGetSystemData(string strWhere)
        {
            // Settings rows sorted by category and then position.
            return DmGetData(DmTableSystem, strWhere, "dmCategory, dmPos");
        }

        public static DataTable DmGetDefaultValues()
        {
            // Global settings have dmTableId 0.
            return DmGetSystemData("dmTableId = 0  AND dmCategory = 'default'");
        }

        public static DataTable DmGetFormDefs()
        {
            // Form definitions use categories starting with 'frm:'.
            return DmGetSystemData("dmTableId = 0  AND dmCategory LIKE 'frm:%'");
        }


        public static int DmRemoveForm(string strName)
        {
            // Removes a form: its entry in the 'frm:name' list, matched by value, and every global
            // row named 'frm:<name>'. The count returned is that of the second delete.
            DmDeleteRows(dbUtil.DmTableSystem, "dmTableId = 0  AND dmCategory = 'frm:name' AND dmValue = '" + EscapeQuotes(strName) + "' ");
            return DmDeleteRows(dbUtil.DmTableSystem, "dmTableId = 0  AND dmName = 'frm:" + EscapeQuotes(strName) + "' ");
        }

        public static int DmSetFormNames(List<String> aList)
        {
            // Replaces the list of form names with aList: one global row per name, with dmName
            // 'frm:<name>', dmValue the name, category 'frm:name' and position 0.
            List<CDmSettingRow> listRows = new List<CDmSettingRow>();
            foreach (string name in aList)
            {
                listRows.Add(new CDmSettingRow("frm:" + name, name, "frm:name", 0));
            }

            return DmInsertToSystemTable(0, listRows, "dmCategory = 'frm:name'");
        }

        public static List<string> DmGetFormNames()
        {
            // Names from the 'frm:name' list, in the settings sort order.
            List<string> listNames = new List<string>();
            DataTable dtForms = DmGetSystemData("dmTableId = 0  AND dmCategory = 'frm:name'");
            if (dtForms != null)
            {
                foreach (DataRow row in dtForms.Rows)
                {
                    listNames.Add(GetValueStr(row, "dmValue"));
                }
            }

            return listNames;
        }


        public static int DmSetForm(string strForm, List<CDmSettingRow> listRows)
        {
            // Replaces the global rows named 'frm:<form>' with listRows and saves XML data.
            int iRet = DmInsertToSystemTable(0, listRows, "dmName = 'frm:" + EscapeQuotes(strForm) + "'");
            dsSave();
            return iRet;
        }

        public static DataTable DmGetForm(string strForm)
        {
            return DmGetSystemData("dmTableId = 0  AND dmName = 'frm:" + EscapeQuotes(strForm) + "'");
        }

        public static DataTable DmGetSystemData(string strTable, string strWhere, TableType tType)
        {
            // Settings rows of a registered table, view, filter or query. The lookup passes parent
            // -1 and never registers, so an unregistered name gives null. Xml mode also returns
            // null when no rows match, while SQL returns an empty table.
            int id = DmTableGetId(strTable, tType, -1);
            if (id <= 0)
            {
                return null;
            }

            if (CurrentSqlMethod == SqlMethod.Xml)
            {

                // A filter of three characters or less is ignored, as in the SQL branch.
                return dsGetData(DmTableSystem, "dmTableId = " + id + (strWhere.Length > 3 ? " AND " + strWhere : ""), "dmCategory, dmPos");
            }


            string strSql = "SELECT * FROM " + sL + DmTableSystem + sR + " WHERE dmTableId=" + id;

            if (strWhere.Length > 3)
            {
                strSql = strSql + " AND " + strWhere;
            }

            strSql = strSql + " ORDER BY dmCategory, dmPos";

            return SqlGetData(strSql);
        }


        public static DataTable dsCreateJoinTable(String stable1, String stable2, List<string> aParentColumn)
        {
            // Xml counterpart of GetSqlJoin: one output row per row of stable1, with the listed
            // columns of stable2 placed first and then all columns of stable1. The stable2 values
            // come from the parent row reached through the relation named stable1 + stable2. Rows
            // without a parent keep those columns empty, and a missing table gives null.
            DataTable ret = new DataTable();
            try
            {
                DataSet ds = CurrentDataSet;

                if (!ds.Tables.Contains(stable1) || !ds.Tables.Contains(stable2))
                {
                    return null;
                }

                string stParent = stable1 + stable2;

                DataTable dtM = ds.Tables[stable1];
                DataTable dtD = ds.Tables[stable2];
                DataRow drM;


                foreach (DataColumn col in dtD.Columns)
                {
                    if (aParentColumn.Contains(col.ColumnName))
                    {
                        ret.Columns.Add(new DataColumn(col.ColumnName, col.DataType));
                    }
                }
                foreach (DataColumn col in dtM.Columns)
                {
                    ret.Columns.Add(new DataColumn(col.ColumnName, col.DataType));
                }



                foreach (DataRow myrow in dtM.Rows)
                {
                    DataRow newrow = ret.NewRow();
                    foreach (DataColumn col in dtM.Columns)
                    {
                        dm.SetValue(newrow, col.ColumnName, dm.GetValue( myrow, col.ColumnName));
                    }
                    // GetParentRow follows the relation CreateTable added, named after both
                    // tables, e.g. 'pipes' plus 'dm_dwg'.
                    drM = myrow.GetParentRow(stParent);
                    if (drM != null)
                    {
                        foreach (DataColumn col in dtD.Columns)
                        {
                            if (aParentColumn.Contains(col.ColumnName))
                            {
                                dm.SetValue(newrow, col.ColumnName, dm.GetValue(drM, col.ColumnName));
                            }
                        }

                    }
                    ret.Rows.Add(newrow);


                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "dsCreateJoinTable(" + stable1 + "/" + stable2 + ")");
            }
            return ret;
        }

        public static DataTable dsGetData(string strTable)
        {
            // Returns the live table of the data set, not a copy, so changes to it change the
            // stored data.
            DataSet ds = CurrentDataSet;

            if (!ds.Tables.Contains(strTable))
            {
                return null;
            }

            return ds.Tables[strTable];
        }
        public static DataTable dsGetData(string strTable, string sFilter)
        {
            return dsGetData(strTable, sFilter, "");
        }

        public static DataTable dsGetData(string strTable, string sFilter, string sSort)
        {
            // Returns a filtered, sorted copy made by DataView.ToTable, so edits to it do not
            // reach the data set. No matching rows give null rather than an empty table. Filter
            // and sort use DataColumn expression syntax.
            DataSet ds = CurrentDataSet;

            try
            {
                if (!ds.Tables.Contains(strTable))
                {
                    gc.DebugMsg("dsGetData !table " + strTable);
                    return null;
                }


                DataView dv = new DataView(ds.Tables[strTable]);

                if (!string.IsNullOrEmpty(sSort))
                {
                    dv.Sort = sSort;
                }

                if (!string.IsNullOrEmpty(sFilter))
                {
                    dv.RowFilter = sFilter;
                }

                if (dv.Count == 0)
                {
                    gc.DebugMsg("dsGetData dv.Count == 0 " + strTable + " sFilter=" + sFilter);
                    return null;
                }

                return dv.ToTable();
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "dsGetData(" + strTable + ")");
            }
            return null;
        }

        public static string GetValueStr(DataRow dr, string sColName)
        {
            // Reads a column as text. The name is cleaned by PrepareColName, a null row or missing
            // column gives an empty string, and DBNull gives an empty string through its ToString.
            if (dr == null)
            {
                return "";
            }

            try
            {
                object obj = dr[PrepareColName(sColName)];
                if (obj != null)
                {
                    // Get rid of the trailing space.
                    return obj.ToString().TrimEnd(new char[] { });
                }
            }
            catch
            {
            }
            return "";
        }
        #endregion

        #region FILES

        public static List<string> DmGetFiles(string strTable)
        {
            // Lists a table's drawing files from its 'file'/'path' settings. Each value starts
            // with a flag, '1' for subfolders, followed by a path or pattern; '.dwg' is removed
            // and added back for the search. '1C:\proj\*' scans C:\proj and subfolders for *.dwg,
            // and '0C:\proj\a' looks for a.dwg in C:\proj only. Values under two characters are
            // skipped, duplicates dropped in first-found order; null means no file settings.
            DataTable dt = DmGetSystemData(strTable, "dmCategory = 'file' AND dmName = 'path'", TableType.BaseTable);
            if (dt == null)
            {
                return null;
            }

            Cursor savedC = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            List<string> retList = new List<string>();
            List<string> tmpList = new List<string>();
            try
            {
                string strValue;
                bool isSubDir;
                foreach (DataRow row in dt.Rows)
                {
                    strValue =  GetValueStr( row, "dmValue");
                    if (strValue.Length < 2)
                    {
                        continue;
                    }

                    isSubDir = strValue[0] == '1';
                    strValue = strValue.Substring(1);
                    if (strValue.EndsWith(".dwg"))
                    {
                        strValue = strValue.Substring(0, strValue.Length - 4);
                    }

                    tmpList.Clear();

                    su.ScanFiles(su.GetDirectoryName(strValue), Path.GetFileName(strValue) + ".dwg", isSubDir, ref tmpList);

                    foreach (string s in tmpList)
                    {
                        if (!retList.Contains(s))
                        {
                            retList.Add(s);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmGetFiles(" + strTable + ")");
            }
            Cursor.Current = savedC;
            return retList;
        }

        #endregion

        #region SCAN

        /// <summary>
        /// Make a dictionary with the fundamentals of how to connect to DB
        /// </summary>
        /// <param name="connectionstring">connection string</param>
        /// <returns>dictionary</returns>

        public static Dictionary<string, string> GetConnectionStringKeysAndValues(string connectionstring)
        {
            // Splits a connection string into a case-insensitive dictionary whose keys are
            // lower-cased with spaces removed: 'Data Source=x;User ID=u' gives datasource=x and
            // userid=u. The value is the text between the first and second '='. A segment without
            // '=' makes singlecon[1] throw, and a repeated key makes Add throw; neither is caught
            // here.
            char[] delim_vc = ";".ToCharArray();
            char delim_ch = '=';
            Dictionary<string, string> conkeys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string[] connectionstrings = connectionstring.Split(delim_vc, StringSplitOptions.RemoveEmptyEntries);
            string connectionkey = string.Empty;
            string connectionvalue = string.Empty;
            string[] singlecon;
            foreach (string constr in connectionstrings)
            {
                singlecon = constr.Split(delim_ch);
                connectionkey = singlecon[0].ToLower();
                connectionkey = connectionkey.Replace(" ", ""); // strip out any and all spaces

                connectionvalue = singlecon[1];
                // the true keys are the lower cased keys minus the blank spaces
                conkeys.Add(connectionkey, connectionvalue);
            }
            return conkeys;
        }

        public static CScanDbInfo DmGetScanDbInfo(string strTable)
        {
            // Builds the block-scan settings of a table. Attributes, block references, AEC objects
            // and dynamic blocks are read, block definitions are not, and the block mask comes
            // from DmGetMask or '*'. The 'resource' settings then adjust these defaults; with
            // none, they stand.
            CScanDbInfo pDbInfo = new CScanDbInfo("*");

            pDbInfo.strBlockMask = DmGetMask(strTable);

            pDbInfo.ReadAtrib = true;
            pDbInfo.ReadBlockRef = true;
            pDbInfo.ReadAecObjects = true;
            pDbInfo.ReadBlockDef = false;  //NOTE: for MTexts in platform DB
            pDbInfo.ReadDynamicBlocks = true;

            if (string.IsNullOrEmpty(pDbInfo.strBlockMask))
            {
                pDbInfo.strBlockMask = "*";
            }

            DataTable dt = DmGetSystemData(strTable, "dmCategory='resource'", TableType.BaseTable);
            if (dt == null)
            {
                return pDbInfo;
            }

            try
            {
                string key;
                string val;
                bool isYes;
                foreach (DataRow r in dt.Rows)
                {
                    key = GetValueStr(r, "dmName");
                    val = GetValueStr(r, "dmValue");
                    if ( su.Equals(key, "source"))
                    {
                        string[] aYes = su.String2Array(val, ".", 4);
                        pDbInfo.bFromModelSpace = su.String2Bool(aYes[0]);
                        pDbInfo.bFromLayouts = su.String2Bool(aYes[1]);
                        pDbInfo.bFromXref = su.String2Bool(aYes[2]);
                        pDbInfo.bCurrentDWG = su.String2Bool(aYes[3]);
                        if (!pDbInfo.bFromLayouts)
                        {
                            pDbInfo.bFromModelSpace = true;
                        }
                        continue;
                    }

                    // Other keys are named after EntType values and switch anonymous blocks,
                    // dynamic blocks or constant attributes. Any such row also turns on empty
                    // blocks and empty attributes.
                    isYes = su.String2Bool(val);

                    if (su.Equals(key, EntType.AnonymousBlock.ToString()))
                    {
                        pDbInfo.ReadAnonymousBlocks = isYes;
                    }
                    else if (su.Equals(key, EntType.DynamicBlock.ToString()))
                    {
                        pDbInfo.ReadDynamicBlocks = isYes;
                    }
                    else if (su.Equals(key, EntType.ConstantAttribute.ToString()))
                    {
                        pDbInfo.ReadConstAttrib = isYes;
                    }

                    pDbInfo.ReadEmptyBlocks = true;
                    pDbInfo.ReadEmptyAttrib = true;
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmGetScanDbInfo(" + strTable + ")");
            }
            return pDbInfo;
        }

        public static string DmGetMask(string strTable)
        {
            // Joins the non-empty 'block'/'mask' settings with commas, e.g. PIPE* and VALVE* give
            // 'PIPE*,VALVE*'. Null means no mask rows; all-empty rows give an empty string, which
            // DmGetScanDbInfo replaces with '*'.
            DataTable dt = DmGetSystemData(strTable, "dmCategory = 'block' AND dmName = 'mask'", TableType.BaseTable);
            if (dt == null)
            {
                return null;
            }

            string strMask = "";
            try
            {
                string sVal;
                foreach (DataRow row in dt.Rows)
                {
                    sVal = GetValueStr( row, "dmValue");
                    if (sVal.Length == 0)
                    {
                        continue;
                    }

                    if (strMask.Length > 0)
                    {
                        strMask += ",";
                    }

                    strMask += sVal;
                }

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmGetMask(" + strTable + ")");
            }
            return strMask;
        }

        public static Dictionary<string, int> GetStrucColumnPos22(DataTable dtStruc)
        {

            // Maps each column name of the 'name' structure rows to its position; a name listed
            // twice makes Add throw.
            Dictionary<string, int> mapCols = new Dictionary<string, int>();

            foreach (DataRow row in dtStruc.Rows)
            {
                if (su.Equals(GetValueStr(row, "dmName"), "name"))
                {
                    mapCols.Add(GetValueStr(row, "dmValue"), su.String2Int(GetValueStr(row, "dmPos")));
                }
            }

            return mapCols;
        }

        public static string GetStrucValue(DataTable dtStruc, string strColName, int iRow)
        {
            // Finds a structure value by setting name and position with a linear search, comparing
            // the stored dmPos text with iRow written as a number. A missing value gives an empty
            // string.
            string strName;
            foreach (DataRow row in dtStruc.Rows)
            {
                strName = GetValueStr(row, "dmName");
                if (GetValueStr(row, "dmPos") == iRow.ToString() && su.Equals(strColName, strName))
                {
                    return GetValueStr(row, "dmValue");
                }
            }
            gc.DebugMsg("GetStrucValue " + strColName + " row " + iRow + " not found ");
            return "";
        }

        public static List<CDmColumn> DmGetStructure(string strTable)
        {

            // Builds the column list of a data table from its 'struc' settings. Each 'name' row
            // whose column really exists yields a CDmColumn with the desc, formula, type, width
            // and readonly values found at the same position. The order follows the settings sort
            // by category and position. Null when no structure or column list is available, or on
            // error.
            List<CDmColumn> listCols = new List<CDmColumn>();
            try
            {
                DataTable dtStruc = DmGetSystemData(strTable, "dmCategory = 'struc'", TableType.BaseTable);
                DataTable dtColumns = GetColumns(strTable);
                if (dtStruc == null || dtColumns == null)
                {
                    gc.DebugMsg("DmGetStructure(" + strTable + ") dtStruc == null || dtColumns == null");
                    return null;
                }

                List<string> listTableCols = new List<string>();
                foreach (DataRow row in dtColumns.Rows)
                {
                    listTableCols.Add(GetValueStr(row, "COLUMN_NAME"));
                }

                string strCol;
                string desc;
                string strFormula;
                string strType;
                string strWidth;
                bool readOnly;

                int pos = 1;
                foreach (DataRow row in dtStruc.Rows)
                {
                    if (!su.Equals(GetValueStr(row, "dmName"), "name"))
                    {
                        continue;
                    }

                    strCol = GetValueStr(row, "dmValue");
                    // A name the table no longer has is skipped, so the result lists only real
                    // columns.
                    if (!su.ContainsList(listTableCols, strCol))
                    {
                        gc.DebugMsg("Column " + strCol + " not found - system DM? dtColumns.Rows=" + dtColumns.Rows.Count);
                        continue;
                    }

                    pos = su.String2Int(GetValueStr(row, "dmPos"));

                    desc = GetStrucValue(dtStruc, "desc", pos);
                    strFormula = GetStrucValue(dtStruc, "formula", pos);
                    strType = GetStrucValue(dtStruc, "type", pos);
                    strWidth = GetStrucValue(dtStruc, "width", pos);
                    readOnly = su.String2Bool(GetStrucValue(dtStruc, "readonly", pos));
                    listCols.Add(new CDmColumn(strCol, desc, strFormula, strType, strWidth, readOnly));
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmGetStructure(" + strTable + ")");
                return null;
            }
            return listCols;
        }

        public static bool OLD_DmTableRestoreCellsFromBackup(string strTable)
        {
            string strBackup = strTable + "_backup";
            if (strBackup.Length > 30)
            {
                strBackup = strTable.Substring(0, 22) + "_backup";
            }
            return SqlTableDrop(strBackup);
        }

        #endregion

        #region SQL server

        public static string GetConnectionString()
        {
            // Returns the connection string, asking for one when none is set outside Xml mode. The
            // connect dialog runs under MyCultureOverride; cancelling sets gc.IsExited and gives
            // an empty string, and OK stores the string, running the login check, before the
            // project dialog opens. While the connect dialog is already open an empty string is
            // returned, so it is not opened a second time.
            if (string.IsNullOrEmpty(ConnectionString) && m_SqlMethod != SqlMethod.Xml)
            {
                if (dbConnectForm.IsRunning)
                {
                    return "";
                }

                using (new MyCultureOverride())
                {
                    dbConnectForm frmSQL = new dbConnectForm();
                    if (frmSQL.ShowDialog() != DialogResult.OK)
                    {
                        gc.IsExited = true;
                        return "";
                    }


                    ConnectionString = frmSQL.ConnectionString;

                    dbProjectForm frm = new dbProjectForm();
                    frm.ShowDialog();
                }
            }

            return m_connectString;
        }


        #endregion

        #region Sql Info
        /// <summary>
        /// funkcia pre access, odbc a ole 
        /// </summary>
        public static DataTable GetColumnsFromSql(string strSql)
        {
            // Lists the columns a statement returns. ODBC and OLE DB first run it with
            // CommandBehavior.SchemaOnly and convert the reader's schema table with GetColumns; if
            // that yields no rows or throws, the statement is executed in full and the result's
            // columns are listed. Xml mode and empty statements give null.
            if (CurrentSqlMethod == SqlMethod.Xml || string.IsNullOrEmpty(strSql))
            {
                return null;
            }

            try
            {
                string strCon = GetConnectionString();
                // An empty string means no connection could be obtained, possibly after the dialog
                // was cancelled.
                if (strCon == string.Empty)
                {
                    gc.DebugMsg("GetSchemaTable EMPTY ConnectionString ");
                    return null;
                }

                if (CurrentSqlMethod == SqlMethod.Odbc)
                {
                    gc.DebugMsg("PRED OdbcConnection: " + strCon);
                    using (OdbcConnection connObj = new OdbcConnection(strCon))
                    {
                        connObj.Open();
                        OdbcCommand cmd = new OdbcCommand
                        {
                            Connection = connObj,
                            CommandText = strSql
                        };

                        OdbcDataReader rdr = cmd.ExecuteReader(CommandBehavior.SchemaOnly);
                        DataTable schemaTable = rdr.GetSchemaTable();
                        DataTable dRet = null;
                        if (schemaTable != null)
                        {
                            dRet = GetColumns(schemaTable);
                        }

                        rdr.Close();
                        connObj.Close();

                        if (dRet != null && dRet.Rows.Count > 0)
                        {
                            return dRet;
                        }

                    }
                }

                if (CurrentSqlMethod == SqlMethod.Ole)
                {

                    using (OleDbConnection connObj = new OleDbConnection(strCon))
                    {
                        connObj.Open();

                        OleDbCommand cmd = new OleDbCommand
                        {
                            Connection = connObj,
                            CommandText = strSql
                        };

                        OleDbDataReader rdr = cmd.ExecuteReader(CommandBehavior.SchemaOnly);
                        DataTable schemaTable = rdr.GetSchemaTable();
                        DataTable dRet = null;
                        if (schemaTable != null)
                        {
                            gc.DebugMsg("GetColumnsFromSql schemaTable.Rows=" + schemaTable.Rows.Count + " schemaTable.Cols=" + schemaTable.Columns.Count);
                            dRet = GetColumns(schemaTable);
                            if (dRet != null)
                            {
                                gc.DebugMsg("GetColumnsFromSql dRet.Rows=" + dRet.Rows.Count + " dRet.Cols=" + dRet.Columns.Count);
                            }
                        }
                        rdr.Close();
                        connObj.Close();
                        if (dRet != null && dRet.Rows.Count > 0)
                        {
                            return dRet;
                        }
                    }
                }



            }
            catch (Exception ex)
            {
                gc.DebugErrorLog(ex, "GetColumnsFromSql " + strSql);
            }

            gc.DebugMsg("GetColumnsFromSql ----- from Data.....");
            return GetColumns(SqlGetData(strSql));
        }

        public static DataTable GetSchemaTable(Guid schema, string catalogName, string schemaName, string tblName, string keyName)
        {
            // Reads a schema list over the current connection. ODBC answers catalogs with 'show
            // databases', MySQL columns and tables from information_schema, and other lists from
            // GetSchema collections. OLE DB uses GetOleDbSchemaTable with the restrictions
            // catalog, schema, table and a fourth value, which for the Tables list is the table
            // type, such as 'TABLE' or 'VIEW'. strState only collects text for the error log.
            string strCon = GetConnectionString();
            if (strCon == string.Empty)
            {
                gc.DebugMsg("GetSchemaTable EMPTY ConnectionString ");
                return null;
            }

            Cursor savedC = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            DataTable dRet = null;
            string strState = "GetSchema";
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    su.MessageWarning("GetSchemaTable MISSION IMPOSSIBLE");
                }
                else if (CurrentSqlMethod == SqlMethod.Odbc)
                {
                    gc.DebugMsg("PRED OdbcConnection: " + strCon);
                    using (OdbcConnection connObj = new OdbcConnection(strCon))
                    {
                        connObj.Open();
                        strState = strState + " " + schema.GetHashCode();
                        // Mono's OleDbSchemaGuid fields are all Guid.Empty, so the lists are also told apart by what the callers pass
                        if (schema == OleDbSchemaGuid.Catalogs && tblName == null && keyName == null)
                        {
                            dRet = new DataTable();
                            dRet.Columns.Add("CATALOG_NAME");
                            string strStatement = "show databases;";
                            DataSet ds = new DataSet();
                            OdbcDataAdapter adapter = new OdbcDataAdapter(strStatement, connObj);
                            adapter.Fill(ds);
                            DataRow row2;
                            DataRow rrow;
                            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                            {
                                rrow = ds.Tables[0].Rows[i];
                                row2 = dRet.NewRow();
                                row2[0] = rrow[0];
                                dRet.Rows.Add(row2);
                            }
                        }
                        else if (schema == OleDbSchemaGuid.Columns && tblName != null && CurrentSqlType == SqlType.MySql)
                        {
                            dRet = OdbcCatalog(connObj, "select * from information_schema.columns where table_schema = DATABASE() and UPPER(table_name) = UPPER(?) order by ordinal_position", tblName);
                        }
                        else if ((schema == OleDbSchemaGuid.Tables || schema == OleDbSchemaGuid.Views) && CurrentSqlType == SqlType.MySql)
                        {
                            // keyName 'VIEW' lists views and any other value base tables;
                            // TABLE_TYPE is reduced to 'VIEW' or 'TABLE', the names the OLE DB
                            // listing uses.
                            dRet = OdbcCatalog(connObj, "select TABLE_NAME, if(TABLE_TYPE = 'VIEW', 'VIEW', 'TABLE') as TABLE_TYPE from information_schema.tables where table_schema = DATABASE() and TABLE_TYPE = ? order by TABLE_NAME", keyName == "VIEW" ? "VIEW" : "BASE TABLE");
                        }
                        else if (schema == OleDbSchemaGuid.Columns)
                        {
                            dRet = connObj.GetSchema(tblName);
                        }
                        else if (schema == OleDbSchemaGuid.Tables)
                        {
                            dRet = connObj.GetSchema("TABLES");
                        }
                        else if (schema == OleDbSchemaGuid.Procedures)
                        {
                            dRet = connObj.GetSchema("Procedures");
                        }
                        else if (schema == OleDbSchemaGuid.Views)
                        {
                            dRet = connObj.GetSchema("Views");
                        }
                        else if (schema == OleDbSchemaGuid.View_Column_Usage)
                        {
                            dRet = connObj.GetSchema("ViewColumnUsage");
                        }
                        else if (schema == OleDbSchemaGuid.View_Table_Usage)
                        {
                            dRet = connObj.GetSchema("ViewTableUsage");
                        }
                        else if (schema == OleDbSchemaGuid.Procedure_Columns)
                        {
                            dRet = connObj.GetSchema("ProcedureColumns");
                        }
                        else if (schema == OleDbSchemaGuid.Procedure_Parameters)
                        {
                            dRet = connObj.GetSchema("ProcedureParameters");
                        }
                        else if (tblName != null)
                        {
                            dRet = connObj.GetSchema(tblName);
                        }
                        else 
                        {
                            dRet = connObj.GetSchema();
                        }
                        connObj.Close();
                    }
                }
                else
                {


                    using (OleDbConnection connObj = new OleDbConnection(strCon))
                    {
                        connObj.Open();
                        strState = strState + " " + schema.GetHashCode();

                        if (schema == OleDbSchemaGuid.Catalogs)
                        {
                            // The catalogs list takes a single empty restriction.
                            dRet = connObj.GetOleDbSchemaTable(schema, new object[] { null });
                        }
                        else
                        {
                            if (schema == OleDbSchemaGuid.Columns)
                            {
                                strState = strState + " Columns";
                            }
                            else if (schema == OleDbSchemaGuid.Tables)
                            {
                                strState = strState + " Tables";
                            }
                            else if (schema == OleDbSchemaGuid.Views)
                            {
                                strState = strState + " Views";
                            }
                            else if (schema == OleDbSchemaGuid.View_Column_Usage)
                            {
                                strState = strState + " View_Column_Usage";
                            }
                            else if (schema == OleDbSchemaGuid.View_Table_Usage)
                            {
                                strState = strState + " View_Table_Usage";
                            }
                            else if (schema == OleDbSchemaGuid.Procedures)
                            {
                                strState = strState + " Procedures";
                            }
                            else if (schema == OleDbSchemaGuid.Procedure_Columns)
                            {
                                strState = strState + " Procedure_Columns";
                            }
                            else if (schema == OleDbSchemaGuid.Procedure_Parameters)
                            {
                                strState = strState + " Procedure_Parameters";
                            }

                            if (catalogName != null)
                            {
                                strState += " catalogName=" + catalogName;
                            }

                            if (schemaName != null)
                            {
                                strState += " schemaName=" + schemaName;
                            }

                            if (tblName != null)
                            {
                                strState += " table=" + tblName;
                            }

                            if (keyName != null)
                            {
                                strState += " keyName=" + keyName;
                            }
                            // Null restrictions match anything.
                            dRet = connObj.GetOleDbSchemaTable(schema, new object[] { catalogName, schemaName, tblName, keyName });

                        }
                        connObj.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                gc.DebugMsg("strCon: " + strCon);
                gc.DebugError(ex, strState);
            }
            Cursor.Current = savedC;

            // A missing result other than catalogs is treated as a bad connection. After a warning
            // when no catalog is set, the catalog and connection string are cleared, the empty
            // catalog also being written to options, and the call is repeated. With the string now
            // empty, GetConnectionString opens the connect dialog, and cancelling it makes the
            // repeat return null at its first check.
            if (dRet == null)
            {
                gc.DebugMsg("GetSchemaTable(" + strState + ") dt == null " + strCon);
                if (schema == OleDbSchemaGuid.Catalogs)
                {
                    return dRet;
                }

                if (string.IsNullOrEmpty(CurrentCatalog))
                {
                    su.MessageWarning(gc.S("Enter_valid_Catalog_name"));
                }
                else
                {
                    su.FileExists(CurrentCatalog);
                }

                CurrentCatalog = "";
                ConnectionString = "";
                return GetSchemaTable(schema, catalogName, schemaName, tblName, keyName);
            }
            gc.DebugMsg("GetSchemaTable(" + strState + ") dt.Rows.Count=" + dRet.Rows.Count);

            return dRet;

        }


        /// <summary>
        /// A list from the MySQL server's own catalog, in the shape OdbcConnection.GetSchema gives it
        /// (Mono's GetSchema has no ODBC metadata and throws for every collection).
        /// </summary>
        private static DataTable OdbcCatalog(OdbcConnection connObj, string strSql, string strValue)
        {
            OdbcCommand cmd = new OdbcCommand(strSql, connObj);
            // The ODBC '?' marker is positional, so the parameter's name has no effect.
            cmd.Parameters.AddWithValue("@p1", strValue);
            DataTable dt = new DataTable();
            dt.Load(cmd.ExecuteReader());
            return dt;
        }

        /// <summary>
        /// Returns type of the column
        /// </summary>
        public static string GetColumnType(String tblName, String sColName)
        {

            // Returns a column's type as text for String2Value. Oracle gives DATA_TYPE as is.
            // Otherwise a positive NUMERIC_PRECISION gives DOUBLE and a positive
            // CHARACTER_MAXIMUM_LENGTH gives TEXT. A numeric COLUMN_TYPE gives su.GetType of the
            // code plus '_' and the code, and other COLUMN_TYPE text is returned unchanged. A
            // missing table or column gives 'text'.
            DataTable dtSch = GetColumns(tblName);
            if (dtSch == null)
            {
                gc.DebugMsg("GetColumnType table " + tblName + " not found ");
                return "text";
            }

            string strName;
            string strType;
            int t;
            foreach (DataRow row in dtSch.Rows)
            {
                strName = GetValueStr(row, "COLUMN_NAME");
                if (sColName.Equals(strName, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (CurrentSqlType == SqlType.Oracle)
                    {
                        return GetValueStr(row, "DATA_TYPE");
                    }

                    strType = GetValueStr(row, "COLUMN_TYPE");

                    if (su.String2Int(GetValueStr(row, "NUMERIC_PRECISION ")) > 0)
                    {
                        return "DOUBLE";
                    }

                    if (su.String2Int(GetValueStr(row, "CHARACTER_MAXIMUM_LENGTH")) > 0)
                    {
                        return "TEXT";
                    }

                    t = su.String2Int(strType);
                    if (t == 0)
                    {
                        return strType;
                    }
                    return su.GetType(t).ToString() + "_" + strType;
                }
            }
            gc.DebugMsg("GetColumnType " + tblName + " col " + sColName + " not found ");
            return "text";
        }

        public static DataTable GetColumns(DataTable dt)
        {
            // Describes a DataTable's own columns as rows of COLUMN_NAME and COLUMN_TYPE, the
            // latter taken from its DataType; a null table gives an empty description.
            DataTable dtRet = new DataTable();
            dtRet.Columns.Add("COLUMN_NAME");
            dtRet.Columns.Add("COLUMN_TYPE");

            if (dt != null)
            {
                DataRow row2;
                foreach (DataColumn column in dt.Columns)
                {

                    row2 = dtRet.NewRow();
                    row2["COLUMN_NAME"] = column.ColumnName;
                    row2["COLUMN_TYPE"] = column.DataType;
                    dtRet.Rows.Add(row2);
                }
            }
            gc.DebugMsg("GetColumns " + dtRet.Rows.Count);
            return dtRet;
        }

        public static List<String> GetColumnList(string strTable)
        {
            // User column names of a table, with system columns left out; an unreadable table
            // gives an empty list.
            List<String> listCols = new List<string>();

            DataTable dt = GetColumns(strTable);
            if (dt == null)
            {
                return listCols;
            }

            string strCol;
            foreach (DataRow row in dt.Rows)
            {
                strCol = GetValueStr(row, "COLUMN_NAME");
                if (!IsDmSystemColumn(strCol))
                {
                    listCols.Add(strCol);
                }
            }
            return listCols;
        }

        /// <summary>
        /// Returns columns of the table
        /// </summary>
        public static DataTable GetColumns(String tblName)
        {
            // Lists a table's columns as rows with at least COLUMN_NAME. Xml reads the data set;
            // Access runs 'select top 1 *' and describes the result's columns; MySQL over ODBC
            // asks information_schema; other OLE DB dialects use the OLE DB column schema. When
            // nothing is found, information_schema.columns is queried by the upper-cased name, or
            // user_tab_columns on Oracle, in column order.
            gc.DebugMsg("GetColumns(" + tblName + ")");

            DataTable dRet = null;

            if (CurrentSqlMethod == SqlMethod.Xml)
            {
                DataSet ds = CurrentDataSet;

                if (!ds.Tables.Contains(tblName))
                {
                    gc.DebugMsg("GetColumns !table (" + tblName + ")");
                    return null;
                }
                return GetColumns(ds.Tables[tblName]);
            }

            if (CurrentSqlType == SqlType.Access)
            {
                return GetColumns(SqlGetData("select top 1 * from " + sL + tblName + sR));
            }
            else if (CurrentSqlMethod == SqlMethod.Process){
                return dbAccess.GetColumns(tblName);
            }

            if (CurrentSqlMethod == SqlMethod.Odbc && CurrentSqlType == SqlType.MySql)
            {
                return GetSchemaTable(OleDbSchemaGuid.Columns, null, null, tblName, null);
            }

            if (CurrentSqlMethod != SqlMethod.Odbc)
            {

                dRet = GetSchemaTable(OleDbSchemaGuid.Columns, null, null, tblName, null);
            }

            if (dRet == null || dRet.Rows.Count == 0)
            {
                string strSql = "select * from information_schema.columns where UPPER(table_name) = '" + EscapeQuotes(tblName.ToUpper()) + "' order by ordinal_position";

                if (CurrentSqlType == SqlType.Oracle)
                {
                    strSql = "select * from user_tab_columns where UPPER(table_name) = '" + EscapeQuotes(tblName.ToUpper()) + "' order by COLUMN_ID";
                }
                dRet = SqlGetData(strSql);

            }

            return dRet;

        }
        public static DataTable GetCatalogs()
        {
            // Server catalogs through GetSchemaTable; Xml and Process storage have none and return
            // null.
            if (CurrentSqlMethod == SqlMethod.Xml)
            {
                return null;
            }

            if(CurrentSqlMethod == SqlMethod.Process)
            {
                return null;
            }
            return GetSchemaTable(OleDbSchemaGuid.Catalogs, null, null, null, null);
        }


        public static DataTable GetTables(string catalogName, string keyName)
        {
            // Lists tables as TABLE_NAME/TABLE_TYPE rows. Xml lists every data-set table, system
            // tables included, as TABLE. Access reads MSysObjects, leaving out names that start
            // with '~' or 'MSys' and keeping object types 1, 4 and 6. Other dialects use the
            // schema list filtered by catalog and keyName; keyName has no effect for Xml and
            // Access.
            gc.DebugMsg("GetTables(" + (catalogName == null ? "null" : catalogName) + ", " + (keyName == null ? "null" : keyName) + ")");
            DataTable dRet;

            if (CurrentSqlMethod == SqlMethod.Xml)
            {
                DataSet ds = CurrentDataSet;
                dRet = new DataTable();
                dRet.Columns.Add("TABLE_NAME");
                dRet.Columns.Add("TABLE_TYPE");
                DataRow row;
                foreach (DataTable dt in ds.Tables)
                {
                    row = dRet.NewRow();
                    row["TABLE_NAME"] = dt.TableName;
                    row["TABLE_TYPE"] = "TABLE";
                    dRet.Rows.Add(row);
                }
            }
            else if (CurrentSqlType == SqlType.Access)
            {
                dRet = SqlGetData("SELECT Name as TABLE_NAME, \"TABLE\" as TABLE_TYPE FROM MSysObjects WHERE (Left([Name],1)<>\"~\") AND (Left([Name],4) <> \"MSys\") AND ([Type] In (1, 4, 6)) ORDER BY Name");
            }
            else if (CurrentSqlMethod == SqlMethod.Process){

                return dbAccess.GetTables();

            }
            else
            {
                dRet = GetSchemaTable(OleDbSchemaGuid.Tables, catalogName, null, null, keyName);
            }

            return dRet;
        }

        public static DataTable DmGetViewColumns(string strName)
        {
            // Null in Xml mode or for an empty name.
            DataTable dRet = null;

            if (CurrentSqlMethod != SqlMethod.Xml && !string.IsNullOrEmpty(strName))
            {
                dRet = GetColumns(strName);
            }

            return dRet;
        }

        public static bool IsDmView(string strName)
        {
            // A view belongs to the data manager when it exposes both dmDwgId and dmHandle.
            DataTable dtColumns = DmGetViewColumns(strName);
            if (dtColumns == null)
            {
                return false;
            }

            bool bHandle = false;
            bool bDwgId = false;

            string strCol;
            foreach (DataRow row in dtColumns.Rows)
            {
                strCol = GetValueStr(row, "COLUMN_NAME");
                if (su.Equals(DmColumnDwgId, strCol))
                {
                    bDwgId = true;
                }
                else if (su.Equals(DmColumnHandle, strCol))
                {
                    bHandle = true;
                }
            }

            return bHandle && bDwgId;
        }


        public static bool DmSetQuerySql(string strTable, string strSql)
        {
            // Stores a query's SQL in its settings, registering the query when needed. Quotes
            // become '~' so the text needs no escaping, and the text is cut into pieces of 250
            // characters on Access or 1024 elsewhere, stored at positions 0, 1, 2 and so on; 600
            // characters on Access become pieces of 250, 250 and 100. Earlier pieces of the query
            // are replaced.
            try
            {
                int id = DmTableQueryGetId(strTable);
                if (id == 0)
                {
                    return false;
                }

                strSql = strSql.Replace('\'', '~');

                List<CDmSettingRow> listRows = new List<CDmSettingRow>();
                int iMax = CurrentSqlType == SqlType.Access ? 250 : 1024;

                int iPos = 0;
                for (int i = 0; i < strSql.Length; i += iMax)
                {
                    listRows.Add(new CDmSettingRow("sql", strSql.Substring(i, su.Minimum(iMax, strSql.Length - i)), "query", iPos++));
                }

                DmInsertToSystemTable(id, listRows, "dmCategory='query'");
                return true;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmSetQuerySql(" + strTable + ")");
            }
            return false;
        }

        public static string DmGetQuerySql(string strTable)
        {
            // Joins the query's pieces in position order and turns '~' back into quotes; an empty
            // string when the query is unknown or has no pieces.
            DataTable dt = DmGetSystemData(strTable, "dmCategory = 'query' ", TableType.Query);
            if (dt == null)
            {
                return "";
            }


            string strRet = "";
            try
            {
                foreach (DataRow row in dt.Rows)
                {
                    strRet += GetValueStr(row, "dmValue");
                }
                strRet = strRet.Replace('~', '\'');
                return strRet;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmGetQuerySql(" + strTable + ")");
            }
            return "";
        }

        public static string DmGetViewSql(string strName)
        {
            // Returns the SQL text of a server view: null in Xml mode or when the lookup fails,
            // and empty when no row names the view. Other dialects read information_schema.views;
            // Oracle reads SYS.ALL_VIEWS with its columns renamed to TABLE_NAME and
            // VIEW_DEFINITION, so the loop below reads them like the others.
            gc.DebugMsg("DmGetViewSql(" + strName + ")");
            DataTable dtRet = null;

            if (CurrentSqlMethod == SqlMethod.Xml)
            {
                return null;
            }

            if (CurrentSqlType == SqlType.Access)
            {
                dtRet = GetSchemaTable(OleDbSchemaGuid.Procedures, null, null, strName, null);
            }
            else
            {

                string strSql = "select * from information_schema.views where UPPER(table_name) = '" + EscapeQuotes(strName.ToUpper()) + "'";
                if (CurrentSqlType == SqlType.Oracle)
                {
                    strSql = "select VIEW_NAME as TABLE_NAME, TEXT as VIEW_DEFINITION from SYS.ALL_VIEWS where UPPER(VIEW_NAME) = '" + EscapeQuotes(strName.ToUpper()) + "'order by OWNER, VIEW_NAME";


                }
                else if (CurrentSqlType == SqlType.Access)
                {
                    strSql = "SELECT * FROM MSysObjects WHERE type = 5";
                }

                dtRet = SqlGetData(strSql);
            }
            if (dtRet == null)
            {
                return null;
            }

            gc.DebugMsg("DmGetQuerySql(" + strName + ") dtRet.Rows=" + dtRet.Rows.Count);

            foreach (DataColumn col in dtRet.Columns)
            {
                gc.DebugMsg(" column " + col.ColumnName + " Caption=" + col.Caption + " DataType=" + col.DataType);

            }

            // Access lists its views in the procedures schema, under its own column names.
            bool bProcedures = CurrentSqlType == SqlType.Access;
            foreach (DataRow row in dtRet.Rows)
            {
                if (su.Equals(strName, dm.GetValue( row, bProcedures ? "PROCEDURE_NAME" : "TABLE_NAME")))
                {
                    return dm.GetValue(row, bProcedures ? "PROCEDURE_DEFINITION" : "VIEW_DEFINITION");
                }
            }
            return "";
        }

        public static List<string> DmGetViews()
        {
            // Registry names of views, sorted by type and name.
            gc.DebugMsg("DmGetViews");
            return DmGetTablesList(dbUtil.TableType.View);
        }

        public static List<string> DmGetQueries()
        {
            // Registry names of queries, sorted by type and name.
            gc.DebugMsg("DmGetQueries");


            return DmGetTablesList(dbUtil.TableType.Query);

        }

        public static List<string> GetAllViews()
        {
            // Names of all views on the server, read from the TABLE_NAME column of each dialect's
            // listing; Access lists them through the OLE DB tables schema with type VIEW. Xml mode
            // gives an empty list, and every value is also written to the debug log.
            gc.DebugMsg("GetAllViews");

            List<string> listViews = new List<string>();
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    return listViews;
                }

                DataTable dtRet = null;

                if (CurrentSqlType == SqlType.Access)
                {
                    dtRet = GetSchemaTable(OleDbSchemaGuid.Tables, null, null, null, "VIEW");
                }
                else
                {
                    string strSql = "select * from information_schema.views";

                    if (CurrentSqlType == SqlType.Oracle)
                    {
                        strSql = "select * from SYS.ALL_VIEWS order by VIEW_NAME";
                    }
                    else if (CurrentSqlType == SqlType.MySql)
                    {
                        strSql = "SELECT TABLE_NAME FROM information_schema.TABLES WHERE TABLE_TYPE LIKE 'VIEW' ";
                    }

                    dtRet = SqlGetData(strSql);
                }

                if (dtRet == null)
                {
                    return listViews;
                }

                foreach (DataColumn col in dtRet.Columns)
                {
                    gc.DebugMsg(" column " + col.ColumnName + " Caption=" + col.Caption + " DataType=" + col.DataType);

                }

                string strName;
                foreach (DataRow row in dtRet.Rows)
                {

                    foreach (DataColumn col in dtRet.Columns)
                    {
                        gc.DebugMsg(col.ColumnName + " = " + dm.GetValue( row, col.ColumnName));
                    }
                    strName = dm.GetValue(row, "TABLE_NAME");
                    listViews.Add(strName);

                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "GetAllViews ");
            }
            return listViews;
        }




        public static List<string> DmGetAllTables()
        {
            // Names of the base tables of every project.
            return DmGetAllTables(TableType.BaseTable);
        }

        public static List<string> DmGetAllTables(TableType tType)
        {

            // Collects registry names of the given type across all projects. Each project row
            // names its registry table as dmPrefix plus the last SystemTablePrefix option plus
            // 'table', or 'dm_table' when both are empty; dmPrefix 'p1_' with option 'dm_' gives
            // 'p1_dm_table'.
            List<string> listTable = new List<string>();

            try
            {
                DataRow[] rows = dbUtil.SqlGetDataRows(dm.ProjectTableName, null);

                if (rows == null)
                {
                    return listTable;
                }


                string sTable;

                foreach (DataRow row in rows)
                {
                    sTable = dm.GetValue(row, "dmPrefix") + Option.GetLast("SystemTablePrefix");
                    if (sTable == "")
                    {
                        sTable = "dm_";
                    }

                    sTable += "table";


                    // GetHashCode of an int-based enum is its numeric value, e.g. 1 for BaseTable.
                    DataTable dtTables = dbUtil.DmGetData(sTable, "dmTableType=" + tType.GetHashCode(), "dmTableType,dmName");
                    if (dtTables != null)
                    {
                        foreach (DataRow row2 in dtTables.Rows)
                        {
                            listTable.Add(GetValueStr(row2, "dmName"));
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "DmGetAllTables ");
            }
            return listTable;
        }




        public static List<string> DmGetTablesList(TableType tType)
        {
            // Registry names of one type.
            List<string> list = new List<string>();

            DataTable dt = dbUtil.DmGetTables(tType);
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    list.Add(GetValueStr(row, "dmName"));
                }
            }

            return list;
        }

        public static DataTable DmGetTables(TableType tType)
        {
            DmDatabasePrepare();
            string strWhere = "";
            if (tType != TableType.Unknown)
            {
                strWhere = "dmTableType=" + (int)tType;
            }

            DataTable dtRet = DmGetData(DmTableTable, strWhere, "dmTableType,dmName");

            if (dtRet == null)
            {
                gc.DebugMsg("DmGetTables DmGetData==null");
                return null;
            }

            dtRet.Columns.Add("TABLE_PARENT");

            int id;
            foreach (DataRow row in dtRet.Rows)
            {
                id = su.String2Int(GetValueStr(row, "dmTableParent"));
                if (id > 0)
                {
                    row["TABLE_PARENT"] = DmTableName(id);
                }
                else
                {
                    row["TABLE_PARENT"] = "";
                }
            }
            return dtRet;
        }


        public static List<string> GetTableListWithColumns(string[] strColumns)
        {
            gc.DebugMsg("GetTableListWithColumns 1");

            List<string> tables = DmGetAllTables();

            gc.DebugMsg("DmGetAllTables = " + tables.Count);

            List<string> tablesRet = new List<string>();
            foreach (string thisName in tables)
            {
                if (ExistColumns(thisName, strColumns))
                {
                    tablesRet.Add(thisName);
                }
            }

            gc.DebugMsg("tablesRet = " + tablesRet.Count);
            return tablesRet;
        }


        public static List<string> GetTableList()
        {
            gc.DebugMsg("GetTableList");
            List<string> retList = new List<string>();

            try
            {
                DataTable dt = GetTables("TABLE");

                if (dt == null)
                {
                    return retList;
                }

                string sName;
                foreach (DataRow row in dt.Rows)
                {
                    sName = GetValueStr(row, "TABLE_NAME");

                    if (!string.IsNullOrEmpty(sName) && !IsDmSystemTable(sName))
                    {
                        retList.Add(sName);
                    }
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "GetTableList ");
            }

            return retList;
        }

        public static DataTable GetTables(string keyName)
        {
            return dbUtil.GetTables(null, keyName);
        }



        public static bool SqlCheck(string strStatement, bool bShowMsg)
        {
            try
            {
                OleDbDataAdapter myDataAdapter =
                   new OleDbDataAdapter(strStatement, ConnectionString);

                DataTable myTable = new DataTable();
                myDataAdapter.FillSchema(myTable, SchemaType.Mapped);
                return true;
            }
            catch (Exception ex)
            {
                gc.DebugErrorLog(ex, "SqlCheck: " + strStatement);
                if (bShowMsg)
                {
                    su.MessageWarning(ex.Message);
                }
            }
            return false;
        }


        /**
         * Otvori novu db a connectne sa na nu, kde sa vytvoria tabulky
         */
        public static bool CreateDB(string strConnectString)
        {

            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    su.MessageWarning(gc.S("Invalid_DB_definition_mix_XmlMethod_SQL"));
                    DataSet ds = CurrentDataSet;
                    return true;
                }
                else if (CurrentSqlMethod == SqlMethod.Process)
                {
                    dbAccess.CreateDB(m_currentCatalog);
                    return true;
                }


                if (string.IsNullOrEmpty(strConnectString))
                {
                    strConnectString = ConnectionString;
                }

                Catalog cat = new Catalog();
                cat.Create(strConnectString);
                return true;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "CreateDB");
            }
            return false;
        }
        /// <summary>
        /// Check connection DB...
        /// </summary>
        /// <returns>TRUE</returns>
        public static bool TestConnection(bool bMessage)
        {
            if (CurrentSqlMethod == SqlMethod.Xml)
            {
                return (CurrentDataSet != null);
            }

            if (ConnectionString == string.Empty)
            {
                return false;
            }


            try
            {
                if (CurrentSqlMethod == SqlMethod.Odbc)
                {
                    using (OdbcConnection conn = new OdbcConnection(ConnectionString))
                    {
                        conn.Open();
                        conn.Close();
                        if (bMessage)
                        {
                            su.MessageInfo(gc.S("Connection_test_successful"));
                        }
                        return true;
                    }
                }
                else
                {
                    using (OleDbConnection conn = new OleDbConnection(ConnectionString))
                    {
                        conn.Open();
                        conn.Close();
                        if (bMessage)
                        {
                            su.MessageInfo(gc.S("Connection_test_successful"));
                        }
                        return true;


                    }
                }
            }
            catch (Exception ex)
            {
                gc.DebugMsg("strCon: " + ConnectionString);
                gc.DebugError(ex, "TestConnection Error: ");
            }
            return false;
        }
        #endregion

        #region MISC

        public static long SqlGetRowsCount(string strTable, string strWhere)
        {
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;

                    if (!ds.Tables.Contains(strTable))
                    {
                        gc.DebugMsg("!table " + strTable);
                        return 0;
                    }
                    return ds.Tables[strTable].Select(strWhere).Length;
                }

                return su.String2Long(SqlGetField(strTable, "count(*)", strWhere));
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "SqlGetRowsCount");
            }

            return 0;
        }


        public static DataRow[] SqlGetDataRows(string strTable, string strWhere)
        {
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    DataSet ds = CurrentDataSet;

                    if (!ds.Tables.Contains(strTable))
                    {
                        return null;
                    }

                    DataTable dt = ds.Tables[strTable];

                    if (string.IsNullOrEmpty(strWhere))
                    {
                        return dt.Select();
                    }

                    return dt.Select(strWhere);
                }

                string strState = "SELECT * FROM " + sL + strTable + sR;
                if (!string.IsNullOrEmpty(strWhere))
                {
                    strState = strState + " WHERE " + strWhere;
                }

                DataTable myDataTable = SqlGetData(strState);
                if (myDataTable == null || myDataTable.Columns == null || myDataTable.Columns.Count == 0)
                {
                    return null;
                }

                return (DataRow[])new ArrayList(myDataTable.Rows).ToArray(typeof(DataRow));

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "GetDataRows-" + strTable);
            }

            return null;
        }

        public static DataRow SqlGetDataRow(string strTable, string strWhere)
        {
            try
            {
                DataRow[] rows = SqlGetDataRows(strTable, strWhere);
                if (rows == null || rows.Length == 0)
                {
                    return null;
                }

                return rows[0];


            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "GetDataRow");
            }

            return null;
        }

        public static string SqlGetField(string strTable, string strColumn, string strWhere)
        {
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    DataRow row = SqlGetDataRow(strTable, strWhere);

                    if (row == null)
                    {
                        return "";
                    }

                    return GetValueStr( row, strColumn);
                }

                string strState = "SELECT " + strColumn + " FROM " + sL + strTable + sR;

                if (!string.IsNullOrEmpty(strWhere))
                {
                    strState = strState + " WHERE " + strWhere;
                }

                // Open the connection and execute the SELECT query.
                DataTable dh = SqlGetData(strState);
                if (dh == null || dh.Rows.Count == 0)
                {
                    return "";
                }

                // Get rid of the trailing space.
                return su.ToString(dh.Rows[0][0]).TrimEnd(new char[] { });
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "SqlGetField");
            }

            return "";
        }




        public static DataTable SqlGetDataFromView(string strTable)
        {
            string sql = "SELECT * FROM " + sL + strTable + sR;
            if (string.IsNullOrEmpty(sql))
            {
                return null;
            }


            DataTable dt = SqlGetData(sql);
            if (dt != null)
            {
                dt.TableName = "_view_sql_" + strTable;
                dt.ExtendedProperties.Add("TABLE_TYPE", "VIEW");
                dt.ExtendedProperties.Add("SQL", sql);

            }

            return dt;
        }

        public static DataTable SqlGetDataFromQuery(string strTable)
        {
            string sql = DmGetQuerySql(strTable);
            if (string.IsNullOrEmpty(sql))
            {
                return null;
            }


            DataTable dt = SqlGetData(sql);
            if (dt != null)
            {
                dt.TableName = "_view_sql_" + strTable;
                dt.ExtendedProperties.Add("TABLE_TYPE", "VIEW");
                dt.ExtendedProperties.Add("SQL", sql);

            }

            return dt;
        }

        public static DataTable SqlGetDataFromFilter(string strTable, string strParent)
        {
            try
            {
                int parentId = DmTableBaseGetId(strParent);

                DataRow row = SqlGetDataRow(dbUtil.DmTableTable, "dmName = '" + EscapeQuotes(strTable) + "' AND dmTableType = " + TableType.Filter.GetHashCode() + " AND dmTableParent=" + parentId);
                if (row == null)
                {
                    su.MessageInfo(string.Format(gc.S("Table_not_exists_1"), strTable));
                    return null;
                }

                DataTable dt = SqlGetDataFromTable(strParent);
                if (dt != null)
                {
                    dt.TableName = strTable;
                    dt.ExtendedProperties.Add("ParentName", strParent);
                    if (dt.ExtendedProperties.Contains("TableType"))
                    {
                        dt.ExtendedProperties["TableType"] = (int)TableType.Filter;
                    }
                    else
                    {
                        dt.ExtendedProperties.Add("TableType", (int)TableType.Filter);
                    }

                    if (dt.ExtendedProperties.Contains("Desc"))
                    {
                        dt.ExtendedProperties["Desc"] = dbUtil.GetValueStr(row, "dmDesc");
                    }
                    else
                    {
                        dt.ExtendedProperties.Add("Desc", dbUtil.GetValueStr(row, "dmDesc"));
                    }

                }
                return dt;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "SqlGetDataFromViewDm");
            }
            return null;
        }

        /**
         * Performs an SQL SELECT query against the database and returns a DataTable
         * as a result.
         */
        public static DataTable SqlGetDataFromTable(string strTable)
        {
            DataTable dt = null;
            if (string.IsNullOrEmpty(strTable))
            {
                return null;
            }

            bool isDefTable = true;
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    if (!IsDmTable(strTable))
                    {
                        isDefTable = false;
                        dt = dsGetData(strTable);
                    }
                    else
                    {
                        dt = dsCreateJoinTable(strTable, DmTableDwg, new List<string>() { DmColumnDwgName, DmColumnDwgPath });
                    }
                }
                else
                {
                    string strState;
                    if (!IsDmTable(strTable))
                    {
                        isDefTable = false;
                        strState = "SELECT * FROM " + sL + strTable + sR;
                    }
                    else
                    {
                        strState = GetSqlJoin(strTable);
                    }
                    // Execute the query.
                    bool isLicensed = gc.JeLNDM;
                    dt = SqlGetData(strState);
                }

                if (dt != null)
                {
                    dt.TableName = strTable;
                    if (!isDefTable)
                    {
                        return dt;
                    }

                    if (!dt.ExtendedProperties.Contains("TableType"))
                    {
                        dt.ExtendedProperties.Add("TableType", (int)TableType.BaseTable);
                    }

                    DataRow rw = dbUtil.SqlGetDataRow(DmTableTable, "dmName = '" + EscapeQuotes(strTable) + "' AND dmTableType=1");
                    if (rw != null && !dt.ExtendedProperties.Contains("Desc"))
                    {
                        dt.ExtendedProperties.Add("Desc", dbUtil.GetValueStr(rw, "dmDesc"));
                    }

                    return dt;
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "SqlGetDataFromTable");
            }

            return dt;
        }

        public static string GetSqlJoin(string strTable)
        {
            return "SELECT " + sL + DmTableDwg + sR + "." + DmColumnDwgName + " as " + DmColumnDwgName + ", " + sL + DmTableDwg + sR + "." + DmColumnDwgPath + " as " + DmColumnDwgPath + ", " + sL + strTable + sR + ".* FROM " + sL + strTable + sR + " LEFT OUTER JOIN " + sL + DmTableDwg + sR + " ON " + sL + strTable + sR + ".dmDwgId = " + sL + DmTableDwg + sR + "." + DmColumnId;
        }

        /**
         * SQL COMMANDS, jdenkratneprikazy
         */
        public static DataTable SqlGetData(string strStatement)
        {
            return SqlGetData(strStatement, false);
        }

        public static DataTable SqlGetData(string strStatement, bool bShowMsg)
        {
            if (CurrentSqlMethod == SqlMethod.Process)
            {
                return dbAccess.SqlGetData(strStatement, bShowMsg);
            }

            string strCon = GetConnectionString();
            if (strCon == string.Empty)
            {
                return null;
            }

            DataTable myDataTable = null;
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    su.MessageWarning(gc.S("Invalid_DB_definition_mix_XmlMethod_SQL"));
                    return null;
                }
                else if (CurrentSqlMethod == SqlMethod.Odbc)
                {
                    using (OdbcConnection conn = new OdbcConnection(ConnectionString))
                    {
                        conn.Open();

                        OdbcCommand command = new OdbcCommand(strStatement, conn);
                        OdbcDataReader thisReader = command.ExecuteReader();

                        myDataTable = new DataTable();
                        myDataTable.Load(thisReader);
                        conn.Close();
                    }
                }
                else
                {
                    using (OleDbConnection conn = new OleDbConnection(ConnectionString))
                    {
                        conn.Open();

                        OleDbCommand command = new OleDbCommand(strStatement, conn);
                        OleDbDataReader thisReader = command.ExecuteReader();

                        myDataTable = new DataTable();
                        myDataTable.Load(thisReader);
                        conn.Close();
                    }

                }
            }
            catch (Exception ex)
            {
                gc.DebugMsg("strCon: " + ConnectionString);
                gc.DebugMsg("strStatement: " + strStatement);
                gc.DebugError(bShowMsg, ex, "SqlGetData: ");
            }

            return myDataTable;
        }

        /**
         * SQL COMMANDS, jdenkratneprikazy
         */
        public static int SqlCommand(string strStatement)
        {
            int iv = -1;
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    su.MessageWarning(gc.S("Invalid_DB_definition_mix_XmlMethod_SQL"));
                    return -1;
                }

                if (CurrentSqlMethod == SqlMethod.Process)
                {
                    return dbAccess.SqlExecute(strStatement, true);
                }

                if (CurrentSqlMethod == SqlMethod.Odbc)
                {

                    using (OdbcConnection conn = new OdbcConnection(ConnectionString))
                    using (OdbcCommand cmd = new OdbcCommand(strStatement, conn))
                    {
                        try
                        {
                            conn.Open();
                            iv = cmd.ExecuteNonQuery();
                            if (iv == -1)
                            {
                                iv = 0;
                            }
                        }
                        catch (Exception ex)
                        {
                            gc.DebugError(ex, "SqlCommand odbc");
                            iv = -1;
                        }
                    }
                }
                else
                {
                    using (OleDbConnection conn = new OleDbConnection(ConnectionString))
                    using (OleDbCommand cmd = new OleDbCommand(strStatement, conn))
                    {
                        try
                        {
                            conn.Open();
                            iv = cmd.ExecuteNonQuery();
                            if (iv == -1)
                            {
                                iv = 0;
                            }
                        }
                        catch (Exception ex)
                        {
                            gc.DebugError(ex, "SqlCommand");
                            iv = -1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                gc.DebugMsg("strCon: " + ConnectionString);
                gc.DebugError(ex, "SqlCommand2");
                iv = -1;
            }
            return iv;
        }

        public static int SqlExecute(string strStatement)
        {
            return SqlExecute(strStatement, true);
        }

        public static int SqlExecute(string strStatement, bool bShowErrorMessage)
        {
            if (CurrentSqlMethod == SqlMethod.Process)
            {
                return dbAccess.SqlExecute(strStatement, bShowErrorMessage);
            }


            string strCon = GetConnectionString();
            if (strCon == string.Empty)
            {
                return -1;
            }

            int myResult = -1;
            try
            {
                if (CurrentSqlMethod == SqlMethod.Xml)
                {
                    su.MessageWarning(gc.S("Invalid_DB_definition_mix_XmlMethod_SQL"));
                    return -1;

                }
                else if (CurrentSqlMethod == SqlMethod.Odbc)
                {


                    using (OdbcConnection conn = new OdbcConnection(ConnectionString))
                    {

                        try
                        {
                            conn.Open();

                            OdbcCommand myCommand = new OdbcCommand(strStatement, conn);

                            myResult = myCommand.ExecuteNonQuery();
                            conn.Close();
                            if (myResult == -1)
                            {
                                myResult = 0;
                            }
                        }
                        catch (Exception ex)
                        {
                            if(strStatement.Contains("create table"))
                            {
                                su.MessageError(gc.S("Any_problem_on_table_creating") + "\n\n" + ex.Message + "\n" + strStatement);
                            }
                            else if (bShowErrorMessage)
                            {
                                gc.DebugMsg("strCon: " + ConnectionString);
                                gc.DebugError(ex, "SqlExecute Odbc(" + strStatement + ")\n");
                            }
                            else
                            {
                                gc.DebugMsg("SqlExecute Odbc: *** " + strStatement + "\n" + ex.Message);
                            }
                            myResult = -1;
                        }
                    }
                }
                else
                {

                    using (OleDbConnection conn = new OleDbConnection(ConnectionString))
                    {

                        try
                        {
                            conn.Open();

                            OleDbCommand myCommand = new OleDbCommand(strStatement, conn);

                            myResult = myCommand.ExecuteNonQuery();
                            conn.Close();
                            if (myResult == -1)
                            {
                                myResult = 0;
                            }
                        }
                        catch (Exception ex)
                        {
                            if (strStatement.Contains("create table"))
                            {
                                su.MessageError(gc.S("Any_problem_on_table_creating") + "\n\n" + ex.Message + "\n" + strStatement);
                            }
                            else if (bShowErrorMessage)
                            {
                                gc.DebugError(ex, "SqlExecute(" + strStatement + ")\n");
                            }
                            else
                            {
                                gc.DebugMsg("SqlExecute: *** " + strStatement + "\n" + ex.Message);
                            }
                            myResult = -1;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                if (bShowErrorMessage)
                {
                    gc.DebugError(ex, "SqlExecute2");
                }
                else
                {
                    gc.DebugMsg("SqlExecute2 *** " + strStatement + "\n" + ex.Message);
                }
            }
            return myResult;
        }
        #endregion

        public static string GetDataLinkConnectionString(IWin32Window owner, ref string connString)
        {
            string sRet = "";
            try
            {
                MSDASC.DataLinksClass dataLinks = null;
                ADODB.ConnectionClass cn = null;


                dataLinks = new MSDASC.DataLinksClass();
                cn = new ADODB.ConnectionClass();

                if (dataLinks == null || cn == null)
                {
                    su.MessageWarning(gc.S("Data_Link_Dialog_calling_problem"));
                    return "";
                }


                if (string.IsNullOrEmpty(connString) || connString.IndexOf("provider=", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    cn.ConnectionString = "Provider=SQLOLEDB;";
                }
                else
                {
                    cn.ConnectionString = connString;
                }

                connString = "";
                object obj = cn;
                if (owner != null)
                {
                    dataLinks.hWnd = owner.Handle.ToInt32();
                }
                if (dataLinks.PromptEdit(ref obj))
                {
                    connString = cn.ConnectionString;
                }
                
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "GetDataLink ConnectionString");
                connString = "?";
                return "";
            }
            return sRet;
        }

    }
}
