/*
 * Edits the stored default-value lists. Each grid row pairs a key (table, block, attribute,
 * editable flag) with a list of choices. LoadData splits each stored name on ";" into the first
 * four cells and keeps the stored value, split on ";", as a List<string> in the row's Tag.
 * SetListValue shows that Tag in the list column as one ";"-joined string. The list changes only
 * through ListForm from the edit-image column; the table, block and attribute cells are edited
 * through one floating ComboBox that writes its text back when it loses focus. OK joins every row
 * back into name/value pairs, hands them to the database under category 'default' and saves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;

namespace lantara.datamngr.List
{
  public partial class DefaultListForm : Form
  {
    private List<string> m_dwgIdsToRemove = new List<string>();
    /// <summary>
    /// One ComboBox shared by every editable key cell. Load adds it to the grid's controls, and its
    /// Tag holds the cell currently being edited.
    /// </summary>
    private ComboBox cbGridCell = new ComboBox();

    public DefaultListForm()
    {
      gc.SetLanguage();
      InitializeComponent();
      // Runs after InitializeComponent because it fills the columns created there.
      LoadData();
    }

    private void LoadData()
    {
      try
      {
        Option.RestoreWindowStatus(this, "DefaultList");

        DataTable dt = dbUtil.DmGetDefaultValues();
        // With no table, the grid keeps whatever rows it already has.
        if (dt == null) return;
        dgv.Rows.Clear();
        int row;


        string name;
        foreach (DataRow rowDt in dt.Rows)
        {
          name = dbUtil.GetValueStr(rowDt, "dmName");
          string value = dbUtil.GetValueStr(rowDt, "dmValue");

          // Rows.Add raises RowsAdded, which already sets the image cells; the two image
          // assignments below repeat that.
          row = dgv.Rows.Add();
          // A stored name such as "Pipes;Valve;DN;True" fills table, block and attribute in that
          // order, then the editable flag.
          string[] arr = su.String2Array(name, ";", 4);
          dm.SetCellValue(dgv.Rows[row], colTable.Name, arr[0]);
          dm.SetCellValue(dgv.Rows[row], colBlock.Name, arr[1]);
          dm.SetCellValue(dgv.Rows[row], colAttribute.Name, arr[2]);
          dm.SetCellValue(dgv.Rows[row], colEditable.Name, su.String2Bool(arr[3]));
          dm.SetCellValue(dgv.Rows[row], colBut.DisplayIndex, Properties.Resources.imageListEdit);
          dm.SetCellValue(dgv.Rows[row], colButBlock.DisplayIndex, Properties.Resources.imageFile);

          // A value "10;20;30" becomes the list [10, 20, 30], which SetListValue shows as
          // "10;20;30;".
          arr = su.String2Array(value, ";", 0);
          List<string> lst = new List<string>(arr);
          dgv.Rows[row].Tag = lst;
          SetListValue(row);
        }
      }
      catch (System.Exception e)
      {
        gc.DebugError(e, "LoadData");
      }
    }

    private void butOk_Click(object sender, EventArgs e)
    {
      Cursor.Current = Cursors.WaitCursor;


      // Runs before the try, so the window layout is stored even if writing the lists fails.
      Option.SaveWindowStatus(this, "DefaultList");
      try
      {

        List<CDmSettingRow> lstRow = new List<CDmSettingRow>();
        string sName, sValue;
        int count = 0;
        // count numbers only committed rows. It indexes dgv.Rows and, after the increment, is the
        // 1-based order passed with each row. With rows A and B plus the placeholder, A gets 1 and
        // B gets 2.
        foreach (DataGridViewRow row in dgv.Rows)
        {
          if (row.IsNewRow == false)
          {
            sName = dm.GetCellValue(dgv.Rows[count], colTable.Name) + ";";
            sName += dm.GetCellValue(dgv.Rows[count], colBlock.Name) + ";";
            sName += dm.GetCellValue(dgv.Rows[count], colAttribute.Name) + ";";
            sName += dm.GetCellValueBool(dgv.Rows[count], colEditable.Name).ToString();

            sValue = GetListStr(count);
            // GetListStr ends every entry with ";", so "10;20;30;" is trimmed back to the stored
            // form "10;20;30".
            if (sValue.EndsWith(";"))
            {
              sValue = sValue.Substring(0, sValue.Length - 1);
            }
            count = count + 1;
            lstRow.Add(new CDmSettingRow(sName, sValue, "default", count));
          }
        }

        // Deleted rows disappear from the stored data because the whole set of rows is written
        // from the grid as it now stands.
        dbUtil.DmInsertToSystemTable(0, lstRow, "dmCategory = 'default'");

        dbUtil.dsSave();
      }
      catch (System.Exception ex)
      {
        gc.DebugError(ex, "butOk_Click");
      }

      Cursor.Current = Cursors.Default;
    }
    /// <summary>
    /// Attaching a handler, even an empty one, stops the grid from showing its own error dialog
    /// when a combo cell value cannot be shown.
    /// </summary>
    private void dgv_DataError(object sender, global::System.Windows.Forms.DataGridViewDataErrorEventArgs e)
    {
    }

    private void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
    {
      if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
      if (dgv.CurrentCell == null) return;
      try
      {
        // Column checks use Index, the column's position in the grid, not its display order.
        if (colButBlock.Index == e.ColumnIndex)
        {
          this.Hide();
          su.MessageInfo("to do block selection...");
          this.Show();
        }
        else if (colBut.Index == e.ColumnIndex)
        {
          try
          {
            // Returns early when the row has no list cell.
            if (dgv.Rows[dgv.CurrentCell.RowIndex].Cells[colList.Name] == null) return;
          }
          catch (Exception ex)
          {
            gc.DebugError(ex, "dgv_CellClick1");
          }
          List<string> lstChoices = null;
          if (dgv.Rows[dgv.CurrentCell.RowIndex].Tag != null)
          {
            lstChoices = (List<string>)dgv.Rows[dgv.CurrentCell.RowIndex].Tag;
          }

          // ListForm edits a copy-free reference to the row's list only on OK; a cancelled dialog
          // leaves the Tag as it was.
          using (new MyCultureOverride())
          {
            ListForm form = new ListForm(lstChoices);
            if (form.ShowDialog() != DialogResult.OK) return;

            int row = dgv.CurrentCell.RowIndex;

            // A click on the placeholder row first adds a real row, so the new list is stored on a
            // committed row.
            if (dgv.Rows[row].IsNewRow) row = dgv.Rows.Add();

            dgv.Rows[row].Tag = form.ListValues;
            SetListValue(row);
          }
        }
      }
      catch (System.Exception ex)
      {
        gc.DebugError(ex, "dgv_CellClick");
      }
    }

    private void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
      Type t = e.Control.GetType();
      // Only the list column uses a combo editing control; the text columns use cbGridCell
      // instead.
      if (t == typeof(DataGridViewComboBoxEditingControl))
      {
        gc.DebugMsg("dgv_EditingControlShowing " + e.Control.Name);

        DataGridViewComboBoxEditingControl cb = e.Control as DataGridViewComboBoxEditingControl;

        if (dgv.CurrentCell == null || cb == null) return;
        try
        {
          if (dgv.CurrentCell == null) return;

          gc.DebugMsg("dgv_EditingControlShowing: ");

          // DropDownList lets the user pick only entries that already exist, never type new ones.
          cb.DropDownStyle = ComboBoxStyle.DropDownList;

          if (dgv.Rows[dgv.CurrentCell.RowIndex].Tag == null)
          {
            dgv.Rows[dgv.CurrentCell.RowIndex].Tag = new List<string>();
          }
          List<string> lstChoices = dgv.Rows[dgv.CurrentCell.RowIndex].Tag as List<string>;
          cb.Items.Clear();
          // The items come from this row's own list, not from the column's shared items. Picking
          // one does not change the list, because CellEndEdit and CellLeave rewrite the cell from
          // Tag.
          foreach (string txt in lstChoices)
          {
            if (!cb.Items.Contains(txt)) cb.Items.Add(txt);
          }
        }
        catch (System.Exception ex)
        {

          gc.DebugError(ex, "dgv_EditingControlShowing");
        }
      }
    }
    private void dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      try
      {
        if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= dgv.RowCount) return;

        int col = e.ColumnIndex;
        int row = e.RowIndex;

        int rowList = colList.Index;
      }
      catch (System.Exception ex)
      {
        gc.DebugError(ex, "dgv_CellValueChanged");
      }
    }

    /// <summary>
    /// Inserting "" and then "*" at position 0 makes the list start with "", then "*", then the
    /// tables.
    /// </summary>
    private List<string> GetTables()
    {
      List<string> lst = dbUtil.GetTableList();
      lst.Insert(0, "*");
      lst.Insert(0, "");
      return lst;
    }
    /// <summary>
    /// Reads block definitions, including dynamic blocks, from the current drawing. Any failure
    /// leaves only the "" and "*" entries.
    /// </summary>
    private List<string> GetBlocks()
    {
      List<string> lst = new List<string>();
      lst.Add("");
      lst.Add("*");
      try
      {
        CScanDbInfo input = new CScanDbInfo("*");
        input.ReadAtrib = false;
        input.ReadBlockRef = false;
        input.ReadBlockDef = true;
        input.ReadDynamicBlocks = true;

        foreach (CBlock es in acadUtil.GetBlocks(acad.CurrentDB, input))
        {
          if (!lst.Contains(es.blockName))
            lst.Add(es.blockName);
        }
      }
      catch { }

      return lst;
    }
    private List<string> GetAttributes(int iRow)
    {
      List<string> lst = new List<string>();
      lst.Add("");
      lst.Add("*");
      try
      {
        string blockName = dm.GetCellValue(dgv.Rows[iRow], colBlock.Name);
        string tableName = dm.GetCellValue(dgv.Rows[iRow], colTable.Name);

        // A single-character block name such as "*" is not looked up as a block.
        if (!string.IsNullOrEmpty(blockName) && blockName.Length > 1)
        {
          foreach (CAttrib es in acadUtil.GetAttributes(acad.CurrentDB, blockName))
          {
            if (!lst.Contains(es.tag))
              lst.Add(es.tag);
          }
        }

        // Column names of the row's table are offered only when the block gave no tags, that is
        // when just the two default entries remain.
        if (lst.Count == 2 && tableName.Length > 1)
        {
          lst.AddRange(dbUtil.GetColumnList(tableName));
        }
      }
      catch { }
      return lst;
    }

    /// <summary>
    /// For the table, block and attribute columns this lays cbGridCell over the cell, while the
    /// grid's own edit still starts underneath it.
    /// </summary>
    private void dgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
    {
      try
      {
        if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= dgv.RowCount) return;
        DataGridViewCell cell = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
        if (cell == null) return;

        List<string> lst = null;
        if (e.ColumnIndex == colAttribute.Index)
        {
          lst = GetAttributes(e.RowIndex);
        }
        else if (e.ColumnIndex == colBlock.Index)
        {
          lst = GetBlocks();
        }
        else if (e.ColumnIndex == colTable.Index)
        {
          lst = GetTables();
        }

        if (lst != null && lst.Count > 0)
        {

          // DropDown style lets the user type a value that is not in the list.
          cbGridCell.DropDownStyle = ComboBoxStyle.DropDown;
          string txt = "";
          if (cell.Value != null)
          {
            txt = cell.Value.ToString();
          }

          cbGridCell.Tag = cell;
          cbGridCell.Items.Clear();
          foreach (string s in lst)
          {
            cbGridCell.Items.Add(s);
          }
          // Adding the current text ensures it can be selected, so an unknown value is still
          // shown.
          if (!cbGridCell.Items.Contains(txt)) cbGridCell.Items.Add(txt);

          cbGridCell.SelectedIndex = cbGridCell.Items.IndexOf(txt);

          // Passing true clips the rectangle to the visible area. A cell that is fully hidden gets
          // width 0, and then the combo keeps its previous size.
          Rectangle rect = dgv.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);

          cbGridCell.Location = rect.Location;
          if (rect.Size.Width > 0) cbGridCell.Size = rect.Size;
          if (dgv.CurrentCell != null)
            cbGridCell.SelectedValue = dgv.CurrentCell.Value;
          cbGridCell.Show();
        }

        gc.DebugMsg("dgv_CellBeginEdit:  value:" + dm.GetCellValue(dgv.Rows[e.RowIndex], e.ColumnIndex));
      }
      catch (System.Exception ex)
      {
        gc.DebugError(ex, "dgv_CellBeginEdit");
      }
    }
    private void dgv_CellEndEdit(object sender, DataGridViewCellEventArgs e)
    {
      try
      {
        if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= dgv.RowCount) return;

        // Any text picked or typed in the list column is replaced by the joined string from Tag.
        if (e.ColumnIndex != colList.Index) //list col has own read/write methodes
          return;

        SetListValue(e.RowIndex);

        gc.DebugMsg("dgv_CellEndEdit:  value:" + dm.GetCellValue(dgv.Rows[e.RowIndex], e.ColumnIndex));
      }
      catch (System.Exception ex)
      {
        gc.DebugError(ex, "dgv_CellEndEdit");
      }
    }
    private void dgv_CellEnter(object sender, DataGridViewCellEventArgs e)
    {
      try
      {
        if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= dgv.RowCount) return;

        if (e.ColumnIndex != colList.Index) //list col has own read/write methodes
          return;

        gc.DebugMsg("dgv_CellEnter:  value:" + dm.GetCellValue(dgv.Rows[e.RowIndex], e.ColumnIndex));
      }
      catch (System.Exception ex)
      {
        gc.DebugError(ex, "dgv_CellEnter");
      }
    }
    /// <summary>
    /// Each entry is followed by ";": [a, b] gives "a;b;", and an empty list gives "". If Tag is
    /// not a list, the loop throws and "" is returned.
    /// </summary>
    private string GetListStr(int iRow)
    {
      string sList = "";
      try
      {
        List<string> lst = dgv.Rows[iRow].Tag as List<string>;

        sList = "";
        foreach (string s in lst)
        {
          sList += s;
          sList += ";";
        }

      }
      catch
      { }
      return sList;
    }

    /// <summary>
    /// Rebuilds the row's list cell from Tag, fills empty key cells and resets the image cells.
    /// </summary>
    private void SetListValue(int iRow)
    {

      string sList = GetListStr(iRow);

      // A combo cell value must be one of the column's items, or the grid raises DataError, so
      // each new joined string is added to the shared items.
      if (!colList.Items.Contains(sList))
        colList.Items.Add(sList);

      dm.SetCellValue(dgv.Rows[iRow], colList.Index, sList);

      // Covers every column to the left of the list column.
      for (int iCol = 0; iCol < colList.Index; iCol++)
      {
        //if column has no value use like *
        if (string.IsNullOrEmpty(dm.GetCellValue(dgv.Rows[iRow], iCol)))
          dm.SetCellValue(dgv.Rows[iRow], iCol, "*");
      }

      dm.SetCellValue(dgv.Rows[iRow], colBut.DisplayIndex, Properties.Resources.imageListEdit);
      dm.SetCellValue(dgv.Rows[iRow], colButBlock.DisplayIndex, Properties.Resources.imageFile);
    }
    private void dgv_CellLeave(object sender, DataGridViewCellEventArgs e)
    {
      try
      {
        if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= dgv.RowCount) return;
        if (e.ColumnIndex != colList.Index) //list col has own read/write methodes
          return;

        SetListValue(e.RowIndex);


        gc.DebugMsg("dgv_CellLeave:  value:" + dm.GetCellValue(dgv.Rows[e.RowIndex], e.ColumnIndex));
      }
      catch (System.Exception ex)
      {
        gc.DebugError(ex, "dgv_CellLeave");
      }
    }


    private void dgv_KeyDown(object sender, KeyEventArgs e)
    {
      gc.DebugMsg("KeyDown = " + e.KeyCode.ToString());
      if (e.KeyCode == Keys.Delete)
      {
        // Delete removes the current row when it is fully selected, otherwise the row of the
        // current cell. The placeholder row is never removed.
        if (dgv.CurrentRow != null && !dgv.CurrentRow.IsNewRow && dgv.CurrentRow.Selected)
        {
          dgv.Rows.Remove(dgv.CurrentRow);
        }
        else if (dgv.CurrentCell != null && dgv.CurrentCell.OwningRow != null && !dgv.CurrentCell.OwningRow.IsNewRow)
        {
          dgv.Rows.Remove(dgv.CurrentCell.OwningRow);
        }
      }
    }

    private void dgv_SelectionChanged(object sender, EventArgs e)
    {
      // A selection change moves away from the cell under the floating combo, so the combo is
      // hidden.
      if (cbGridCell.Visible) cbGridCell.Hide();
    }


    private void DefaultListForm_Load(object sender, EventArgs e)
    {
      cbGridCell.LostFocus += cbGridCell_LostFocus;
      cbGridCell.Hide();
      // As a child of the grid, the combo's Location uses the same client coordinates that
      // GetCellDisplayRectangle returns.
      dgv.Controls.Add(cbGridCell);
    }

    private void cbGridCell_LostFocus(object sender, EventArgs e)
    {
      cbGridCell.Hide();
      DataGridViewCell cell = cbGridCell.Tag as DataGridViewCell;
      if (cell == null) return;

      // Image cells are never written with combo text.
      if (cell.ColumnIndex == colBut.DisplayIndex || cell.OwningColumn is DataGridViewImageColumn)
        return;

      if (cell.Value != null)
      {
        // An unchanged text writes nothing.
        if (cbGridCell.Text.Equals(cell.Value.ToString())) return;
      }

      // Mono would end the grid's own edit under the list after this and write its old text back.
      if (Type.GetType("Mono.Runtime") != null) dgv.CancelEdit();
      // When the edited cell is on the placeholder row, a real row is added and the text is
      // written there.
      int iRow = cell.OwningRow.Index;
      if (cell.OwningRow.IsNewRow) iRow = dgv.Rows.Add();
      dm.SetCellValue(dgv.Rows[iRow], cell.OwningColumn.Index, cbGridCell.Text);
    }
    /// <summary>
    /// Fills the image cells of a row the user starts through the placeholder row. Any error is
    /// ignored.
    /// </summary>
    private void dgv_UserAddedRow(object sender, DataGridViewRowEventArgs e)
    {
      try
      {
        dm.SetCellValue(e.Row, colBut.DisplayIndex, Properties.Resources.imageListEdit);
        dm.SetCellValue(e.Row, colButBlock.DisplayIndex, Properties.Resources.imageFile);
      }
      catch { }
    }

    private void dgv_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
    {
      try
      {
        // Covers every row in the added range, from RowIndex through RowIndex + RowCount - 1.
        for (int iRow = e.RowIndex; iRow < e.RowIndex + e.RowCount; iRow++)
        {
          dm.SetCellValue(dgv.Rows[iRow], colBut.DisplayIndex, Properties.Resources.imageListEdit);
          dm.SetCellValue(dgv.Rows[iRow], colButBlock.DisplayIndex, Properties.Resources.imageFile);
        }
      }
      catch { }
    }

  }
}
