/*
 * Drives a Microsoft Access application over COM and the DAO database open in it, to run SQL, read
 * query results and list tables and columns. TryRunAccess obtains the Application by one of
 * several strategies chosen from a text option, and AccessApp calls it lazily on first use. OpenDB
 * and CreateDB make a file Access's current database and keep its DAO Database in m_db.
 * SqlExecute, SqlGetData, GetTables and GetColumns read it through CurrentDB, which refreshes m_db
 * and reopens dbUtil.CurrentCatalog when no database is found. CloseAccess closes the database,
 * quits Access and releases the COM object; most methods log errors and return false, -1 or an
 * empty DataTable instead of throwing.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace lantara.datamngr
{
    class dbAccess
    {
        /// <summary>
        /// The Access Application this instance owns; null until TryRunAccess succeeds and again
        /// after CloseAccess.
        /// </summary>
        private Microsoft.Office.Interop.Access.Application m_appAccess;
        /// <summary>
        /// DAO handle for the database currently used for queries; CloseDB and CurrentDB replace or
        /// clear it.
        /// </summary>
        private Microsoft.Office.Interop.Access.Dao.Database m_db;

        public dbAccess()
        {
        }
        /// <summary>
        /// Lets an instance that is never closed explicitly still quit Access when it is finalized.
        /// </summary>
        ~dbAccess()
        {
            CloseAccess();
        }
        /// <summary>
        /// Order matters: the database is closed first, then Access quits saving all objects, then
        /// the COM reference is released. A failing Quit is logged on its own so the release still
        /// runs, and m_appAccess is cleared in every case, so IsRunnedAccess is false afterwards.
        /// </summary>
        public void CloseAccess()
        {

            try
            {
                if (m_appAccess != null)
                {
                    gc.DebugMsg("rusim access");
                    CloseDB();
                    try
                    {
                        m_appAccess.Quit(Microsoft.Office.Interop.Access.AcQuitOption.acQuitSaveAll);
                    }
                    catch (Exception ex)
                    {
                        gc.DebugErrorLog(ex, "Access.Quit");
                    }
                    releaseObject(m_appAccess);
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "CloseAccess");
            }
            m_appAccess = null;
        }
        /// <summary>
        /// Marshal.ReleaseComObject decrements the runtime callable wrapper's reference count;
        /// GC.Collect in finally runs whether or not the release succeeded.
        /// </summary>
        private void releaseObject(object obj)
        {
            try
            {
                if (obj != null)
                {
                    gc.DebugMsg("UVOLNUJEM OBJECT access");
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
                }
                else
                {
                    gc.DebugMsg("nemusim uvolnit OBJECT access");
                }
                obj = null;
            }
            catch (Exception e)
            {
                obj = null;
                gc.DebugError(e, "ExportForm.releaseObject");
            }
            finally
            {
                GC.Collect();
            }
        }
        /// <summary>
        /// Returns null when the ProgID is not registered; otherwise Activator.CreateInstance
        /// starts a new instance of the COM server.
        /// </summary>
        public object COMCreateObject(string sProgID)
        {
            Type comType = Type.GetTypeFromProgID(sProgID);
            if (comType != null)
                return Activator.CreateInstance(comType);

            return null;
        }

        //##################################################################
        public bool TryRunAccess(string _sType)
        {
            gc.DebugMsg("TryRunAccess " + _sType);

            try
            {
                string sType = _sType;
                Microsoft.Office.Interop.Access.Application obj = null;

                // An empty argument means the strategy is read from option
                // DB_CONNECT/AccessProcess.
                if (_sType == "")
                {
                    sType = Option.Get("DB_CONNECT", "AccessProcess");
                    gc.DebugMsg(" " + sType);
                }

                if (obj == null)
                {
                    su.SetDaoPath();
                    // Strategies are matched with Contains in this order: "Interop", "Running",
                    // "ProgId" or empty, and "Moniker". A value containing both "Running" and
                    // "ProgId" takes the Running path. A value matching none leaves obj null, so
                    // obj.DBEngine below throws and the catch returns false.
                    if (sType.Contains("Interop"))
                    {
                        //https://msdn.microsoft.com/en-us/library/cc435016(v=office.14).aspx
                        // Http://support.microsoft.com/kb/317109
                        // Add Microsoft.Office.Interop.Access
                        //  Runtime Callable for COM BIG PROBLEM
                        dynamic myblankobj = Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("73A4C9C1-D68D-11D0-98BF-00A0C90DC8D9")));
                        // The instance is created directly from a class id instead of a ProgID.
                        obj = myblankobj;
                    }
                    else if (sType.Contains("Running"))
                    {
                        // Looks for a running MSACCESS process; if there is none and the user
                        // agrees, the catalog file is started through its file association before
                        // attaching.
                        System.Diagnostics.Process[] plist = System.Diagnostics.Process.GetProcesses();
                        bool runok = false;
                        foreach (System.Diagnostics.Process thisp in plist)
                        {
                            if (su.Equals(thisp.ProcessName, "MSACCESS")) { runok = true; }
                        }
                        if (!runok && su.YesNo("Access is not running.\nLaunch " + dbUtil.CurrentCatalog + "?"))
                        {
                            Process proc = Process.Start(dbUtil.CurrentCatalog);
                            su.MessageWarning("Access launched...");
                        }
                        // GetActiveObject attaches to an instance registered in the running object
                        // table; if Access has not registered yet it throws, and the catch returns
                        // false.
                        object myobj = Marshal.GetActiveObject("Access.Application");
                        obj = (Microsoft.Office.Interop.Access.Application)myobj;
                    }
                    else if (sType.Contains("ProgId") || sType == "")
                    {
                        object myobj = this.COMCreateObject("Access.Application");

                        gc.DebugMsg("obj.Type=" + myobj.GetType());
                        obj = (Microsoft.Office.Interop.Access.Application)myobj;
                    }
                    else if (sType.Contains("Moniker"))
                    {
                        // Binds to the catalog file path; the cast throws if the bound object does
                        // not expose the Access Application interface, which again ends in false.
                        object myobj = Marshal.BindToMoniker(dbUtil.CurrentCatalog);
                        gc.DebugMsg("obj.Type=" + myobj.GetType());
                        obj = (Microsoft.Office.Interop.Access.Application)myobj;
                    }


                    // The new instance is kept only if its DBEngine is reachable; CloseAccess
                    // first shuts any previously held instance, so at most one is owned at a time.
                    if (obj.DBEngine != null)
                    {
                        CloseAccess();
                        m_appAccess = obj;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "Access Problem - " + _sType);
                // Only a failure of the option-driven start sets gc.IsExited; a failure with an
                // explicit strategy just returns false.
                if (_sType == "")
                {
                    gc.IsExited = true;
                }
            }
            return false;
        }
        public bool IsRunnedAccess
        {
            get
            {
                return m_appAccess != null;
            }
        }
        /// <summary>
        /// Reading CurrentDB can start Access and reopen the catalog, so this check has side
        /// effects.
        /// </summary>
        public bool IsOpenedDB()
        {
            return CurrentDB != null;
        }
        /// <summary>
        /// Starts Access lazily on first access; it can still return null when TryRunAccess fails,
        /// and callers dereferencing it then throw inside their own try blocks.
        /// </summary>
        public Microsoft.Office.Interop.Access.Application AccessApp
        {
            get
            {
                if (m_appAccess == null)
                {
                    TryRunAccess("");
                }
                return m_appAccess;
            }
        }
        /// <summary>
        /// Closes the DAO handle and then Access's current database; the workspace count is only
        /// logged. m_db is cleared even when closing fails.
        /// </summary>
        public void CloseDB()
        {
            try
            {
                if (m_db != null)
                {
                    m_db.Close();
                }
                if (m_appAccess != null)
                {
                    if (m_appAccess.CurrentDb() != null)
                    {
                        m_appAccess.CloseCurrentDatabase();
                    }
                    Microsoft.Office.Interop.Access.Dao.Workspace w = m_appAccess.DBEngine.Workspaces[0];
                    gc.DebugMsg("CloseDB databases=" + w.Databases.Count);
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "dbAccess.CloseDB");
            }
            m_db = null;
        }
        public void SaveDBx()
        {
        }
        /// <summary>
        /// An existing file is not overwritten: it is opened exclusively with an empty password
        /// instead.
        /// </summary>
        public bool CreateDB(string strFile)
        {
            try
            {
                CloseDB();
                if (File.Exists(strFile))
                {
                    return OpenDB(strFile, true, "");
                }
                else
                {
                    AccessApp.NewCurrentDatabase(strFile);
                    m_db = AccessApp.CurrentDb();
                    return true;
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "dbAccess.CreateDB");
            }
            return false;

        }
        /// <summary>
        /// A file that does not exist is created rather than reported as missing. The method
        /// returns true even when CurrentDb() gives null after opening, in which case only a
        /// warning is shown.
        /// </summary>
        public bool OpenDB(string strFile, bool bExclusive, string sPassword)
        {
            try
            {
                gc.DebugMsg("OpenDB = " + strFile + "  m_db=" + (m_db == null ? "NULL" : m_db.Name));

                CloseDB();

                if (!su.FileExists(strFile))
                {
                    gc.DebugMsg("NewCurrentDatabase");
                    AccessApp.NewCurrentDatabase(strFile);
                    m_db = AccessApp.CurrentDb();
                }
                else
                {
                    gc.DebugMsg("OpenCurrentDatabase");
                    AccessApp.OpenCurrentDatabase(strFile, bExclusive, sPassword);
                    m_db = AccessApp.CurrentDb();
                }

                if (m_db == null)
                {
                    gc.DebugMsg("!!!!!!!!!!!! CurrentDb() je NULL HNED PO OPEN...");
                    su.MessageWarning("Invalid Access DB Connection...use CYROLIX_DATAM_CONNECT");
                }

                return true;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "dbAccess.OpenDB");
            }
            return false;
        }
        /// <summary>
        /// Returns a fresh handle on each read. If m_db refers to the current catalog it is closed
        /// and fetched again from AccessApp. If that fetch throws, the first database of workspace
        /// 0 is used, or null when there is none. If the result is still null, the catalog is
        /// reopened exclusively through OpenDB. Any exception outside these steps yields null.
        /// </summary>
        private Microsoft.Office.Interop.Access.Dao.Database CurrentDB
        {
            get
            {
                try
                {
                    try
                    {
                        if (m_db != null &&
                          su.Equals(m_db.Name, dbUtil.CurrentCatalog))
                        {
                            m_db.Close();
                        }

                        m_db = AccessApp.CurrentDb();
                    }
                    catch (Exception ex)
                    {
                        gc.DebugErrorLog(ex, "CurrentDb1");
                        //skus po inom
                        Microsoft.Office.Interop.Access.Dao.Workspace w = AccessApp.DBEngine.Workspaces[0];
                        gc.DebugMsg("CurrentDB databases=" + w.Databases.Count);
                        if (w.Databases.Count > 0)
                        {
                            m_db = w.Databases[0];
                        }
                        else
                        {
                            m_db = null;
                        }
                    }


                    if (m_db == null)
                    {
                        gc.DebugMsg(" CurrentDB: m_db == null....");
                        OpenDB(dbUtil.CurrentCatalog, true, "");
                        m_db = AccessApp.CurrentDb();
                        gc.DebugMsg("=> OpenDB m_db = " + (m_db == null ? "NULL" : " VOLACO"));
                    }
                    return m_db;
                }
                catch (Exception ex)
                {
                    gc.DebugErrorLog(ex, "dbAccess.CurrentDB ");
                }

                return null;

            }
        }
        /// <summary>
        /// Returns 0 on success and -1 when no database is available or execution fails.
        /// dbFailOnError makes DAO raise an error on failure rather than skip it, and the catch
        /// logs it, showing it only when bShowErrorMessage is set.
        /// </summary>
        public int SqlExecute(string strSql, bool bShowErrorMessage)
        {
            try
            {
                m_db = CurrentDB;

                if (m_db == null)
                {
                    gc.DebugMsg("CurrentDB == null ");
                    return -1;
                }

                m_db.Execute(strSql, Microsoft.Office.Interop.Access.Dao.RecordsetOptionEnum.dbFailOnError);

                return 0;
            }
            catch (Exception ex)
            {
                gc.DebugError(bShowErrorMessage, ex, "dbAccess.ExecuteSQL: " + strSql);
            }
            return -1;




        }
        /// <summary>
        /// Lists every TableDef, system tables included, with TABLE_TYPE always "TABLE". A cached
        /// m_db is used as is and is only refreshed through CurrentDB when it is null; with no
        /// database, the result is an empty table without columns.
        /// </summary>
        public DataTable GetTables()
        {
            try
            {
                DataTable dt = new DataTable();

                if (m_db == null)
                {
                    m_db = CurrentDB;
                }
                if (m_db == null || m_db.TableDefs == null)
                {
                    return dt;
                }

                dt.Columns.Add("TABLE_NAME");
                dt.Columns.Add("TABLE_TYPE");

                DataRow row;
                foreach (Microsoft.Office.Interop.Access.Dao.TableDef td in m_db.TableDefs)
                {
                    row = dt.NewRow();
                    row["TABLE_NAME"] = td.Name;
                    row["TABLE_TYPE"] = "TABLE";
                    dt.Rows.Add(row);
                }

                return dt;
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "dbAccess.GetTables ");
            }
            return new DataTable();
        }
        /// <summary>
        /// Uses the first TableDef whose name matches and lists its fields with readable type
        /// names. An unknown table gives the two columns with no rows. This method has no try
        /// block, so COM errors reach the caller.
        /// </summary>
        public DataTable GetColumns(string strTable)
        {
            DataTable dt = new DataTable();

            if (m_db == null)
            {
                gc.DebugMsg("GetColumns1 m_db == null ");
                m_db = CurrentDB;
            }
            if (m_db == null || m_db.TableDefs == null)
            {
                gc.DebugMsg("GetColumns2 m_db == null ");
                return dt;
            }

            dt.Columns.Add("COLUMN_NAME");
            dt.Columns.Add("COLUMN_TYPE");

            DataRow row;
            foreach (Microsoft.Office.Interop.Access.Dao.TableDef td in m_db.TableDefs)
            {
                if (su.Equals(td.Name, strTable))
                {
                    foreach (Microsoft.Office.Interop.Access.Dao.Field fd in td.Fields)
                    {
                        row = dt.NewRow();
                        row[0] = fd.Name;
                        row[1] = DaoType2String(fd.Type);
                        dt.Rows.Add(row);
                    }
                    break;
                }
            }

            return dt;
        }

        /// <summary>
        /// For an enum, GetHashCode returns its underlying value, which is compared with the DAO
        /// type code. The first two characters of the member name are removed, so dbText becomes
        /// "Text". A code matching no member comes back as its number, for example 999 gives "999".
        /// </summary>
        public string DaoType2String(short iType)
        {
            foreach (Microsoft.Office.Interop.Access.Dao.DataTypeEnum dt in su.EnumToList<Microsoft.Office.Interop.Access.Dao.DataTypeEnum>())
            {
                if (dt.GetHashCode() == iType)
                {
                    return dt.ToString().Substring(2);
                }
            }
            return iType.ToString();
        }
        /// <summary>
        /// Opens a dynaset with optimistic locking and copies every record into a new DataTable.
        /// Columns are added by name only, so each is a string column, and every field value goes
        /// through dm.SetValue. Duplicate field names make Columns.Add throw, which ends in an
        /// empty table. A query returning no records gives the columns with no rows, and that case
        /// is logged.
        /// </summary>
        public DataTable SqlGetData(string strSql, bool bShowErrorMessage)
        {
            try
            {
                m_db = CurrentDB;

                if (m_db == null)
                {
                    gc.DebugMsg("SqlGetData CurrentDB == null ");
                    return new DataTable();
                }

                //http://msdn.microsoft.com/en-us/library/office/ff835807.aspx
                Microsoft.Office.Interop.Access.Dao.Recordset rs = m_db.OpenRecordset(strSql,
                    Microsoft.Office.Interop.Access.Dao.RecordsetTypeEnum.dbOpenDynaset,
                    Microsoft.Office.Interop.Access.Dao.RecordsetOptionEnum.dbFailOnError,
                    Microsoft.Office.Interop.Access.Dao.LockTypeEnum.dbOptimistic);

                if (rs == null)
                {
                    gc.DebugMsg(strSql + "\n NO RS !!");
                    return new DataTable();
                }
                if (rs.Fields == null)
                {
                    gc.DebugMsg(strSql + "\n NO rs.Fields");
                    return new DataTable();
                }
                if (rs.Fields.Count == 0)
                {
                    gc.DebugMsg(strSql + "\n rs.Fields.Count=0");
                    return new DataTable();
                }

                DataTable dt = new DataTable();

                foreach (Microsoft.Office.Interop.Access.Dao.Field Fld in rs.Fields)
                {
                    dt.Columns.Add(Fld.Name);
                }

                DataRow row;
                while (!rs.EOF)
                {
                    row = dt.NewRow();
                    foreach (Microsoft.Office.Interop.Access.Dao.Field Fld in rs.Fields)
                    {
                        dm.SetValue(row, Fld.Name, Fld.Value);
                    }
                    dt.Rows.Add(row);
                    rs.MoveNext();
                }

                if (dt.Rows.Count == 0)
                {
                    gc.DebugMsg(strSql + "\n NO ROWS rs.Fields.Count=" + rs.Fields.Count);
                }

                rs.Close();
                return dt;
            }
            catch (Exception ex)
            {
                gc.DebugError(bShowErrorMessage, ex, "dbAccess.SqlGetData: " + strSql);
            }
            return new DataTable();
        }



    }
}
