/*
 * Modal dialog that picks one item from a list or, when the list is not restricted, takes a typed
 * text. OK and Cancel close it through their DialogResult; the OK click handler stores the choice
 * in m_curItem before the dialog returns.
 */
using System;
using System.Windows.Forms;

namespace lantara.datamngr
{
    /// <summary>
    /// Picks one item of a list; with OK it is in m_curItem (null when nothing was chosen).
    /// </summary>
    public class ComboBoxForm : Form
    {
        public object m_curItem = null;

        /// <summary>
        /// bListOnly allows only the listed items; otherwise a typed text is taken as well.
        /// </summary>
        public ComboBoxForm(string[] aItems, bool bListOnly, string sCaption, string sLabel)
        {
            // Called before InitializeComponent, which takes the button texts from gc.S.
            gc.SetLanguage();
            InitializeComponent();
            Text = sCaption;
            lblItem.Text = sLabel;
            cbItem.DropDownStyle = bListOnly ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            if (aItems != null)
            {
                cbItem.Items.AddRange(aItems);
            }
            if (cbItem.Items.Count > 0)
            {
                // The first item is preselected, so OK without a change returns it.
                cbItem.SelectedIndex = 0;
            }
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            m_curItem = cbItem.SelectedItem;
            // With no selected item, a non-empty typed text is returned as a string, and empty
            // text leaves null. Cancel never runs this, so m_curItem keeps its value.
            if (m_curItem == null && cbItem.Text.Length > 0)
            {
                m_curItem = cbItem.Text;
            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblItem;
        private System.Windows.Forms.ComboBox cbItem;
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
            this.lblItem = new System.Windows.Forms.Label();
            this.cbItem = new System.Windows.Forms.ComboBox();
            this.butOk = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblItem
            // 
            this.lblItem.AutoSize = true;
            this.lblItem.Location = new System.Drawing.Point(12, 9);
            this.lblItem.Name = "lblItem";
            // 
            // cbItem
            // 
            this.cbItem.Location = new System.Drawing.Point(12, 28);
            this.cbItem.Name = "cbItem";
            this.cbItem.Size = new System.Drawing.Size(306, 21);
            this.cbItem.TabIndex = 0;
            // 
            // butOk
            // 
            this.butOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butOk.Image = global::lantara.datamngr.Properties.Resources.imageOk;
            this.butOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butOk.Location = new System.Drawing.Point(152, 62);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(80, 27);
            this.butOk.TabIndex = 1;
            this.butOk.Text = gc.S("OK");
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Image = global::lantara.datamngr.Properties.Resources.imageCancel;
            this.butCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butCancel.Location = new System.Drawing.Point(238, 62);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(80, 27);
            this.butCancel.TabIndex = 2;
            this.butCancel.Text = gc.S("Cancel");
            // 
            // ComboBoxForm
            // 
            this.AcceptButton = this.butOk;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(330, 101);
            this.Controls.Add(this.lblItem);
            this.Controls.Add(this.cbItem);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.butCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ComboBoxForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
