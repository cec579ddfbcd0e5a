/*
 * Shows progress across several files and carries a cancel handshake with its caller. The caller
 * sets TotalFiles first, then CurrentFile for each file and PercInCurrentFile within it. Each
 * setter stores its part and calls RefreshProgressBar, which turns file and percent into one bar
 * value and checks the host for a user break. Escape, a click on labelEscape, a host break or
 * closing the window only set m_cancelled. The caller must poll IsCancelled, which asks the user
 * to confirm while the bar is not full. On close the form clears gc.Progress and brings its owner
 * back to the front.
 */
using System.Resources;
namespace lantara.datamngr.Components
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Autodesk.AutoCAD.DatabaseServices;

    /// <summary>
    /// Progress is counted in percent points over all files: each file adds 100 to the bar maximum.
    /// </summary>
    public class ProgressForm : Form
    {
	    /// <summary>
	    /// Only stored and returned here, through WarningMoreFiles.
	    /// </summary>
	    private bool m_bWarningMoreFiles = true;

	    /// <summary>
	    /// Pending cancel request. Key, click, host break and closing set it, and IsCancelled
	    /// clears it.
	    /// </summary>
	    private bool m_cancelled;

	    /// <summary>
	    /// One-based. At 0, before any file is set, the bar value computed from it is negative.
	    /// </summary>
	    private int m_iCurrentFile;

	    private int m_iPercInCurrentFile;

	    /// <summary>
	    /// Starts at 1, so CurrentPercent does not divide by zero before TotalFiles is set.
	    /// </summary>
	    private int m_iTotalFiles = 1;

	    private IContainer components;

	    private Label label2;

	    private Label label3;

	    private Label label1;

	    private ProgressBar pb;

	    private Label labelEscape;

	    /// <summary>
	    /// Each label is set through its property, so it is repainted straight away.
	    /// </summary>
	    public ProgressForm(string label1, string label2, string label3)
        {
            gc.SetLanguage();
            InitializeComponent();
            Label1 = label1;
            Label2 = label2;
            Label3 = label3;
            pb.Minimum = 0;
        }

	    public ProgressForm()
        {
            gc.SetLanguage();
            InitializeComponent();
            pb.Minimum = 0;
        }

	    /// <summary>
	    /// Keys reach this handler even when a child control has focus, because KeyPreview is true.
	    /// </summary>
	    private void ProgressForm_KeyDown(object sender, KeyEventArgs e)
        {
            gc.DebugMsg("ProgressForm_KeyDown=" + e.KeyCode);
            if (e.KeyCode == Keys.Escape)
            {
                m_cancelled = true;
            }
        }

	    private void labelEscape_Click(object sender, EventArgs e)
        {
            m_cancelled = true;
            gc.DebugMsg("ProgressForm CANCEL click on pb.Value=" + pb.Value + " pb.Maximum=" + pb.Maximum);
            // The form only closes here once the bar is full. Otherwise the flag waits for
            // IsCancelled to ask the user.
            if (pb.Value == pb.Maximum)
            {
                Close();
            }
        }

	    /// <summary>
	    /// Any exception from the host is swallowed and counts as no break.
	    /// </summary>
	    public static bool IsUserBreak()
        {
            try
            {
                if (HostApplicationServices.Current.UserBreak())
                {
                    gc.DebugMsg("Progress UserBreak");
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

	    public bool IsCancelled()
        {
            if (IsUserBreak())
            {
                m_cancelled = true;
            }
            if (m_cancelled)
            {
                gc.DebugMsg("ProgressForm IsCancelled NOW IS pb.Value=" + pb.Value + " pb.Maximum=" + pb.Maximum);
            }
            // The user is only asked when work is unfinished. Answering no clears the flag, so
            // processing goes on.
            if (m_cancelled && pb.Value != pb.Maximum)
            {
                // The question shows CurrentPercent, so the user sees how far the work has got.
                if (su.YesNo(string.Format(gc.S("Abort_this_processing_1"), CurrentPercent.ToString())))
                {
                    return true;
                }
                // Repaints the owner after the question box has closed.
                Owner.Refresh();
            }
            // A cancel that comes when the bar is already full is dropped.
            m_cancelled = false;
            return false;
        }

	    public string Label1
	    {
		    set
		    {
                label1.Text = value;
                // Refresh repaints at once instead of waiting for the message loop.
                label1.Refresh();
                labelEscape.Refresh();
		    }
	    }

	    public string Label2
	    {
		    set
		    {
                label2.Text = value;
                label2.Refresh();
                labelEscape.Refresh();
		    }
	    }

	    public string Label3
	    {
		    set
		    {
                label3.Text = value;
                label3.Refresh();
                labelEscape.Refresh();
		    }
	    }

	    public ProgressBar Bar
	    {
		    get
		    {
			    return pb;
		    }
	    }

	    public int CurrentPercent
	    {
		    get
		    {
			    // CurrentFile is 1-based and the division is integer. Example: 4 files, file 2 at
			    // 50% gives (100+50)/4 = 37. TotalFiles must not be zero.
			    return ((m_iCurrentFile - 1) * 100 + m_iPercInCurrentFile) / m_iTotalFiles;
		    }
	    }

	    private void RefreshProgressBar()
        {
            try
            {
                // Every progress update costs at least 10 ms.
                System.Threading.Thread.Sleep(10);
                // For example, file 3 of 4 at 25% gives 225 against a maximum of 400.
                int num = (m_iCurrentFile - 1) * 100 + m_iPercInCurrentFile;
                if (num != pb.Value)
                {
                    // ProgressBar.Value throws outside Minimum to Maximum, so the value is passed
                    // to su.Between together with both limits.
                    pb.Value = su.Between(pb.Minimum, num, pb.Maximum);
                    pb.Refresh();
                    labelEscape.Refresh();
                }
                // Host breaks are checked on every update, so a long task notices them without
                // calling IsCancelled.
                if (IsUserBreak())
                {
                    m_cancelled = true;
                }
            }
            catch (Exception ex)
            {
                // A failed update is only logged. Progress reporting never stops the work.
                gc.DebugErrorLog(ex, "RefreshProgressBar");
            }
        }

	    public bool WarningMoreFiles
	    {
		    get
		    {
			    return m_bWarningMoreFiles;
		    }
		    set
		    {
			    m_bWarningMoreFiles = value;
		    }
	    }

	    public int TotalFiles
	    {
		    get
		    {
			    return m_iTotalFiles;
		    }
		    set
		    {
                m_iTotalFiles = value;
                // Setting this refreshes the bar, so set it before CurrentFile and
                // PercInCurrentFile.
                pb.Maximum = m_iTotalFiles * 100;
                RefreshProgressBar();
		    }
	    }

	    public int CurrentFile
	    {
		    get
		    {
			    return m_iCurrentFile;
		    }
		    set
		    {
                m_iCurrentFile = value;
                // A new file restarts its own percentage at zero.
                m_iPercInCurrentFile = 0;
                // Shows the position as, for example, "3/4".
                Label1 = m_iCurrentFile + "/" + m_iTotalFiles;
                RefreshProgressBar();
		    }
	    }

	    public int PercInCurrentFile
	    {
		    get
		    {
			    return m_iPercInCurrentFile;
		    }
		    set
		    {
                m_iPercInCurrentFile = value;
                RefreshProgressBar();
		    }
	    }

	    private void ProgressForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing the window counts as a cancel request.
            m_cancelled = true;
            if (pb.Value != pb.Maximum)
            {
                gc.DebugMsg("ProgressForm Closed ON " + pb.Value + " pb.Maximum=" + pb.Maximum);
            }
            // Clears the shared progress reference, so no later caller reports to a closed form.
            gc.Progress = null;
            if (Owner != null)
            {
                // Gives focus back to the owner, because this window is TopMost and had been in
                // front.
                Owner.Activate();
                Owner.Refresh();
            }
        }

	    /// <summary>
	    /// Frees the designer components before the base form is disposed.
	    /// </summary>
	    protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

	    private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressForm));
            pb = new ProgressBar();
            label2 = new Label();
            label3 = new Label();
            label1 = new Label();
            labelEscape = new Label();
            SuspendLayout();
            // 
            // pb
            // 
            pb.AccessibleDescription = null;
            pb.AccessibleName = null;
            resources.ApplyResources(pb, "pb");
            pb.BackgroundImage = null;
            pb.Font = null;
            pb.Name = "pb";
            pb.Style = ProgressBarStyle.Continuous;
            // 
            // label2
            // 
            label2.AccessibleDescription = null;
            label2.AccessibleName = null;
            resources.ApplyResources(label2, "label2");
            label2.Font = null;
            label2.Name = "label2";
            // 
            // label3
            // 
            label3.AccessibleDescription = null;
            label3.AccessibleName = null;
            resources.ApplyResources(label3, "label3");
            label3.Font = null;
            label3.Name = "label3";
            // 
            // label1
            // 
            label1.AccessibleDescription = null;
            label1.AccessibleName = null;
            resources.ApplyResources(label1, "label1");
            label1.Font = null;
            label1.Name = "label1";
            // 
            // labelEscape
            // 
            labelEscape.AccessibleDescription = null;
            labelEscape.AccessibleName = null;
            resources.ApplyResources(labelEscape, "labelEscape");
            labelEscape.BorderStyle = BorderStyle.Fixed3D;
            labelEscape.Cursor = Cursors.Arrow;
            labelEscape.Font = null;
            labelEscape.Image = datamngr.Properties.Resources.imageCancel;
            labelEscape.Name = "labelEscape";
            labelEscape.Click += new EventHandler(labelEscape_Click);
            // 
            // ProgressForm
            // 
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = null;
            ControlBox = false;
            Controls.Add(label3);
            Controls.Add(labelEscape);
            Controls.Add(label1);
            Controls.Add(label2);
            Controls.Add(pb);
            Cursor = Cursors.AppStarting;
            Font = null;
            FormBorderStyle = FormBorderStyle.Fixed3D;
            Icon = null;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ProgressForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            TopMost = true;
            FormClosed += new FormClosedEventHandler(ProgressForm_FormClosed);
            KeyDown += new KeyEventHandler(ProgressForm_KeyDown);
            ResumeLayout(false);
        }
    }
}
