/*
 * Edits the database users in a grid with one row per user: name, password and five role check
 * boxes. The constructor fills the grid from the system table's 'user' rows, decoding each value
 * with CDmUser.GetOpt. OK rebuilds each value as a roles string, a ';' and the password, passes it
 * through su.StrEnc and writes the whole set back. The constructor and the cell-change handler
 * share m_bInProgress, so cells written by code don't re-enter the handler.
 */
using System;
using System.Data;
using System.Windows.Forms;
using lantara.datamngr.Properties;

namespace lantara.datamngr
{
    public partial class dbUserForm : Form
    {
        /// <summary>
        /// While set, dgvUser_CellValueChanged returns at once. This covers both the initial load
        /// and the handler's own cascaded writes.
        /// </summary>
        private bool m_bInProgress;
        public dbUserForm()
        {
            m_bInProgress = true;
            gc.SetLanguage();
            InitializeComponent();
            // Runs after InitializeComponent because it needs the grid columns, and inside the
            // flag so the handler ignores the values it writes.
            LoadData();
            m_bInProgress = false;
        }

        private bool LoadData()
        {
            try
            {
                Option.RestoreWindowStatus(this, "UserForm");

                DataTable dt = dbUtil.DmGetSystemData("dmTableId = 0  AND dmCategory = 'user'");
                if (dt == null)
                    return false;

                dgvUser.Rows.Clear();
                int iRow;
                string sName, sRoles;
                string[] aRes;
                foreach (DataRow dr in dt.Rows)
                {
                    sName = dbUtil.GetValueStr(dr, "dmName");
                    string sValue = dbUtil.GetValueStr(dr, "dmValue");
                    iRow = dgvUser.Rows.Add();
                    aRes = CDmUser.GetOpt(sValue);

                    // Set data to grid
                    dm.SetCellValue(dgvUser.Rows[iRow], colName.Name, sName);
                    dm.SetCellValue(dgvUser.Rows[iRow], colPassword.Name, aRes[1]);

                    sRoles = aRes[0];
                    // Role characters map to columns from index 2 on, and a '1' checks the box.
                    // For example, roles "11000" checks AdminDb and AdminUser and clears the other
                    // three.
                    for (int x = 0; x < sRoles.Length && x + 2 < dgvUser.ColumnCount; x++)
                    {
                        dm.SetCellValue(dgvUser.Rows[iRow], x + 2, sRoles[x] == '1');
                    }
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "LoadData");
            }
            return true;
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            try
            {
                Option.SaveWindowStatus(this, "UserForm");

                // Collecting data
                System.Collections.Generic.List<CDmSettingRow> aData = new System.Collections.Generic.List<CDmSettingRow>();

                string sName, sValue;
                int iPos = 0;
                foreach (DataGridViewRow row in dgvUser.Rows)
                {
                    if (row.IsNewRow)
                        continue;

                    // A name shorter than two characters after cleaning drops the whole row, roles
                    // included.
                    sName = PrepareName(dm.GetCellValue(row, colName.Name));
                    if (sName.Length < 2)
                        continue;

                    // Roles settings, format:0000000
                    sValue = "";
                    // Writes one flag per check column in grid order, e.g. "10111". This is the
                    // order LoadData and CDmUserRole read.
                    for (int col = 2; col < dgvUser.ColumnCount; col++)
                    {
                        sValue += dm.GetCellValueBool(row, col) ? "1" : "0";
                    }

                    sValue += ";";
                    // Cleaning removes every ';' from the password, so the single separator added
                    // above stays unambiguous.
                    sValue += PrepareName(dm.GetCellValue(row, colPassword.Name));

                    // Counts only the rows that are kept, starting at 1.
                    iPos++;
                    // The key string is the same one CDmUser.GetOpt passes to su.StrDec, so
                    // LoadData can read the value back.
                    aData.Add(new CDmSettingRow(sName, su.StrEnc(sValue, "64Dv"), "user", iPos));
                }

                // The list holds every kept row, under the same category LoadData queries.
                dbUtil.DmInsertToSystemTable(0, aData, "dmCategory = 'user'");
                dbUtil.dsSave();
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "butOk_Click");
            }
        }

        /// <summary>
        /// Removes ',' and ';', appends '2' when dbUtil.IsAdminName matches, then trims. For
        /// example, "jo;e " becomes "joe". The admin test sees the untrimmed text.
        /// </summary>
        private string PrepareName(string str)
        {
            str = str.Replace(",", "");
            str = str.Replace(";", "");

            // The admin name is reserved, append a suffix
            if (dbUtil.IsAdminName(str))
                str += "2";
            return str.Trim();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
        }

        private void dgvUser_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (m_bInProgress)
                return;

            m_bInProgress = true;

            try
            {
                // Skips header events, which have row index -1.
                if (e.RowIndex < 0 || e.RowIndex >= dgvUser.RowCount || e.ColumnIndex >= dgvUser.ColumnCount)
                    return;

                if (e.ColumnIndex < 2)
                {
                    // Handle name and password
                    dm.SetCellValue(dgvUser.Rows[e.RowIndex], e.ColumnIndex, PrepareName(dm.GetCellValue(dgvUser.Rows[e.RowIndex], e.ColumnIndex)));
                    // The error text only marks the cell; butOk_Click does not check it.
                    if (e.ColumnIndex == 1)
                        dgvUser.Rows[e.RowIndex].Cells[1].ErrorText = su.IsValidPasswordChars(dm.GetCellValue(dgvUser.Rows[e.RowIndex], 1)) ? "" : "Password includes invalid character";
                }
                else
                {
                    // Sync select below
                    if (dm.GetCellValueBool(dgvUser.Rows[e.RowIndex], e.ColumnIndex))
                    {
                        // Checking a role checks every role column to its right, while unchecking
                        // clears nothing. For example, ticking column 3 also sets columns 4, 5 and
                        // 6.
                        for (int x = e.ColumnIndex + 1; x < dgvUser.ColumnCount; x++)
                        {
                            dm.SetCellValue(dgvUser.Rows[e.RowIndex], x, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                gc.DebugError(ex, "dgvUser_CellValueChanged e.RowIndex=" + e.RowIndex + " e.ColumnIndex=" + e.ColumnIndex);
            }

            m_bInProgress = false;
        }
    }
}
