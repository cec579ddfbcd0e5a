/*
 * Holds the add-in's process-wide static state and helpers: the license check, the progress
 * window, the decimal-places setting, assembly version strings, language and resource lookups, and
 * debug and error logging. Initialize must run first: it loads the options and sets the culture
 * override, and on its first call only it loads the resource manager and debug flags that S,
 * GetString and DebugMsg rely on. LNDM decides licensing either from a local trial file or from a
 * floating lease obtained by TFstart, which hands server, product or connection errors to
 * TFreconnect so the user can enter another server. Errors across the class go through DebugError,
 * which appends to files in the temp folder and shows a message.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

using Autodesk.AutoCAD.Runtime;
using Exception = System.Exception;

using lantara.datamngr;
using lantara.datamngr.Components;
using lantara.datamngr.dman;

using Autodesk.AutoCAD.Internal;

namespace lantara.datamngr
{
    public class gc
    {
        /// <summary>
        /// Written only through FamilitApp; IsValidApp compares it with 6412.
        /// </summary>
        private static int m_iValidAppCode = 0;
        private static bool bDebugMessage = false;
        private static bool bNoPrepareName = false;

        private static bool m_bLNDM = false;
        private static int m_iTrialDaysRemaining = 0;
        /// <summary>
        /// While this is false, each LNDM call starts again from unlicensed.
        /// </summary>
        private static bool m_bFL = false;
        /// <summary>
        /// Floating-license client, created in TFstart and cleared by TFstop; while it is null,
        /// GetTFServerConfig returns an empty string and SetTFServerConfig returns false.
        /// </summary>
        private static TurboFloat m_tf = null;

        private static dmForm m_dlgDM = null;

        private static ProgressForm m_progress = null;

        private static System.Globalization.CultureInfo m_culture = null;

        private static Assembly m_Assembly = null;
        private static ResourceManager m_resources = null;

        private static bool m_bExit = false;

        public static bool IsExited
        {
            get
            {
                // Every read that finds the flag set is logged, so a debug log shows each caller
                // that saw the exit.
                if (m_bExit) DebugMsg("OnExit");
                return m_bExit;
            }
            set
            {
                m_bExit = value;
                if (m_bExit) DebugMsg("Exit=true");
            }
        }

        public static ProgressForm Progress
        {
            get
            {
                return m_progress;
            }
            set
            {
                m_progress = value;
            }
        }

        public static void ProgressCreate(Form win)
        {
            // Any existing progress window is closed first, so m_progress owns at most one window.
            if (m_progress != null) ProgressDestroy();
            m_progress = new ProgressForm();
            m_progress.Show(win);
            m_progress.Label1 = "";
            m_progress.Label2 = "";
            m_progress.Label3 = "";
            m_progress.Bar.Refresh();
        }
        public static void ProgressDestroy()
        {
            try
            {
                if (m_progress != null)
                {
                    m_progress.Close();
                    // Mono ignores Close while another form is the active modal one (the generator), and the window stays on the screen
                    if (Type.GetType("Mono.Runtime") != null && m_progress != null && !m_progress.IsDisposed) m_progress.Dispose();
                    m_progress = null;
                }
            }
            catch (System.Exception x)
            {
                // Failures while closing are reported through DebugError instead of being thrown
                // to the caller.
                DebugError(x, "ProgressDestroy");
            }
        }

        /// <summary>
        /// -1 means the value has not been loaded yet; the getter then reads the saved option on
        /// first use.
        /// </summary>
        static int m_iDecimalPlaces = -1;

        public static int DecimalPlaces
        {
            get
            {
                // Example: a saved "3" gives 3, while a missing or empty option leaves -1 and
                // falls through to the default of 6 below.
                if (m_iDecimalPlaces < 0)
                {
                    string txt = Option.GetLast("DecimalPlaces");
                    if (string.IsNullOrEmpty(txt)) m_iDecimalPlaces = -1;
                    else m_iDecimalPlaces = su.String2Int(txt);
                    // This goes through the setter rather than the field, so the default 6 is also
                    // saved to the options and the form is notified.
                    if ( m_iDecimalPlaces <0 ) DecimalPlaces = 6;
                }
                return m_iDecimalPlaces;
            }
            set 
            {
                // Only a real change saves and notifies; a negative value becomes 6, so setting -2
                // stores and saves 6.
                if ( m_iDecimalPlaces != value )
                {
                    m_iDecimalPlaces = value;
                    if (m_iDecimalPlaces < 0) m_iDecimalPlaces = 6;
                    Option.SetLast("DecimalPlaces", m_iDecimalPlaces);
                    DmForm.DecimalPlacesChanged();
                }
            }
        }
        public static bool IsValidApp
        {
            get
            {
                // True only after FamilitApp has been given 6412.
                return m_iValidAppCode == 6412;
            }
        }
        public static int FamilitApp
        {
            set
            {
                m_iValidAppCode = value;
            }
        }
        public static bool JeLNDM
        {
            get
            {
                return m_bLNDM;
            }
        }
        public static int TrialDaysRemaining
        {
            get
            {
                return m_iTrialDaysRemaining;
            }
        }

        public static bool LNDM()
        {
            return LNDM(false);
        }
        /// <summary>
        /// Recomputes licensing on every call. When the TurboFloat option is set, a floating lease
        /// is used; otherwise a valid trial file supplies a day count, and the add-in counts as
        /// licensed only when LNDMdays returns 6412 or 641206. Any other value stays in
        /// TrialDaysRemaining and leaves the flag as reset.
        /// </summary>
        public static bool LNDM(bool bFirstRuning)
        {
            m_iTrialDaysRemaining = 0;
            // The previous result is discarded before the check unless m_bFL is set.
            if (!m_bFL) m_bLNDM = false;
            try
            {
                bool bTurboFloat = Option.GetLastBool("TurboFloat");
                if (!bTurboFloat && su.IsValidTAFile())
                {
                    m_iTrialDaysRemaining = util.TAlic.LNDMdays(bFirstRuning);
                    if (m_iTrialDaysRemaining == 6412 || m_iTrialDaysRemaining == 641206) m_bLNDM = true;
                }
                else if (bTurboFloat && su.IsValidTFFile())
                {
                    // An existing licensed result is kept; a new lease is requested only when not
                    // already licensed.
                    if(!m_bLNDM) m_bLNDM = TFstart();
                }
                else 
                {
                    // If neither license file is valid, the error is shown only on the first-run
                    // call, and the current flag is returned unchanged.
                    if(bFirstRuning) su.MessageError("Invalid installation of TurboActivate...");
                    return m_bLNDM;
                }
            }
            catch (Exception x)
            {
                DebugError(x, "InvalidLic");
                // Any exception during the check marks the add-in as exited, which callers see
                // through IsExited.
                IsExited = true;
            }
            return m_bLNDM;
        }

        /// <summary>
        /// Drops any earlier lease, builds a new client, points it at the saved server, then
        /// requests a lease and returns whether one was granted.
        /// </summary>
        private static bool TFstart()
        {
            bool ret;
            try
            {
                TFstop();
                m_tf = new TurboFloat(TurboActivate.VersionGUID, null);

                m_tf.LeaseChange += new LeaseCallbackHandler(TurboFloat_LeaseChange);

                // The lease request is skipped here because RequestLease follows directly below.
                SetTFServerConfig(Option.Get("TurboFloat", "ServerLocation"),false);

                DebugMsg("request start");
                m_tf.RequestLease();
                DebugMsg("RET lease=" + m_tf.HasLease().ToString());
                ret = m_tf.HasLease();
            }
            catch (NoFreeLeasesException x)
            {
                // No free lease is a normal outcome: the user is warned and gets unlicensed,
                // without being asked for another server.
                su.MessageWarning(x.Message);
                return false;
            }
            catch (ServerException x)
            {
                // Server, wrong-product and connection failures let the user enter a different
                // server location.
                ret = TFreconnect(x);
            }
            catch (WrongServerProductException x)
            {
                ret = TFreconnect(x);
            }
            catch (InternetException x)
            {
                ret = TFreconnect(x);
            }
            catch (System.Exception x)
            {
                DebugError(x, S("Failed_to_get_lease_from_server"));
                return false;
            }
            return ret;
        }
        /// <summary>
        /// The dialog is prefilled with the saved location or, if none is saved, the client's
        /// current server. On OK the server is saved and a lease is requested; cancel returns false
        /// after a warning.
        /// </summary>
        private static bool TFreconnect(System.Exception ex)
        {
            DebugMsg("reconnect: "+ex.Message);
            string loc = Option.Get("TurboFloat", "ServerLocation");
            if(string.IsNullOrEmpty(loc)) loc = GetTFServerConfig();

            // The dialog runs with the thread culture switched to the configured language, and the
            // previous culture is restored afterwards.
            using (new MyCultureOverride())
            {
                EditStringForm dlgEdit = new EditStringForm((" e.g.: 172.20.30.40:13\n          \\\\lantara_pc:30\n\n\n " + ex.Message).Replace("\n", Environment.NewLine), S("Server_Location"), S("location_of_floating_license_server"), loc, false);
                if (dlgEdit.ShowDialog(su.TopMost) != DialogResult.OK)
                {
                    su.MessageWarning(S("Specify_location_floating_server"));
                    return false;
                }
                loc = dlgEdit.m_sName;
            }
            if (SetTFServerConfig(loc, true))
            {
                // Saves host:port as read back from the client rather than the raw text typed, and
                // only after a lease was granted.
                Option.Set("TurboFloat", "ServerLocation", GetTFServerConfig());
                return true;
            }
            return false;
        }


        private static void TurboFloat_LeaseChange(object sender, StatusArgs e)
        {
            // A features-changed status marks the add-in licensed; any other lease status drops it
            // to unlicensed.
            if (e.Status == TF_LeaseStatus.TF_CB_FEATURES_CHANGED)
            {
                su.MessageInfo("lease confirmed....debug...");
                m_bLNDM = true;
                return;
            }
            su.MessageInfo("none lease=>DEMO....debug...");
            m_bLNDM = false;
        }

        /// <summary>
        /// Returns true when no client exists or drop and cleanup succeed; if either throws, false
        /// is returned and m_tf and the flags keep their values.
        /// </summary>
        public static bool TFstop()
        {
            try
            {
                if (m_tf != null)
                {
                    m_tf.DropLease();
                    TurboFloat.Cleanup();
                    m_bFL = false;
                    m_bLNDM = false;
                     m_tf = null;
                }
                return true; 
            }
            catch (Exception)
            {
            }
            return false; 
        }
        public static string GetTFServerConfig()
        {
            string serverLocation = "";
            try
            {
                if (m_tf != null)
                {
                    string host;
                    short port;
                    m_tf.GetServer(out host, out port);
                    // Example: host "server" and port 13 give "server:13".
                    serverLocation = host + ":" + port.ToString();
                }
            }
            catch (Exception)
            {
            }
            return serverLocation;
        }
        /// <summary>
        /// Splits at the last colon, so only the text after it becomes the port. Text with no
        /// colon, or a colon only at the start, is used whole as the host with port 80; "srv:13"
        /// gives host srv and port 13, while "srv" gives srv and 80.
        /// </summary>
        public static bool SetTFServerConfig( string strServer, bool bRequestLease)
        {
            if (string.IsNullOrEmpty(strServer)) return false;
            DebugMsg("SetTFServerConfig(" + strServer + "," + bRequestLease.ToString());
            string host = strServer;
            short port = 80;
            int ii = strServer.LastIndexOf(':');
            if (ii > 0)
            {
                host = strServer.Substring(0, ii);
                port = su.String2Short(strServer.Substring(ii + 1));
            }
            return SetTFServerConfig(host, port, bRequestLease);
        }
        public static bool SetTFServerConfig(string sHost, short iPort, bool bRequestLease)
        {
            DebugMsg("SetTFServerConfig(" + sHost + "," + iPort.ToString() + "," + bRequestLease.ToString());
            try
            {
                // Without a client from TFstart, nothing is saved and false is returned.
                if (m_tf == null) return false;
                m_tf.SaveServer(sHost, iPort, TF_Flags.TF_SYSTEM);
            }
            catch (System.Exception x)
            {
                DebugError(x, "Failed to save the floating license server details: ");
                return false;
            }

            // When no lease is wanted, saving alone counts as success.
            if (!bRequestLease) return true;
            try
            {
                // An existing lease is kept instead of being requested again.
                if (m_tf.HasLease()) return true;
                m_tf.RequestLease();
                return m_tf.HasLease();
            }
            catch (System.Exception x)
            {
                DebugError(x, S("Failed_to_get_lease_from_server"));
            }
            return false;
        }       
//--------------------------------------------
        public static Assembly Assembly
        {
            get
            {
                return m_Assembly;
            }
        }
        public static int[] GetVersion()
        {
            // {99, 99} is returned until Initialize has stored the assembly.
            int[] iVersion = { 99, 99 };
            AssemblyName assemblyName=null;
            if (m_Assembly != null )
                assemblyName = m_Assembly.GetName();

            if (assemblyName != null)
            {
                iVersion[0] = assemblyName.Version.Major;
                iVersion[1] = assemblyName.Version.Minor;
            }
            return iVersion;
        }
        public static string GetRelVersion()
        {
            AssemblyName assemblyName = null;
            if (m_Assembly != null)
                assemblyName = m_Assembly.GetName();

            if (assemblyName != null)
            {
                return assemblyName.Version.Major.ToString() + " " + assemblyName.Version.Minor.ToString();
            }
            return "99 99";
        }
        public static string GetVersion(string sDelimiter)
        {
            AssemblyName assemblyName = null;
            if (m_Assembly != null)
                assemblyName = m_Assembly.GetName();

            if (assemblyName != null)
            {
                return assemblyName.Version.Major.ToString() + sDelimiter + assemblyName.Version.Minor.ToString() + sDelimiter + assemblyName.Version.Build.ToString() + sDelimiter + assemblyName.Version.Revision.ToString();
            }
            return "99" + sDelimiter + "99" + sDelimiter + "99";
        }

        public static string DmStatus
        {
            set
            {
                // Ignored while no main form is registered through DmForm.
                if (m_dlgDM != null)
                {
                    m_dlgDM.Status = value;
                }
            }
        }
        public static bool IsFirstRunning()
        {
            // A first run is detected by the absence of a SqlMethod entry in the DB_CONNECT
            // section.
            return string.IsNullOrEmpty(Option.Get("DB_CONNECT", "SqlMethod"));
        }
        public static string Language
        {
            get
            {
                return Option.GetLast("Language");
            }
        }
        /// <summary>
        /// Every call refreshes the assembly, reloads the options and rebuilds the culture override
        /// from the Language option. Only the first call, recognised by m_Assembly having been
        /// null, goes on to load resources and flags and returns true; later calls return false.
        /// </summary>
        public static bool Initialize()
        {
            bool bFirst = (m_Assembly == null);
            m_Assembly = System.Reflection.Assembly.GetExecutingAssembly();
            Option.Initialize();
            MyCultureOverride.CultureOverride = CultureInfo.CreateSpecificCulture(Language);
            if (!bFirst) return false;

            // This must be set before S or GetString can return translated text; IgnoreCase makes
            // key lookups case-insensitive.
            m_resources = global::lantara.datamngr.Properties.Resources.ResourceManager;
            m_resources.IgnoreCase = true;

            // Read before the first DebugMsg, which writes nothing until this flag is true.
            bDebugMessage = Option.GetLastBool("DebugMsg");
            bNoPrepareName = Option.GetLastBool("NoPrepareName");

            // Creates the cached culture only if none exists yet, so later calls keep the first
            // one.
            gc.SetLanguage();

            gc.DebugMsg(System.DateTime.Now.ToString("dd.MM.yyyy") + " DM:" + gc.GetVersion(".") + " IniFileName:" + Option.IniFileName);

            // Under Mono the first figure is read without forcing a full collection.
            gc.DebugMsg(" GetTotalMemory( true )=" + System.GC.GetTotalMemory(Type.GetType("Mono.Runtime") == null) + "   GetTotalMemory( false )=" + System.GC.GetTotalMemory(false));
            try
            {
                gc.DebugMsg("ACAD: " + Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.ToString(4));
            }
            catch { }
            if (bDebugMessage)
            {
                using (new MyCultureOverride())
                {
                        su.MessageInfo( string.Format(S("Watch_the_debug_messages_2") ,System.IO.Path.GetTempPath(), gc.GetVersion(".") ));
                }
            }
            return true;
        }

        public static dmForm DmForm
        {
            get
            {
                return m_dlgDM;
            }
            set
            {
                m_dlgDM = value;
            }
        }

        public static void WriteError(string strError)
        {
            // Appends to mcdm.err in the temp folder, through WriteToFile, so failures are silent.
            gc.WriteToFile(System.IO.Path.GetTempPath() + "\\mcdm.err", strError);
        }
        /// <summary>
        /// A log-only variant: it writes to the debug log, so nothing is kept unless debug messages
        /// are on, then runs the trace; it writes no error file and shows no message box.
        /// </summary>
        public static void DebugErrorLog(System.Exception ex, string text)
        {
            try
            {
                DateTime timeStamp = DateTime.Now;
                string dbgError = text + "\n" + ex.Source + ": " + ex.Message;
                if (ex.InnerException != null)
                    dbgError += "\n     ==> " + ex.InnerException.Message;

                dbgError += "\n     " + ex.StackTrace;
                DebugMsg(dbgError);
                su.DebugTrace();
            }
            catch (Exception x)
            {
                su.MessageError("DebugErrorMsg: " + x.Message);
            }
        }

        public static void DebugError(bool bShowMsg, System.Exception ex, string text)
        {
            if( bShowMsg ) DebugError(ex,text);
            else DebugErrorLog(ex, text);
        }
        /// <summary>
        /// Writes the full detail with a timestamp to mcdm.err every time, writes it to the debug
        /// log when that is enabled, then shows the caller's text with the exception message.
        /// </summary>
        public static void DebugError(System.Exception ex, string text)
        {
            try
            {
                DateTime timeStamp = DateTime.Now;
                string dbgError = text + " \r\n" + ex.Source + ": " + ex.Message;
                if (ex.InnerException != null)
                    dbgError += "\n     ==> " + ex.InnerException.Message;

                dbgError += "\n     " + ex.StackTrace;
                dbgError += "\n      GetTotalMemory( true )=" + System.GC.GetTotalMemory(Type.GetType("Mono.Runtime") == null) + "\n      GetTotalMemory( false )=" + System.GC.GetTotalMemory(false);
                // If the drawing list lookup throws, the catch below shows only that secondary
                // error, and nothing is written to either file.
                dbgError += "\n      ExtDwgGetList().Count=" + acad.ExtDwgGetList().Count;
  
                {
                    //write to error file
                    gc.WriteError(timeStamp.ToString("dd.MM.yyyy HH:mm:ss") + " " + dbgError);

                    //write to DM.log
                    DebugMsg(dbgError);
                    su.DebugTrace();

                    // Text ending in a newline is kept as is; otherwise ": " is added, so "Load"
                    // becomes "Load: " followed by the message.
                    if (!text.EndsWith("\n")) text += ": ";
                    su.MessageError(text + ex.Message);
                }
            }
            catch (Exception x)
            {
                su.MessageError("DebugError: " + x.Message);
            }
        }

        public static void WriteToFile(string strFile, string text)
        {
            try
            {
                // Opens in append mode, creating the file if it is missing, and writes one UTF-8
                // line; any IO failure is dropped.
                System.IO.StreamWriter sw = new System.IO.StreamWriter(strFile, true, System.Text.Encoding.UTF8);
                sw.WriteLine(text);
                sw.Close();
            }
            catch (Exception )
            {
            }
        }
        public static void DebugMsg(string text)
        {
            if ( !bDebugMessage) return;
           // Each entry is prefixed with the time to hundredths of a second, for example
           // 14:03:07.25.
           WriteToFile(System.IO.Path.GetTempPath() +
                                "\\DebugDM.log", System.DateTime.Now.ToString("HH:mm:ss.ff")+" "+ text);
        }

        public static bool NoPrepareName
        {
            get
            {
                return bNoPrepareName;
            }
        }
        public static System.Globalization.CultureInfo Culture
        {
            get
            {
                // Built lazily from the Language option and then cached, so later changes to that
                // option do not reach it.
                if (m_culture == null) m_culture = CultureInfo.CreateSpecificCulture(Language);
                return m_culture;
            }
        }
        private static void ChangeLanguage(Form form)
        {
            try
            {
                if (form == null) return;
                form.SuspendLayout();

                ComponentResourceManager resources = new ComponentResourceManager(form.GetType());
                resources.ApplyResources(form, form.Name, Culture);
                // Only the form's direct child controls get resources applied; controls nested
                // inside containers are not visited.
                foreach (Control cntrl in form.Controls)
                {
                    resources.ApplyResources(cntrl, cntrl.Name, Culture);
                }
                form.ResumeLayout();
            }
            catch (System.Exception ex)
            {
                // A failure only reaches the debug log, and the form is left with layout
                // suspended.
                DebugMsg("ChangeLanguage: " + ex.Message + "\n " + ex.StackTrace);
            }
        }

        public static void SetLanguage()
        {
            string language= Language;
            if (m_culture == null) m_culture = CultureInfo.CreateSpecificCulture(language);
        }

        public static string S( string strName )
        {
            return GetString(strName); 
        }

        /// <summary>
        /// Falls back to the key itself when the lookup returns null or throws, including before
        /// Initialize has set m_resources, so missing text shows as its resource name.
        /// </summary>
        public static string GetString(string strName)
        {
            try
            {
                string ret= m_resources.GetString(strName, Culture);
                if (ret != null) return ret;
            }
            catch (System.Exception)
            {
                DebugMsg("### GetString(" + strName + ") culture=" + Culture.Name);
            }
            return strName;
        }

     }
}
