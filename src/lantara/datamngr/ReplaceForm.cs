/*
 * A modal dialog for editing two strings, a text and what to replace it with. The static Replace
 * method builds the form, fills both text boxes and their localized labels, and shows it modally.
 * Only when the dialog closes with OK does it copy the edited texts back through its ref
 * parameters and return true. The Ok and Cancel buttons close the dialog through their
 * DialogResult values set in InitializeComponent.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace lantara.datamngr
{
  public class ReplaceForm : System.Windows.Forms.Form {

		private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button butCancel;
    private System.Windows.Forms.Button butOk;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox tb1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox tb2;


    public ReplaceForm() {
      gc.SetLanguage();

      InitializeComponent();
	}

    //-----------------------------------------------------------------------
    private void ReplaceForm_Load(object sender, System.EventArgs e)
    {  
    
    }
    //---------------------------------------------------------------------------
    public static bool Replace(System.Windows.Forms.IWin32Window win, ref string strOldText,
      ref string strNewText)
    {
      // Building, filling and showing the form all happen inside this using block, so the override
      // stays in effect until the edited texts have been read back.
      using (new MyCultureOverride())
      {
        ReplaceForm Replace1 = new ReplaceForm();
        Replace1.tb1.Text = strOldText;
        Replace1.label1.Text = gc.S("What");
        Replace1.tb2.Text = strNewText;
        Replace1.label2.Text = gc.S("Replace_with");
        // Any result other than OK returns false and leaves both ref arguments exactly as the
        // caller passed them, even if the user typed into the boxes.
        if (Replace1.ShowDialog(win) != DialogResult.OK)
          return false;

        // The texts are read back after ShowDialog returns, while the form object is still
        // reachable.
        strOldText = Replace1.tb1.Text;
        strNewText = Replace1.tb2.Text;
      }
      return true;
    }

    #region Windows Form Designer generated code
    //---------------------------------------------------------------------------
    
    protected override void Dispose( bool disposing )
    {
      if( disposing ) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }
    //-----------------------------------------------------------------------
    private void InitializeComponent() {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReplaceForm));
      this.butCancel = new System.Windows.Forms.Button();
      this.butOk = new System.Windows.Forms.Button();
      this.label1 = new System.Windows.Forms.Label();
      this.tb1 = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.tb2 = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // butCancel
      // 
      this.butCancel.AccessibleDescription = null;
      this.butCancel.AccessibleName = null;
      resources.ApplyResources(this.butCancel, "butCancel");
      this.butCancel.BackgroundImage = null;
      this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.butCancel.Font = null;
      this.butCancel.Image = global::lantara.datamngr.Properties.Resources.imageCancel;
      this.butCancel.Name = "butCancel";
      this.butCancel.UseVisualStyleBackColor = true;
      // 
      // butOk
      // 
      this.butOk.AccessibleDescription = null;
      this.butOk.AccessibleName = null;
      resources.ApplyResources(this.butOk, "butOk");
      this.butOk.BackgroundImage = null;
      this.butOk.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.butOk.Font = null;
      this.butOk.Image = global::lantara.datamngr.Properties.Resources.imageOk;
      this.butOk.Name = "butOk";
      this.butOk.UseVisualStyleBackColor = true;
      // 
      // label1
      // 
      this.label1.AccessibleDescription = null;
      this.label1.AccessibleName = null;
      resources.ApplyResources(this.label1, "label1");
      this.label1.Font = null;
      this.label1.Name = "label1";
      // 
      // tb1
      // 
      this.tb1.AccessibleDescription = null;
      this.tb1.AccessibleName = null;
      resources.ApplyResources(this.tb1, "tb1");
      this.tb1.BackgroundImage = null;
      this.tb1.Font = null;
      this.tb1.Name = "tb1";
      // 
      // label2
      // 
      this.label2.AccessibleDescription = null;
      this.label2.AccessibleName = null;
      resources.ApplyResources(this.label2, "label2");
      this.label2.Font = null;
      this.label2.Name = "label2";
      // 
      // tb2
      // 
      this.tb2.AccessibleDescription = null;
      this.tb2.AccessibleName = null;
      resources.ApplyResources(this.tb2, "tb2");
      this.tb2.BackgroundImage = null;
      this.tb2.Font = null;
      this.tb2.Name = "tb2";
      // 
      // ReplaceForm
      // 
      this.AccessibleDescription = null;
      this.AccessibleName = null;
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackgroundImage = null;
      this.Controls.Add(this.tb2);
      this.Controls.Add(this.tb1);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.butCancel);
      this.Controls.Add(this.butOk);
      this.Font = null;
      this.Icon = null;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ReplaceForm";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.Load += new System.EventHandler(this.ReplaceForm_Load);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

	}
}
