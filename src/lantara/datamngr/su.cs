/*
 * Supplies static helpers for a Windows Forms program: file dialogs and folder paths, lookup and
 * MD5 checks of the TurboFloat and TurboActivate assemblies, Office presence probes through the
 * registry and COM, lenient parsing of numbers, booleans and dates, wildcard matching, message
 * boxes, OLE DB type mapping and console key polling. The folder getters create their directories
 * under roaming AppData as a side effect. GetTurboFile searches the executing assembly's folder
 * first and then those AppData folders, so both hash checks and the .dat path depend on that
 * order. The only shared state is one static flag that lets IsValidTFFile and IsValidTAFile load
 * the .dat details successfully at most once between them. Most methods catch their own exceptions
 * and return a neutral value such as "", 0, false or the input, so callers see failure through the
 * return value.
 */
using System;
using System.Text;
using System.Drawing;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;
using System.Globalization;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using Microsoft.Win32;
using TurboActivateNS;
using Application = System.Windows.Forms.Application;
using Point = System.Drawing.Point;
using Color = System.Drawing.Color;
using System.Reflection;

#pragma warning disable CS0162 // nedostupný kód
#pragma warning disable CS0169 // pole nie je použité
#pragma warning disable CS0219
#pragma warning disable CS0618

namespace lantara.datamngr
{
    /// <summary>
    /// Holds only static members. Its single field is the load flag shared by both assembly checks;
    /// the DllImport declarations are methods, not state.
    /// </summary>
    class su
    { // Support

        //      SYSTEM TOOLS etc

        private static bool m_bTurboDatLoaded = false;

        /// <summary>
        /// CRT console call that returns nonzero while a keystroke is waiting in the console input
        /// buffer; KeyPressed wraps it. Calling it needs msvcr71.dll to be loadable, otherwise the
        /// P/Invoke throws DllNotFoundException.
        /// </summary>
        [DllImport("msvcr71.dll")]
        static extern int _kbhit();

        /// <summary>
        /// CRT console call that reads one wide character without echoing it; GetChar calls it only
        /// after KeyPressed reports a waiting key.
        /// </summary>
        [DllImport("msvcr71.dll")]
        static extern char _getwch();

        /// <summary>
        /// shell32 FindExecutable fills lpResult with the program associated with lpFile. The
        /// wrapper FindExecutable below treats a return value of 32 or more as success.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "FindExecutable")]
        public static extern long FindExecutableA(

        string lpFile,
        string lpDirectory, StringBuilder lpResult);

        /// <summary>
        /// Shows a save dialog when bSaveDialog is true and an open dialog otherwise, and returns
        /// the chosen full path, or "" when the user cancels or no name is chosen. strFile
        /// pre-fills the name box.
        /// </summary>
        public static string GetFileName(Form formParent, bool bSaveDialog, string strType, string strFile, string strTitle)
        {
            System.Windows.Forms.FileDialog openFile = null;
            if (bSaveDialog) openFile = new System.Windows.Forms.SaveFileDialog();
            else openFile = new System.Windows.Forms.OpenFileDialog();
            // Runs before the other settings, so it switches off the newer dialog style and sets
            // the start folder; RestoreDirectory then puts the process current directory back
            // after the dialog closes.
            AddCustomPlaces(openFile);
            openFile.RestoreDirectory = true;
            openFile.CheckPathExists = true;
            // Only the open dialog insists that the file exists, so a save dialog accepts a new
            // name.
            openFile.CheckFileExists = !bSaveDialog;
            openFile.Title = strTitle;
            // strType is used both as label and extension: "dwg" gives "dwg (*.dwg)|*.dwg|All
            // (*.*)|*.*". It must not start with a dot, or the pattern becomes "*..dwg".
            openFile.Filter = strType + " (*." + strType + ")|*." + strType + "|All (*.*)|*.*";
            openFile.FileName = strFile;

            if (openFile.ShowDialog(formParent) != System.Windows.Forms.DialogResult.OK
                || string.IsNullOrEmpty(openFile.FileName)) return "";
            return openFile.FileName;
        }
        /// <summary>
        /// Returns every declared value of enum T in the order Enum.GetValues gives them. A
        /// non-enum T such as int fails the BaseType test and throws ArgumentException before any
        /// conversion.
        /// </summary>
        public static List<T> EnumToList<T>()
        { // https://stackoverflow.com/questions/972307/how-can-i-loop-through-all-enum-values
            Type enumType = typeof(T);
            if (enumType.BaseType != typeof(Enum)) throw new ArgumentException("T must be of type System.Enum");
            return new List<T>((IEnumerable<T>)Enum.GetValues(enumType));
        }
        /// <summary>
        /// Turns text into pure ASCII. It first tries code page 866, then every installed encoding
        /// flagged for browser or mail use, and takes the first result that holds no '?'. ASCII
        /// conversion writes '?' for each character it cannot map, so '?' is the failure marker. If
        /// no encoding gives a clean result, a leading '?' becomes 'X' and the rest become '_'. If
        /// any step throws, the text converted so far still gets the final replacement.
        /// </summary>
        public static string StringToASCII(string sOriginal)
        { // https://docs.microsoft.com/en-us/dotnet/standard/base-types/character-encoding-introduction
            // Real question marks are replaced first so that any '?' left after conversion can
            // only come from an unmappable character; "a?b" is already "a_b" at this point.
            if (sOriginal.Contains('?')) sOriginal = sOriginal.Replace('?', '_');
            string sValid = sOriginal;
            try
            {
                byte[] bytesUTF8, bytesASCII; // Conversion OEMCodePage
                ASCIIEncoding asciiEncoding = new ASCIIEncoding();
                // Code page 866 is tried before the loop. If the runtime has no provider for it,
                // GetEncoding throws and the catch returns the input with only '?' replaced.
                Encoding encoding = Encoding.GetEncoding(866);
                bytesUTF8 = encoding.GetBytes(sOriginal);
                bytesASCII = Encoding.Convert(encoding, asciiEncoding, bytesUTF8);
                sValid = asciiEncoding.GetString(bytesASCII);
                if (!sValid.Contains('?')) return sValid;
                foreach (EncodingInfo ei in Encoding.GetEncodings())
                {
                    encoding = ei.GetEncoding();
                    // Only encodings with one of these flags are tried, which keeps the loop to
                    // encodings meant for text display and saving.
                    if (encoding.IsBrowserDisplay || encoding.IsBrowserSave || encoding.IsMailNewsDisplay || encoding.IsMailNewsSave)
                    {
                        bytesUTF8 = encoding.GetBytes(sOriginal);
                        bytesASCII = Encoding.Convert(encoding, asciiEncoding, bytesUTF8);
                        sValid = asciiEncoding.GetString(bytesASCII);
                        if (!sValid.Contains('?'))
                        {
                            gc.DebugMsg("StringToASCII " + sOriginal + " => " + sValid
                                + " codePage:" + encoding.CodePage + " wcp:" + encoding.WindowsCodePage + " en:" + encoding.EncodingName + " wn:" + encoding.WebName);
                            return sValid;
                        }
                    }
                }
                gc.DebugMsg("StringToASCII  " + sOriginal + " => " + sValid + " codePages INVALID ");

                // A leading '?' here always comes from an unmappable first character. It becomes
                // 'X' and the following line turns the rest into '_', so an input whose first and
                // last characters both fail to map ends as "X..._".
                if (sValid.StartsWith("?")) sValid = "X" + sValid.Substring(1);
            }
            catch { }
            return sValid.Replace('?', '_');
        }
        /// <summary>
        /// True when o's runtime type is t, derives from t or implements t. A null o gives false
        /// without touching t.
        /// </summary>
        public static bool EqualsType(object o, Type t)
        { // https://howtodoinjava.com/csharp/csharp-isinstanceof/
            if (o == null) return false;
            return t.Equals(o.GetType())
                || t.IsInstanceOfType(o)
                || o.GetType().IsSubclassOf(t);
        }
        /// <summary>
        /// The argument order is reversed, and the third test asks whether t derives from o's
        /// runtime type. For t = typeof(ArgumentNullException) and an ArgumentException o, this
        /// overload returns true while the other returns false.
        /// </summary>
        public static bool EqualsType(Type t, object o)
        { // https://howtodoinjava.com/csharp/csharp-isinstanceof/
            if (o == null) return false;
            return t.Equals(o.GetType())
                || t.IsInstanceOfType(o)
                || t.IsSubclassOf(o.GetType());
        }
        /// <summary>
        /// Case-insensitive comparison with the invariant culture. Two nulls are equal, and one
        /// null against a string is not equal. VyhovujeMaska's Equals(strText, strMask) call binds
        /// to this overload.
        /// </summary>
        public static bool Equals(string s1, string s2)
        {
            if (s1 == null) return (s2 == null);
            return s1.Equals(s2, StringComparison.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// True when any tag begins with sValue, ignoring case. An empty sValue matches the first
        /// tag of any non-empty list, and a null element in the list throws NullReferenceException.
        /// </summary>
        public static bool ContainsListStartsWith(List<string> aTags, string sValue)
        {
            if (aTags == null) return false;
            foreach (string tag in aTags) if (tag.StartsWith(sValue, StringComparison.InvariantCultureIgnoreCase)) return true;
            return false;
        }
        /// <summary>
        /// Whole-value, case-insensitive membership test. A null list gives false.
        /// </summary>
        public static bool ContainsList(List<string> aTags, string sValue)
        {
            if (aTags == null) return false;
            foreach (string tag in aTags) if (tag.Equals(sValue, StringComparison.InvariantCultureIgnoreCase)) return true;
            return false;
        }
        /// <summary>
        /// Array version of the list test with the same case rules and null handling.
        /// </summary>
        public static bool ContainsList(string[] aTags, string sValue)
        {
            if (aTags == null) return false;
            foreach (string tag in aTags) if (tag.Equals(sValue, StringComparison.InvariantCultureIgnoreCase)) return true;
            return false;
        }
        /// <summary>
        /// Searches only the direct children of parentNode, not deeper levels, and returns the
        /// first child whose Text equals sName ignoring case. A null sName throws.
        /// </summary>
        public static TreeNode FindNode(TreeNode parentNode, string sName)
        {
            if (parentNode == null) return null;
            foreach (TreeNode node in parentNode.Nodes)
                if (sName.Equals(node.Text, StringComparison.InvariantCultureIgnoreCase)) return node;
            return null;
        }
        /// <summary>
        /// Gives "" for null and "null" only when the object's own ToString throws, so the two
        /// cases can be told apart.
        /// </summary>
        public static string ToString(object oValue)
        {
            try
            {
                if (oValue != null) return oValue.ToString();
                return "";
            }
            catch (Exception) { }
            return "null";
        }
        /// <summary>
        /// Upper-cases the first character and every character that follows whitespace, and leaves
        /// all other characters unchanged. "new  york" gives "New  York", while "hELLO" gives
        /// "HELLO". A single character such as "a" is returned as is, and a lone space becomes "_".
        /// </summary>
        public static string CapitalizeWords(string value)
        {
            try
            {
                if (value == null) return "";
                if (value == " ") return "_";
                if (value.Length <= 1) return value;
                StringBuilder result = new StringBuilder(value.Length);
                result.Append(char.ToUpper(value[0]));
                for (int i = 1; i < value.Length; ++i)
                {
                    char letter = value[i];
                    if (char.IsWhiteSpace(value[i - 1])) letter = char.ToUpper(letter);
                    result.Append(letter);
                }
                return result.ToString();
            }
            catch (Exception ex) { gc.DebugErrorLog(ex, "CapitalizeWords"); }
            return value;
        }
        /// <summary>
        /// Folder of the executing assembly with a trailing backslash. GetTurboFile searches it
        /// first.
        /// </summary>
        public static string DllFolder
        {
            get
            {
                return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\";
            }
        }
        /// <summary>
        /// Loads the assembly at the given path into the current domain and returns its public key
        /// token as upper-case hex through Bytes2String. Any load failure returns "".
        /// </summary>
        public static string GetTokenX(string assembly)
        { // https://stackoverflow.com/questions/118951/how-do-i-read-a-dll-version-number
            try { return Bytes2String(System.Reflection.Assembly.LoadFrom(assembly).GetName().GetPublicKeyToken()); }
            catch (Exception ex) { gc.DebugErrorLog(ex, "GetToken(" + assembly + ")"); }
            return "";
        }
        /// <summary>
        /// Finds the TurboFloat assembly through GetTFFile and compares its MD5 with four fixed
        /// upper-case hex strings. On a match it tries once to load the .dat details and returns
        /// true even when that load throws. Without a match, the path and hash go to gc.DebugMsg
        /// and the result is false. An unreadable file hashes to "", which matches none of them.
        /// </summary>
        public static bool IsValidTFFile()
        {
            string sTF = GetTFFile();
            gc.DebugMsg("TF=" + sTF);
            if (sTF == "") return false; // neexistuje plny subor

            string sTFHash = GetFileHash(sTF);

            // The comparison is exact and case-sensitive; it works because Bytes2String produces
            // upper-case hex.
            if (sTFHash == "F06AFEF972E71169B7B2E01FEB3ABBB0"
                || sTFHash == "C6EDE35E6C949C3AF0C7D804E3656CAD"
                || sTFHash == "805A2CE02815FB87366189C88D0F8268"
                || sTFHash == "EC2DA4B8A6C206A2C2DB89ABD5D868FB") // TurboFloat
            {
                try
                {
                    // TurboActivateDat can be "" when no .dat file is found. A resulting exception
                    // is swallowed and leaves the flag false.
                    if (!m_bTurboDatLoaded) TurboFloat.PDetsFromPath(TurboActivateDat);
                    m_bTurboDatLoaded = true;
                }
                catch { }
                return true;
            }

            gc.DebugMsg("-" + sTF + "=H" + sTFHash + "H");
            return false;
        }
        /// <summary>
        /// Same procedure as IsValidTFFile, for the TurboActivate assembly and its own four hashes.
        /// Both methods share the flag, so after one loads the .dat successfully the other skips
        /// its PDetsFromPath call.
        /// </summary>
        public static bool IsValidTAFile()
        {
            string sTF = GetTAFile();
            gc.DebugMsg("TA=" + sTF);
            if (sTF == "") return false; // neexistuje plny subor

            string sTFHash = GetFileHash(sTF);

            if (sTFHash == "4A80177558223AA5C03B03274FCEAC99" // TurboActivate v2.3.9  Datamanager
                || sTFHash == "7E17EDC2863FF913ABDD5318452BFF0C"  // TurboActivate v2.8.2
                || sTFHash == "589CBC1D74866D15332B17C0CCA4ECB5"  // TurboActivate v2.8.2
                || sTFHash == "A96DF9DCC08C71D8C33293C45744729A") // TurboActivate 2023  build 16.8.5 
            {
                try
                {
                    // Both .dat loads read the same TurboActivateDat path, whichever assembly was
                    // matched.
                    if (!m_bTurboDatLoaded) TurboActivateNS.TurboActivate.PDetsFromPath(TurboActivateDat);
                    m_bTurboDatLoaded = true;
                }
                catch { }
                return true;
            }

            gc.DebugMsg("-" + sTF + "=H" + sTFHash + "H");
            return false;
        }
        /// <summary>
        /// sFileTitle and sFileExt are joined directly, so the extension needs its leading dot. If
        /// a folder getter returns "", the candidate is just the bare name, which File.Exists
        /// resolves against the current directory.
        /// </summary>
        public static string GetTurboFile(string sFileTitle, string sFileExt)
        {
            string sFile;
            // The search order is the add-in folder, then the datamanager folder under roaming
            // AppData, then the lantara folder. The first hit wins. "" means the file was found
            // in none of them.
            foreach (string s in new[] { DllFolder, ApplicationFolder, LantaraFolder })
            {
                sFile = s + sFileTitle + sFileExt;
                if (File.Exists(sFile)) return sFile;
            }
            return "";
        }
        /// <summary>
        /// First looks for an already loaded assembly whose full name contains "TurboFloat" and
        /// whose Location exists on disk. An assembly loaded from memory has an empty Location and
        /// fails that test. Otherwise it falls back to the folder search, and an exception gives
        /// "".
        /// </summary>
        public static string GetTFFile()
        {
            try
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    if (a.FullName.Contains("TurboFloat") && File.Exists(a.Location)) return a.Location;

                return GetTurboFile("TurboFloat", ".dll");
            }
            catch (Exception ex) { gc.DebugErrorLog(ex, "GetTFFile"); }
            return "";
        }
        /// <summary>
        /// Same as GetTFFile, matching "TurboActivate" in the loaded assembly names and falling
        /// back to TurboActivate.dll in the search folders.
        /// </summary>
        public static string GetTAFile()
        {
            try
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    if (a.FullName.Contains("TurboActivate") && File.Exists(a.Location)) return a.Location;

                return GetTurboFile("TurboActivate", ".dll");
            }
            catch (Exception ex) { gc.DebugErrorLog(ex, "GetTAFile"); }
            return "";
        }
        /// <summary>
        /// Full path of TurboActivate.dat from the folder search, or "" when it is in none of the
        /// searched folders.
        /// </summary>
        public static string TurboActivateDat
        {
            get
            {
                return GetTurboFile("TurboActivate", ".dat");
            }
        }
        public static string LantaraFolder
        {
            get
            {
                string folder = "";
                try
                {
                    // The lantara folder is created under roaming AppData on first use. On
                    // failure the path is returned without a trailing backslash, or "" if no path
                    // was built.
                    folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\lantara";
                    // ExistsDirectory catches its own errors and its result is ignored here, so a
                    // directory that could not be created still produces the path with the
                    // trailing backslash.
                    ExistsDirectory(folder);
                    folder += "\\";
                }
                catch (Exception ex) { gc.DebugMsg("LantaraFolder: " + ex.Message); }
                return folder;
            }
        }
        /// <summary>
        /// Creates the lantara folder and then its datamanager subfolder, each only if missing, and
        /// returns the inner path with a trailing backslash. An exception while building it returns
        /// whatever part was built, without the final backslash.
        /// </summary>
        public static string ApplicationFolder
        {
            get
            {
                string folder = "";
                try
                {
                    folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\lantara";
                    ExistsDirectory(folder);
                    folder += "\\datamanager";
                    ExistsDirectory(folder);
                    folder += "\\";
                }
                catch (Exception ex) { gc.DebugMsg("ApplicationFolder: " + ex.Message); }
                return folder;
            }
        }
        /// <summary>
        /// Switches the dialog to the older style and points its start folder at the My Computer
        /// special folder. Failures go to gc.DebugMsg and the dialog keeps its defaults.
        /// </summary>
        public static void AddCustomPlaces(System.Windows.Forms.FileDialog openFile)
        {
            try
            {
                openFile.AutoUpgradeEnabled = false;
                openFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyComputer);
            }
            catch (Exception ex)
            {
                gc.DebugMsg("AddCustomPlaces " + ex.Source + ": " + ex.Message);
            }
        }
        /// <summary>
        /// Opens an HKLM subkey read-only. The result is null both when the key is missing and when
        /// opening throws. The caller owns the returned key and must close it.
        /// </summary>
        public static RegistryKey GetSubKeyLocalMachine(string sKey)
        {
            try
            {
                return Registry.LocalMachine.OpenSubKey(sKey);
            }
            catch (Exception ex)
            {
                gc.DebugErrorLog(ex, "GetSubKeyLocalMachine");
            }
            return null;
        }
        /// <summary>
        /// Reports Access as present when the Access.Application CLSID key exists. The key is only
        /// tested against null; the opened key is not read.
        /// </summary>
        public static bool IsAccess()
        {
            try
            {
                return GetSubKeyLocalMachine(@"Software\Classes\Access.Application\CLSID") != null;
            }
            catch (Exception ex)
            {
                gc.DebugMsg("Test IsAccess " + ex.Source + ": " + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// Wraps IsExcel1 so that any exception becomes false.
        /// </summary>
        public static bool IsExcel()
        {
            try
            {
                if (IsExcel1()) return true;
            }
            catch (Exception ex)
            {
                gc.DebugMsg("Test IsExcel " + ex.Source + ": " + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// Starts an Excel instance through COM and reads Workbooks.Count to prove the instance
        /// answers. The finally block then quits and releases it, so the check does not leave an
        /// Excel process of its own running. Each call pays the cost of an Excel start.
        /// </summary>
        private static bool IsExcel1()
        {
            Microsoft.Office.Interop.Excel.ApplicationClass excel = null;
            try
            {
                excel = new Microsoft.Office.Interop.Excel.ApplicationClass();
                // Reading a property forces a real call into the COM server; an unusable server
                // throws here and lands in the catch.
                int pocetKnih = excel.Workbooks.Count; // Check for broken connection
                if (excel != null) return true;
            }
            catch (Exception ex)
            {
                gc.DebugMsg("IsExcel1 Exception:");
                gc.DebugMsg("IsExcel1 - " + ex.Source + ": " + ex.Message);
            }
            finally
            {
                // Runs after both the success return and the exception path; Quit and release are
                // wrapped separately so a failing Quit still releases the reference.
                if (excel != null)
                {
                    try { excel.Quit(); } catch { }
                    try { Marshal.ReleaseComObject(excel); } catch { }
                }
            }
            return false;
        }
        public static void SetDaoPath()
        {
        }
        /// <summary>
        /// Creates an Access application from a fixed CLSID and calls CurrentDb to prove the COM
        /// link answers. Any failure returns false.
        /// </summary>
        private static bool IsAccessXX1()
        {
            try
            {
                SetDaoPath();
                Type typeAccess = Marshal.GetTypeFromCLSID(new Guid("73A4C9C1-D68D-11D0-98BF-00A0C90DC8D9")); // Access.Application.14
                Microsoft.Office.Interop.Access.Application AccessApp = (Microsoft.Office.Interop.Access.Application)Activator.CreateInstance(typeAccess);
                AccessApp.CurrentDb(); // Check for broken connection
                if (AccessApp != null) return true;
            }
            catch (Exception ex)
            {
                gc.DebugMsg("IsAccess1 Exception:");
                gc.DebugMsg("IsAccess1 - " + ex.Source + ": " + ex.Message);
            }
            return false;
        }
        public static string GetAccessPath(string sProgId, string sEXE)
        { // https://stackoverflow.com/questions/319582/how-i-can-read-the-windows-registry-to-find-the-msaccess-exe-path
            // The caller's arguments are not used. The lookup always uses the "Access.Application" ProgID
            // and "msaccess.exe".
            return GetOfficeAppPath("Access.Application", "msaccess.exe");
        }
        /// <summary>
        /// Reads the default value of HKLM Software\Classes\&lt;sProgId&gt;\CLSID, then the
        /// LocalServer32 default value of that CLSID, and cuts it after the executable name to drop
        /// command-line switches. For example, "C:\X\MSACCESS.EXE /Automation" with "msaccess.exe"
        /// gives "C:\X\MSACCESS.EXE". The search ignores case, and a leading quote, if present, is
        /// kept. A missing key throws on GetValue, which the catch turns into null.
        /// </summary>
        public static string GetOfficeAppPath(string sProgId, string sEXE)
        { // https://stackoverflow.com/questions/319582/how-i-can-read-the-windows-registry-to-find-the-msaccess-exe-path
            try
            {
                RegistryKey RegKey = Registry.LocalMachine;
                string sClsid = null;
                string appPath = null;
                int iQuote = 0;
                RegistryKey oRk = RegKey.OpenSubKey(@"Software\Classes\" + sProgId + @"\CLSID");
                sClsid = oRk.GetValue("").ToString();
                oRk.Close();
                RegistryKey oRk2 = RegKey.OpenSubKey(@"Software\Classes\CLSID\" + sClsid + @"\LocalServer32");
                appPath = oRk2.GetValue("").ToString();
                oRk2.Close();
                iQuote = appPath.ToUpper().IndexOf(sEXE.ToUpper());
                appPath = appPath.Substring(0, iQuote + sEXE.Length);
                return appPath.Trim();
            }
            catch
            {
                return null;
            }
        }
        public static bool UserBreakOld()
        {
            return false;
        } // Pause Break

        /// <summary>
        /// True for a null, empty or "*" mask, for text equal to the mask ignoring case, or when
        /// Match accepts the text. Otherwise the result is Match's answer. For example, "A*"
        /// against "abc" is decided by Match with ignoreCase set.
        /// </summary>
        public static bool VyhovujeMaska(string strText, string strMask)
        {
            if (string.IsNullOrEmpty(strMask) || strMask.Equals("*")
                || Equals(strText, strMask)) return true;
            try
            {
                if (Match(strText, strMask, true)) return true;
            }
            catch (Exception ex)
            { // https://regexr.com/ threadsafe check - Error parsing regular expression: parenthesis imbalance
                gc.DebugError(ex, "RegularExpressions");
                return true;
            }
            return false;
        }
        /// <summary>
        /// Turns a wildcard into a regex: a backslash is doubled, a dot becomes literal, '?'
        /// matches one character, '*' matches any run lazily and a space matches any whitespace.
        /// The order matters. Backslashes are doubled first so the escapes added later are not
        /// doubled, and dots are escaped before '?' becomes '.'. The regex is unanchored, so
        /// "a*.dwg" also matches "plan_a1.dwg", and other regex characters pass through as syntax.
        /// </summary>
        public static bool WildcardMatch(String text, String pattern, Boolean ignoreCase)
        { // http://stackoverflow.com/questions/30299671/matching-strings-with-wildcard
	        pattern = pattern.Replace(@"\", @"\\");
	        pattern = pattern.Replace(".", @"\.");
	        pattern = pattern.Replace("?", ".");
	        pattern = pattern.Replace("*", ".*?");
	        pattern = pattern.Replace(" ", @"\s");
	        return new Regex(pattern, ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None).IsMatch(text);
        }
        /// <summary>
        /// Delegates to AutoCAD's WcMatchEx. Any exception, including running without the AutoCAD
        /// assemblies, gives false.
        /// </summary>
        public static bool Match(string strText, string strMask, bool ignoreCase)
        {
            try
            {
                return Autodesk.AutoCAD.Internal.Utils.WcMatchEx(strText, strMask, ignoreCase);
            }
            catch { }
            return false; // default AutoCAD WcMatch - * not work properly
        }
        /// <summary>
        /// max is exclusive: RandomNumber(1, 7) returns 1 to 6, min equal to max returns min, and
        /// min greater than max throws ArgumentOutOfRangeException. Each call builds its own
        /// Random.
        /// </summary>
        public static int RandomNumber(int min, int max) // min <= some value < max
        { // https://stackoverflow.com/questions/2706500/how-do-i-generate-a-random-int-number
            Random random = new Random();
            return random.Next(min, max);
        }
        /// <summary>
        /// Writes one line per stack frame to gc.DebugMsg, skipping frame 0 (this method) and any
        /// frame without source file information. Each line holds the file, the method name and the
        /// line number.
        /// </summary>
        public static void DebugTrace()
        { // http://www.codeproject.com/Tips/838745/Capture-Stack-Trace-in-Csharp
            try
            {
                StackTrace stackTrace = new StackTrace(true);
                int celkom = stackTrace.FrameCount;
                for (int i = 1; i < celkom; i++)
                {
                    StackFrame framex = stackTrace.GetFrame(i);
                    if (framex != null  && !string.IsNullOrEmpty(framex.GetFileName())) 
                        gc.DebugMsg("*** TRACE " + i.ToString() + "*** " + framex.GetFileName() + " => " + framex.GetMethod().Name 
                            + " L:" + framex.GetFileLineNumber().ToString());
                }
            }
            catch (Exception ex)
            {
                gc.DebugMsg("DebugTrace: " + ex.Message);
            }
        }
        /// <summary>
        /// Surrounds the text with Key on both sides, takes its ASCII bytes, encodes them as Base64
        /// and swaps '+' for ';'. With Key "K" and text "ab", "KabK" gives "S2FiSw==". Characters
        /// outside ASCII become '?' before encoding. On an exception the input is returned
        /// unchanged.
        /// </summary>
        public static string StrEnc(string strEncrypted, string Key)
        {
            try
            {
                string encodedString = strEncrypted;
                encodedString = Convert.ToBase64String(Encoding.ASCII.GetBytes(Key + encodedString + Key));
                return encodedString.Replace("+", ";");
            }
            catch (Exception ex)
            {
                gc.DebugMsg("StrEnc: " + ex.Message);
            }
            return strEncrypted;
        }
        /// <summary>
        /// Reverses StrEnc: ';' becomes '+' again, the Base64 is decoded as ASCII, and Key.Length
        /// characters are cut from each end without checking that they equal Key. "S2FiSw==" with
        /// "K" gives "ab". Invalid Base64, or a decoded text shorter than two keys, returns the
        /// input unchanged.
        /// </summary>
        public static string StrDec(string encrString, string Key)
        {
            try
            {
                string original = encrString.Replace(";", "+");
                byte[] bytesPath = Convert.FromBase64String(original);
                original = Encoding.ASCII.GetString(bytesPath);
                int keyLen = Key.Length;
                if (original.Length >= 2 * keyLen)
                    return original.Substring(keyLen, original.Length - 2 * keyLen);
            }
            catch (Exception ex)
            {
                gc.DebugMsg("StrDec: " + ex.Message);
            }
            return encrString;
        }
        /// <summary>
        /// Runs the same padding, ASCII and Base64 steps as StrEnc with a fixed pad, and reports
        /// whether they finish without an exception.
        /// </summary>
        public static bool IsValidPasswordChars(string strKey)
        {
            try
            {
                string original = "64Dv" + strKey + "64Dv";
                Convert.ToBase64String(Encoding.ASCII.GetBytes(original));
                return true;
            }
            catch (Exception ex)
            {
                gc.DebugMsg("IsValidPasswordChars: " + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// Replaces every occurrence of pattern ignoring case. It searches upper-cased copies but
        /// copies characters from the original, so unmatched text keeps its case. The buffer is
        /// sized for the most matches that fit: "aXbx" with "x" to "yy" gets inc = 4/1*(2-1) = 4, a
        /// buffer of 8, and yields "ayybyy". An empty pattern divides by zero, and the catch
        /// returns the original.
        /// </summary>
        public static string Replace(String original, String pattern, String replacement)
        {
            try
            {
                // http://stackoverflow.com/questions/244531/is-there-an-alternative-to-string-replace-that-is-case-insensitive
                const int Zero = default(int);
                int count, position0, position1;
                count = position0 = position1 = Zero;
                string upperString = original.ToUpper();
                string upperPattern = pattern.ToUpper();
                int inc = (original.Length / pattern.Length) *
                          (replacement.Length - pattern.Length);
                char[] chars = new char[original.Length + Math.Max(0, inc)];
                while ((position1 = upperString.IndexOf(upperPattern,
                                                  position0)) != -1)
                {
                    for (int i = position0; i < position1; ++i)
                        chars[count++] = original[i];
                    for (int i = 0; i < replacement.Length; ++i)
                        chars[count++] = replacement[i];
                    position0 = position1 + pattern.Length;
                }
                // position0 only moves past 0 after a match, so a value of 0 means nothing was
                // found and the original instance is returned.
                if (position0 == Zero) return original;
                for (int i = position0; i < original.Length; ++i)
                    chars[count++] = original[i];
                return new string(chars, Zero, count);
            }
            catch { }
            return original;
        }
        /// <summary>
        /// Adds to aFiles the full paths of files in directory that fit the mask, skipping paths
        /// already in the list, and recurses into subfolders when asked. A plain mask goes straight
        /// to GetFiles. Exceptions go to gc.DebugError and end the scan of that folder.
        /// </summary>
        public static void ScanFiles(string directory, string _strMask, bool bSubFolders, ref List<string> aFiles)
        {
            gc.DebugMsg("ScanFiles( " + directory + ", " + _strMask + ", " + bSubFolders.ToString() + " )");
            try
            {
                if (!Directory.Exists(directory)) return;
                string strMask = _strMask; string strMaskAll = _strMask; bool bList = false;
                // A mask containing ';', ',', '~' or '[' is treated as a list of name patterns:
                // the folder is listed by extension only and each name is then tested with
                // VyhovujeMaska.
                if (strMask.Contains(';') || strMask.Contains(',') || strMask.Contains('~') || strMask.Contains('['))
                {
                    if (strMask.Contains(';')) strMask = strMask.Replace(';', ',');
                    string sExt = GetExtension(strMask); // .TXT
                    _strMask = GetFileNameWithoutExtension(strMask);
                    // "A*;B*" becomes "A*,B*", which has no dot, so GetExtension gives "." and the
                    // listing falls back to "*.dwg". Each name without its extension is then
                    // tested against "A*,B*".
                    if (sExt.Length <= 1) sExt = ".dwg";
                    strMask = "*" + sExt;
                    gc.DebugMsg("_strMask='" + _strMask + "'  strMask=" + strMask);
                    bList = true;
                }
                DirectoryInfo dirInfo = new DirectoryInfo(directory);
                foreach (FileInfo fileInfo in dirInfo.GetFiles(strMask))
                {
                    if (!bList || VyhovujeMaska(GetFileNameWithoutExtension(fileInfo.Name), _strMask))
                    {
                        if (!aFiles.Contains(fileInfo.FullName)) aFiles.Add(fileInfo.FullName);
                    }
                }

                if (!bSubFolders) return;
                // Subfolders receive the original mask, so the same name and extension filters
                // apply there.
                foreach (DirectoryInfo additionalDir in dirInfo.GetDirectories())
                    ScanFiles(additionalDir.FullName, strMaskAll, bSubFolders, ref aFiles);

            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "ScanFiles");
            }
        }
        /// <summary>
        /// Uses a new top-most Form as owner so the box appears above other windows. Exceptions,
        /// including from MessageBox.Show, are swallowed.
        /// </summary>
        public static void MessageError(string strMsg)
        {
            try
            {
                gc.DebugMsg("MessageError " + strMsg);
                MessageBox.Show(new Form() { TopMost = true }, strMsg, "datamanager", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch { }
        }
        /// <summary>
        /// Same as MessageError with a warning icon, using the TopMost property for the owner.
        /// </summary>
        public static void MessageWarning(string strMsg)
        {
            try
            {
                gc.DebugMsg("MessageWarning " + strMsg);
                MessageBox.Show(TopMost, strMsg, "datamanager", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch { }
        }
        /// <summary>
        /// Unlike the other two message helpers it has no try block, so an exception from
        /// MessageBox.Show reaches the caller.
        /// </summary>
        public static void MessageInfo(string strMsg)
        {
            gc.DebugMsg("Message Info " + strMsg);
            MessageBox.Show(TopMost, strMsg, "datamanager", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        public static bool YesNo(string strMsg)
        {
            return YesNo(TopMost, strMsg);
        }
        /// <summary>
        /// Each read creates a new top-most Form used only as the owner of a message box; it is not
        /// shown itself.
        /// </summary>
        public static IWin32Window TopMost // https://social.msdn.microsoft.com/Forums/windows/en-US/0258ca0c-1497-47e8-bd6b-f4e5c4e10094/add-topmost-also-to-the-messageboxbutton-class?forum=csharpgeneral
        {
            get
            {
                return new Form() { TopMost = true };
            }
        }
        /// <summary>
        /// Returns true for Yes and false for No. Any other result asks the same question again by
        /// calling itself, so the method returns only once one of the two buttons is chosen.
        /// </summary>
        public static bool YesNo(System.Windows.Forms.IWin32Window owner, string strMsg)
        {
            System.Windows.Forms.DialogResult dlgResult = MessageBox.Show(owner, strMsg, "datamanager", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            gc.DebugMsg("YesNo " + strMsg + " => " + dlgResult.ToString());
            if (dlgResult == DialogResult.Yes) return true;
            else if (dlgResult == DialogResult.No) return false;
            return YesNo(owner, strMsg);
        }
        /// <summary>
        /// Unlike the other boxes, the caption is Application.ProductName. The raw DialogResult is
        /// returned, so callers must handle Cancel themselves.
        /// </summary>
        public static DialogResult YesNoCancel(IWin32Window owner, string strMsg)
        {
            DialogResult dlgResult = MessageBox.Show(owner, strMsg, Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            gc.DebugMsg("YesNoCancel " + strMsg + " => " + dlgResult.ToString());
            return dlgResult;
        }
        /// <summary>
        /// Gives 0 for a missing file and on any error, which cannot be told apart from an empty
        /// file.
        /// </summary>
        public static long GetFileSize(string sFile)
        {
            try
            {
                if (!File.Exists(sFile)) return 0;
                System.IO.FileInfo f = new System.IO.FileInfo(sFile);
                return f.Length;
            }
            catch (Exception) { }
            return 0;
        }
        /// <summary>
        /// Returns the local creation time as ticks; 0 only when the lookup throws, for example on
        /// an invalid path.
        /// </summary>
        public static long GetFileDateCreated(string sFile)
        {
            try
            {
                DateTime f = System.IO.File.GetCreationTime(sFile);
                return f.Ticks;
            }
            catch { }
            return 0;
        }
        /// <summary>
        /// Same as GetFileDateCreated, for the last write time.
        /// </summary>
        public static long GetFileDateModified(string sFile)
        { // https://docs.microsoft.com/en-us/dotnet/api/system.io.file.getlastwritetime
            try
            {
                DateTime f = System.IO.File.GetLastWriteTime(sFile);
                return f.Ticks;
            }
            catch { }
            return 0;
        }
        /// <summary>
        /// A file that does not exist yet counts as writable. A read-only attribute gives false,
        /// with a message only when bShowMsg is set. Otherwise a test write in the file's folder
        /// decides, and that check shows its own message on failure whatever bShowMsg is.
        /// </summary>
        public static bool IsFileWriteEnabled(string strFile, bool bShowMsg)
        {
            if (!File.Exists(strFile)) return true; // New File
            if ((File.GetAttributes(strFile) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                if (bShowMsg) MessageBox.Show(strFile + "\n\n" + gc.S("File_is_ReadOnly"));
                return false;
            }
            return IsDirectoryWriteEnabled(GetDirectoryName(strFile), bShowMsg);
        }
        /// <summary>
        /// Despite the name it creates the folder, including missing parents, when absent. It
        /// returns true if the folder exists afterwards and false on an exception.
        /// </summary>
        public static bool ExistsDirectory(string strDir)
        {
            try
            {
                if (Directory.Exists(strDir)) return true;
                Directory.CreateDirectory(strDir);
                if (Directory.Exists(strDir)) return true;
            }
            catch (Exception ex) { gc.DebugMsg("ExistsDirectory: " + ex.Message); }
            return false;
        }
        /// <summary>
        /// Tests by writing a small XML document named mctest.tmp in the folder and deleting it
        /// again, so an existing file of that name is overwritten and removed. A missing folder
        /// gives false with no message. A failed write closes the writer, shows a message and
        /// returns false.
        /// </summary>
        public static bool IsDirectoryWriteEnabled(string strDir, bool bShowMsg)
        {
            if (!Directory.Exists(strDir)) return false;
            XmlTextWriter textWriter = null;
            try
            {
                if (!strDir.EndsWith("\\")) strDir += "\\";
                string strFile = strDir + "mctest.tmp";
                textWriter = new XmlTextWriter(strFile, null);
                textWriter.WriteStartDocument();
                textWriter.WriteStartElement("test");
                textWriter.WriteEndElement();
                textWriter.WriteEndDocument();
                textWriter.Close(); textWriter = null;
                if (File.Exists(strFile)) File.Delete(strFile);
            }
            catch (Exception ex)
            {
                gc.DebugMsg("Folder: " + strDir + " " + ex.Message + "\n" + ex.StackTrace);
                if (textWriter != null) textWriter.Close();
                MessageBox.Show(strDir + "\n\n" + gc.S("Folder_is_ReadOnly"));
                return false;
            }
            return true;
        }
        public static string GetDirectoryName(string f)
        {
            // "C:\a\b.dwg" gives "C:\a". A null input also ends in the catch and gives "".
            try
            {
                // A path with no backslash or slash throws on Substring(0, -1) and gives an empty
                // string. The result has no trailing separator.
                return f.Substring(0, f.LastIndexOfAny(new[] { '\\', '/' }));
            }
            catch { }
            return string.Empty;
        }
        public static string GetFileNameWithoutExtension(string strFile)
        {
            // A null input throws inside the try and is returned as null after the error goes to
            // gc.DebugErrorLog.
            string strFile1 = strFile;
            try
            {
                // The name is taken after the last backslash or slash and the extension after the
                // last dot is removed. For example, "C:\a\b.c.dwg" gives "b.c".
                strFile1 = strFile1.Substring(strFile1.LastIndexOfAny(new[] { '\\', '/' }) + 1);  // FullName to Name
                // The dot search runs on the name only, so "C:\v1.2\readme" gives "readme".
                if (strFile1.Contains('.')) strFile1 = strFile1.Substring(0, strFile1.LastIndexOf('.'));   // Name
            }
            catch (Exception ex) { gc.DebugErrorLog(ex, "GetFileNameWithoutExtension2 " + strFile); }
            return strFile1;
        }
        /// <summary>
        /// Returns the text from the last dot of the whole string, dot included: "*.TXT" gives
        /// ".TXT". A string without a dot gives ".", which ScanFiles treats as no extension. The
        /// search covers folder names too.
        /// </summary>
        public static string GetExtension(string strFile)
        {
            string strExt = ".";
            try
            {
                if (strFile.Contains('.')) strExt = strFile.Substring(strFile.LastIndexOf('.'));
            }
            catch (Exception ex) { gc.DebugErrorLog(ex, "GetExtension " + strFile); }
            return strExt;
        }
        /// <summary>
        /// Two upper-case hex digits per byte, so {0x0A, 0xFF} gives "0AFF" and an empty array
        /// gives "". A null array throws.
        /// </summary>
        public static string Bytes2String(byte[] bytes)
        { // https://stackoverflow.com/questions/140131/convert-a-string-representation-of-a-hex-dump-to-a-byte-array-using-c-sharp
            string hexStr = "";
            for (int i = 0; i < bytes.Length; i++) hexStr += string.Format("{0:X2}", bytes[i]);
            return hexStr;
        }
        /// <summary>
        /// MD5 of the file contents as 32 upper-case hex characters; a missing or locked file gives
        /// "". The stream and hasher are disposed by the using blocks.
        /// </summary>
        public static string GetFileHash(string strFile)
        {
            try
            {
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(strFile))
                    {
                        return su.Bytes2String(md5.ComputeHash(stream));
                    }
                }
            }
            catch { }
            return "";
        }
        /// <summary>
        /// Shows a warning and returns false for an empty name or a missing file. The missing-file
        /// text is gc.S("File_not_exists_1") formatted with the path.
        /// </summary>
        public static bool FileExists(string strFile)
        {
            if (string.IsNullOrEmpty(strFile)) { MessageWarning(gc.S("File_name_is_not_entered")); return false; }
            if (File.Exists(strFile)) return true;
            MessageWarning(string.Format(gc.S("File_not_exists_1"), strFile));
            return false;
        }
        /// <summary>
        /// An absent file needs no confirmation. Otherwise the Yes/No answer decides, and YesNo
        /// keeps asking until one is given.
        /// </summary>
        public static bool OverwriteFile(string strFile)
        {
            if (!File.Exists(strFile)) return true; // File o.k, is not required
            return YesNo(string.Format(gc.S("Overwrite_file_1"), strFile));
        }
        /// <summary>
        /// The source must exist, or a warning is shown and false returned. The target folder is
        /// created if missing and an existing target is overwritten. Any exception goes to
        /// gc.DebugError and gives false.
        /// </summary>
        public static bool FileCopy(string strSource, string strTarget)
        {
            try
            {
                if (!FileExists(strSource)) return false;
                ExistsDirectory(GetDirectoryName(strTarget));
                File.Copy(strSource, strTarget, true);
            }
            catch (Exception ex) { gc.DebugError(ex, "FileCopy"); return false; }
            return true;
        }
        /// <summary>
        /// Maps the numeric part of the header code to a release year by thresholds: 1024 gives
        /// 2010, and any value of 1028 or more gives 2022. Values under 1000, including the 0 that
        /// reports a failed read, give 0.
        /// </summary>
        public static int GetVersionYear(string path)
        {
            int ver = GetVersionInt(path);
            if (ver < 1000) return 0;
            if (ver < 1015) return 1999; // V2        1014
            if (ver < 1018) return 2000; // V2000     1015/16/17
            if (ver < 1021) return 2004; // V2004     1018/19/20
            if (ver < 1024) return 2007; // V2007     1021/22/23
            if (ver < 1027) return 2010; // V2010     1024/25/26
            if (ver < 1028) return 2013; // V2013     1027
            return 2022;                 // V2018/19/22  1028
        }
        /// <summary>
        /// "AC1027" gives "1027" and then 1027. The "-" and "?" results of GetVersion are shorter
        /// than 6 characters and give 0, as does a non-numeric tail through String2Int.
        /// </summary>
        public static int GetVersionInt(string path)
        {
            string version = GetVersion(path);
            if (version.Length < 6) return 0; // AC1024 = 2010, AC1027 = 2013, AC1028 = 2018
            return String2Int(version.Substring(2));
        }
        /// <summary>
        /// Returns "-" for a missing file and "?" on an exception. Otherwise acad.GetVersion is
        /// asked first, and a null or empty answer falls back to the first six characters read as
        /// text. In a file shorter than six characters the unread slots stay '\0' and remain in the
        /// result.
        /// </summary>
        public static string GetVersion(string path)
        {
            if (!File.Exists(path)) return "-";
            try
            {
                string sVer = acad.GetVersion(path);
                if (!string.IsNullOrEmpty(sVer)) return sVer;

                const int read = 6;
                char[] buffer = new char[read];
                using (StreamReader streamReader = new StreamReader(path))
                    streamReader.Read(buffer, 0, read);

                var sb = new StringBuilder();
                sb.Append(buffer);
                return sb.ToString();
            }
            catch (System.Exception ex) { gc.DebugErrorLog(ex, "GetVersion"); }
            return "?";
        }
        /// <summary>
        /// Each line is split on any character of strDelimiter, so ";," splits on either. On a read
        /// error the rows read so far are returned.
        /// </summary>
        public static List<string[]> File2Array(string path, string strDelimiter)
        { // http://stackoverflow.com/questions/16531910/how-do-i-read-a-text-file-in-c
            List<string[]> aRows = new List<string[]>();
            try
            {
                using (StreamReader sr = new StreamReader(path))
                {
                    string line; // Read and display lines from the file until the end of file is reached.
                    string[] aColumns;
                    int iMinColumns = 1;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // iMinColumns stays 1, so every line produces at least one column, and an
                        // empty line gives [""].
                        aColumns = String2Array(line, strDelimiter, iMinColumns);
                        aRows.Add(aColumns);
                    }
                }
            }
            catch (System.Exception ex) { gc.DebugError(ex, "File2Array"); }
            return aRows;
        }
        /// <summary>
        /// Adds every control whose type is exactly type, not a subclass, and descends into
        /// GroupBox and ScrollableControl children such as panels and tab pages. Controls inside
        /// other containers, such as a TabControl's pages, are not reached. The return value counts
        /// the whole list, including items it held before.
        /// </summary>
        public static int GetControls(Control from, ref List<Control> list, Type type)
        { // http://stackoverflow.com/questions/724487/is-it-possible-to-get-a-collection-of-all-controls-in-winforms
            foreach (Control c in from.Controls)
            {
                if (c != null && c.GetType() == type) list.Add(c);
                var group = c as GroupBox; var scrol = c as ScrollableControl;
                if (group != null || scrol != null) GetControls(c, ref list, type);
            }
            return list.Count;
        }
        /// <summary>
        /// Depth-first search for the first control whose Name equals strName ignoring case, with
        /// the same container rule as GetControls. A null form or empty name gives null.
        /// </summary>
        public static Control GetControl(Control form, string strName)
        { // http://stackoverflow.com/questions/724487/is-it-possible-to-get-a-collection-of-all-controls-in-winforms
            if (form == null || string.IsNullOrEmpty(strName)) return null;
            foreach (Control subControl in form.Controls)
            {
                if (subControl != null && subControl.Name.Equals(strName, StringComparison.InvariantCultureIgnoreCase)) return subControl;
                var group = subControl as GroupBox; var scrol = subControl as ScrollableControl;
                if (group != null || scrol != null)
                {
                    Control foundControl = GetControl(subControl, strName);
                    if (foundControl != null) return foundControl;
                }
            }
            return null;
        }
        /// <summary>
        /// Joins the items with separator, writing null items as "", then cuts off the trailing
        /// separator. [1, null, "x"] with "," gives "1,,x". A null list gives "".
        /// </summary>
        public static string Array2String(List<object> items, string separator)
        {
            if (items == null) return "";
            string aLine = "";
            try
            {
                string item;
                foreach (object aColumn in items)
                {
                    item = (aColumn == null) ? "" : aColumn.ToString();
                    aLine += item + separator;
                }
                if (aLine.Length >= separator.Length) aLine = aLine.Substring(0, aLine.Length - separator.Length);
            }
            catch { }
            return aLine;
        }
        /// <summary>
        /// Formats each pair as 'key' =&gt; 'value' and joins them through the List&lt;string&gt;
        /// overload.
        /// </summary>
        public static string Array2String(Dictionary<string, string> aDic, string separator)
        {
            if (aDic == null) return "";
            List<string> aItems = new List<string>();
            foreach (var item in aDic)
                aItems.Add("'" + item.Key + "' => '" + item.Value + "'");
            return Array2String(aItems, separator);
        }
        public static string Array2String(List<string> aColumnNames, string separator)
        {
            if (aColumnNames == null) return "";
            return Array2String(aColumnNames.ToArray(), separator);
        }
        /// <summary>
        /// Null elements add nothing but keep their separator. A null array throws inside the try
        /// and gives "".
        /// </summary>
        public static string Array2String(string[] aColumnNames, string separator)
        {
            string aLine = "";
            try
            {
                foreach (string aColumn in aColumnNames) aLine += aColumn + separator;
                if (aLine.Length >= separator.Length) aLine = aLine.Substring(0, aLine.Length - separator.Length);
            }
            catch { }
            return aLine;
        }
        /// <summary>
        /// Splits on any character of separator and pads with "" up to minLength. "a;b" with ";"
        /// and 4 gives ["a","b","",""], while "a;b;c" with 2 keeps all three. A null or empty input
        /// counts as [""], so the result always has at least one element.
        /// </summary>
        public static string[] String2Array(string input, string separator, int minLength)
        {
            string[] values = new string[] { "" };
            if (!string.IsNullOrEmpty(input))
                values = input.Split(separator.ToCharArray());
            if (values.Length > minLength) minLength = values.Length;
            string[] result = new string[minLength];
            try
            {
                for (int i = 0; i < minLength; i++)
                {
                    if (i < values.Length) result[i] = values[i];
                    if (result[i] == null) result[i] = "";
                }
            }
            catch { }
            return result;
        }
        /// <summary>
        /// Empty pieces are dropped before conversion, which uses the current culture. At the first
        /// failed conversion the catch stops the loop and later slots stay null: "1,,x" as int
        /// gives [1, null].
        /// </summary>
        public static object[] String2Array(string input, string separator, Type type)
        {
            string[] values = input.Split(separator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            object[] result = new object[values.Length];
            try
            {
                for (int i = 0; i < values.Length; i++)
                    result[i] = Convert.ChangeType(values[i], type);
            }
            catch { } // FormatException
            return result;
        }
        /// <summary>
        /// Length of the longer string; a null argument throws.
        /// </summary>
        public static int MaximumLength(string text1, string text2)
        {
            if (text1.Length <= text2.Length) return text2.Length;
            return text1.Length;
        }
        /// <summary>
        /// Clamps number into the range. When numberMin exceeds numberMax the lower bound is tested
        /// first: Between(10, 5, 0) gives 10, while Between(10, 20, 0) gives 0.
        /// </summary>
        public static int Between(int numberMin, int number, int numberMax)
        {
            if (number < numberMin) return numberMin;
            if (number > numberMax) return numberMax;
            return number;
        }
        public static int Minimum(int number1, int number2)
        {
            if (number1 >= number2) return number2;
            return number1;
        }
        public static int Maximum(int number1, int number2)
        {
            if (number1 <= number2) return number2;
            return number1;
        }
        /// <summary>
        /// Uses 3.14159265 rather than Math.PI, so Radian2Stupen(Math.PI) is about 180.0000002
        /// rather than exactly 180.
        /// </summary>
        public static double Radian2Stupen(double dRad)
        {
            double ni = 3.14159265;
            return dRad * 180 / ni;
        }
        /// <summary>
        /// Stupen2Radian(180) gives 3.14159265 exactly, which differs from Math.PI after the eighth
        /// decimal.
        /// </summary>
        public static double Stupen2Radian(double dSt)
        {
            double ni = 3.14159265;
            return (dSt * ni) / 180;
        }
        /// <summary>
        /// Decides by the first upper-cased character: 0, N or F give false; 1, Y, T, J or A give
        /// true, so "Ano" is true and "nie" is false. Anything else goes to Convert.ToBoolean,
        /// which accepts only true or false text: " true" with a leading space gives true. "ON"
        /// starts with O, fails that conversion and yields false.
        /// </summary>
        public static bool String2Bool(string strValue)
        {   // http://stackoverflow.com/questions/2162400/c-sharp-bool-truefalse-naming-convention
            if (string.IsNullOrEmpty(strValue)) return false;
            try
            {
                strValue = strValue.ToUpper();
                if (strValue[0] == '0' || strValue[0] == 'N' || strValue[0] == 'F') return false; // N-NO
                if (strValue[0] == '1' || strValue[0] == 'Y' || strValue[0] == 'T' || strValue[0] == 'J' || strValue[0] == 'A') return true;
                // 1 YES,TRUE,ON
                return Convert.ToBoolean(strValue);
            }
            catch (Exception) { }
            return false;
        }
        /// <summary>
        /// Accepts an optional leading '-', digits, and at most one '.' or ','. "-12,5" passes,
        /// "1.2.3" fails because the second dot is tested as a digit, and "1e5" fails. A null
        /// string throws.
        /// </summary>
        public static bool IsNumber(string strValue)
        { // http://stackoverflow.com/questions/894263/identify-if-a-string-is-a-number
            bool flagged = false;
            if (strValue.Length == 0) return false;
            char[] chars = strValue.ToCharArray();
            if (strValue[0] == '-') chars = strValue.Substring(1).ToCharArray();
            foreach (char c in chars)
            {
                if (c == '.' || c == ',') { if (!flagged) { flagged = true; continue; } }
                if (!char.IsDigit(c)) return false;
            }
            return true;
        }
        /// <summary>
        /// Null and DateTime give false; the listed numeric types and Boolean give true at once.
        /// Anything else is accepted when its text parses as a Double in the current culture, so a
        /// byte or the string "5" also counts.
        /// </summary>
        public static bool IsNumeric(object Expression)
        { // http://stackoverflow.com/questions/1749966/c-sharp-how-to-determine-whether-a-string-is-a-number
            if (Expression == null || Expression is DateTime) return false;
            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is Boolean)
                return true;
            try
            {
                if (Expression is string)
                    Double.Parse(Expression as string);
                else
                    Double.Parse(Expression.ToString());
                return true;
            }
            catch { }
            return false;
        }
        /// <summary>
        /// Trims, then cuts the text at the first space, '[' or '(' found after index 0: "12 (m)"
        /// gives 12. A delimiter at index 0 is kept, so "(12)" fails. Decimals, overflow and other
        /// bad text all give 0.
        /// </summary>
        public static int String2Int(string strValue)
        {
            if (string.IsNullOrEmpty(strValue)) return 0;
            try
            {
                strValue = strValue.Trim();
                char[] delimiters = " [(".ToCharArray();
                int space = strValue.IndexOfAny(delimiters);
                if (space > 0) strValue = strValue.Substring(0, space);
                return Convert.ToInt32(strValue);
            }
            catch (Exception) { }
            return 0;
        }
        /// <summary>
        /// Same trimming and cutting as String2Int, parsed as Int16; "40000" overflows and gives 0.
        /// </summary>
        public static short String2Short(string strValue)
        {
            if (string.IsNullOrEmpty(strValue)) return 0;
            try
            {
                strValue = strValue.Trim();
                char[] delimiters = " [(".ToCharArray();
                int space = strValue.IndexOfAny(delimiters);
                if (space > 0) strValue = strValue.Substring(0, space);
                return Convert.ToInt16(strValue);
            }
            catch (Exception) { }
            return 0;
        }
        /// <summary>
        /// A 64-bit process parses with String2Long; a 32-bit process uses String2Int, so a value
        /// beyond Int32 gives 0 there.
        /// </summary>
        public static IntPtr String2IntPtr(string strValue)
        { // https://stackoverflow.com/questions/13945522/how-do-i-properly-convert-intptr-to-int32
            if (IntPtr.Size > 4) return new IntPtr(String2Long(strValue));
            return new IntPtr(String2Int(strValue));
        }
        /// <summary>
        /// Same trimming and cutting rules as String2Int, parsed as Int64.
        /// </summary>
        public static long String2Long(string strValue)
        {
            if (string.IsNullOrEmpty(strValue)) return 0;
            try
            {
                strValue = strValue.Trim();
                char[] delimiters = " [(".ToCharArray();
                int space = strValue.IndexOfAny(delimiters);
                if (space > 0) strValue = strValue.Substring(0, space);
                return Convert.ToInt64(strValue);
            }
            catch (Exception) { }
            return 0;
        }
        /// <summary>
        /// Swaps '.' and ',' so that the text uses the current culture's decimal separator: "3.5"
        /// becomes "3,5" under a comma culture. Other separators are left as they are, and a null
        /// input returns null.
        /// </summary>
        public static string Double2String(string dValue) // Culture
        {
            string retValue = dValue;
            try
            { // when double was created from string and not converted through two different cultures decimal separator
                if (NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == "," && dValue.Contains('.')) return dValue.Replace('.', ',');
                else if (NumberFormatInfo.CurrentInfo.NumberDecimalSeparator == "." && dValue.Contains(',')) return dValue.Replace(',', '.');
            }
            catch { }
            return retValue;
        }
        /// <summary>
        /// Formats with the current culture and then forces '.', so 3.5 gives "3.5" whatever the
        /// culture.
        /// </summary>
        public static string Double2StringPoint(double dValue) // https://msdn.microsoft.com/en-us/library/e7wb3hd1.aspx
        {
            string retValue = Double2String(dValue);
            if (retValue.Contains(',')) return retValue.Replace(',', '.');
            return retValue;
        }
        public static string Double2String(double dValue)
        {
            string retValue = "";
            try
            {
                // "{0}" formats with the current culture, and Double2String(string) then aligns
                // the separator with that same culture.
                return Double2String(string.Format("{0}", dValue));
            }
            catch { }
            return retValue;
        }
        /// <summary>
        /// Trims, then cuts at the first space, '[', '(' or 'm' after index 0, so "12m" gives 12.
        /// Cedilla and comma become '.', and while more than one dot remains, the text from the
        /// last dot on is dropped. For example, "1,234.5 m" becomes "1.234.5" and then "1.234",
        /// giving 1.234. Parsing uses the installed UI culture with '.' forced as the decimal
        /// separator, and errors give 0.
        /// </summary>
        public static double String2Double(string sValue)
        {
            if (string.IsNullOrEmpty(sValue)) return 0;
            try
            {
                string sValue1 = sValue.Trim();
                char[] delimiters = " [(m".ToCharArray();
                int space = sValue1.IndexOfAny(delimiters);
                if (space > 0) sValue1 = sValue1.Substring(0, space);
                if (sValue1.Contains('¸')) sValue1 = sValue1.Replace('¸', '.');
                if (sValue1.Contains(',')) sValue1 = sValue1.Replace(',', '.');
                while (sValue1.IndexOf('.') != sValue1.LastIndexOf('.')) sValue1 = sValue1.Substring(0, sValue1.LastIndexOf('.'));
                NumberFormatInfo nfo = (NumberFormatInfo)CultureInfo.InstalledUICulture.NumberFormat.Clone();
                nfo.NumberDecimalSeparator = ".";
                double dValue = Convert.ToDouble(sValue1, nfo);
                if (dValue == 0 && sValue.Length > 1) gc.DebugMsg("String2Double(" + sValue + ")=0");
                return dValue;
            }
            catch (Exception ex) { gc.DebugMsg("String2Double(" + sValue + ")=ERROR: " + ex.Message); }
            return 0;
        }
        /// <summary>
        /// Parses with the current culture. Null, empty or unparseable text gives
        /// DateTime.MinValue.
        /// </summary>
        public static DateTime String2Date(string strValue)
        {
            if (!string.IsNullOrEmpty(strValue))
            {
                try
                {
                    return DateTime.Parse(strValue);
                }
                catch (Exception) { }
            }
            return DateTime.MinValue;
        }
        /// <summary>
        /// Returns the date as eight digits in yyyyMMdd order, or "" when String2Date gives
        /// MinValue.
        /// </summary>
        public static string String2DateString(string strValue)
        {
            DateTime f = String2Date(strValue);
            try
            {
                if (f != DateTime.MinValue) return f.ToString("yyyyMMdd");
            }
            catch (Exception) { }
            return "";
        }
        /// <summary>
        /// Picks a parser by type. Int16 and Int32 both go to String2Int, so an Int16 request gets
        /// a boxed Int32, and Single gets a boxed double. Int64, Boolean and DateTime use their own
        /// parsers, and String returns the input. Any other type is reported to gc.DebugMsg and the
        /// input string is returned.
        /// </summary>
        public static object String2Value(string sVal, Type DataType)
        {
            try
            {
                if (DataType == 100.GetType() || DataType == Type.GetType("System.Int32", false, true) || DataType == Type.GetType("System.Int16", false, true))
                    return su.String2Int(sVal);
                if (DataType == Type.GetType("System.Int64", false, true)) return su.String2Long(sVal);
                if (DataType == 3.14.GetType() || DataType == Type.GetType("System.Double", false, true) || DataType == Type.GetType("System.Single", false, true))
                    return su.String2Double(sVal);
                if (DataType == true.GetType() || DataType == Type.GetType("System.Boolean", false, true))
                    return su.String2Bool(sVal);
                if (DataType == Type.GetType("System.DateTime", false, true)) return su.String2Date(sVal);
                if (DataType == Type.GetType("System.String", false, true)) return sVal;
                gc.DebugMsg("sys.String2Value(" + sVal + ") DataType='" + DataType.ToString() + "'");
            }
            catch { }
            return sVal;
        }
        /// <summary>
        /// Compares integer division with real division: 10 and 5 give 2 == 2.0, true; 10 and 4
        /// give 2 against 2.5, false. A zero divider throws DivideByZeroException in the integer
        /// division and gives false.
        /// </summary>
        public static bool IsDivider(int iCounter, int iDivider)
        {
            try
            {
                if (iCounter / iDivider == iCounter / (double)iDivider) return true;
            }
            catch { }
            return false;
        }
        /// <summary>
        /// True for the built-in integer, floating and decimal type codes. For other types it
        /// unwraps Nullable&lt;T&gt; and tests again, so int? is numeric, while string has no
        /// underlying type and gives false.
        /// </summary>
        public static bool IsNumeric(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    type = Nullable.GetUnderlyingType(type);
                    if (type == null) return false;
                    return IsNumeric(type);
            }
        }
        /// <summary>
        /// Maps an OLE DB type code to a .NET type: 130 gives string, 131 gives Decimal, 72 gives
        /// Guid. Any code not listed is reported to gc.DebugMsg and treated as string.
        /// </summary>
        public static Type GetType(int iOleDb)
        { // https://docs.microsoft.com/en-us/sql/relational-databases/native-client-ole-db-data-type/ole-db-native-client-data-type
            switch (iOleDb)
            {
                case (0): return typeof(Nullable); // Empty value.
                case (2): return typeof(Int16); // A 2-byte signed integer.
                case (3): return typeof(Int32); // A 4-byte signed integer.
                case (4): return typeof(Single); // A single-precision floating-point value.
                case (5): return typeof(Double); // A double-precision floating-point value.
                case (6): return typeof(Decimal); // A currency value.
                case (7): return typeof(DateTime); // A date value.
                case (8): return typeof(string); // A string value (Unicode).
                case (9): return typeof(object); // An OLE IDispatch pointer.
                case (10): return typeof(Exception);  // A scode value. Deprecated. Included for backward compatibility.
                case (11): return typeof(bool); // A VARIANT_BOOL Boolean value (-1=true, 0=false).
                case (12): return typeof(object); // A non-typed value.
                case (13): return typeof(object); // An OLE Object COM interface pointer.
                case (14): return typeof(Decimal); // A decimal value.
                case (16): return typeof(sbyte); // A 1-byte value.
                case (17): return typeof(byte); // A 1-byte unsigned integer.
                case (18): return typeof(UInt16); // A 2-byte unsigned integer.
                case (19): return typeof(UInt32); // A 4-byte unsigned integer.
                case (20): return typeof(Int64); // A 8-byte signed integer.
                case (21): return typeof(UInt64); // An 8-byte unsigned integer.
                case (64): return typeof(DateTime); // A 64-bit unsigned integer representing the number of 100-nanosecond intervals since January 1, 1601.
                case (72): return typeof(Guid); // Unique 16-byte value.
                case (128): return typeof(byte[]); // A binary large object (BLOB).
                case (129): return typeof(string); // A string value (DBDATATYPE_CHAR). Fixed-length.
                case (130): return typeof(string); // A wide string value (DBDATATYPE_WCHAR).
                case (131): return typeof(Decimal); // Corresponds to the OLE DB DBDATATYPE_NUMERIC structure.
                case (133): return typeof(DateTime); // A date stored in a VT_BSTR.
                case (134): return typeof(TimeSpan); // Indicates that the data type is a time (no date) stored in a VT_BSTR formatted as "HHMMSS".
                case (135): return typeof(DateTime); // Indicates that the column data type is DBDATE or DBTIME, or DBTYPE_DBTIMESTAMP.
                case (138): return typeof(object); // An IDispatch COM interface pointer.
                case (139): return typeof(Decimal); // A DBDATATYPE_VARNUMERIC value indicating a variable byte length.
                case (200): return typeof(string); // A character string value.
                case (201): return typeof(string); // A long character string value.
                case (202): return typeof(string); // A wide-character string value.
                case (203): return typeof(string); // A long wide-character string value.
                case (204): return typeof(byte[]); // A binary value stored in a VT_ARRAY | VT_UI1 construct.
                case (205): return typeof(byte[]); // A long binary value (OLE Object).
                default:
                    gc.DebugMsg("** unknown type: " + iOleDb.ToString());
                    return typeof(string);
            }
        }
        /// <summary>
        /// Maps a type name, ignoring case, to an OleDbType: "IEEEDouble" gives Double. Unknown
        /// names are reported to gc.DebugMsg and become VarChar, and a null name throws.
        /// </summary>
        public static OleDbType GetOleDbType(string typeName) // https://docs.microsoft.com/en-us/sql/relational-databases/native-client-ole-db-data-type/ole-db-native-client-data-type
        {
            switch (typeName.ToLower())
            {
                case "bit": return System.Data.OleDb.OleDbType.Boolean; // System.Boolean
                case "byte": return System.Data.OleDb.OleDbType.TinyInt;
                case "short": return System.Data.OleDb.OleDbType.SmallInt;
                case "long": return System.Data.OleDb.OleDbType.Integer;
                case "currency": return System.Data.OleDb.OleDbType.Currency;
                case "ieeesingle": return System.Data.OleDb.OleDbType.Single;
                case "ieeedouble": return System.Data.OleDb.OleDbType.Double;
                case "datetime": return System.Data.OleDb.OleDbType.Date;
                case "text": return System.Data.OleDb.OleDbType.VarChar;
                case "decimal": return System.Data.OleDb.OleDbType.Decimal;
                default: gc.DebugMsg("** unknown type: '" + typeName + "'"); return System.Data.OleDb.OleDbType.VarChar;
            }
        }

        /// <summary>
        /// Reads row 1, columns 1 through Length, of a two-dimensional array with 1-based bounds,
        /// writing null cells as "". Length counts all elements, so it equals the column count only
        /// when the array has a single row.
        /// </summary>
        public static string[] Array2Strings(Array values)
        {
            string[] strLayouts = new string[values.Length];
            for (int i = 1; i <= values.Length; i++)
                if (values.GetValue(1, i) == null) strLayouts[i - 1] = "";
                else strLayouts[i - 1] = values.GetValue(1, i).ToString();
            return strLayouts;
        }
        /// <summary>
        /// True while a keystroke waits in the console input buffer; the call does not wait for
        /// input.
        /// </summary>
        public static bool KeyPressed
        { // http://stackoverflow.com/questions/23666282/detecting-user-input-while-pipeline-in-running-c-sharp
            get { return _kbhit() != 0; }
        }
        /// <summary>
        /// Returns '\0' when no key is waiting, so it never blocks; otherwise it reads one
        /// character without echo.
        /// </summary>
        public static char GetChar()
        {
            if (!KeyPressed) return '\0';
            else return _getwch();
        }
        /// <summary>
        /// Reads and discards waiting keystrokes until none remain, so a later KeyPressed sees only
        /// new input.
        /// </summary>
        public static void FlushKeyboardBuffer()
        { // http://www.dreamincode.net/forums/topic/69200-c-checking-for-key-presses/
            while (KeyPressed) GetChar();
        }
        /// <summary>
        /// Tests the pointer size of the running process, so a 32-bit process on a 64-bit system
        /// gives false.
        /// </summary>
        public static bool Is64Bit()
        { // https://stackoverflow.com/questions/4832520/determine-if-64-bit-os-in-c-sharp
            try { return (IntPtr.Size * 8 == 64); }
            catch { }
            return false;
        }
        /// <summary>
        /// Asks the shell for the program associated with the file, using a 1024-character buffer.
        /// A return of 32 or more yields the path. Smaller codes are reported to gc.DebugMsg, and
        /// they and any exception give "".
        /// </summary>
        public static string FindExecutable(string pv_strFilename)
        { // https://stackoverflow.com/questions/30540064/getting-the-default-program-for-a-given-file-extension
            try
            {
                StringBuilder pv_strResult = new StringBuilder(1024);
                long lRet = 0;
                lRet = FindExecutableA(pv_strFilename, string.Empty, pv_strResult);
                if (lRet >= 32) return pv_strResult.ToString();
                gc.DebugMsg(string.Format("FindExecutable Error: ({0})", lRet));
            }
            catch { }
            return "";
        }
    }
}
