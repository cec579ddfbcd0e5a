/*
 * Shows one modal dialog in three modes: the static Login, Logout and ChangePassword each build it
 * with a LoginType, show it and then read m_user. The constructor shows or hides the new-password
 * fields and the auto-login box according to the mode. The OK handler runs CheckLogin or
 * CheckNewPassword and sets DialogResult.OK only when that check passes. A successful login stores
 * the name, the auto-login choice and, when auto-login is on, the encoded password as options. A
 * password change saves through dbUtil and keeps the stored auto-login password in step.
 */
using System;
using System.Windows.Forms;

namespace lantara.datamngr
{
    /// <summary>
    /// Login, logout (log in again as someone else) and change of the own password. The user is
    /// checked by dbUtil.dmGetUser; the last name, auto-login and its password go to the ini file.
    /// </summary>
    public class dbLoginForm : Form
    {
        private LoginType m_type;
        /// <summary>
        /// Set by CheckLogin when name and password match a user. In password mode the caller fills
        /// it with the current user before the dialog opens, and CheckNewPassword compares the
        /// typed old password with its Password.
        /// </summary>
        private CDmUser m_user = null;

        private dbLoginForm(LoginType type, string sName)
        {
            m_type = type;
            gc.SetLanguage();
            InitializeComponent();

            tbName.Text = sName;
            chbAutoLogin.Checked = Option.GetLastBool("AutoLogin");
            // Password mode shows the new-password and confirm rows and hides auto-login. The
            // check box sits at about the same place as the new-password row, so only one of the
            // two is ever visible.
            bool bPassword = (type == LoginType.ChangePassword);
            tbName.ReadOnly = bPassword;
            lblNewPassword.Visible = bPassword;
            tbNewPassword.Visible = bPassword;
            lblConfirm.Visible = bPassword;
            tbConfirm.Visible = bPassword;
            chbAutoLogin.Visible = !bPassword;
            Text = gc.S(type == LoginType.ChangePassword ? "Change_password" : type == LoginType.Logout ? "Logout" : "Login");
            // When a name is already filled in, the cursor starts in the password box.
            ActiveControl = sName.Length > 0 ? tbPassword : tbName;
        }

        /// <summary>
        /// Asks for name and password until they are valid; null when cancelled.
        /// </summary>
        public static CDmUser Login(string lastUserName)
        {
            using (new MyCultureOverride())
            using (dbLoginForm form = new dbLoginForm(LoginType.Login, lastUserName ?? ""))
            {
                return form.ShowDialog() == DialogResult.OK ? form.m_user : null;
            }
        }

        /// <summary>
        /// Logs the current user out and asks who works on; the new user's name, or "" when
        /// nobody logged in.
        /// </summary>
        public static string Logout()
        {
            // The current user is cleared before the dialog opens, so Cancel leaves nobody logged
            // in and returns "".
            dbUtil.CurrentUser = null;
            using (new MyCultureOverride())
            using (dbLoginForm form = new dbLoginForm(LoginType.Logout, Option.GetLast("UserName")))
            {
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return "";
                }
                dbUtil.CurrentUser = form.m_user;
                return form.m_user.Name;
            }
        }

        public static void ChangePassword()
        {
            CDmUser user = dbUtil.CurrentUser;
            if (user == null)
            {
                return;
            }
            using (new MyCultureOverride())
            using (dbLoginForm form = new dbLoginForm(LoginType.ChangePassword, user.Name))
            {
                // Set after construction so that CheckNewPassword has the user whose old password
                // it checks. The dialog result is not read because all the work happens in
                // CheckNewPassword.
                form.m_user = user;
                form.ShowDialog();
            }
        }

        private bool CheckLogin()
        {
            string sName = tbName.Text.Trim();
            // A trimmed name shorter than two characters, such as "a", is refused before the
            // database is asked.
            if (sName.Length < 2)
            {
                su.MessageInfo(gc.S("Name_is_too_short"));
                return false;
            }
            string sPassword = tbPassword.Text;
            m_user = dbUtil.dmGetUser(sName, sPassword);
            if (m_user == null)
            {
                // dmGetUser says nothing when the database has no users at all.
                if (!dbUtil.IsAdminName(sName) && !dbUtil.HasDefinedUsers)
                {
                    su.MessageInfo(string.Format(gc.S("Invalid_user_name_1"), sName));
                }
                return false;
            }
            Option.SetLast("UserName", sName);
            Option.SetLast("AutoLogin", chbAutoLogin.Checked);
            // With auto-login on, the password is kept encoded under DB_CONNECT Init2. With
            // auto-login off, "" is written there, so no password stays stored.
            Option.Set("DB_CONNECT", "Init2", chbAutoLogin.Checked ? su.StrEnc(sPassword, "64Dv") : "");
            return true;
        }

        private bool CheckNewPassword()
        {
            if (!tbPassword.Text.Equals(m_user.Password))
            {
                su.MessageInfo(gc.S("Invalid_user_name_or_password"));
                return false;
            }
            string sNew = tbNewPassword.Text;
            if (!sNew.Equals(tbConfirm.Text))
            {
                su.MessageInfo(gc.S("Confirmation_password_is_invalid"));
                return false;
            }
            // ';' ends the password in the stored "roles;password" value.
            if (!su.IsValidPasswordChars(sNew) || sNew.Contains(";"))
            {
                su.MessageInfo(gc.S("Remove_invalid_character"));
                return false;
            }
            // For admin the password goes to the ini file and the call returns false.
            if (!dbUtil.dmSetNewPassword(sNew) && !m_user.IsAdminDm)
            {
                return false;
            }
            // The password is saved before the shared user object is updated. A later
            // ChangePassword call then compares against the new password.
            dbUtil.dsSave();
            m_user.Password = sNew;
            // An auto-login password already stored (a value longer than one character) is
            // replaced with the new one so that auto-login keeps working. When none is stored,
            // nothing is written.
            if (Option.Get("DB_CONNECT", "Init2").Length > 1)
            {
                Option.Set("DB_CONNECT", "Init2", su.StrEnc(sNew, "64Dv"));
            }
            return true;
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Mono closes a modal form as soon as an OK button's DialogResult is set, so OK is
                // set here only when the input is valid.
                if ((m_type == LoginType.ChangePassword ? CheckNewPassword() : CheckLogin()))
                {
                    DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "dbLoginForm");
            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Label lblNewPassword;
        private System.Windows.Forms.TextBox tbNewPassword;
        private System.Windows.Forms.Label lblConfirm;
        private System.Windows.Forms.TextBox tbConfirm;
        private System.Windows.Forms.CheckBox chbAutoLogin;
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
            this.lblName = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.lblNewPassword = new System.Windows.Forms.Label();
            this.tbNewPassword = new System.Windows.Forms.TextBox();
            this.lblConfirm = new System.Windows.Forms.Label();
            this.tbConfirm = new System.Windows.Forms.TextBox();
            this.chbAutoLogin = new System.Windows.Forms.CheckBox();
            this.butOk = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Text = gc.S("User_name");
            // 
            // tbName
            // 
            this.tbName.Location = new System.Drawing.Point(130, 12);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(170, 20);
            this.tbName.TabIndex = 0;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(12, 43);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Text = gc.S("Password");
            // 
            // tbPassword
            // 
            this.tbPassword.Location = new System.Drawing.Point(130, 40);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.Size = new System.Drawing.Size(170, 20);
            this.tbPassword.TabIndex = 1;
            // 
            // lblNewPassword
            // 
            this.lblNewPassword.AutoSize = true;
            this.lblNewPassword.Location = new System.Drawing.Point(12, 71);
            this.lblNewPassword.Name = "lblNewPassword";
            this.lblNewPassword.Text = gc.S("New_password");
            // 
            // tbNewPassword
            // 
            this.tbNewPassword.Location = new System.Drawing.Point(130, 68);
            this.tbNewPassword.Name = "tbNewPassword";
            this.tbNewPassword.PasswordChar = '*';
            this.tbNewPassword.Size = new System.Drawing.Size(170, 20);
            this.tbNewPassword.TabIndex = 2;
            // 
            // lblConfirm
            // 
            this.lblConfirm.AutoSize = true;
            this.lblConfirm.Location = new System.Drawing.Point(12, 99);
            this.lblConfirm.Name = "lblConfirm";
            this.lblConfirm.Text = gc.S("Confirm_password");
            // 
            // tbConfirm
            // 
            this.tbConfirm.Location = new System.Drawing.Point(130, 96);
            this.tbConfirm.Name = "tbConfirm";
            this.tbConfirm.PasswordChar = '*';
            this.tbConfirm.Size = new System.Drawing.Size(170, 20);
            this.tbConfirm.TabIndex = 3;
            // 
            // chbAutoLogin
            // 
            this.chbAutoLogin.AutoSize = true;
            this.chbAutoLogin.Location = new System.Drawing.Point(130, 70);
            this.chbAutoLogin.Name = "chbAutoLogin";
            this.chbAutoLogin.TabIndex = 4;
            this.chbAutoLogin.Text = gc.S("Auto_login");
            // 
            // butOk
            // 
            this.butOk.Image = global::lantara.datamngr.Properties.Resources.imageOk;
            this.butOk.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butOk.Location = new System.Drawing.Point(134, 130);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(80, 27);
            this.butOk.TabIndex = 5;
            this.butOk.Text = gc.S("OK");
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Image = global::lantara.datamngr.Properties.Resources.imageCancel;
            this.butCancel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.butCancel.Location = new System.Drawing.Point(220, 130);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(80, 27);
            this.butCancel.TabIndex = 6;
            this.butCancel.Text = gc.S("Cancel");
            // 
            // dbLoginForm
            // 
            this.AcceptButton = this.butOk;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(314, 169);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.lblNewPassword);
            this.Controls.Add(this.tbNewPassword);
            this.Controls.Add(this.lblConfirm);
            this.Controls.Add(this.tbConfirm);
            this.Controls.Add(this.chbAutoLogin);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.butCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dbLoginForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
