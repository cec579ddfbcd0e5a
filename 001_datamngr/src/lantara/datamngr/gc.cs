/*
 * Holds process-wide static state for the plug-in: options read through Option, a progress window,
 * decimal-place precision, license status, assembly version, localized strings, and debug and
 * error logging to files in the temp folder. Initialize must run first. It records the executing
 * assembly, loads options and sets the culture override, and on its first call only it loads the
 * resource manager and debug flags that S, GetString and DebugMsg rely on. CheckLicense chooses
 * between a node-lock check and a floating TurboFloat lease according to the "TurboFloat" option,
 * and lease callbacks and TFstop update the same m_bLNDM flag that IsLicensed reports.
 * MyCultureOverride is used as a using-scope around dialogs so they show in the configured
 * language.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using lantara.datamngr.Components;
using lantara.datamngr.dman;
using lantara.datamngr.util;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace lantara.datamngr
{
	/// <summary>
	/// Scope object that switches the current thread's culture and UI culture to CultureOverride
	/// when constructed and restores them on Dispose, so create it in a using block. The saved
	/// cultures are static and are captured only the first time CultureOverride is assigned, so
	/// Dispose restores the thread's cultures as they were at that first assignment, not at
	/// construction.
	/// </summary>
	class MyCultureOverride : IDisposable
	{
		static System.Globalization.CultureInfo prevCulture;
		static System.Globalization.CultureInfo prevUICulture;

		static System.Globalization.CultureInfo m_cultureOverride;
		public static System.Globalization.CultureInfo CultureOverride
		{
			get
			{
				return m_cultureOverride;
			}
			set
			{
				// Only the first assignment records the thread's cultures; later assignments, such
				// as those from repeated Initialize calls, keep the pair saved the first time.
				if ( prevCulture == null )
				{
					// Get the existing culture
					prevCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
					prevUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
				}
				m_cultureOverride = value;
			}

		}

		public MyCultureOverride()
		{
			// With a null override, construction changes nothing, but Dispose still restores the
			// saved pair if one was recorded.
			if ( CultureOverride != null )
			{
				// Set the new culture 
				System.Threading.Thread.CurrentThread.CurrentCulture =
					CultureOverride;
				System.Threading.Thread.CurrentThread.CurrentUICulture =
					CultureOverride;
			}
		}

		public void Dispose()
		{
			// Both saved values stay null until CultureOverride has been assigned once.
			if ( prevCulture != null && prevUICulture != null )
			{
				// Reset the existing culture
				System.Threading.Thread.CurrentThread.CurrentCulture =
					prevCulture;
				System.Threading.Thread.CurrentThread.CurrentUICulture =
					prevUICulture;
			}
		}
	}


	// --------------------------------------------------------------

	public class GlobalState
	{
		/// <summary>
		/// Set when the license check throws; while it is true, every read writes "OnExit" to the
		/// debug log.
		/// </summary>
		public static bool IsExited
		{
			get
			{
				if ( m_bExit )
					DebugMsg("OnExit");
				return m_bExit;
			}
			set
			{
				m_bExit = value;
				if ( m_bExit )
					DebugMsg("Exit=true");
			}
		}
		static bool m_bExit = false;
		/// <summary>
		/// Written only through FamilitApp; IsValidApp compares it with a fixed code.
		/// </summary>
		static int m_iValidAppCode = 0;

		/// <summary>
		/// Read from the options during the first Initialize call; false until then, so DebugMsg
		/// writes nothing before that.
		/// </summary>
		static bool bDebugMessage = false;
		static bool bNoPrepareName = false;

		// Retorna true si la licencia es Node lock o si el Floting License ya fue chequeado
		static bool m_bLNDM = false;

		/// <summary>
		/// Filled by the node-lock check in CheckLicense and reset to 0 at the start of every
		/// check.
		/// </summary>
		static uint m_iTrialDaysRemaining = 0;
		// ------ Floating License ---
		static bool m_bFL = false;
		/// <summary>
		/// TurboFloat client, created once by TFstart and discarded by TFstop; SetTFServerConfig
		/// and GetTFServerConfig need it to exist.
		/// </summary>
		static TurboFloat m_tf = null;
		/// <summary>
		/// Main form reference set through DmForm; DmStatus and the DecimalPlaces setter forward to
		/// it only when it is not null.
		/// </summary>
		static dmForm m_dlgDM = null;

		// --- Progress ---------------------------------
		static ProgressForm m_progress = null;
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
		// ----------------------------------------------
		public static void ProgressCreate( System.Windows.Forms.Form win )
		{
			// Closing any existing window first keeps at most one tracked ProgressForm. The labels
			// are cleared after Show, and the bar is refreshed so it paints at once.
			if ( m_progress != null ) m_progress.Close();

			m_progress = new lantara.datamngr.Components.ProgressForm();
			m_progress.Show( win );
			m_progress.Label1 = "";
			m_progress.Label2 = "";
			m_progress.Label3 = "";
			m_progress.Bar.Refresh();
		}
		public static void ProgressDestroy()
		{
			try
			{
				// Errors from Close are logged and shown through DebugError instead of being
				// thrown; if Close throws, m_progress keeps its reference.
				if ( m_progress != null )
				{
					m_progress.Close();
					m_progress = null;
				}
			}
			catch ( System.Exception exPD )
			{
				DebugError( exPD, "ProgressDestroy" );
			}
		}
		// -------------------------------
		static int m_iDecimalPlaces = -1;
		public static int DecimalPlaces
		{
			get
			{
				// -1 means not yet loaded. A missing or empty option leaves -1, and a negative
				// result then falls back to 6 through the setter, which also saves 6 to the
				// options and notifies DmForm. Example: if String2Int yields 3, then 3 is cached
				// without a write; an empty option gives 6 and stores it.
				if ( m_iDecimalPlaces < 0 )
				{
					string sdp = Option.GetLast("DecimalPlaces");
					if ( string.IsNullOrEmpty( sdp ) )
						m_iDecimalPlaces = -1;
					else
						m_iDecimalPlaces = su.String2Int( sdp );

					if ( m_iDecimalPlaces < 0 )
						DecimalPlaces = 6;
				}
				return m_iDecimalPlaces;
			}
			set
			{
				// Only a real change is stored. A negative value is normalised to 6 before it is
				// saved, and the open DmForm, if any, is told to refresh.
				if ( m_iDecimalPlaces != value )
				{
					m_iDecimalPlaces = value;
					if ( m_iDecimalPlaces < 0 )
						m_iDecimalPlaces = 6;
					Option.SetLast("DecimalPlaces", m_iDecimalPlaces );

					if ( DmForm != null )
						DmForm.DecimalPlacesChanged();
				}
			}
		}
		public static bool IsValidApp
		{
			get
			{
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


		public static bool IsLicensed
		{
			get { return m_bLNDM; }
		}
		public static uint TrialDaysRemaining
		{
			get { return m_iTrialDaysRemaining; }	
		}

		public static bool CheckLicense()
		{
			return CheckLicense(false);
		}
		/// <summary>
		/// Clears the trial-day count, and clears the license flag unless m_bFL is set, then checks
		/// either the node lock or a floating lease according to the "TurboFloat" option. Any
		/// exception is logged and sets IsExited, and the method returns whatever m_bLNDM then
		/// holds.
		/// </summary>
		public static bool CheckLicense(bool bFirstRuning)
		{
			m_iTrialDaysRemaining = 0;

			if ( ! m_bFL ) 
				m_bLNDM = false;
			// ------------------------------------------
			try
			{
				bool bTurboFloat = Option.GetLastBool("TurboFloat");

				if ( ! bTurboFloat )
				{
					m_iTrialDaysRemaining = TAlic.LNDMdays(bFirstRuning);	// Node Lock

					// ---------------------------------------------------
					if ( (m_iTrialDaysRemaining == 6412) || (m_iTrialDaysRemaining == 641206) )
					{
						m_bLNDM = true;
					}
				} 
				else
				{
					// A floating license that is already held is not requested again.
					if ( ! m_bLNDM )
						m_bLNDM = TFstart();	// Floating lincense
				}

			}
			catch ( System.Exception espe ) 
			{
				GlobalState.DebugError( espe, "InvalidLic"); 
				IsExited = true;
			}
			return m_bLNDM;
		}
		static bool TFstart()
		{
			// Creates the client once, subscribes to lease changes, applies the saved server
			// location without requesting a lease, and then requests one. If RequestLease throws,
			// m_tf stays assigned, so a later call only checks HasLease. Server, wrong-product and
			// connection errors go to TFreconnect; no free leases shows a warning and returns
			// false.
			try
			{
				DebugMsg("TFstart");

				if ( m_tf == null ) 
				{
					m_tf = new TurboFloat( lantara.datamngr.util.TAlic.VersionGUID, null );
					m_tf.LeaseChange += new LeaseCallbackHandler(TurboFloat_LeaseChange);

				    SetTFServerConfig( Option.Get("TurboFloat", "ServerLocation"), false ); 

					DebugMsg("RequestLease start");
					///  throw NoFreeLeasesException
					///	  ServerException
					///	  WrongServerProductException
					///	  InternetException
					m_tf.RequestLease();
				}
				bool bRet = true == m_tf.HasLease();
				DebugMsg("RET lease=" + bRet.ToString());
				return bRet; 
			}
			catch ( NoFreeLeasesException e )
			{
				su.MessageWarning(e.Message);
			}
			catch ( ServerException e )
			{
				return TFreconnect(e);
			}
			catch ( WrongServerProductException e )
			{
				return TFreconnect(e);
			}
			catch ( InternetException e )
			{
				return TFreconnect(e);
			}
			catch ( System.Exception e)
			{
				DebugError( e, S("Failed_to_get_lease_from_server") );
			}
			return false;
		}
		static bool TFreconnect( Exception ex )
		{
			// Prompts for a host:port in EditStringForm under MyCultureOverride, pre-filled from
			// the saved option or, if that is empty, from the client's current server. Cancelling
			// warns and returns false. Otherwise SetTFServerConfig saves the server and requests a
			// lease, and only if that succeeds is the server read back and stored in the options.
			DebugMsg("reconnect: " + ex.Message);
			string sServer = Option.Get("TurboFloat", "ServerLocation");
			if ( string.IsNullOrEmpty( sServer ))
				sServer = GetTFServerConfig();
			using ( new MyCultureOverride()  )
			{
				EditStringForm dlg = new EditStringForm(
					(
					" e.g.: 172.20.30.40:13\n          \\\\lantara_pc:30\n\n\n " + ex.Message
					).Replace("\n", Environment.NewLine ),
					S("Server_Location"), 
					S("location_of_floating_license_server"),
					sServer, false );
				if ( dlg.ShowDialog( su.TopMost ) != DialogResult.OK )
				{
					su.MessageWarning(S("Specify_location_floating_server"));
					return false;
				}
				sServer = dlg.m_sName;
			}
			if ( SetTFServerConfig( sServer, true ) )
			{
				Option.Set("TurboFloat", "ServerLocation", GetTFServerConfig() );
				return true;
			}
			return false;
		} 
		static void TurboFloat_LeaseChange(object sender, StatusArgs e)
		{
			DebugMsg("TurboFloat_LeaseChange ");
			DebugMsg(" S:" + e.Status.ToString() );
			// Any status other than TF_CB_FEATURES_CHANGED clears the flag, so IsLicensed turns
			// false on every other lease event.
			if ( e.Status == TF_LeaseStatus.TF_CB_FEATURES_CHANGED )
				m_bLNDM = true;
			else
				m_bLNDM = false;
			
		}

		public static bool TFstop()
		{
			// Returns the lease if one is held, cleans up the library, and resets the client and
			// both flags. The flags are also reset when an exception occurs, so IsLicensed is
			// false after TFstop either way. Returns true when no client existed.
			try
			{
				DebugMsg("--TFstop--");
				if ( m_tf != null ) 
				{
					if ( true == m_tf.HasLease() )
					{
						m_tf.DropLease();			// devolver licencia aunque falle
					}

					TurboFloat.Cleanup();

					m_bFL = false;
					m_bLNDM = false;
					m_tf = null;
				}		
				return true;
			}
			catch ( System.Exception )
			{
				DebugMsg("!!!!!! TFstop Exception !!!!!!!!!! ");
			}
			m_bFL = false;
			m_bLNDM = false;
			m_tf = null;
			return false;
		}
		public static string GetTFServerConfig()
		{
			// Returns "host:port" from the client, or "" when no client exists or the query
			// throws.
			string sServer = "";
			try
			{
				if ( m_tf != null ) 
				{
					string strName;
					ushort iPort;
					m_tf.GetServer( out strName, out iPort );
					sServer = strName + ":" + iPort.ToString();
				}		
			}
			catch ( System.Exception )
			{
			}
			return sServer;
		}
		public static bool SetTFServerConfig( string strServer, bool bRequestLease )
		{
			// Empty input returns false without logging. The split is at the last colon; with no
			// colon, or a colon at index 0, the whole string becomes the host and the port
			// defaults to 80. Example: "srv:13" gives host "srv" and port 13; "srv" gives "srv"
			// and 80.
			if ( string.IsNullOrEmpty( strServer ) ) 
				return false;

			DebugMsg("SetTFServerConfig(" + strServer + "," + bRequestLease.ToString() + ")");
			string sHost = strServer;
			ushort iPort = 80;
			int i = strServer.LastIndexOf   (':');
			if ( i > 0 )
			{
				sHost = strServer.Substring( 0, i );
				iPort = su.String2Short( strServer.Substring( i + 1 ) );
			}
			return SetTFServerConfig( sHost, iPort, bRequestLease ); 
		}
		public static bool SetTFServerConfig( string sHost, ushort iPort, bool bRequestLease )
		{
			// Without the client created by TFstart this returns false. Otherwise it saves the
			// server system-wide (TF_SYSTEM). If a lease is requested, it returns true at once
			// when one is already held, or else requests one and reports HasLease.
			DebugMsg("SetTFServerConfig(" + sHost + "/" +  iPort.ToString() + "," + bRequestLease.ToString() + ")");
			try
			{
				if ( m_tf == null ) 
					return false;

				m_tf.SaveServer( sHost,  iPort, TF_Flags.TF_SYSTEM  );
			} 
			catch ( System.Exception eSaveFloatServer )
			{
				DebugError( eSaveFloatServer, "Failed to save the floating license server details: " );
				return false;
			}
			// ------------------------------
			if ( ! bRequestLease ) 
				return true;
			// ------------------------------
			try
			{
				if ( m_tf.HasLease() )
					return true;

				///  throw NoFreeLeasesException
				///	  ServerException
				///	  WrongServerProductException
				///	  InternetException
				m_tf.RequestLease();
				return m_tf.HasLease();
			}
			catch ( System.Exception eReqLease )
			{
				DebugError( eReqLease, S("Failed_to_get_lease_from_server") );
			}
			return false;
		}

		/// <summary>
		/// Set by Initialize; while it is null, Initialize treats its call as the first one.
		/// </summary>
		static System.Reflection.Assembly m_Assembly = null;
		public static System.Reflection.Assembly Assembly
		{
			get
			{
				return m_Assembly;
			}
		}
		public static int[] GetVersion()
		{
			// Returns the major and minor parts, or 99 and 99 before Initialize has set
			// m_Assembly.
			int[] version = new int[2]{99, 99 };

			System.Reflection.AssemblyName assName = null;
			if ( m_Assembly != null ) 
				assName = m_Assembly.GetName();

			if ( assName != null ) 
			{
				version[0] =  assName.Version.Major;
				version[1] = assName.Version.Minor;
			}
			return version;
		}
		public static string GetRelVersion( )
		{
			System.Reflection.AssemblyName assName = null;
			if ( m_Assembly != null ) 
				assName = m_Assembly.GetName();

			if ( assName != null ) 
				return assName.Version.Major.ToString() + " " + assName.Version.Minor.ToString();
			return "99 99";
		}
		public static string GetVersion( string sDelimiter )
		{
			System.Reflection.AssemblyName assName = null;
			if ( m_Assembly != null ) 
				assName = m_Assembly.GetName();

			if ( assName != null ) 
				return assName.Version.Major.ToString() + sDelimiter + assName.Version.Minor.ToString() + sDelimiter + 
					assName.Version.Build.ToString() + sDelimiter + assName.Version.Revision.ToString();
			return "99" + sDelimiter + "99" + sDelimiter + "99";
		}
		public static string DmStatus
		{
			set
			{
				if ( m_dlgDM != null )
					m_dlgDM.Status = value;
			}
		}
		public static bool IsFirstRunning()
		{
			// A first run is detected by the absence of the "DB_CONNECT"/"SqlMethod" option.
			return string.IsNullOrEmpty( Option.Get("DB_CONNECT", "SqlMethod") );
		}
		public static string Language
		{
			get { return Option.GetLast("Language"); }
		}
		public static bool Initialize()
		{
			// Every call reloads the options, refreshes the assembly and resets the culture
			// override from the Language option. Only the first call, when m_Assembly was still
			// null, goes on to load resources, debug flags and the culture, and returns true;
			// later calls return false.
			bool bVirgin = m_Assembly == null;
			m_Assembly = System.Reflection.Assembly.GetExecutingAssembly();

			Option.Initialize();

			MyCultureOverride.CultureOverride = System.Globalization.CultureInfo.CreateSpecificCulture( Language );

			if ( ! bVirgin ) return false;
			// --------------------------
			m_resources = global::lantara.datamngr.Properties.Resources.ResourceManager;
			// Lookups through S and GetString then match names regardless of case.
			m_resources.IgnoreCase = true;

			bDebugMessage = Option.GetLastBool("DebugMsg");
			bNoPrepareName = Option.GetLastBool("NoPrepareName");

			// SetLanguage creates m_culture only if it is not already cached, so a later change of
			// Language does not reach GetString.
			GlobalState.SetLanguage();

			DebugMsg( System.DateTime.Now.ToString("dd.MM.yyyy") + " DM:" + GlobalState.GetVersion(".") + " IniFileName:" + Option.IniFileName );
			DebugMsg(" GetTotalMemory( true )=" + System.GC.GetTotalMemory( true ) + 
				                          "   GetTotalMemory( false )=" + System.GC.GetTotalMemory( false ));
			// A failure querying the AutoCAD version is ignored so that initialization continues.
			try
			{
				DebugMsg("ACAD: " + Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.ToString( 4 ));
			}
			catch { }
			if ( bDebugMessage )
				using ( new MyCultureOverride() )
				{
					su.MessageInfo( string.Format( S("Watch_the_debug_messages_2"), 
						System.IO.Path.GetTempPath(), 
						 GlobalState.GetVersion(".") ) );
				}
			return true;
		}
		public static dmForm DmForm
		{
			get { return m_dlgDM; }
			set { m_dlgDM = value; }
		}
		
		public static void WriteError(string strError)
		{
			WriteToFile( System.IO.Path.GetTempPath() + "\\mcdm.err" , strError ); 
		}
		/// <summary>
		/// Logs the exception to the debug log only, when logging is enabled, without showing a
		/// message; a failure while building the text is shown as an error box.
		/// </summary>
		public static void DebugErrorLog(System.Exception ex, string text)
		{
			try
			{
				DateTime dNow = DateTime.Now;
				string strDate = text + "\n" + ex.Source + ": " + ex.Message;
				if ( ex.InnerException != null ) 
					strDate += "\n     ==> " + ex.InnerException.Message;
				strDate += "\n     " + ex.StackTrace;
				DebugMsg( strDate );
				su.DebugTrace();
			}
			catch (System.Exception ep)
			{
				su.MessageError("DebugErrorMsg: " + ep.Message);
			}
		} // DebugErrorLog
		public static void DebugError(bool bShowMsg, System.Exception ex, string text)
		{
			// bShowMsg chooses between the full DebugError (error file plus message box) and the
			// log-only DebugErrorLog.
			if ( bShowMsg )
			{
				DebugError( ex, text );
				return;
			}
			DebugErrorLog( ex, text );
		}
		public static void DebugError(System.Exception ex, string text)
		{
			// Appends a timestamped report to mcdm.err in the temp folder with the inner message,
			// stack trace, memory figures (true forces a collection before measuring) and the
			// external drawing count. It then logs the report and shows text plus the exception
			// message, adding ": " unless text ends with a newline.
			try
			{ 
				DateTime dNow = DateTime.Now;
				string strDate = text + " \r\n" + ex.Source + ": " + ex.Message;
				if ( ex.InnerException != null ) 
					strDate += "\n     ==> " + ex.InnerException.Message;
				strDate += "\n     " + ex.StackTrace;
				strDate += "\n      GetTotalMemory( true )=" + System.GC.GetTotalMemory( true ) +
					"\n      GetTotalMemory( false )=" + System.GC.GetTotalMemory( false );
				strDate += "\n      ExtDwgGetList().Count=" + acad.ExtDwgGetList().Count;

				WriteError(dNow.ToString("dd.MM.yyyy HH:mm:ss") + " " + strDate);

				DebugMsg( strDate );
				su.DebugTrace();

				if ( ! text.EndsWith("\n")) text += ": ";
				su.MessageError(text + ex.Message);
			}
			catch (System.Exception ep)
			{
				su.MessageError("DebugError: " + ep.Message);
			}
		} // DebugError
		public static void WriteToFile(string strFile, string text)
		{
			// Appends a UTF-8 line and creates the file if needed; any I/O failure is swallowed,
			// so logging never throws to the caller.
			try
			{
				System.IO.StreamWriter sw = new System.IO.StreamWriter( strFile , true, System.Text.Encoding.UTF8);  
				sw.WriteLine(text);
				sw.Close(); 
			}
			catch 
			{
			}
		}
		public static void DebugMsg(string text)
		{
			// Each line is prefixed with the time to hundredths of a second.
			if ( ! bDebugMessage )
				return;
			WriteToFile( System.IO.Path.GetTempPath() + "\\DebugDM.log"  , DateTime.Now.ToString("HH:mm:ss.ff") + " " + text  );
		}
		public static bool NoPrepareName
		{
			get{ return bNoPrepareName; }
		}

		/// <summary>
		/// Built from the Language option on first access by Culture or SetLanguage and never
		/// rebuilt afterwards.
		/// </summary>
		static System.Globalization.CultureInfo m_culture = null;
		public static System.Globalization.CultureInfo Culture
		{
			get
			{
				if ( m_culture == null )
					m_culture = System.Globalization.CultureInfo.CreateSpecificCulture( Language );
				return m_culture;
			}
		}
		// Change current language
		private static void ChangeLanguage( System.Windows.Forms.Form form )
		{
			// Reapplies the form's designer resources in Culture to the form and its direct child
			// controls only, with layout suspended meanwhile; nested controls are not visited, and
			// errors are only logged.
			try
			{
				if ( form == null ) return;
				form.SuspendLayout();
				System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(form.GetType());
				resources.ApplyResources(form, form.Name, Culture );
				foreach (System.Windows.Forms.Control localizableControl in form.Controls)
				{
					resources.ApplyResources( localizableControl, localizableControl.Name, Culture );
				}
				form.ResumeLayout();
			}
			catch (System.Exception exLC)
			{
				 DebugMsg("ChangeLanguage: " + exLC.Message + "\n " + exLC.StackTrace );
			}
		}
		public static void SetLanguage( )
		{
			string language = Language;
			if ( m_culture == null )
				m_culture = System.Globalization.CultureInfo.CreateSpecificCulture( language );
		}

		public static string S( string strName )
		{
			return GetString(strName);
		}

		static System.Resources.ResourceManager m_resources = null;
		public static string GetString( string strName )
		{
			// Looks the name up for Culture; a missing entry or a failed lookup returns the name
			// itself, so a missing key shows as its own name instead of null.
			try
			{
				string s = GlobalState.m_resources.GetString( strName, Culture );
				if ( s != null )
					return s;
			}
			catch ( System.Exception )
			{
				DebugMsg("### GetString(" + strName + ") culture=" + Culture.Name );
			}
			return strName;
		}
	}
}
