// Stand-ins for the OLE DB catalog (ADOX), connection (ADODB) and Data Link dialog (MSDASC) the plug-in calls.
namespace ADOX
{
    using System;
    using System.Data.Common;
    using System.IO;

    public class Catalog
    {
        /// <summary>
        /// Makes the empty database file that the connection string's Data Source names; a file
        /// that is already there is not overwritten.
        /// </summary>
        public void Create(string connectString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectString };
            object file;
            if (!builder.TryGetValue("Data Source", out file) || string.IsNullOrEmpty(file as string))
                throw new ArgumentException("The connection string names no Data Source file.", "connectString");
            using (new FileStream((string)file, FileMode.CreateNew)) { }
        }
    }
}

namespace ADODB
{
    public class ConnectionClass
    {
        string m_sConnectionString = "";

        public string ConnectionString
        {
            get { return m_sConnectionString; }
            set { m_sConnectionString = value ?? ""; }
        }
    }
}

namespace MSDASC
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class DataLinksClass
    {
        /// <summary>
        /// The window the dialog belongs to.
        /// </summary>
        public int hWnd { get; set; }

        /// <summary>
        /// Shows the connection's ConnectionString in an edit dialog; on OK the edited text
        /// becomes the connection's. Returns whether the user confirmed.
        /// </summary>
        public bool PromptEdit(ref object connection)
        {
            ADODB.ConnectionClass cn = connection as ADODB.ConnectionClass;
            if (cn == null) throw new ArgumentException("Not a connection.", "connection");
            using (Form form = new Form())
            {
                TextBox tb = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Text = cn.ConnectionString };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
                Panel buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
                buttons.Controls.Add(ok);
                buttons.Controls.Add(cancel);
                form.Text = "Data Link: connection string";
                form.ClientSize = new Size(480, 160);
                form.StartPosition = FormStartPosition.CenterParent;
                form.Controls.Add(tb);
                form.Controls.Add(buttons);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                IWin32Window owner = hWnd == 0 ? null : Control.FromHandle(new IntPtr(hWnd));
                if (form.ShowDialog(owner) != DialogResult.OK) return false;
                cn.ConnectionString = tb.Text;
                return true;
            }
        }
    }
}
