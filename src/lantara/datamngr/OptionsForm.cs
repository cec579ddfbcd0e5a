/*
 * Shows a tabbed options dialog that loads grid, zoom, decimal and general settings from Option,
 * gc and dm into its controls, and writes them back when OK is pressed. The constructor sets the
 * language, builds the controls and fills them through InitStatus, and only then removes tabs for
 * the requested page. Because of that order, InitStatus always fills both the grid and the main
 * sections. butOk_Click saves only the sections whose tab is still present, so a "grid" page never
 * overwrites main-tab settings.
 */
using System.Linq;
using System.Collections.Generic;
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
    public class OptionsForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.TabControl tabsPanel;
        private System.Windows.Forms.TabPage tabMain;
        private System.Windows.Forms.TabPage tabGrid;
        private System.Windows.Forms.TabPage tabCurTable;
        private System.Windows.Forms.ListView lvRight;
        private System.Windows.Forms.ListBox lbLeft;
        private System.Windows.Forms.Button butRemove;
        private System.Windows.Forms.Button butAdd;
        private System.Windows.Forms.GroupBox gbZoom;
        private System.Windows.Forms.TextBox tbZoomSize;
        private System.Windows.Forms.Label labelZoomXref;
        private System.Windows.Forms.Label labelZoomSize;
        private System.Windows.Forms.RadioButton rbZoomInsertPoint;
        private System.Windows.Forms.RadioButton rbZoomExtents;
        private System.Windows.Forms.GroupBox gbGrid;
        private System.Windows.Forms.CheckBox chbAllowEdit;
        private System.Windows.Forms.ComboBox cbZoomXref;
        private System.Windows.Forms.CheckBox chbAllowRightDrag;
        private System.Windows.Forms.CheckBox chbCellSelect;
        public System.Windows.Forms.CheckBox chbAllowCopyPaste;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.Button butOk;
        private System.Windows.Forms.Button butRemoveAll;
        private System.Windows.Forms.Button butAddAll;
        private System.Windows.Forms.CheckBox chbAutoLogin;
        private System.Windows.Forms.CheckBox chbZoomAfterEdit;
        private System.Windows.Forms.CheckBox chbConfirmWriteToDwgOnImport;
        private System.Windows.Forms.TextBox tbNonAttributeValue;
        private System.Windows.Forms.CheckBox chbEditableNonAttributeValue;
        private System.Windows.Forms.GroupBox gbMisc;
        private System.Windows.Forms.CheckBox chbConfirmExternalSaving;
        private System.Windows.Forms.Label labelLanguage;
        private System.Windows.Forms.ComboBox cbLanguage;
        private System.Windows.Forms.GroupBox gbDecimal;
        private System.Windows.Forms.TextBox tbDecimalPlaces;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbDwgVersion;

        /// <summary>
        /// sPage decides which tabs remain: "grid" leaves only the grid tab, "main" keeps the main
        /// and grid tabs, and any other value, null included, keeps all three; the match is exact
        /// and case-sensitive.
        /// </summary>
        public OptionsForm(string sPage)
        {
            // Called first, ahead of the resource lookups in InitializeComponent and the gc.S
            // calls in InitStatus.
            gc.SetLanguage();
            InitializeComponent();
            // All three tabs still exist at this point, so both blocks of InitStatus run even if
            // the page removes one of their tabs next.
            InitStatus();
            
            if (sPage=="grid")
            {
                tabsPanel.TabPages.Remove(tabMain);
                tabsPanel.TabPages.Remove(tabCurTable);
                
            }
            else if (sPage=="main")
            {

                tabsPanel.TabPages.Remove(tabCurTable);
            }
        }
        //-------------------------
        private void InitStatus()
        {
            // Uses the same key that butOk_Click saves under; it sits outside the try, so a
            // failure here propagates out of the constructor.
            Option.RestoreWindowStatus(this, "OptionsForm");

            try
            {
                if(tabsPanel.TabPages.Contains(tabGrid))
                {
                    // The stored ZoomXref value is an index into these three items, so their order
                    // matters; a stored value outside -1..2 makes SelectedIndex throw, and the
                    // catch then skips the rest of the block.
                    cbZoomXref.Items.Add(gc.S("Zoom_to_Master"));
                    cbZoomXref.Items.Add(gc.S("Zoom_to_Xref"));
                    cbZoomXref.Items.Add(gc.S("Zoom_Show_question"));
                    cbZoomXref.SelectedIndex = Option.GetGridInt("ZoomXref");


                    tbZoomSize.Text = Option.GetGrid("ZoomSize");
                    // Only the insert-point flag is stored; extents is set to its complement, so
                    // exactly one radio button ends up checked.
                    rbZoomInsertPoint.Checked = Option.GetGridBool("ZoomInsertPoint");
                    rbZoomExtents.Checked = !rbZoomInsertPoint.Checked;

                    tbDecimalPlaces.Text = gc.DecimalPlaces.ToString();

                    // Without a current user or a data-modifier role, the edit-related boxes are
                    // disabled, but their stored values are still loaded below.
                    bool IsModifier = dbUtil.CurrentUser != null && dbUtil.CurrentUser.Role.IsDataModifier;
                    chbAllowEdit.Enabled = IsModifier;
                    chbCellSelect.Enabled = IsModifier;
                    // The right-drag box is hidden, disabled and unchecked, so OK always stores
                    // AllowRightDrag as false.
                    chbAllowRightDrag.Visible = false;
                    chbAllowRightDrag.Enabled = false;
                    chbAllowCopyPaste.Enabled = IsModifier;

                   
                    // The store keeps the negated flag, so NoAllowEdit false shows the box
                    // checked.
                    chbAllowEdit.Checked = !Option.GetGridBool("NoAllowEdit");
                    chbCellSelect.Checked = Option.GetGridBool("CellSelect");
                    chbAllowRightDrag.Checked = false;
                    chbAllowCopyPaste.Checked = Option.GetGridBool("AllowCopyPaste");
                    chbZoomAfterEdit.Checked = Option.ZoomAfterEdit;


                    chbEditableNonAttributeValue.Checked = dm.IsEditableNonAttributeValue;
                    // The box is ReadOnly, and butOk_Click writes back only the editable flag, not
                    // this text.
                    tbNonAttributeValue.Text = dm.NonAttributeValue;

                    // Setting Checked above fires CheckedChanged only when the value actually
                    // changes, so the enable rules are applied once here for the loaded state;
                    // this also overrides the copy/paste Enabled set earlier.
                    chbCellSelect_CheckedChanged(chbCellSelect, null);
                }
                if (tabsPanel.TabPages.Contains(tabMain))
                {
                    chbAutoLogin.Checked = Option.GetLastBool("AutoLogin");
                    // Both confirmations are stored as negated "No..." flags and inverted on load
                    // and save.
                    chbConfirmWriteToDwgOnImport.Checked = !Option.GetLastBool("NoConfirmWriteToDwg");
                    chbConfirmExternalSaving.Checked = !Option.GetLastBool("NoConfirmExternalSaving");
                    
                    cbLanguage.Visible = false;
                    labelLanguage.Visible = false;
                    // Each call appends one entry and selects it if it equals Option.DwgVersion;
                    // if none matches, nothing is selected and OK leaves the version unchanged.
                    AddVersion(DwgVersion.AC1015, "DWG 2000");
                    AddVersion(DwgVersion.AC1800, "DWG 2004");
                    AddVersion(DwgVersion.AC1021, "DWG 2007");
                    AddVersion(DwgVersion.AC1024, "DWG 2010");
                    AddVersion(DwgVersion.AC1027, "DWG 2013");
                }
                
            }
            catch (System.Exception ex)
            {
                // A failure is only logged, and the controls after the failing step keep their
                // designer defaults.
                gc.DebugError(ex, "OptionsForm InitStatus");
            }

        }
        //---------------------------
        private void AddVersion(DwgVersion ver,string sVer)
        {
            // The display text goes into the item, and the enum goes into Value, which butOk_Click
            // casts back.
            ComboItem item = new ComboItem(sVer, ver);
            cbDwgVersion.Items.Add(item);
            if(ver == Option.DwgVersion)
            {
                cbDwgVersion.SelectedItem = item;
            }


          
        }
        /// <summary>
        /// Allow-edit shares the dependency rules of cell select, so toggling either one recomputes
        /// both dependent boxes.
        /// </summary>
        private void chbAllowEdit_CheckedChanged(object sender, System.EventArgs e)
        {
            chbCellSelect_CheckedChanged(sender, e);
        }

        /// <summary>
        /// Copy/paste is enabled only for a modifier with both cell select and edit on, and
        /// zoom-after-edit needs a modifier with edit on. Example: a modifier with edit on and cell
        /// select off gets copy/paste disabled but zoom-after-edit enabled. Only Enabled changes;
        /// Checked values stay as they are.
        /// </summary>
        private void chbCellSelect_CheckedChanged(object sender, System.EventArgs e)
        {
            bool IsModifier = dbUtil.CurrentUser != null && dbUtil.CurrentUser.Role.IsDataModifier;
            chbAllowCopyPaste.Enabled = IsModifier&&  chbCellSelect.Checked && chbAllowEdit.Checked;
            chbZoomAfterEdit.Enabled = IsModifier && chbAllowEdit.Checked;
        }

        private void chbAllowRightDrag_CheckedChanged(object sender, System.EventArgs e)
        {

        }

        private void chbAllowCopyPaste_CheckedChanged(object sender, System.EventArgs e)
        {

        }

        private void tbZoomSize_TextChanged(object sender, System.EventArgs e)
        {

        }

        private void rbZoomExtents_CheckedChanged(object sender, System.EventArgs e)
        {

        }

        private void rbZoomInsertPoint_CheckedChanged(object sender, System.EventArgs e)
        {

        }

        private void cbZoomXref_SelectedIndexChanged(object sender, System.EventArgs e)
        {

        }

        private void lbLeft_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {

        }

        private void butAdd_Click(object sender, System.EventArgs e)
        {

        }

        private void butRemove_Click(object sender, System.EventArgs e)
        {

        }
        //----------------------------------
        private void butOk_Click(object sender, System.EventArgs e)
        {
            try
            {

                // This runs before the tab checks, so window placement is kept whichever page was
                // shown.
                Option.SaveWindowStatus(this, "OptionsForm");

                if (tabsPanel.TabPages.Contains(tabGrid))
                {
                    Option.SetGrid("ZoomSize", tbZoomSize.Text);
                    Option.SetGrid("ZoomInsertPoint", rbZoomInsertPoint.Checked);
                    Option.SetGrid("NoAllowEdit", !chbAllowEdit.Checked);
                    Option.SetGrid("ZoomXref", cbZoomXref.SelectedIndex);
                    Option.SetGrid("CellSelect", chbCellSelect.Checked);
                    // Edit-dependent options are stored as false whenever edit is off, whatever
                    // their box shows; copy/paste checked with edit unchecked is saved as false.
                    Option.SetGrid("AllowRightDrag", chbAllowRightDrag.Checked && chbAllowEdit.Checked);
                    Option.SetGrid("AllowCopyPaste", chbAllowCopyPaste.Checked && chbAllowEdit.Checked);
                    Option.SetGrid("ZoomAfterEdit", chbZoomAfterEdit.Checked && chbAllowEdit.Checked);

                    // The typed text is converted by su.String2Int and assigned without any range
                    // check here.
                    gc.DecimalPlaces = su.String2Int(tbDecimalPlaces.Text);

                    dm.IsEditableNonAttributeValue = chbEditableNonAttributeValue.Checked;

                }
                if (tabsPanel.TabPages.Contains(tabMain))
                {
                    Option.SetLast("AutoLogin", chbAutoLogin.Checked);
                    Option.SetLast("NoConfirmWriteToDwg", !chbConfirmWriteToDwgOnImport.Checked);
                    Option.SetLast("NoConfirmExternalSaving", !chbConfirmExternalSaving.Checked);

                    // SelectedItem is null when no version matched at load, and the stored version
                    // is then left as it was.
                    ComboItem item = cbDwgVersion.SelectedItem as ComboItem;
                    if (item != null && item.Value!=null)
                    {
                        try
                        {
                            // The direct cast works when Value holds a DwgVersion. If it throws,
                            // the selection is logged and the value's string form is parsed
                            // through Option.GetDwgVersion instead.
                            Option.DwgVersion = (DwgVersion)item.Value;
                        }
                        catch
                        {
                            gc.DebugMsg("cbDwgVersion.SelectedValue = " + su.ToString(cbDwgVersion.SelectedValue) + " cbDwgVersion.SelectedText=" + cbDwgVersion.SelectedText + " item.Text=" + item.Text);
                            Option.DwgVersion = Option.GetDwgVersion(item.Value.ToString());
                        }

                    }
                }
            }
            catch(System.Exception ex)            {                gc.DebugError(ex,"OptionsForm butOk_Click" );            }

            // OK is returned even when saving threw, since the exceptions above are only logged.
            // Cancel closes through CancelButton and saves nothing, not even window placement.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        //-----
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so the null check is what keeps this
            // from throwing.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three tab pages are added to tabsPanel here; the constructor removes pages
        /// afterwards, and page membership then decides what is loaded and saved. Texts, sizes and
        /// positions come from the form's resources through ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm));
            this.tabsPanel = new System.Windows.Forms.TabControl();
            this.tabMain = new System.Windows.Forms.TabPage();
            this.label2 = new System.Windows.Forms.Label();
            this.labelLanguage = new System.Windows.Forms.Label();
            this.cbDwgVersion = new System.Windows.Forms.ComboBox();
            this.cbLanguage = new System.Windows.Forms.ComboBox();
            this.chbConfirmExternalSaving = new System.Windows.Forms.CheckBox();
            this.chbConfirmWriteToDwgOnImport = new System.Windows.Forms.CheckBox();
            this.chbAutoLogin = new System.Windows.Forms.CheckBox();
            this.tabGrid = new System.Windows.Forms.TabPage();
            this.gbDecimal = new System.Windows.Forms.GroupBox();
            this.tbDecimalPlaces = new System.Windows.Forms.TextBox();
            this.gbMisc = new System.Windows.Forms.GroupBox();
            this.chbEditableNonAttributeValue = new System.Windows.Forms.CheckBox();
            this.tbNonAttributeValue = new System.Windows.Forms.TextBox();
            this.gbGrid = new System.Windows.Forms.GroupBox();
            this.chbAllowCopyPaste = new System.Windows.Forms.CheckBox();
            this.chbAllowRightDrag = new System.Windows.Forms.CheckBox();
            this.chbZoomAfterEdit = new System.Windows.Forms.CheckBox();
            this.chbCellSelect = new System.Windows.Forms.CheckBox();
            this.chbAllowEdit = new System.Windows.Forms.CheckBox();
            this.gbZoom = new System.Windows.Forms.GroupBox();
            this.cbZoomXref = new System.Windows.Forms.ComboBox();
            this.tbZoomSize = new System.Windows.Forms.TextBox();
            this.labelZoomXref = new System.Windows.Forms.Label();
            this.labelZoomSize = new System.Windows.Forms.Label();
            this.rbZoomInsertPoint = new System.Windows.Forms.RadioButton();
            this.rbZoomExtents = new System.Windows.Forms.RadioButton();
            this.tabCurTable = new System.Windows.Forms.TabPage();
            this.butRemoveAll = new System.Windows.Forms.Button();
            this.butRemove = new System.Windows.Forms.Button();
            this.butAddAll = new System.Windows.Forms.Button();
            this.butAdd = new System.Windows.Forms.Button();
            this.lbLeft = new System.Windows.Forms.ListBox();
            this.lvRight = new System.Windows.Forms.ListView();
            this.butCancel = new System.Windows.Forms.Button();
            this.butOk = new System.Windows.Forms.Button();
            System.Windows.Forms.Label labelNonAttributeValue = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            this.tabsPanel.SuspendLayout();
            this.tabMain.SuspendLayout();
            this.tabGrid.SuspendLayout();
            this.gbDecimal.SuspendLayout();
            this.gbMisc.SuspendLayout();
            this.gbGrid.SuspendLayout();
            this.gbZoom.SuspendLayout();
            this.tabCurTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelNonAttributeValue
            // 
            resources.ApplyResources(labelNonAttributeValue, "labelNonAttributeValue");
            labelNonAttributeValue.Name = "labelNonAttributeValue";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // tabsPanel
            // 
            resources.ApplyResources(this.tabsPanel, "tabsPanel");
            this.tabsPanel.Controls.Add(this.tabMain);
            this.tabsPanel.Controls.Add(this.tabGrid);
            this.tabsPanel.Controls.Add(this.tabCurTable);
            this.tabsPanel.Name = "tabsPanel";
            this.tabsPanel.SelectedIndex = 0;
            // 
            // tabMain
            // 
            resources.ApplyResources(this.tabMain, "tabMain");
            this.tabMain.Controls.Add(this.label2);
            this.tabMain.Controls.Add(this.labelLanguage);
            this.tabMain.Controls.Add(this.cbDwgVersion);
            this.tabMain.Controls.Add(this.cbLanguage);
            this.tabMain.Controls.Add(this.chbConfirmExternalSaving);
            this.tabMain.Controls.Add(this.chbConfirmWriteToDwgOnImport);
            this.tabMain.Controls.Add(this.chbAutoLogin);
            this.tabMain.Name = "tabMain";
            this.tabMain.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // labelLanguage
            // 
            resources.ApplyResources(this.labelLanguage, "labelLanguage");
            this.labelLanguage.Name = "labelLanguage";
            // 
            // cbDwgVersion
            // 
            resources.ApplyResources(this.cbDwgVersion, "cbDwgVersion");
            this.cbDwgVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDwgVersion.FormattingEnabled = true;
            this.cbDwgVersion.Name = "cbDwgVersion";
            // 
            // cbLanguage
            // 
            resources.ApplyResources(this.cbLanguage, "cbLanguage");
            this.cbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanguage.FormattingEnabled = true;
            this.cbLanguage.Name = "cbLanguage";
            // 
            // chbConfirmExternalSaving
            // 
            resources.ApplyResources(this.chbConfirmExternalSaving, "chbConfirmExternalSaving");
            this.chbConfirmExternalSaving.Name = "chbConfirmExternalSaving";
            this.chbConfirmExternalSaving.UseVisualStyleBackColor = true;
            // 
            // chbConfirmWriteToDwgOnImport
            // 
            resources.ApplyResources(this.chbConfirmWriteToDwgOnImport, "chbConfirmWriteToDwgOnImport");
            this.chbConfirmWriteToDwgOnImport.Name = "chbConfirmWriteToDwgOnImport";
            this.chbConfirmWriteToDwgOnImport.UseVisualStyleBackColor = true;
            // 
            // chbAutoLogin
            // 
            resources.ApplyResources(this.chbAutoLogin, "chbAutoLogin");
            this.chbAutoLogin.Name = "chbAutoLogin";
            this.chbAutoLogin.UseVisualStyleBackColor = true;
            // 
            // tabGrid
            // 
            resources.ApplyResources(this.tabGrid, "tabGrid");
            this.tabGrid.Controls.Add(this.gbDecimal);
            this.tabGrid.Controls.Add(this.gbMisc);
            this.tabGrid.Controls.Add(this.gbGrid);
            this.tabGrid.Controls.Add(this.gbZoom);
            this.tabGrid.Name = "tabGrid";
            this.tabGrid.UseVisualStyleBackColor = true;
            // 
            // gbDecimal
            // 
            resources.ApplyResources(this.gbDecimal, "gbDecimal");
            this.gbDecimal.Controls.Add(label1);
            this.gbDecimal.Controls.Add(this.tbDecimalPlaces);
            this.gbDecimal.Name = "gbDecimal";
            this.gbDecimal.TabStop = false;
            // 
            // tbDecimalPlaces
            // 
            resources.ApplyResources(this.tbDecimalPlaces, "tbDecimalPlaces");
            this.tbDecimalPlaces.Name = "tbDecimalPlaces";
            // 
            // gbMisc
            // 
            resources.ApplyResources(this.gbMisc, "gbMisc");
            this.gbMisc.Controls.Add(this.chbEditableNonAttributeValue);
            this.gbMisc.Controls.Add(labelNonAttributeValue);
            this.gbMisc.Controls.Add(this.tbNonAttributeValue);
            this.gbMisc.Name = "gbMisc";
            this.gbMisc.TabStop = false;
            // 
            // chbEditableNonAttributeValue
            // 
            resources.ApplyResources(this.chbEditableNonAttributeValue, "chbEditableNonAttributeValue");
            this.chbEditableNonAttributeValue.Name = "chbEditableNonAttributeValue";
            this.chbEditableNonAttributeValue.UseVisualStyleBackColor = true;
            // 
            // tbNonAttributeValue
            // 
            resources.ApplyResources(this.tbNonAttributeValue, "tbNonAttributeValue");
            this.tbNonAttributeValue.Name = "tbNonAttributeValue";
            this.tbNonAttributeValue.ReadOnly = true;
            this.tbNonAttributeValue.TextChanged += new System.EventHandler(this.tbZoomSize_TextChanged);
            // 
            // gbGrid
            // 
            resources.ApplyResources(this.gbGrid, "gbGrid");
            this.gbGrid.Controls.Add(this.chbAllowCopyPaste);
            this.gbGrid.Controls.Add(this.chbAllowRightDrag);
            this.gbGrid.Controls.Add(this.chbZoomAfterEdit);
            this.gbGrid.Controls.Add(this.chbCellSelect);
            this.gbGrid.Controls.Add(this.chbAllowEdit);
            this.gbGrid.Name = "gbGrid";
            this.gbGrid.TabStop = false;
            // 
            // chbAllowCopyPaste
            // 
            resources.ApplyResources(this.chbAllowCopyPaste, "chbAllowCopyPaste");
            this.chbAllowCopyPaste.Name = "chbAllowCopyPaste";
            this.chbAllowCopyPaste.UseVisualStyleBackColor = true;
            this.chbAllowCopyPaste.CheckedChanged += new System.EventHandler(this.chbAllowCopyPaste_CheckedChanged);
            // 
            // chbAllowRightDrag
            // 
            resources.ApplyResources(this.chbAllowRightDrag, "chbAllowRightDrag");
            this.chbAllowRightDrag.Name = "chbAllowRightDrag";
            this.chbAllowRightDrag.UseVisualStyleBackColor = true;
            this.chbAllowRightDrag.CheckedChanged += new System.EventHandler(this.chbAllowRightDrag_CheckedChanged);
            // 
            // chbZoomAfterEdit
            // 
            resources.ApplyResources(this.chbZoomAfterEdit, "chbZoomAfterEdit");
            this.chbZoomAfterEdit.Name = "chbZoomAfterEdit";
            this.chbZoomAfterEdit.UseVisualStyleBackColor = true;
            this.chbZoomAfterEdit.CheckedChanged += new System.EventHandler(this.chbCellSelect_CheckedChanged);
            // 
            // chbCellSelect
            // 
            resources.ApplyResources(this.chbCellSelect, "chbCellSelect");
            this.chbCellSelect.Name = "chbCellSelect";
            this.chbCellSelect.UseVisualStyleBackColor = true;
            this.chbCellSelect.CheckedChanged += new System.EventHandler(this.chbCellSelect_CheckedChanged);
            // 
            // chbAllowEdit
            // 
            resources.ApplyResources(this.chbAllowEdit, "chbAllowEdit");
            this.chbAllowEdit.Name = "chbAllowEdit";
            this.chbAllowEdit.UseVisualStyleBackColor = true;
            this.chbAllowEdit.CheckedChanged += new System.EventHandler(this.chbAllowEdit_CheckedChanged);
            // 
            // gbZoom
            // 
            resources.ApplyResources(this.gbZoom, "gbZoom");
            this.gbZoom.Controls.Add(this.cbZoomXref);
            this.gbZoom.Controls.Add(this.tbZoomSize);
            this.gbZoom.Controls.Add(this.labelZoomXref);
            this.gbZoom.Controls.Add(this.labelZoomSize);
            this.gbZoom.Controls.Add(this.rbZoomInsertPoint);
            this.gbZoom.Controls.Add(this.rbZoomExtents);
            this.gbZoom.Name = "gbZoom";
            this.gbZoom.TabStop = false;
            // 
            // cbZoomXref
            // 
            resources.ApplyResources(this.cbZoomXref, "cbZoomXref");
            this.cbZoomXref.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbZoomXref.FormattingEnabled = true;
            this.cbZoomXref.Name = "cbZoomXref";
            this.cbZoomXref.SelectedIndexChanged += new System.EventHandler(this.cbZoomXref_SelectedIndexChanged);
            // 
            // tbZoomSize
            // 
            resources.ApplyResources(this.tbZoomSize, "tbZoomSize");
            this.tbZoomSize.Name = "tbZoomSize";
            this.tbZoomSize.TextChanged += new System.EventHandler(this.tbZoomSize_TextChanged);
            // 
            // labelZoomXref
            // 
            resources.ApplyResources(this.labelZoomXref, "labelZoomXref");
            this.labelZoomXref.Name = "labelZoomXref";
            // 
            // labelZoomSize
            // 
            resources.ApplyResources(this.labelZoomSize, "labelZoomSize");
            this.labelZoomSize.Name = "labelZoomSize";
            // 
            // rbZoomInsertPoint
            // 
            resources.ApplyResources(this.rbZoomInsertPoint, "rbZoomInsertPoint");
            this.rbZoomInsertPoint.Name = "rbZoomInsertPoint";
            this.rbZoomInsertPoint.TabStop = true;
            this.rbZoomInsertPoint.UseVisualStyleBackColor = true;
            this.rbZoomInsertPoint.CheckedChanged += new System.EventHandler(this.rbZoomInsertPoint_CheckedChanged);
            // 
            // rbZoomExtents
            // 
            resources.ApplyResources(this.rbZoomExtents, "rbZoomExtents");
            this.rbZoomExtents.Name = "rbZoomExtents";
            this.rbZoomExtents.TabStop = true;
            this.rbZoomExtents.UseVisualStyleBackColor = true;
            this.rbZoomExtents.CheckedChanged += new System.EventHandler(this.rbZoomExtents_CheckedChanged);
            // 
            // tabCurTable
            // 
            resources.ApplyResources(this.tabCurTable, "tabCurTable");
            this.tabCurTable.Controls.Add(this.butRemoveAll);
            this.tabCurTable.Controls.Add(this.butRemove);
            this.tabCurTable.Controls.Add(this.butAddAll);
            this.tabCurTable.Controls.Add(this.butAdd);
            this.tabCurTable.Controls.Add(this.lbLeft);
            this.tabCurTable.Controls.Add(this.lvRight);
            this.tabCurTable.Name = "tabCurTable";
            this.tabCurTable.UseVisualStyleBackColor = true;
            // 
            // butRemoveAll
            // 
            resources.ApplyResources(this.butRemoveAll, "butRemoveAll");
            this.butRemoveAll.Name = "butRemoveAll";
            this.butRemoveAll.UseVisualStyleBackColor = true;
            this.butRemoveAll.Click += new System.EventHandler(this.butRemove_Click);
            // 
            // butRemove
            // 
            resources.ApplyResources(this.butRemove, "butRemove");
            this.butRemove.Name = "butRemove";
            this.butRemove.UseVisualStyleBackColor = true;
            this.butRemove.Click += new System.EventHandler(this.butRemove_Click);
            // 
            // butAddAll
            // 
            resources.ApplyResources(this.butAddAll, "butAddAll");
            this.butAddAll.Name = "butAddAll";
            this.butAddAll.UseVisualStyleBackColor = true;
            this.butAddAll.Click += new System.EventHandler(this.butAdd_Click);
            // 
            // butAdd
            // 
            resources.ApplyResources(this.butAdd, "butAdd");
            this.butAdd.Name = "butAdd";
            this.butAdd.UseVisualStyleBackColor = true;
            this.butAdd.Click += new System.EventHandler(this.butAdd_Click);
            // 
            // lbLeft
            // 
            resources.ApplyResources(this.lbLeft, "lbLeft");
            this.lbLeft.FormattingEnabled = true;
            this.lbLeft.Name = "lbLeft";
            this.lbLeft.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lbLeft_MouseDoubleClick);
            // 
            // lvRight
            // 
            resources.ApplyResources(this.lvRight, "lvRight");
            this.lvRight.Name = "lvRight";
            this.lvRight.UseCompatibleStateImageBehavior = false;
            // 
            // butCancel
            // 
            resources.ApplyResources(this.butCancel, "butCancel");
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Image = global::lantara.datamngr.Properties.Resources.imageCancel;
            this.butCancel.Name = "butCancel";
            this.butCancel.UseVisualStyleBackColor = true;
            // 
            // butOk
            // 
            resources.ApplyResources(this.butOk, "butOk");
            this.butOk.Image = global::lantara.datamngr.Properties.Resources.imageOk;
            this.butOk.Name = "butOk";
            this.butOk.UseVisualStyleBackColor = true;
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.butOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.tabsPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.tabsPanel.ResumeLayout(false);
            this.tabMain.ResumeLayout(false);
            this.tabMain.PerformLayout();
            this.tabGrid.ResumeLayout(false);
            this.gbDecimal.ResumeLayout(false);
            this.gbDecimal.PerformLayout();
            this.gbMisc.ResumeLayout(false);
            this.gbMisc.PerformLayout();
            this.gbGrid.ResumeLayout(false);
            this.gbGrid.PerformLayout();
            this.gbZoom.ResumeLayout(false);
            this.gbZoom.PerformLayout();
            this.tabCurTable.ResumeLayout(false);
            this.ResumeLayout(false);

        }

    }
}
