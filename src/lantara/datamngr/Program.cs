/*
 * Registers AutoCAD commands that open a connection dialog and the modeless data manager window,
 * plus static hooks for document creation. The open command initializes gc and runs the connect
 * dialog when the SQL method is Process and su.IsAccess is false. It stops early if the session
 * was exited or no user is set. The data manager form is created once in gc.DmForm, and later
 * calls reuse it.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.GraphicsInterface;
namespace lantara.datamngr
{
    /// <summary>
    /// Wraps a raw window handle as an IWin32Window; on a 32-bit process the long overload throws
    /// OverflowException for values outside the Int32 range.
    /// </summary>
    public class WindowWrapper : System.Windows.Forms.IWin32Window
  {
    public WindowWrapper(System.IntPtr handle)
    {
      _hwnd = handle;
    }

    public WindowWrapper(long hwnd)
    {
            _hwnd = new IntPtr(hwnd);
    }

    public System.IntPtr Handle
    {
      get
      {
        return _hwnd;
      }
    }

    private System.IntPtr _hwnd;
  }

  public class Program
  {
    private bool m_bStarted = false;
    [CommandMethod("cyrolix_datam_connect")] 
    public void dataManConnect()
    {
      gc.Initialize();
      // The dialog is modal, and dataManOpen checks gc.IsExited and dbUtil.CurrentUser right after
      // it returns.
      dbConnectForm f = new dbConnectForm();
      f.ShowDialog();
    }
    [CommandMethod("cyrolix_datam")] 
    public void dataManOpen()
    {
            gc.Initialize();
            // Reset before connecting, so only an exit raised during this run stops it.
            gc.IsExited = false;
            gc.FamilitApp = Familit.DATAMAN;
            gc.LNDM(true);
      try
      {
        if (!m_bStarted)
        {
          m_bStarted = true;
        }
        if (dbUtil.CurrentSqlMethod == dbUtil.SqlMethod.Process && !su.IsAccess())
        {
          dataManConnect();
        }
        if (gc.IsExited)
        {
          gc.DebugMsg("Exit on StartUp ");
          return;
        }
        if (dbUtil.CurrentUser == null)
        {
            gc.DebugMsg("dbUtil.CurrentUser == null");
            return;
        }
        // Created only on the first successful run; later runs show and restore the same instance.
        if (gc.DmForm == null)
        {
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                    using(new MyCultureOverride())
                    {
                gc.DmForm = new dman.dmForm();
                    // Mono raises Shown inside Show, where a cancelled start already closes the
                    // window, so the icon is set before it is shown.
                    gc.DmForm.Icon = Properties.Resources.dm;
                        Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(gc.DmForm);
                    }

                System.Windows.Forms.Cursor.Current = Cursors.Default;
        }
        else
        {
                    using (new MyCultureOverride())
                    {
                        // Shows the window if it is hidden and brings it back to normal from
                        // minimized or maximized.
                        if(!gc.DmForm.Visible) gc.DmForm.Show();
                gc.DmForm.WindowState = FormWindowState.Normal;
                    }
        }

      }
      catch(Autodesk.AutoCAD.Runtime.Exception ex)
      {
        // Only AutoCAD runtime exceptions are caught here; other exception types propagate out of
        // the command.
        gc.DebugError(ex, "dmForm");
      }
    }
    public static void InitDm()
    {
      Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentCreateStarted += new DocumentCollectionEventHandler(DocumentManager_DocumentCreateStarted);
	}

    public static void DisposeDm()
    {
        // A new delegate still detaches the handler added in InitDm, because delegate equality
        // compares target and method.
        Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentCreateStarted -= new DocumentCollectionEventHandler(DocumentManager_DocumentCreateStarted);
        gc.TFstop();

    }

      
    private static void DocumentManager_DocumentCreateStarted(object sender , DocumentCollectionEventArgs e)
    {
      gc.DebugMsg("DocumentManager_DocumentCreateStarted");
      acad.ExtDwgClear();
    }

  }
}
