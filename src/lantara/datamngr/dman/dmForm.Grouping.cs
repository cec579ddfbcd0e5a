/*
 * Handles several toolbar and context-menu actions of the data manager form: grouping rows of the
 * main grid into the tree grid, a calculator for selected cells, filtering by cell values,
 * reopening recent database files, and license activation. Grouping runs from
 * tsButGroup_DropDownOpening, which builds a checkable item per column, through tsmiGroup_Click
 * and tsmiGroupCreate, to tsmiGroupRefresh_Click, which binds dgvTree. When more than one column
 * is checked, tsmiGroupCreate first writes a combined key into a hidden column of m_dt. The shared
 * bInternal flag is set while the code itself reorders or reopens the group drop-down, so the
 * opening handler skips rebuilding its items.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.OleDb;


using lantara.datamngr.List;
using lantara.datamngr.Properties;

namespace lantara.datamngr.dman
{
  public partial class dmForm : Form
  {
    /// <summary>
    /// Binds dgvTree to the main grid for the current node, copies each matching column's display
    /// settings, then groups by m_strLastGroup through a simulated header click.
    /// </summary>
    private void tsmiGroupRefresh_Click(object sender, EventArgs e)
    {
      Cursor save = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;
      try
      {
        m_groupRefresh = false;
        dgvTree.BindData(dgv, CurrentNodeName);
        m_groupDataTable = CurrentDataTable;

        foreach (DataGridViewColumn dgvcol in dgv.Columns)
        {
          if (dgvTree.Columns.Contains(dgvcol.Name))
          {
            dgvTree.Columns[dgvcol.Name].ReadOnly = dgvcol.ReadOnly;
            dgvTree.Columns[dgvcol.Name].Visible = dgvcol.Visible;
            dgvTree.Columns[dgvcol.Name].Width = dgvcol.Width;
            dgvTree.Columns[dgvcol.Name].DisplayIndex = dgvcol.DisplayIndex;
            dgvTree.Columns[dgvcol.Name].HeaderText = dgvcol.HeaderText;
            dgvTree.Columns[dgvcol.Name].ToolTipText = dgvcol.ToolTipText;
            // Copying Tag also carries the list of grouped columns stored by tsmiGroupCreate,
            // which tsButGroup_DropDownOpening later reads back from dgvTree.
            dgvTree.Columns[dgvcol.Name].Tag = dgvcol.Tag;
            dgvTree.Columns[dgvcol.Name].ValueType = dgvcol.ValueType;
            dgvTree.Columns[dgvcol.Name].DefaultCellStyle = dgvcol.DefaultCellStyle;
          }
        }
        // The duplicity column is hidden in the tree even when it is visible in the main grid.
        if (dgvTree.Columns.Contains(dmColumnDuplicity))
        {
          dgvTree.Columns[dmColumnDuplicity].Visible = false;
        }
        // A negative index means the last group column is not in the tree, so grouping falls back
        // to the first column.
        int index = dgvTree.GetColumnIndex(m_strLastGroup);
        if (index < 0)
          index = 0;

        // Cleared so that no earlier column index carries over into the simulated click.
        m_groupColIndex = -1;
        // Row index -1 addresses the header cell, so dgvTree_CellClick handles it as a click on
        // the column header.
        dgvTree_CellClick(dgvTree, new DataGridViewCellEventArgs(index, -1));
      }
      catch (Exception ex)
      {
        gc.DebugError(ex, "tsmiGroupRefresh_Click");
      }
      // Placed after the catch, so the cursor is restored on failure as well.
      Cursor.Current = save;
    }

    /// <summary>
    /// Cancels opening unless cells are selected individually; otherwise it fills the menu labels
    /// with sum, average, max, min and count. Each label is its Tag text followed by the value.
    /// </summary>
    private void contextMenuMath_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (CurrentGrid.SelectionMode != DataGridViewSelectionMode.CellSelect)
      {
        su.MessageInfo(gc.S("Swith_to_Cell_selection_method_to_calculator"));
        e.Cancel = true;
        return;
      }
      // min and max start at 0 and are replaced by the first cell's value.
      double sum = 0, cnt = 0, max = 0, min = 0;
      try
      {
        // Empty cells count as 0 and are included in the count. For example, cells 3, empty and 5
        // give sum 8, count 3, average 2.666…, max 5 and min 0.
        foreach (DataGridViewCell ce in CurrentGrid.SelectedCells)
        {
          double val = 0;
          if (ce.Value == null)
            val = 0;
          else
            val = su.String2Double(ce.Value.ToString());
          sum += val;
          cnt++;
          if (max < val || cnt == 1)
            max = val;
          // The count check lets the first cell set min and max whatever their starting values.
          if (min > val || cnt == 1)
            min = val;
        }
        tsmiMathSum.Text = (string)tsmiMathSum.Tag + " " + sum.ToString();
        // With no selected cells the average text is left unchanged, which avoids dividing by
        // zero.
        if (cnt > 0)
          tsmiMathAverage.Text = (string)tsmiMathAverage.Tag + " " + (sum/cnt).ToString();
        tsmiMathMax.Text = (string)tsmiMathMax.Tag + " " + max.ToString();
        tsmiMathMin.Text = (string)tsmiMathMin.Tag + " " + min.ToString();
        tsmiMathCount.Text = (string)tsmiMathCount.Tag + " " + cnt.ToString();
      }
      catch (Exception ex)
      {
        gc.DebugMsg("contextMenuMath_Opening " + ex.Message);
      }
    }

    /// <summary>
    /// Opens the block properties dialog for the selected rows and zooms to them after OK when the
    /// ZoomAfterEdit option is on.
    /// </summary>
    private void tsmiDwgProperties_Click(object sender, EventArgs e)
    {
      CDmRowsObject cRows = GetSelectedObjects();
      if (cRows == null || cRows.Rows.Count == 0)
      {
        gc.DebugMsg("NONE SELECTED");
        return;
      }
      using (new MyCultureOverride())
      {
        Autocad.BlockPropertiesForm formEdit = new Autocad.BlockPropertiesForm(cRows);
        if ((formEdit.ShowDialog() == DialogResult.OK) && Option.ZoomAfterEdit)
          menuItemZoom_Click(sender, e);
      }
    }

    private void tsmiCalculator_Click(object sender, EventArgs e)
    {
      // Shows the calculator menu 100 pixels left of and 200 pixels above the cursor; its Opening
      // handler computes the values.
      contextMenuMath.Show(new Point(Cursor.Position.X - 100, Cursor.Position.Y - 200));
    }

    /// <summary>
    /// Puts the values of the selected cells into the filter controls of their columns and applies
    /// them all at once.
    /// </summary>
    private void tsmiFilterCellValue_Click(object sender, EventArgs e)
    {
      if (CurrentGrid.SelectionMode != DataGridViewSelectionMode.CellSelect)
      {
        su.MessageInfo(gc.S("Swith_to_Cell_selection_method_to_filter"));
        return;
      }
      gc.DebugMsg("dataGrid.FilterFactory = " + dataGrid.FilterFactory.ToString());
      // Switches the grid to the text filter factory first if another factory is active.
      if ((object)dataGrid.FilterFactory != tsmiFilterText.Tag)
        tsmiFilter_Click(tsmiFilterText, null);
      try
      {
        GridViewExtensions.GridFilterCollection filters = dataGrid.GetGridFilters();
        DataGridViewColumn dgvcol;
        GridViewExtensions.IGridFilter gf;
        Dictionary<GridViewExtensions.IGridFilter, string> selNames = new Dictionary<GridViewExtensions.IGridFilter, string>();
        GridViewExtensions.RefreshMode save = dataGrid.AutoRefreshMode;
        // Automatic refresh is turned off so that setting several filter controls causes only the
        // single RefreshFilters call below.
        dataGrid.AutoRefreshMode = GridViewExtensions.RefreshMode.Off;

        foreach (DataGridViewCell ce in CurrentGrid.SelectedCells)
        {
          dgvcol = ce.OwningColumn;
          gf = filters[dgvcol];
          // Only the first selected cell seen for each column's filter is used, and columns
          // without a filter control are skipped.
          if (gf != null && gf.FilterControl != null && !selNames.ContainsKey(gf))
            selNames.Add(gf, dm.GetCellValue(ce));
        }

        GridViewExtensions.GridFilters.NumericGridFilterControl numf;
        foreach (KeyValuePair<GridViewExtensions.IGridFilter, string> vp in selNames)
        {
          numf = vp.Key.FilterControl as GridViewExtensions.GridFilters.NumericGridFilterControl;
          if (numf != null)
          {
            // Numeric filters get the same value in both text boxes.
            numf.TextBox1.Text = vp.Value;
            numf.TextBox2.Text = vp.Value;
          }
          else
            vp.Key.FilterControl.Text = vp.Value;
        }
        dataGrid.RefreshFilters();
        dataGrid.AutoRefreshMode = save;
      }
      catch (Exception ex)
      {
        gc.DebugErrorLog(ex, "tsmiFilterCellValue_Click ");
      }
    }

    /// <summary>
    /// Returns the names of the checked column items in menu order, skipping the fixed entries
    /// before GroupStart.
    /// </summary>
    private List<string> GetGroups()
    {
      List<string> gropuList = new List<string>();
      for (int Index = GroupStart; Index < tsButGroup.DropDownItems.Count; Index++)
      {
        ToolStripMenuItem tsmiGroup = tsButGroup.DropDownItems[Index] as ToolStripMenuItem;
        if (tsmiGroup != null && tsmiGroup.Checked)
          gropuList.Add(tsmiGroup.Name);
      }
      return gropuList;
    }

    /// <summary>
    /// A null list means the groups are read from the menu and the tree is refreshed afterwards. A
    /// given list only sets the grouping state. An empty list does nothing, and a single column
    /// becomes the group column directly.
    /// </summary>
    private void tsmiGroupCreate(List<string> aList)
    {
      try
      {
        bool refresh = false;
        if (aList == null)
        {
          refresh = true;
          aList = GetGroups();
        }
        if (aList.Count == 0)
          return;
        if (aList.Count == 1)
        {
          m_strLastGroup = aList[0];
          if (refresh)
            tsmiGroupRefresh_Click(null, null);
          return;
        }

        if (!m_dt.Columns.Contains(dmColumnGroup))
        {
          // The grid is disabled and its filter extender detached from dgv while the group column
          // is added to m_dt, then both are restored.
          dataGrid.Enabled = false;
          dataGrid.Extender.DataGridView = null;
          DataColumn dcg = new DataColumn(dmColumnGroup, typeof(string));
          m_dt.Columns.Add(dcg);
          dataGrid.Extender.DataGridView = dgv;
          dataGrid.Enabled = true;
        }

        DataGridViewColumn dgvCol = dgv.Columns[dmColumnGroup];
        if (dgvCol != null)
        {
          // The hidden column keeps the list of grouped column names in its Tag.
          dgvCol.Tag = aList;
          dgvCol.Visible = false;
        }

        string strValue = "";
        // Each row's key joins the values of the grouped columns, each followed by a space. For
        // example, values "A" and "1" give "A 1 ".
        foreach (DataRow dr in m_dt.Rows)
        {
          strValue = "";
          foreach (string colName in aList)
          {
            strValue = strValue + dm.GetValue(dr, colName) + " ";
          }
          dm.SetValue(dr, dmColumnGroup, strValue);
        }
        m_strLastGroup = dmColumnGroup;
        if (refresh)
          tsmiGroupRefresh_Click(null, null);
      }
      catch (Exception ex)
      {
        gc.DebugErrorLog(ex, "tsmiGroupCreate ");
      }
    }

    /// <summary>
    /// Dispatches by sender: refresh regroups from the checked items, save stores the layout, and
    /// check all or uncheck all sets every column item. Any other sender is ignored.
    /// </summary>
    private void tsmiGroup_Click(object sender, EventArgs e)
    {
      try
      {
        if (sender == tsmiGroupRefresh)
        {
          tsmiGroupCreate(null);
          return;
        }

        if (sender == tsmiGroupSave)
        {
          tsButLayout3_Click(sender, e);
          tbView.Focus();
          return;
        }

        bool chk = true;
        if (sender == tsmiGroupUncheckAll)
          chk = false;
        else if (sender != tsmiGroupCheckAll)
          return;

        bInternal = true;
        for (int Index = GroupStart; Index < tsButGroup.DropDownItems.Count; Index++)
        {
          ToolStripMenuItem tsmiGroup = tsButGroup.DropDownItems[Index] as ToolStripMenuItem;
          if (tsmiGroup != null)
            tsmiGroup.Checked = chk;
        }
        bInternal = false;
        // After checking or unchecking, the group drop-down is shown again so the user can keep
        // choosing.
        ShowDropDownAgain(tsButGroup);
      }
      catch (Exception ex)
      {
        gc.DebugErrorLog(ex, "tsmiGroupClick ");
      }
    }
    
    // Mono closes the menus after the click handler, so a drop-down that stays open is shown again
    // afterwards; bInternal keeps the opening handlers from rebuilding the items meanwhile.
    private void ShowDropDownAgain(params ToolStripDropDownItem[] items)
    {
      // BeginInvoke defers the reopening until the current click has finished processing.
      BeginInvoke((Action)delegate
      {
        bInternal = true;
        foreach (ToolStripDropDownItem item in items)
          item.ShowDropDown();
        bInternal = false;
      });
    }

    /// <summary>
    /// Moves the checked column items to the top of the column section while keeping their relative
    /// order.
    /// </summary>
    private void tsButGroup_Click(object sender, EventArgs e)
    {
      bInternal = true;
      try
      {
        List<ToolStripMenuItem> checkedList = new List<ToolStripMenuItem>();
        for (int Index = GroupStart; Index < tsButGroup.DropDownItems.Count; Index++)
        {
          ToolStripMenuItem tsmiGroup = tsButGroup.DropDownItems[Index] as ToolStripMenuItem;
          if (tsmiGroup != null && tsmiGroup.Checked)
            checkedList.Insert(0, tsmiGroup);
        }
        foreach (ToolStripMenuItem tsmiGroup in checkedList)
        {
          tsButGroup.DropDownItems.Remove(tsmiGroup);
          tsButGroup.DropDownItems.Insert(GroupStart, tsmiGroup);
        }
        // The opening handler calls this with a null sender, and then the drop-down is not
        // reshown.
        if (sender != null)
          ShowDropDownAgain(tsButGroup);
      }
      catch (Exception ex)
      {
        gc.DebugErrorLog(ex, "tsButGroup_Click ");
      }
      bInternal = false;
    }

    /// <summary>
    /// The group drop-down starts with five fixed items, and column items begin at this index.
    /// </summary>
    private int GroupStart
    {
      get { return 5; }
    }

    /// <summary>
    /// Rebuilds the column items each time the menu opens, unless bInternal is set, and checks the
    /// columns of the current grouping.
    /// </summary>
    private void tsButGroup_DropDownOpening(object sender, EventArgs e)
    {
      List<string> gropuList = GetGroups();
      // Runs before the bInternal check, so the refresh item is enabled from the current checks
      // even when the rebuild is skipped.
      tsmiGroupRefresh.Enabled = (gropuList.Count > 0);
      if (bInternal)
        return;

      try
      {
        for (int index = tsButGroup.DropDownItems.Count - 1; index >= GroupStart; index--)
        {
          tsButGroup.DropDownItems.RemoveAt(index);
        }

        gropuList = null;
        // If the tree is grouped by the combined column, the grouped names come from its Tag;
        // otherwise the single last group column is used.
        if (m_strLastGroup == dmColumnGroup && dgvTree.Columns.Contains(dmColumnGroup))
        {
          gropuList = dgvTree.Columns[dmColumnGroup].Tag as List<string>;
        }
        else
        {
          gropuList = new List<string>(); gropuList.Add(m_strLastGroup);
        }

        foreach (DataGridViewColumn dgvcol in dgv.Columns)
        {
          // Only visible columns get an item, plus the duplicity column whether or not it is
          // visible.
          if (dgvcol != null)
            if (dgvcol.Visible || dgvcol.Name.Equals(dmColumnDuplicity))
            {
              ToolStripMenuItem tsmiGroup = new ToolStripMenuItem(dgvcol.Name);
              tsmiGroup.Name = dgvcol.Name;
              tsButGroup.DropDownItems.Add(tsmiGroup);
              tsmiGroup.Click += new EventHandler(tsButGroup_Click);
              tsmiGroup.CheckOnClick = true;
            }
        }
        List<ToolStripMenuItem> checkedList = new List<ToolStripMenuItem>();
        // Names match case-insensitively. For groups [A, B], checkedList becomes [B, A], and the
        // insertions at GroupStart leave A before B.
        foreach (string vp in gropuList)
        {
          for (int Index = GroupStart; Index < tsButGroup.DropDownItems.Count; Index++)
          {
            ToolStripMenuItem tsmiGroup = tsButGroup.DropDownItems[Index] as ToolStripMenuItem;
            if (tsmiGroup != null && tsmiGroup.Name.Equals(vp, StringComparison.InvariantCultureIgnoreCase))
              checkedList.Insert(0, tsmiGroup);
          }
        }
        foreach (ToolStripMenuItem tsmiGroup in checkedList)
        {
          tsmiGroup.Checked = true;
          tsButGroup.DropDownItems.Remove(tsmiGroup);
          tsButGroup.DropDownItems.Insert(GroupStart, tsmiGroup);
        }
        tsmiGroupRefresh.Enabled = (checkedList.Count > 0);
        tsmiGroupUncheckAll.Enabled = (checkedList.Count > 0);
        tsButGroup_Click(null, null);
      }
      catch (Exception ex)
      {
        gc.DebugErrorLog(ex, "tsButGroup_DropDownOpening ");
      }
    }

    private void tsButGroup_DropDownClosed(object sender, EventArgs e)
    {
    }

    private void tsmiDbSave_Click(object sender, EventArgs e)
    {
      dbUtil.dsSave();
    }

    private void menuTreeDwgList_Click(object sender, EventArgs e)
    {
      using (new MyCultureOverride())
      {
        DwgListForm dwgList = new DwgListForm(CurrentDmTableName);
        dwgList.ShowDialog(this);
      }
    }

    /// <summary>
    /// Rebuilds the recent-files submenu with the files that exist and end in MDB, CDB or XML, and
    /// disables it when none qualify.
    /// </summary>
    private void tsButDb_DropDownOpening(object sender, EventArgs e)
    {
      List<ToolStripItem> items = new List<ToolStripItem>();
      // The items are copied first because a collection cannot be changed while it is being
      // enumerated.
      foreach (ToolStripItem tsmiDS in tsmiDbRecent.DropDownItems)
      {
        items.Add(tsmiDS);
      }
      foreach (ToolStripItem tsmiDS in items)
      {
        tsmiDbRecent.DropDownItems.Remove(tsmiDS);
      }
      foreach (string fileName in Option.GetRecentFiles())
      {
        if (File.Exists(fileName) &&
          (fileName.EndsWith("MDB", StringComparison.InvariantCultureIgnoreCase) ||
           fileName.EndsWith("CDB", StringComparison.InvariantCultureIgnoreCase) ||
           fileName.EndsWith("XML", StringComparison.InvariantCultureIgnoreCase)) )
        {
          ToolStripMenuItem tsmiDS = new ToolStripMenuItem(fileName, Resources.imageNext);
          tsmiDS.Click += new EventHandler(RecentMenuItem_Click);
          tsmiDS.Tag = fileName;
          tsmiDbRecent.DropDownItems.Add(tsmiDS);
        }
      }
      tsmiDbRecent.Enabled = tsmiDbRecent.DropDownItems.Count > 0;
    }

    /// <summary>
    /// Picks the database mode from the file ending, sets the file as the current catalog and opens
    /// it through tsmiDbProject_Click.
    /// </summary>
    private void RecentMenuItem_Click(object sender, EventArgs e)
    {
      ToolStripItem tsmiDS = sender as ToolStripItem;
      if (tsmiDS == null)
        return;
      string fileName = tsmiDS.Text;
      if (!su.FileExists(fileName))
        return;
      if (fileName.EndsWith("MDB", StringComparison.InvariantCultureIgnoreCase) ||
          fileName.EndsWith("CDB", StringComparison.InvariantCultureIgnoreCase))
      {
        // MDB and CDB files switch to Access with the process method only if Access is not already
        // the current type.
        if (dbUtil.CurrentSqlType != dbUtil.SqlType.Access)
        {
          dbUtil.CurrentSqlMethod = dbUtil.SqlMethod.Process;
          dbUtil.CurrentSqlType = dbUtil.SqlType.Access;
        }
      }
      else
      {
        // Any other ending, which from the submenu means XML, uses the XML method with an unknown
        // SQL type.
        dbUtil.CurrentSqlMethod = dbUtil.SqlMethod.Xml;
        dbUtil.CurrentSqlType = dbUtil.SqlType.Unknown;
      }
      dbUtil.CurrentCatalog = tsmiDS.Text;
      tsmiDbProject_Click(sender, e);
    }
    
    /// <summary>
    /// When gc.JeLNDM is true, the user is asked whether to deactivate, and the state and title are
    /// then refreshed. Otherwise the external activation program is started.
    /// </summary>
    private void tsmiActDeact_Click(object sender, EventArgs e)
    {
      if (gc.JeLNDM)
      {
        if (!su.YesNo(gc.S("Do_you_want_to_deactivate_datamanager")))
          return;
        TurboActivate.Deactivate(false);
        gc.LNDM();
        ShowTrial();
        return;
      }
      string fileExe = su.GetTurboFile("TurboActivate", ".exe");
      try
      {
        string args;
        // A language-specific XML file is preferred, then the generic one; if neither exists, the
        // program starts with no arguments.
        string fileXml = string.Format(@"{0}\TurboActivate{1}.xml", su.GetDirectoryName(fileExe), gc.Language);
        gc.DebugMsg("xml = " + fileXml);
        if (!File.Exists(fileXml))
          fileXml = string.Format(@"{0}\TurboActivate.xml", su.GetDirectoryName(fileExe));
        
        if (File.Exists(fileXml))
          args = "\"" + fileXml + "\"";
        else
          args = "";
        gc.DebugMsg(" => xml = " + fileXml + "\n => ARG=" + args);
        Process p = new Process
        {
          StartInfo = { FileName = fileExe, Arguments = args },
          EnableRaisingEvents = true
        };
        p.Exited += p_Exited;
        p.Start();
      }
      catch (Exception ex)
      {
        gc.DebugError(ex, "Activation");
      }
    }

    /// <summary>
    /// Unsubscribes itself and uses Invoke to run the license check on the form's thread, since
    /// Exited is raised from the process monitor.
    /// </summary>
    void p_Exited(object sender, EventArgs e)
    {
      ((Process)sender).Exited -= p_Exited;
      Invoke(new IsActivatedDelegate(this.CheckIfActivated));
    }

    void CheckIfActivated()
    {
      gc.LNDM();
      ShowTrial();
    }

    /// <summary>
    /// Sets the menu text and window title from the license state: licensed, DEMO when no trial
    /// days remain, or TRIAL with the remaining day count.
    /// </summary>
    private void ShowTrial()
    {
      tsmiActDeact.Text = gc.JeLNDM ? gc.S("Deactivate_License"): gc.S("Activate_License");
      tsmiTrialExtension.Visible = !gc.JeLNDM;
      if (gc.JeLNDM)
      {
        Text = "lantara - datamanager";
        return;
      }
      if (gc.TrialDaysRemaining == 0)
      {
        Text = "lantara - datamanager DEMO";
        return;
      }
      Text = "lantara - datamanager TRIAL #" + gc.TrialDaysRemaining;
    }
    /// <summary>
    /// Asks for a timed license key, extends the trial with it and refreshes the license display;
    /// cancelling the dialog changes nothing.
    /// </summary>
    private void tsmiTrialExtension_Click(object sender, EventArgs e)
    {
      try
      {
        using (new MyCultureOverride())
        {
          EditStringForm form = new EditStringForm(gc.S("To_obtain_timed_license_key_contact_"),
                        gc.S("Timed_License"), gc.S("Paste_timed_license_key"), "", false);
          if (form.ShowDialog(su.TopMost) != DialogResult.OK)
            return;
          TurboActivate.ExtendTrial(form.m_sName);
        }
        CheckIfActivated();
      }
      catch (Exception ex)
      {
        gc.DebugError(ex, "Trial extension");
      }
    }

    /// <summary>
    /// Refreshes the drawings of the selected rows in the current table, then selects the table
    /// again to reload it.
    /// </summary>
    private void menuItemRefreshSelectedDwg_Click(object sender, EventArgs e)
    {
      string tableName = CurrentDmTableName;
      if (String.IsNullOrEmpty(tableName))
        return;
      Cursor save = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;

      List<string> aRows = new List<string>();
      CDmRowsObject cRows = GetSelectedObjects();

      if (cRows == null || cRows.Rows.Count == 0)
      {
        gc.DebugMsg("NONE SELECTED");
        return;
      }
      foreach (CDmRowObjectMulti cRow in cRows.Rows)
      {
        // Each selected row contributes its drawing file, so several rows from one file add that
        // file more than once.
        aRows.Add(cRow.File);
      }
      dbUtil.DmTableRefreshDwg(tableName, aRows);
      SelectTable(CurrentDmTableName);
      Cursor.Current = save;
    }
    /// <summary>
    /// Disposes the designer components along with the form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

  }
}
