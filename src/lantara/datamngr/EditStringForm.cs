/*
 * Builds a small dialog with a large multi-line box (tbEdit) above a labelled box (tbName) and OK
 * and Cancel buttons that set DialogResult. The caller picks one of the two constructors, shows
 * the form and, after OK, reads the public fields, which the OK click handler fills before the
 * dialog closes. After Cancel, both fields keep their initial empty strings.
 */
using System;
using System.Windows.Forms;

namespace lantara.datamngr
{
    /// <summary>
    /// Asks for one string: a value under a hint text (licence server, timed key), or a text to
    /// edit together with a name (SQL and query name). The results are in m_sName and m_sEdit.
    /// </summary>
    public class EditStringForm : Form
    {
        public string m_sName = "";
        public string m_sEdit = "";

        /// <summary>
        /// The value m_sName under a read-only hint; bMultiLine gives the value several lines.
        /// </summary>
        public EditStringForm(string sHint, string sCaption, string sLabel, string sValue, bool bMultiLine)
        {
            // This runs before InitializeComponent, which takes the OK and Cancel captions from
            // gc.S.
            gc.SetLanguage();
            InitializeComponent();
            Text = sCaption;
            tbEdit.Text = sHint;
            // Read-only, so in this mode m_sEdit only returns the hint unchanged.
            tbEdit.ReadOnly = true;
            lblName.Text = sLabel;
            tbName.Text = sValue;
            tbName.Multiline = bMultiLine;
            if (bMultiLine)
            {
                tbName.Height = 60;
                tbName.ScrollBars = ScrollBars.Vertical;
            }
            else
            {
                // AcceptButton is set only here, so Enter confirms a single-line value. A
                // multi-line value and the other constructor get no Enter shortcut.
                AcceptButton = butOk;
            }
            ActiveControl = tbName;
        }

        /// <summary>
        /// The text m_sEdit to edit and the name m_sName it is saved under.
        /// </summary>
        public EditStringForm(string sEdit, string sCaption, string sNameLabel, string sName)
        {
            gc.SetLanguage();
            InitializeComponent();
            Text = sCaption;
            tbEdit.Text = sEdit;
            lblName.Text = sNameLabel;
            tbName.Text = sName;
            ActiveControl = tbEdit;
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            // The name is trimmed, but the edited text is kept exactly as typed, including its
            // line breaks.
            m_sName = tbName.Text.Trim();
            m_sEdit = tbEdit.Text;
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TextBox tbEdit;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Button butOk;
        private System.Windows.Forms.Button butCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tbEdit = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.butOk = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tbEdit
            // 
            this.tbEdit.AcceptsReturn = true;
            this.tbEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEdit.Location = new System.Drawing.Point(12, 12);
            this.tbEdit.Multiline = true;
            this.tbEdit.Name = "tbEdit";
            this.tbEdit.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbEdit.Size = new System.Drawing.Size(416, 150);
            this.tbEdit.TabIndex = 0;
            // 
            // lblName
            // 
            this.lblName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(12, 172);
            this.lblName.Name = "lblName";
            // 
            // tbName
            // 
            this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbName.Location = new System.Drawing.Point(12, 190);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(416, 20);
            this.tbName.TabIndex = 1;
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butOk.Image = global::lantara.datamngr.Properties.Resources.imageOk;
            this.butOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butOk.Location = new System.Drawing.Point(262, 264);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(80, 27);
            this.butOk.TabIndex = 2;
            this.butOk.Text = gc.S("OK");
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Image = global::lantara.datamngr.Properties.Resources.imageCancel;
            this.butCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butCancel.Location = new System.Drawing.Point(348, 264);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(80, 27);
            this.butCancel.TabIndex = 3;
            this.butCancel.Text = gc.S("Cancel");
            // 
            // EditStringForm
            // 
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(440, 303);
            this.Controls.Add(this.tbEdit);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.butCancel);
            this.MinimizeBox = false;
            this.Name = "EditStringForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
