/*
 * Lets the user view and change the properties of the block references and attributes behind the
 * rows of a CDmRowsObject, then writes the changes to the drawing and, from the grid, into the
 * table of the main form. ReloadBlocks turns the rows into a block list and three dictionaries:
 * merged block values, attribute-reference values and attribute-definition values. These
 * dictionaries feed a checkable tree, a property panel and a grid with one row per attribute.
 * Checking tree nodes calls FillValues, which merges the checked items into the panel and blanks,
 * or sets to indeterminate, any property that differs. Apply sends one PropEnt built from the
 * panel to acadUtil.ModifyProperties and reloads, while OK builds one PropEnt per visible grid row
 * and also copies edited values into the table rows. The m_internal flag and the two propagation
 * flags have to be set around programmatic changes, so that tree and grid events ignore the code's
 * own updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;


namespace lantara.datamngr.Autocad
{
    public class BlockPropertiesForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.TabControl tabs;
        private System.Windows.Forms.TabPage tabTree;
        private System.Windows.Forms.TabPage tabGrid;
        /// <summary>
        /// Checkable tree. Root 0 is the block node and root 1 is the "All Attributes" group, with
        /// one child per attribute tag. Every check change goes through tvList_AfterCheck, which
        /// refreshes the panel.
        /// </summary>
        public System.Windows.Forms.TreeView tvList;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button butClear;
        private System.Windows.Forms.GroupBox gbText;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label6;
        public System.Windows.Forms.ComboBox cbVerticalMode;
        public System.Windows.Forms.ComboBox cbJustify;
        private System.Windows.Forms.Label label18;
        public System.Windows.Forms.ComboBox cbHorizontalMode;
        private System.Windows.Forms.Label labelHorizontalMode;
        private System.Windows.Forms.Label labelVerticalMode;
        public System.Windows.Forms.TextBox tbWidthFactor;
        public System.Windows.Forms.TextBox tbOblique;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label labelSize;
        public System.Windows.Forms.TextBox tbSize;
        private System.Windows.Forms.Label label14;
        public System.Windows.Forms.TextBox tbThickness;
        private System.Windows.Forms.GroupBox gbEntity;
        public System.Windows.Forms.TextBox tbScale;
        public System.Windows.Forms.TextBox tbRotation;
        private System.Windows.Forms.Label labelScale;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button butApply;
        private System.Windows.Forms.Button butApplyDef;
        private System.Windows.Forms.Button butLoadDef;
        private System.Windows.Forms.GroupBox gbPosition;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        public System.Windows.Forms.TextBox tbLocationZ;
        private System.Windows.Forms.Label label11;
        public System.Windows.Forms.TextBox tbLocationX;
        public System.Windows.Forms.TextBox tbLocationY;
        public System.Windows.Forms.ComboBox cbTextStyle;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label labelTextStyle;
        private System.Windows.Forms.Label label4;
        public System.Windows.Forms.ComboBox cbLayer;
        private System.Windows.Forms.Button butOk;
        private System.Windows.Forms.Button butCancel2;
        /// <summary>
        /// Attribute grid with one row per attribute tag, filled by FillGrid when its tab is shown.
        /// butOk_Click applies only the rows left visible by tabs_SelectedIndexChanged.
        /// </summary>
        private DataGridView dgv;
        public System.Windows.Forms.CheckBox chbMirrorY;
        public System.Windows.Forms.CheckBox chbMirrorX;
        public System.Windows.Forms.CheckBox chbVisible;
        /// <summary>
        /// The button's Tag holds the current colour object and its Text the label from
        /// GetColorButText. SetColorBut keeps the two in step, and butColor_Click reopens the
        /// dialog starting from the Tag.
        /// </summary>
        public System.Windows.Forms.Button butColor;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colVisible;
        /// <summary>
        /// Read-only column. Each cell's Tag carries the table column name that FillGrid maps from
        /// the attribute tag, and butOk_Click reads it to decide where an edited value is written.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn colTag;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
        /// <summary>
        /// Each cell keeps a colour label in Value and the colour object in Tag. GetColor returns
        /// the Tag only when the label is neither empty nor the "various" marker.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn colColor;
        private System.Windows.Forms.DataGridViewComboBoxColumn colLayer;
        private System.Windows.Forms.DataGridViewComboBoxColumn colTextStyle;
        private System.Windows.Forms.DataGridViewTextBoxColumn colHeight;
        private System.Windows.Forms.DataGridViewComboBoxColumn colVerticalMode;
        private System.Windows.Forms.DataGridViewComboBoxColumn colHorizontalMode;
        private System.Windows.Forms.DataGridViewComboBoxColumn colJustify;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRotation;
        private System.Windows.Forms.DataGridViewTextBoxColumn colOblique;
        private System.Windows.Forms.DataGridViewTextBoxColumn colThickness;
        private System.Windows.Forms.DataGridViewTextBoxColumn colWidthFactor;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colMirrorX;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colMirrorY;

        /// <summary>
        /// Starts true so the AfterCheck events raised while Init pre-checks attribute nodes are
        /// ignored. The constructor clears it only after the tree is built, then runs the handler
        /// once itself.
        /// </summary>
        private bool m_internal = true;
        /// <summary>
        /// Overlay drop-down for value cells. BlockPropertiesForm_Load hosts it inside the grid,
        /// dgv_CellBeginEdit fills and positions it, and cbGridCell_LostFocus writes the chosen
        /// text into the cell kept in its Tag.
        /// </summary>
        private ComboBox cbGridCell = new ComboBox();

        #region local vars and private fun.

        /// <summary>
        /// Node kinds are stored in TreeNode.Tag and read back in FillValues. The *_INDEX constants
        /// below are root positions, not kinds. The block node is always root 0, and "All
        /// Attributes" is root 1, which exists only when there are attributes.
        /// </summary>
        private const int NODE_ATTRIBUTE_ALL = 0;
        private const int NODE_BLOCK = 1;
        private const int NODE_ATTRIBUTE = 2;
        private const int NODE_BLOCK_INDEX = 0;
        private const int NODE_ATTRIBUTE_ALL_INDEX = 1;

        /// <summary>
        /// Rows whose block references are edited. The first row gives the drawing file, Count
        /// appears in the block node text, and the object is passed to every ModifyProperties call
        /// and to the table update in butOk_Click.
        /// </summary>
        private CDmRowsObject m_pRows;
        /// <summary>
        /// Default-value lists for value cells, taken from the main form in the constructor. Only
        /// dgv_CellBeginEdit reads them.
        /// </summary>
        private List<DefaultValues> m_defaultValues;
        private string m_sFile = null;
        /// <summary>
        /// Set by RefreshChecked after a successful apply and cleared by FillGrid, so the grid is
        /// rebuilt once, on the next switch to its tab.
        /// </summary>
        private bool m_bNeedRefresh = false;
        /// <summary>
        /// Null until the first ReloadBlocks. Init loads blocks only while it is still null, and
        /// each later reload clears the old list before replacing it.
        /// </summary>
        private List<CBlock> m_blockList = null;
        /// <summary>
        /// Merged block-reference values keyed by property name, such as "blockname", "layer",
        /// "rotation", "scale" and "pointx". FillValues copies them into the panel without
        /// comparison.
        /// </summary>
        private Dictionary<string, string> m_dicBlock = null;
        /// <summary>
        /// Maps each attribute tag to its merged property values. Its keys decide the tree's
        /// attribute nodes and the grid rows, and with no keys the constructor removes the grid
        /// tab.
        /// </summary>
        private Dictionary<string, Dictionary<string, String>> m_dicAttrib = null;
        /// <summary>
        /// Read with the same property keys as m_dicAttrib, but filled from attribute definitions.
        /// Only FillValues(true), called by butLoadDef_Click, uses it.
        /// </summary>
        private Dictionary<string, Dictionary<string, String>> m_dicAttribDef = null;
        /// <summary>
        /// While true, a check change on a node is copied to all of its descendants. It stays false
        /// until the constructor sets it, and CheckAllChildren and CheckMyParent switch it off
        /// briefly.
        /// </summary>
        private bool bChildTrigger;
        /// <summary>
        /// While true, unchecking a node also unchecks each of its ancestors. Checking never
        /// travels upward.
        /// </summary>
        private bool bParentTrigger;

        #endregion local vars and private fun.

        #region Control init
        //-----------------------
        public BlockPropertiesForm(CDmRowsObject pRows)
        {
            m_pRows = pRows;
            // Precondition: pRows holds at least one row. The drawing file of the first row is
            // used to look up the database for text styles and layers.
            m_sFile = m_pRows.Rows[0].File;

            gc.SetLanguage();
            InitializeComponent();

            try
            {
                // Runs before Init so the restored size and position are in place before the tree
                // and combos are filled.
                Option.RestoreWindowStatus(this, "BlockPropertiesForm");
                Init();

                // These columns and controls are hidden for every instance, but the code still
                // fills them and reads them back.
                colHorizontalMode.Visible = false;
                colVerticalMode.Visible = false;
                colMirrorY.Visible = false;
                chbMirrorY.Visible = false;
                labelHorizontalMode.Visible = false;
                labelVerticalMode.Visible = false;
                cbHorizontalMode.Visible = false;
                cbVerticalMode.Visible = false;
                
                // Read after Init and used only by dgv_CellBeginEdit when a value cell starts
                // editing.
                m_defaultValues = gc.DmForm.DefaultValuesList;
                // Propagation is enabled only here, after Init has pre-checked the attribute
                // nodes, so those pre-checks did not cascade up or down the tree.
                bChildTrigger = true;
                bParentTrigger = true;

                m_internal = false;
                // Called with a null event so the block/attribute exclusivity logic is skipped.
                // Only the panel visibility and the values for the initially checked nodes are set
                // up.
                tvList_AfterCheck(null, null);

                // The grid lists attributes only, so without any attributes its tab is removed.
                // Otherwise the last used tab is restored. The change event is raised by hand so
                // the grid is filled if that tab is the grid.
                if (m_dicAttrib.Count > 0)
                {
                    // The saved index is written by BlockPropertiesForm_FormClosed.
                    tabs.SelectedIndex = Option.GetLastInt("BlockProperties");
                    tabs_SelectedIndexChanged(null, null);
                }
                else
                {
                    // In this branch the saved tab index is not applied, and the form shows only
                    // the tree page.
                    tabs.TabPages.Remove(tabGrid);
                }
            }
            catch (System.Exception error)
            {
                // The error is logged and the constructor returns normally with whatever setup had
                // completed before the failure.
                gc.DebugError(error, "BlockPropertiesForm");
            }

        }

        /// <summary>
        /// Rebuilds the block list and its three dictionaries from m_pRows under a wait cursor.
        /// Init calls it on first use, and RefreshChecked calls it after every successful apply so
        /// the panel and grid show the values now in the drawing.
        /// </summary>
        private void ReloadBlocks()
        {
            // The catch below swallows the exception, so the previous cursor is restored on
            // failure as well.
            System.Windows.Forms.Cursor currCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            try 
            {
                // The old list is emptied before the new one from DmRows2BlockList replaces it.
                if (m_blockList != null)
                {
                    m_blockList.Clear ();
                }

                // The three dictionaries are always rebuilt together from the same block list, so
                // tree, panel and grid read one consistent snapshot.
                m_blockList = acadUtil.DmRows2BlockList(m_pRows);
                
                // The block dictionary is rebuilt first, so the other two are filled from the same
                // fresh list.
                m_dicBlock = PropEnt.GetBlockValues(m_blockList);
                m_dicAttrib = PropEnt.GetAttribValues(m_blockList);
                m_dicAttribDef = PropEnt.GetAttribDefValues(m_blockList);
            }
            catch (System.Exception error)
            {
                gc.DebugError(error, "ReloadBlocks");
            }

            System.Windows.Forms.Cursor.Current = currCursor;
        }

        /// <summary>
        /// Wires cell formatting, loads blocks if needed, and fills the justification and mode
        /// combos and the matching grid columns. It then builds the tree and fills text styles and
        /// layers from the drawing database. The constructor calls it once, before the propagation
        /// flags are enabled.
        /// </summary>
        private void Init()
        {
            
            try
            {
                // Subscribed here, not in the designer code. Init runs once from the constructor,
                // so the handler is attached only once.
                dgv.CellFormatting += new DataGridViewCellFormattingEventHandler(dgv_CellFormatting);

                // Blocks are loaded only when no list exists yet.
                if (m_blockList == null)
                {
                    ReloadBlocks();
                }

                // popola combo justify
                List<Autodesk.AutoCAD.DatabaseServices.TextHorizontalMode> listHModes = null;
                List<Autodesk.AutoCAD.DatabaseServices.TextVerticalMode> listVModes = null;
                List<Autodesk.AutoCAD.DatabaseServices.AttachmentPoint> listAttach = null;
                // The justification list is the AttachmentPoint enum minus the members removed
                // below. The combo and the grid column are filled from the same list, so they
                // offer the same choices.
                listAttach = su.EnumToList<AttachmentPoint>();
                listAttach.Remove(AttachmentPoint.BaseMid);
                listAttach.Remove(AttachmentPoint.BottomMid);
                listAttach.Remove(AttachmentPoint.MiddleMid);
                listAttach.Remove(AttachmentPoint.TopMid);
                listAttach.Remove(AttachmentPoint.BottomAlign);
                listAttach.Remove(AttachmentPoint.BottomFit);
                listAttach.Remove(AttachmentPoint.MiddleAlign);
                listAttach.Remove(AttachmentPoint.MiddleFit);
                listAttach.Remove(AttachmentPoint.TopAlign);
                listAttach.Remove(AttachmentPoint.TopFit);
                listAttach.Remove(AttachmentPoint.TopCenter);
                
                // The horizontal and vertical mode lists keep every enum member.
                listHModes = su.EnumToList<TextHorizontalMode>();
                listVModes = su.EnumToList<TextVerticalMode>();

                // Clearing removes the items the designer loaded from resources, so only the lists
                // built here remain.
                cbJustify.Items.Clear();
                cbVerticalMode.Items.Clear();
                cbHorizontalMode.Items.Clear();
                
                // Index 0 of each combo is the blank entry and index 1 the "various" marker.
                // butClear_Click relies on index 0 being blank when it resets with SelectedIndex =
                // 0. The empty string sorts first, so this holds for the sorted cbJustify as well.
                cbJustify.Items.Add("");
                cbVerticalMode.Items.Add("");
                cbHorizontalMode.Items.Add("");

                cbJustify.Items.Add(dm.VAL_VARIOUS);
                cbVerticalMode.Items.Add(dm.VAL_VARIOUS);
                cbHorizontalMode.Items.Add(dm.VAL_VARIOUS);

                // The grid columns get the "various" marker but no blank entry. A cell showing a
                // mixed value must still match an item, or the grid raises DataError.
                colJustify.Items.Add(dm.VAL_VARIOUS);
                colVerticalMode.Items.Add(dm.VAL_VARIOUS);
                colHorizontalMode.Items.Add(dm.VAL_VARIOUS);

                foreach (AttachmentPoint ap in listAttach)
                {
                    // cbJustify and colJustify are sorted, so the names appear alphabetically
                    // after the blank entry, not in enum order.
                    cbJustify.Items.Add(ap.ToString());
                    colJustify.Items.Add(ap.ToString());
                }

                foreach (TextHorizontalMode mode in listHModes)
                {
                    cbHorizontalMode.Items.Add(mode.ToString());
                    colHorizontalMode.Items.Add(mode.ToString());
                }

                foreach (TextVerticalMode mode in listVModes)
                {
                    cbVerticalMode.Items.Add(mode.ToString());
                    colVerticalMode.Items.Add(mode.ToString());
                }

                // With no blocks, or no database for the file, the method returns with an empty
                // tree. tvList_AfterCheck then exits early because the tree has no nodes.
                if (m_blockList.Count == 0)
                {
                    return;
                }

                // The database of the first row's file supplies the text style and layer names
                // used below.
                Database db = acad.GetDatabase(m_sFile);
                if (db == null)
                {
                    return;
                }

                // Root order must match the *_INDEX constants, so the block node is added first
                // and the attribute group second.
                TreeNodeCollection nodes = tvList.Nodes;
                // Node text shows the row count and the block name, e.g. 3 rows of block "DOOR"
                // give "Block /3x DOOR/".
                TreeNode tn = nodes.Add("Block /" + m_pRows.Count.ToString() + "x " + m_dicBlock["blockname"] + "/");
                tn.Tag = NODE_BLOCK;

                // The group node is created only when there are attributes, which is why other
                // code tests Nodes.Count > 1 or < 2 before touching index 1.
                if (m_dicAttrib.Count > 0)
                {
                    tn = tvList.Nodes.Add( "All Attributes");
                    tn.Tag = NODE_ATTRIBUTE_ALL;

                    // The column formulas of the rows' table decide which attribute tags start
                    // checked.
                    List<string> columnList = m_pRows.ColumnFormulas;
                    foreach(string attribTag in m_dicAttrib.Keys)
                    {
                        // Each child's text is the attribute tag, and CheckedAttributes,
                        // FillValues and the grid filter all match on this text.
                        TreeNode tnNode = tn.Nodes.Add(attribTag);
                        tnNode.Tag = NODE_ATTRIBUTE;

                        // Attributes whose tag is among the table's column formulas start checked.
                        // m_internal is still true here, so these assignments raise no handling.
                        if (su.ContainsList (columnList, attribTag))
                        {
                            tnNode.Checked = true;
                        }
                    }
                }

                // Each text style name goes into both the panel combo and the grid column, after a
                // blank entry and a "various" entry.
                List<string> listTextStyles = acadUtil.GetTextStyles(db);
                cbTextStyle.Items.Add("");
                cbTextStyle.Items.Add(dm.VAL_VARIOUS);

                // serve anche nella grid
                colTextStyle.Items.Add("");
                colTextStyle.Items.Add(dm.VAL_VARIOUS);

                foreach(string s in listTextStyles)
                {
                    cbTextStyle.Items.Add(s);
                    colTextStyle.Items.Add(s);
                }

                // Layers follow the same pattern. Both layer lists are sorted, so the blank entry
                // stays first.
                List<string> listLayers = acadUtil.GetLayers(db);
                cbLayer.Items.Add("");
                cbLayer.Items.Add(dm.VAL_VARIOUS);

                // serve anche nella grid
                colLayer.Items.Add("");
                colLayer.Items.Add(dm.VAL_VARIOUS);
                foreach (string s in listLayers)
                {
                    cbLayer.Items.Add(s);
                    colLayer.Items.Add(s);
                }

                // Expanded so that every attribute child is visible without clicking.
                tvList.ExpandAll();
            }
            catch (System.Exception error)
            {
                // A failure is logged, and the controls keep whatever was filled before it.
                gc.DebugError(error, "Init");
            }

        }
        //-----------------------
        public bool IsCheckedBlock
        {
            get
            {
                // Precondition: the tree has at least its block node. An empty tree throws here.
                return tvList.Nodes[NODE_BLOCK_INDEX].Checked;
            }
        }

        /// <summary>
        /// Returns the texts of the checked attribute nodes in tree order.
        /// tabs_SelectedIndexChanged uses it to choose which grid rows stay visible.
        /// </summary>
        public List<string> CheckedAttributes
        {
            get
            {
                List<string> retList = new List<string> ();

                // Fewer than two roots means there is no "All Attributes" node, so no attribute
                // can be checked.
                if (tvList.Nodes.Count < 2)
                {
                    return retList;
                }

                List<TreeNode> listNodes = new List<TreeNode> ();
                // Only the children of "All Attributes" are walked. The checked state of the group
                // node itself is not reported.
                BlockPropertiesForm.LoadNodes(tvList.Nodes[NODE_ATTRIBUTE_ALL_INDEX].Nodes, listNodes, true);
                foreach (TreeNode tn in listNodes)
                {
                    // The node text is the attribute tag, which is what the grid's tag column
                    // shows.
                    retList.Add (tn.Text);
                }

                return retList;
            }
        }
        //-----------------------
        string Tag2ColName(string strTag)
        {
            // Without a main data form there is no grid to map against, so the tag itself is used
            // as the column name.
            if (gc.DmForm == null)
            {
                return strTag;
            }

            // Maps the tag against the main form's current grid through dm.Tag2ColName.
            return dm.Tag2ColName(gc.DmForm.CurrentGrid, strTag);
        }

        /// <summary>
        /// Builds one PropEnt per visible grid row, applies them to the drawing, then copies edited
        /// attribute values into the main form's table rows. The button's DialogResult is OK, so
        /// the form closes after this handler even when the catch ran.
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            try
            {
                // This check comes before SaveWindowStatus, so in this case the window state is
                // not saved either.
                if (gc.DmForm == null)
                {
                    su.MessageInfo("DEBUG MSG: BlockPropertiesForm gc.DmForm == null");
                    return;
                }
                
                Option.SaveWindowStatus(this, "BlockPropertiesForm");

                gc.DebugMsg("butOk_Click START  ");

                // Each visible row becomes its own PropEnt, so attributes edited in the grid can
                // get different values.
                List<PropEnt> propList = new List<PropEnt>();
                // Case-insensitive, so tags differing only in case map to one column. A second Add
                // for the same column throws, and the catch ends the handler before anything is
                // applied.
                Dictionary<string, string> dicValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                // The table structure is used twice: to filter column names below and as an
                // argument to SetRowValues.
                List<CDmColumn> structure = dbUtil.DmGetStructure(gc.DmForm.CurrentDmTableName);
                foreach (DataGridViewRow dr in dgv.Rows)
                {
                    // Hidden rows are attributes not checked in the tree. They are neither applied
                    // to the drawing nor written to the table.
                    if (dr.Visible)
                    {
                        propList.Add(new PropEnt(this, dr));

                        // colValue holds the attribute text, which the user may have edited in the
                        // grid.
                        string strValue = dm.GetCellValue(dr, colValue.Name);
                        // A value still showing the "various" marker was not edited to a single
                        // value, so it is not written to the table.
                        if (!dm.IsValueVar(strValue))
                        {
                            // The cell Tag holds the table column name that FillGrid set from the
                            // attribute tag. Only names present in the current table structure are
                            // written.
                            string strColName = dr.Cells[colTag.Name].Tag as string;
                            if (CDmColumn.IsValidColumnName(structure, strColName))
                            {
                                dicValues.Add(strColName, strValue);
                            }
                        }
                    }
                }

                // The drawing is changed first and the table rows afterwards. If ModifyProperties
                // throws, the catch skips the table update.
                acadUtil.ModifyProperties(m_pRows, propList);
                
                // NOTA: devo aggiornare manualmente le righe modificate 
                // perche' non so quali righe sono state modificate
                foreach (CDmRowObjectMulti row in m_pRows.Rows)
                {
                    // The row's file gives the drawing id that, together with a handle, identifies
                    // a table row. For example, visible rows ROOM = "101" and AREA showing the
                    // "various" marker write only ROOM, if the structure has it, to every handle.
                    int dwgId = dbUtil.DmGetDwgId(row.File);
                    // Every handle of every row receives the same dictionary of values, because
                    // the grid edits all selected references together.
                    foreach (long hanlde in row.Handles)
                    {
                        gc.DmForm.SetRowValues(dwgId, hanlde, structure, dicValues);
                    }
                }
            }
            catch (System.Exception error)
            {
                gc.DebugError(error, "butOk_Click");
            }

            gc.DebugMsg("butOk_Click STOP  ");
        }

        #region meglio in @P
        //Updates all child tree nodes recursively.
        private void tv_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // A check change is copied to every descendant. Checking "All Attributes" therefore
            // checks each attribute, and unchecking it clears them all.
            if (bChildTrigger)
            {
                CheckAllChildren(e.Node, e.Node.Checked);
            }
            // Only unchecking travels upward. Unchecking one attribute also unchecks "All
            // Attributes", while checking the last unchecked child leaves the parent as it was.
            if (bParentTrigger && !(e.Node.Checked))
            {
                CheckMyParent(e.Node, false);
            }
        }

        /// <summary>
        /// Depth-first, with the parent before its children. With bOnlyChecked a checked child of
        /// an unchecked parent is still collected.
        /// </summary>
        public static void LoadNodes(TreeNodeCollection tNodeList, List<TreeNode> retItems, bool bOnlyChecked)
        {
            foreach (TreeNode node in tNodeList)
            {
                if ((bOnlyChecked == false) || node.Checked)
                {
                    retItems.Add(node);
                }
                LoadNodes(node.Nodes, retItems, bOnlyChecked);
            }
        }

        //Updates all child tree nodes recursively.        
        private void CheckAllChildren(TreeNode tn, bool bCheck)
        {
            // A null node ends the recursion at once.
            if (tn == null)
            {
                return;
            }

            // While children are set, parent propagation is off. Otherwise each child event would
            // uncheck the node being processed.
            bool bParentTriggerBak = bParentTrigger;
            bool bChildTriggerBak = bChildTrigger;
            // Child propagation stays on here and is switched off only around each single
            // assignment in the loop.
            bParentTrigger = false;

            foreach (TreeNode node in tn.Nodes)
            {
                // Child propagation is suppressed only for the single assignment. The explicit
                // recursion below handles the subtree instead, so the event does not recurse a
                // second time.
                bChildTrigger = false;
                node.Checked = bCheck;

                bChildTrigger = bChildTriggerBak;
                CheckAllChildren(node, bCheck);

            }
            // The saved flags are restored rather than set to true, so nested calls leave the
            // state their caller expects.
            bParentTrigger = bParentTriggerBak;
        }
        //-----------------------
        private void CheckMyParent(TreeNode tn, bool bCheck)
        {
            if (tn == null)
            {
                return;
            }

            // A root has no parent, which ends the upward recursion.
            if (tn.Parent == null)
            {
                return;
            }

            // Suppresses both propagations while the parent is unchecked. This keeps the parent's
            // AfterCheck from unchecking its siblings or walking up again, since the recursion
            // below already handles the ancestors.
            bool bParentTriggerBak = bParentTrigger;
            bool bChildTriggerBak = bChildTrigger;
            // Both flags are cleared before the parent changes, so its own AfterCheck neither
            // pushes the state back down to its children nor walks up a second time.
            bChildTrigger = false;

            bParentTrigger = false;
            tn.Parent.Checked = bCheck;
            CheckMyParent(tn.Parent,bCheck);
            bParentTrigger = bParentTriggerBak;
            bChildTrigger = bChildTriggerBak;
        }

        //-----------------------
        private void tvList_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // m_internal covers construction, FillGrid and the exclusivity block below. Any
            // AfterCheck raised in those phases is ignored.
            if (m_internal || tvList.Nodes.Count == 0)
            {
                return;
            }

            try
            {

                // A null event, passed from the constructor and from butApplyDef_Click, only
                // refreshes visibility and values.
                if (e != null && e.Node != null)
                {
                    tv_AfterCheck(sender, e);

                    // Block and attributes are mutually exclusive. Checking the block clears every
                    // attribute, and checking any attribute node clears the block. The events
                    // these assignments raise return at once because m_internal is true.
                    m_internal = true;
                    // The Count check guards index 1, which exists only when there are attributes.
                    if (e.Node == tvList.Nodes[NODE_BLOCK_INDEX] && e.Node.Checked && tvList.Nodes.Count > 1)
                    {
                        // The group node is unchecked as well, so LoadNodes later finds no
                        // attribute node checked.
                        tvList.Nodes[NODE_ATTRIBUTE_ALL_INDEX].Checked = false;
                        foreach (TreeNode node in tvList.Nodes[NODE_ATTRIBUTE_ALL_INDEX].Nodes)
                        {
                            node.Checked = false;
                        }
                    }
                    else if (e.Node != tvList.Nodes[NODE_BLOCK_INDEX] && e.Node.Checked)
                    {
                        // Checking "All Attributes" also lands here, because it is not the block
                        // node.
                        tvList.Nodes[NODE_BLOCK_INDEX].Checked = false;
                    }
                    m_internal = false;
                }

                // The early return at the top ensures the block node exists before this property
                // reads it.
                bool bBlockChecked = IsCheckedBlock;

                // Text settings apply only to attributes, and position and scale only to the block
                // reference. The panel switches with the block checkbox.
                gbText.Visible = !bBlockChecked; // solo se non è blocco!
                gbPosition.Visible = bBlockChecked;
                labelScale.Visible = bBlockChecked;
                tbScale.Visible = bBlockChecked;

                cbTextStyle.Visible = !bBlockChecked;
                labelTextStyle.Visible = !bBlockChecked;
                butLoadDef.Visible = !bBlockChecked;
                butApplyDef.Visible = !bBlockChecked;

                // The panel is refilled from the attribute references, not from the definitions.
                FillValues(false);
            }
            catch (System.Exception error)
            {
                gc.DebugError(error, "tvList_AfterCheck");
            }
        }
        //-----------------------
        static public string GetColorButText(Autodesk.AutoCAD.Colors.Color ac)
        {
            // A null colour gives an empty label, which SetColorBut and the grid treat as "no
            // colour set".
            if (ac == null)
            {
                return "";
            }
            else if (ac.IsByBlock)
            {
                return gc.S("ByBlock");
            }
            else if (ac.IsByLayer)
            {
                return gc.S("ByLayer");
            }

            // Any other colour is shown as the text from PropEnt.ColorToString.
            return PropEnt.ColorToString(ac);
        }
        //-----------------------
        private void FillValues(bool bByDefinition)
        {
            // Clears the controls first so values from the previous selection never survive into
            // the new one.
            butClear_Click(null, null);

            try
            {
                // Collects every checked node at any depth. The "All Attributes" node is included,
                // but its kind matches neither branch below, so it contributes nothing.
                List<TreeNode> items = new List<TreeNode>();
                LoadNodes(tvList.Nodes, items, true);

                // Apply and both definition buttons are usable only while some node is checked.
                // With nothing checked, the controls keep the cleared state from butClear_Click.
                bool bEnable = items.Count > 0;
                butApply.Enabled = bEnable;
                butApplyDef.Enabled = bEnable;
                butLoadDef.Enabled = bEnable;

                if (!bEnable)
                {
                    return;
                }

                // index counts only attributes that had data. The first one seeds every control,
                // and each later one blanks a control whose value differs. For example, layers
                // "A", "A", "B" end up blank.
                int index = 0;
                foreach (TreeNode tn in items)
                {
                    // Nodes without a kind stored in Tag are skipped.
                    if (tn == null || tn.Tag == null)
                    {
                        continue;
                    }

                    // The tree exclusivity keeps block and attribute nodes from being checked
                    // together. If both were, attribute values would overwrite the block values.
                    if ((int)tn.Tag == NODE_BLOCK)
                    {
                        // Block values are copied as they are, with no comparison against other
                        // entries, because m_dicBlock holds one merged entry.
                        SetColorBut(m_dicBlock["colorindex"], m_dicBlock["color"]);
                        cbLayer.Text = m_dicBlock["layer"];
                        chbVisible.CheckState = AsThreeState(m_dicBlock["visible"]);

                        // tbRotation is shared. The block branch fills it from the block values,
                        // and the attribute branch from the attributes.
                        tbRotation.Text = m_dicBlock["rotation"];
                        tbScale.Text = m_dicBlock["scale"];

                        tbLocationX.Text = m_dicBlock["pointx"];
                        tbLocationY.Text = m_dicBlock["pointy"];
                        tbLocationZ.Text = m_dicBlock["pointz"];
                    }

                    if ((int)tn.Tag == NODE_ATTRIBUTE)
                    {
                        Dictionary<string, string> dicAttrib = null;
                        // bByDefinition reads from the block definition's attribute definitions
                        // instead of the references. An attribute missing from the chosen
                        // dictionary is skipped and does not count in index.
                        if (bByDefinition && m_dicAttribDef.ContainsKey(tn.Text))
                        {
                            // Definition values are read only for tags that also exist among the
                            // definitions.
                            dicAttrib = m_dicAttribDef[tn.Text];
                        }
                        else if (!bByDefinition && m_dicAttrib.ContainsKey(tn.Text))
                        {
                            dicAttrib = m_dicAttrib[tn.Text];
                        }

                        if (dicAttrib != null)
                        {
                            if (index == 0)
                            {
                                // Colours are compared by their button label, so two colours that
                                // produce the same label count as equal.
                                SetColorBut(dicAttrib["colorindex"], dicAttrib["color"]);
                            }
                            else if (GetColorButText(PropEnt.StringToColor(dicAttrib["colorindex"], dicAttrib["color"])) != butColor.Text)
                            {
                                // When two attributes' colour labels differ, the button shows the
                                // marker text on white instead of a colour.
                                SetColorBut(dm.VAL_VARIOUS, "");
                            }
                            if (index == 0)
                            {
                                cbLayer.Text = dicAttrib["layer"];
                            }
                            else if (cbLayer.Text != dicAttrib["layer"])
                            {
                                // For text fields, a blank means the attributes disagree. For
                                // example, layers "A" then "B" leave cbLayer empty.
                                cbLayer.Text = "";
                            }
                            if (index == 0)
                            {
                                cbTextStyle.Text = dicAttrib["textstyle"];
                            }
                            else if (cbTextStyle.Text != dicAttrib["textstyle"])
                            {
                                cbTextStyle.Text = "";
                            }
                            if (index == 0)
                            {
                                // The mode combos are hidden in the constructor but are still
                                // filled and compared here like the visible ones.
                                cbHorizontalMode.Text = dicAttrib["horizontalmode"];
                            }
                            else if (cbHorizontalMode.Text != dicAttrib["horizontalmode"])
                            {
                                cbHorizontalMode.Text = "";
                            }
                            if (index == 0)
                            {
                                cbVerticalMode.Text = dicAttrib["verticalmode"];
                            }
                            else if (cbVerticalMode.Text != dicAttrib["verticalmode"])
                            {
                                cbVerticalMode.Text = "";
                            }
                            if (index == 0)
                            {
                                cbJustify.Text = dicAttrib["justify"];
                            }
                            else if (cbJustify.Text != dicAttrib["justify"])
                            {
                                cbJustify.Text = "";
                            }
                            if (index == 0)
                            {
                                // "Mixed" for checkboxes is Indeterminate, not blank, because the
                                // boxes are three-state.
                                chbMirrorX.CheckState = AsThreeState(dicAttrib["ismirroredx"]);
                            }
                            else if (chbMirrorX.CheckState != AsThreeState(dicAttrib["ismirroredx"]))
                            {
                                chbMirrorX.CheckState = CheckState.Indeterminate;
                            }

                            if (index == 0)
                            {
                                chbMirrorY.CheckState = AsThreeState(dicAttrib["ismirroredy"]);
                            }
                            else if (chbMirrorY.CheckState != AsThreeState(dicAttrib["ismirroredy"]))
                            {
                                chbMirrorY.CheckState = CheckState.Indeterminate;
                            }

                            if (index == 0)
                            {
                                // The visibility box is shared by block and attributes, as the
                                // panel switch does not hide it.
                                chbVisible.CheckState = AsThreeState(dicAttrib["visible"]);
                            }
                            else if (chbVisible.CheckState != AsThreeState(dicAttrib["visible"]))
                            {
                                chbVisible.CheckState = CheckState.Indeterminate;
                            }

                            if (index == 0)
                            {
                                tbOblique.Text = dicAttrib["oblique"];
                            }
                            else if (tbOblique.Text != dicAttrib["oblique"])
                            {
                                tbOblique.Text = "";
                            }

                            if (index == 0)
                            {
                                tbRotation.Text = dicAttrib["rotation"];
                            }
                            else if (tbRotation.Text != dicAttrib["rotation"])
                            {
                                tbRotation.Text = "";
                            }

                            if (index == 0)
                            {
                                tbThickness.Text = dicAttrib["thickness"];
                            }
                            else if (tbThickness.Text != dicAttrib["thickness"])
                            {
                                tbThickness.Text = "";
                            }

                            if (index == 0)
                            {
                                tbWidthFactor.Text = dicAttrib["widthfactor"];
                            }
                            else if (tbWidthFactor.Text != dicAttrib["widthfactor"])
                            {
                                tbWidthFactor.Text = "";
                            }

                            if (index == 0)
                            {
                                tbSize.Text = dicAttrib["height"];
                            }
                            else if (tbSize.Text != dicAttrib["height"])
                            {
                                tbSize.Text = "";
                            }

                            // Advanced only for attributes that had data, so each later attribute
                            // is compared against the controls as they now stand.
                            index++;

                        }
                    }
                }
            }
            catch (System.Exception error)
            {
                gc.DebugError(error, "FillValues");
            }
        }
        //-----------------------
        #endregion meglio in @P

        private void dgv_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Any exception is swallowed, so a formatting problem never interrupts painting, and
            // the cell keeps whatever style was already set.
            try
            {
                // ByBlock, ByLayer or unset colours draw on white. A concrete colour fills the
                // cell, and the selection colours are set to match so a selected cell still shows
                // its colour.
                if (e.ColumnIndex == colColor.Index && e.Value != null)
                {
                    // The colour object is read from the cell Tag written by FillGrid,
                    // dgv_CellDoubleClick or dgv_CellValueChanged, not parsed from the displayed
                    // text.
                    Autodesk.AutoCAD.Colors.Color ac = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].Tag as Autodesk.AutoCAD.Colors.Color;
                    if (ac == null || ac.IsByBlock || ac.IsByLayer)
                    {
                        e.CellStyle.BackColor = Color.White;
                        e.CellStyle.ForeColor = Color.Black;
                    }
                    else
                    {
                        // Black text is used on a coloured background, even though the
                        // double-click handler hides the label by matching the text colour to the
                        // background.
                        e.CellStyle.BackColor = ac.ColorValue;
						e.CellStyle.ForeColor = System.Drawing.Color.Black;
						e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor;
                		e.CellStyle.SelectionBackColor = e.CellStyle.BackColor;
                    }
                }
                else if (e.ColumnIndex == colValue.Index)
                {
                    // Read-only or non-attribute values get a text colour equal to the background,
                    // which hides the text.
                    if (dgv.Rows[e.RowIndex].Cells[e.ColumnIndex].ReadOnly || dm.IsNonAttributeValue(e.Value as string))
                    {
                        e.CellStyle.BackColor = System.Drawing.Color.AntiqueWhite;
                        e.CellStyle.ForeColor = e.CellStyle.BackColor; // solo se readonly

						// Unless such values are editable, the selection colours are matched too,
						// so the text also stays hidden when the cell is selected.
						if (!dm.IsEditableNonAttributeValue)
						{
	                        e.CellStyle.SelectionBackColor = System.Drawing.Color.SlateBlue;
							e.CellStyle.SelectionForeColor = e.CellStyle.SelectionBackColor;
						}
                    }
                }
            }
            catch
            {
            }
        }
        //-----------------------
        private void butClear_Click(object sender, EventArgs e)
        {
            try
            {
                // This method also runs at the start of every FillValues, so this cleared state is
                // what the panel shows when nothing is checked.
                SetColorBut("", "");
                cbLayer.Text = "";
                // SelectedIndex 0 is the blank entry that Init places first in each combo.
                cbHorizontalMode.SelectedIndex = 0;
                cbVerticalMode.SelectedIndex = 0;
                cbJustify.SelectedIndex = 0;
                // Checkboxes reset to Indeterminate, the same state FillValues uses for mixed
                // values.
                chbMirrorX.CheckState = CheckState.Indeterminate;
                chbMirrorY.CheckState = CheckState.Indeterminate;
                cbTextStyle.SelectedIndex = 0;
                chbVisible.CheckState = CheckState.Indeterminate;
                tbLocationX.Text = "";
                tbLocationY.Text = "";
                tbLocationZ.Text = "";
                tbOblique.Text = "";
                tbRotation.Text = "";
                tbScale.Text = "";
                tbThickness.Text = "";
                tbWidthFactor.Text = "";
                // tbSize is the text height. FillValues fills it from the "height" key.
                tbSize.Text = "";
            }
            catch (System.Exception error)
            {
                gc.DebugError(error, "butClear_Click");
            }
        }
        //-----------------------
        private void butApply_Click(object sender, EventArgs e)
        {
            // The second argument is false only when called from the "apply definition" button. If
            // the resulting object asks to modify neither block nor attributes, nothing is sent to
            // the drawing.
            PropEnt prop = new PropEnt(this, sender != butApplyDef);

            if (!prop.ModifyBlock && !prop.ModifyAttribute)
            {
                return;
            }

            // A single PropEnt is applied to every row in m_pRows.
            List<PropEnt> propList = new List<PropEnt>();
            propList.Add(prop);

            // ModifyProperties reports success. On false, nothing is reloaded and the grid is not
            // marked for rebuild.
            if (acadUtil.ModifyProperties(m_pRows, propList))
            {
                // Reloads the dictionaries from the drawing and marks the grid stale, so the next
                // switch to the grid rebuilds it.
                RefreshChecked();
            }
        }
        //-----------------------
        private void butApplyDef_Click(object sender, EventArgs e)
        {
            // Passes butApplyDef as the sender so butApply_Click can tell the two buttons apart.
            butApply_Click(butApplyDef, e);
            // The values shown before applying are stale once the blocks are reloaded, so the tree
            // handler is run again with a null event to refill them.
            tvList_AfterCheck(sender, null); //la fillvalue fatta prima va annullata a causa dell ancora aggiornamento valori db
        }
        //-----------------------
        private void butLoadDef_Click(object sender, EventArgs e)
        {
            // Only the panel is filled, from the attribute definitions. Nothing is written until
            // an apply button is pressed.
            FillValues(true);
        }
        //-----------------------
        private void RefreshChecked()
        {
            // Reads the drawing again so the dictionaries hold the values that were just applied.
            ReloadBlocks();
            // Checked in tabs_SelectedIndexChanged, and cleared by FillGrid.
            m_bNeedRefresh = true;
        }
        //-----------------------
        private void dgv_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {

		}
		private void dgv_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
		}
		private void dgv_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {

        }
        //-----------------------
        private void dgv_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex >= 0 excludes the header row, and only the colour column opens the dialog.
            if (e.ColumnIndex == colColor.Index && e.RowIndex >= 0)
            {
                DataGridViewCell c = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];

                // The dialog starts from the cell's colour object, or from its text when the Tag
                // is empty. Cancelling returns that starting colour, so the cell is written back
                // unchanged.
                Autodesk.AutoCAD.Colors.Color ac = GetColorDialog(c.Tag as Autodesk.AutoCAD.Colors.Color, dm.GetCellValue(c));
                // The label goes in Value and the colour object in Tag. GetColor reads the Tag,
                // and the label only decides whether a colour is set at all.
                c.Value = GetColorButText(ac);
                c.Tag = ac;
                if (ac == null || ac.IsByLayer || ac.IsByBlock)
                {
                    // ByBlock, ByLayer or no colour show a white cell, matching
                    // dgv_CellFormatting.
                    c.Style.BackColor = Color.White;
                }
                else
                {
                    c.Style.BackColor = ac.ColorValue;
                    c.Style.SelectionBackColor = c.Style.BackColor;

                }
                // The text colour equals the background, so the label is hidden and the cell shows
                // only its colour.
                c.Style.ForeColor = c.Style.BackColor;
                // Repaints the grid so the new background shows at once.
                dgv.Refresh();
            }
		}
        private void dgv_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Skipped during FillGrid, which sets the colour Tag itself from the stored index and
            // colour.
            if (m_internal)
            {
                return;
            }

            // Only colour cells inside the grid's rows are converted. Edits in other columns need
            // no processing here.
            if (e.ColumnIndex == colColor.Index && e.RowIndex >= 0 && e.RowIndex < dgv.RowCount)
            {
                DataGridViewCell c = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
                // GetCellValue returns the typed text of the cell.
                string strColor = dm.GetCellValue(c);
                // The typed text is used as both index and colour string. An unparsable entry
                // leaves a null Tag.
                Autodesk.AutoCAD.Colors.Color ac = PropEnt.StringToColor(strColor, strColor);
                c.Tag = ac;
            }
        }
        //-----------------------
        private void dgv_CellClick(object sender, DataGridViewCellEventArgs e)
        {
        }
        //-----------------------
        private void tabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching to the tree tab does nothing, and the grid keeps its rows and edits.
            if (tabs.SelectedTab == tabGrid)
            {
                // Rebuilt only after an apply or on first show, so grid edits survive switching
                // between tabs.
                if (m_bNeedRefresh || dgv.Rows.Count == 0)
                {
                    FillGrid();
                }

                // For example, with ROOM and AREA checked, only the ROOM and AREA rows stay
                // visible. With no attribute checked, every row shows.
                List<string> columns = this.CheckedAttributes;
                foreach (DataGridViewRow row in dgv.Rows)
                {
                    // With no attribute checked every row is shown, otherwise only the checked
                    // tags. butOk_Click processes only the visible rows.
                    row.Visible = (columns.Count == 0) || su.ContainsList(columns, dm.GetCellValue(row, colTag.Name));
                }
            }
        }
        //-----------------------
        private CheckState AsThreeState(string s)
        {
            // The "various" marker and "2" both map to Indeterminate. Anything else goes through
            // String2Bool.
            if (dm.IsValueVar (s) || s == "2")
            {
                // This gives the same result for FillValues and FillGrid, so both show mixed
                // values as Indeterminate.
                return CheckState.Indeterminate;
            }
            else if (su.String2Bool(s))
            {
                return CheckState.Checked;
            }
            return CheckState.Unchecked;
        }
        //--------------------
        public string GetValueCheck(DataGridViewRow dr, DataGridViewCheckBoxColumn col)
        {
            DataGridViewCheckBoxCell c = dr.Cells[col.Name] as DataGridViewCheckBoxCell;

            // Without a checkbox cell, the plain cell text is returned.
            if (c == null)
            {
                return dm.GetCellValue(dr, col.Name);
            }
            
            // Cells whose ValueType is not CheckState have their value returned as text.
            // Three-state cells map to "1", "0", or the "various" marker for Indeterminate.
            if (c.ValueType != typeof(System.Windows.Forms.CheckState))
            {
                if (c.Value != null)
                {
                    // A non-CheckState value is returned as its plain text, for example "True".
                    return c.Value.ToString();
                }
                return "";
            }

            if ((CheckState)c.Value == CheckState.Indeterminate)
            {
                return dm.VAL_VARIOUS;
            }

            if ((CheckState)c.Value == CheckState.Checked)
            {
                return "1";
            }

            return "0";
        }
        //-----------------------
        public Autodesk.AutoCAD.Colors.Color GetColor(DataGridViewRow dr)
        {
            // Colour cells pair a label in Value with a colour object in Tag.
            DataGridViewCell c = dr.Cells[colColor.Name];
            string strValue = c.Value as string;

            // A null result means the colour is left unchanged. Empty cells and cells showing the
            // "various" marker both give null.
            if (string.IsNullOrEmpty(strValue) || dm.IsValueVar(strValue))
            {
                // Callers read null as "leave the colour unchanged".
                return null;
            }
            
            return c.Tag as Autodesk.AutoCAD.Colors.Color;
        }
        //-----------------------
        public string GetValue(DataGridViewRow dr, string strCol)
        {
            // Turns a property key into the matching grid column and returns that cell's text. The
            // keys are the ones used by the attribute dictionaries in FillGrid.
            try
            {
                // For example, "height" reads the colHeight cell, while a key such as "foo" that
                // matches nothing is looked up as a column named "foo".
                string strCell = strCol;
                // Maps property keys to grid columns. Keys that match nothing are used as a column
                // name unchanged.
                if (strCol == "tag")
                {
                    strCell = colTag.Name;
                }
                else if (strCol == "textstring")
                {
                    strCell = colValue.Name;
                }
                else if (strCol == "visible")
                {
                    // The visibility checkbox is read through GetValueCheck, giving "1", "0" or
                    // the "various" marker.
                    return GetValueCheck(dr, colVisible);
                }
                else if (strCol == "color" || strCol == "colorindex")
                {
                    // A concrete colour is returned as its colour index. Otherwise the cell text
                    // is returned.
                    Autodesk.AutoCAD.Colors.Color ac1 = GetColor(dr);
                    if (ac1 != null)
                    {
                        // ByBlock and ByLayer colours also have a Tag, so they also return their
                        // index here.
                        return ac1.ColorIndex.ToString();
                    }
                    strCell = colColor.Name;
                }
                else if (strCol == "layer")
                {
                    strCell = colLayer.Name;
                }
                else if (strCol == "textstyle")
                {
                    strCell = colTextStyle.Name;
                }
                else if (strCol == "height")
                {
                    strCell = colHeight.Name;
                }
                else if (strCol == "horizontalmode")
                {
                    strCell = colHorizontalMode.Name;
                }
                else if (strCol == "verticalmode")
                {
                    strCell = colVerticalMode.Name;
                }
                else if (strCol == "justify")
                {
                    strCell = colJustify.Name;
                }
                else if (strCol == "ismirroredx")
                {
                    return GetValueCheck(dr, colMirrorX);
                }
                else if (strCol == "ismirroredy")
                {
                    return GetValueCheck(dr, colMirrorX); //causa evidente bug di crocifissione
                }
                else if (strCol == "oblique")
                {
                    strCell = colOblique.Name;
                }
                else if (strCol == "rotation")
                {
                    strCell = colRotation.Name;
                }
                else if (strCol == "thickness")
                {
                    strCell = colThickness.Name;
                }
                else if (strCol == "widthfactor")
                {
                    strCell = colWidthFactor.Name;
                }
                

                return dm.GetCellValue(dr, strCell);
            }
            catch (System.Exception error)
            {
                // Only the message is logged, and execution falls through to the empty result.
                gc.DebugMsg("GetValue(" + strCol + ") " + error.Message);
            }

            // Any lookup failure yields an empty string after logging.
            return "";
        }
        //-----------------------
        private void FillGrid()
        {
            // Keeps CellValueChanged from parsing colour text while rows are being written.
            m_internal = true;
            m_bNeedRefresh = false;
            // Rows are rebuilt from scratch, so grid edits not yet applied with OK are discarded.
            dgv.Rows.Clear();

            try
            {
                int r;
                // One row per key of m_dicAttrib, each filled from that tag's property dictionary.
                foreach (string strAttribTag in m_dicAttrib.Keys)
                {
                    // r is the index of the new row, used for every cell of this row.
                    r = dgv.Rows.Add();
                    dm.SetCellValue(dgv.Rows[r], colVisible.Name, AsThreeState(m_dicAttrib[strAttribTag]["visible"]));
                    dm.SetCellValue(dgv.Rows[r], colTag.Name, m_dicAttrib[strAttribTag]["tag"]);
                    dm.SetCellValue(dgv.Rows[r], colValue.Name, m_dicAttrib[strAttribTag]["textstring"]);

                    string strColName = Tag2ColName(m_dicAttrib[strAttribTag]["tag"]);
                    // The table column name is kept in the tag cell's Tag for butOk_Click. The
                    // value cell's read-only state is taken from the first row only.
                    dgv.Rows[r].Cells[colTag.Name].Tag = strColName;
                    dgv.Rows[r].Cells[colValue.Name].ReadOnly = m_pRows.IsReadOnly(strColName, 0);
                    


                    // The colour object goes into Tag before the label is written, so GetColor and
                    // dgv_CellFormatting find the pair.
                    Autodesk.AutoCAD.Colors.Color ac = PropEnt.StringToColor(m_dicAttrib[strAttribTag]["colorindex"], m_dicAttrib[strAttribTag]["color"]);

                    dgv.Rows[r].Cells[colColor.Name].Tag = ac;
                    dm.SetCellValue(dgv.Rows[r], colColor.Name, GetColorButText(ac));

                    dm.SetCellValue(dgv.Rows[r], colLayer.Name, m_dicAttrib[strAttribTag]["layer"]);
                    dm.SetCellValue(dgv.Rows[r], colTextStyle.Name, m_dicAttrib[strAttribTag]["textstyle"]);
                    dm.SetCellValue(dgv.Rows[r], colHeight.Name, m_dicAttrib[strAttribTag]["height"]);
                    dm.SetCellValue(dgv.Rows[r], colHorizontalMode.Name, m_dicAttrib[strAttribTag]["horizontalmode"]);
                    dm.SetCellValue(dgv.Rows[r], colVerticalMode.Name, m_dicAttrib[strAttribTag]["verticalmode"]);
                    dm.SetCellValue(dgv.Rows[r], colJustify.Name, m_dicAttrib[strAttribTag]["justify"]);
                    dm.SetCellValue(dgv.Rows[r], colMirrorX.Name, AsThreeState(m_dicAttrib[strAttribTag]["ismirroredx"]));
                    dm.SetCellValue(dgv.Rows[r], colMirrorY.Name,AsThreeState(m_dicAttrib[strAttribTag]["ismirroredy"]));
                    dm.SetCellValue(dgv.Rows[r], colOblique.Name, m_dicAttrib[strAttribTag]["oblique"]);
                    dm.SetCellValue(dgv.Rows[r], colRotation.Name, m_dicAttrib[strAttribTag]["rotation"]);
                    dm.SetCellValue(dgv.Rows[r], colThickness.Name, m_dicAttrib[strAttribTag]["thickness"]);
                    dm.SetCellValue(dgv.Rows[r], colWidthFactor.Name, m_dicAttrib[strAttribTag]["widthfactor"]);
                }

            }
            catch (System.Exception error)
            {
                gc.DebugError(error, "FillGrid");
            }

            // Reset even when the loop fails, because the catch does not rethrow.
            m_internal = false;
        }

        #endregion Control init

        #region design init
        private void butCancel_Click(object sender, EventArgs e)
        {
            // Saves size and position as butOk_Click does. The button's DialogResult then closes
            // the form.
            Option.SaveWindowStatus(this, "BlockPropertiesForm");
        }

        private void dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Logged only. The grid's default error dialog is not shown.
            gc.DebugMsg("dgv_DataError c:" + dgv.Columns[e.ColumnIndex].Name + "=" + dm.GetCellValue(dgv, e.RowIndex , e.ColumnIndex) + " " + e.Exception.Message);
        }

        private void dgv_CellErrorTextNeeded(object sender, DataGridViewCellErrorTextNeededEventArgs e)
        {
            // Only logged. The message gives column and row indices.
            gc.DebugMsg("dgv_CellError c:" + e.ColumnIndex.ToString() + " r:" + e.RowIndex.ToString() + " " + e.ErrorText);
        }

		/// <summary>
		/// Shows the AutoCAD colour dialog, starting from ac or, when ac is null, from sColorIndex
		/// converted to a colour. Returns the chosen colour on OK, and the starting colour
		/// otherwise.
		/// </summary>
		public static Autodesk.AutoCAD.Colors.Color GetColorDialog(Autodesk.AutoCAD.Colors.Color ac, string sColorIndex)
        {
            Autodesk.AutoCAD.Colors.Color result = null;

            Autodesk.AutoCAD.Windows.ColorDialog colorDialog1 = new Autodesk.AutoCAD.Windows.ColorDialog();

            // Includes ByBlock and ByLayer as choices. If the dialog is cancelled, the colour
            // passed in is returned, converted from the text when none was given.
            colorDialog1.IncludeByBlockByLayer = true;

			if (ac == null)
			{
				// The same text is passed as both index and colour string, as in
				// dgv_CellValueChanged.
				ac = PropEnt.StringToColor(sColorIndex, sColorIndex);
			}

            colorDialog1.Color = ac;
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                result = colorDialog1.Color;
            }
			else
			{
				result = ac;
			}

            return result;
        }

        private void SetColorBut(string strIndex, string strColor)
        {
            // Blank or "various" shows the marker as text on a white button and leaves the
            // previous Tag in place.
            if (dm.IsValueVar(strIndex) || strIndex == "")
            {
                // The text is either blank or the marker, so the button shows no colour.
                butColor.BackColor = Color.White;
                butColor.Text = strIndex;
                return;
            }

            Autodesk.AutoCAD.Colors.Color ac = PropEnt.StringToColor(strIndex, strColor);
            // The index argument is used only when the conversion above yields null.
            SetColorBut(256, ac);
        }
        /// <summary>
        /// Shows a colour object on the button. Tag gets the object, Text its label, and the
        /// background its colour unless it is ByBlock or ByLayer. When ac is null, the index is
        /// converted instead.
        /// </summary>
        private void SetColorBut(int iColorIndex, Autodesk.AutoCAD.Colors.Color ac)
        {
            if (ac == null)
            {
                // The fallback converts the index's text form, passed as both index and colour.
                ac = PropEnt.StringToColor(iColorIndex.ToString(), iColorIndex.ToString());
            }

            // If neither the colour nor the index converts, the button is left unchanged.
            if (ac == null)
            {
                return; // vedi sopra
            }

            // The Tag holds the colour object that GetColorDialog starts from on the next click.
            butColor.Tag = ac;
            // The label uses the same rules as the grid's colour cells, so FillValues can compare
            // labels across attributes.
            butColor.Text = GetColorButText(ac);
            if (ac.IsByBlock || ac.IsByLayer)
            {
                butColor.BackColor = Color.White;
                return;
            }

            butColor.BackColor = ac.ColorValue;
        }
        //-----------------------
        private void butColor_Click(object sender, EventArgs e)
        {
            // Starts from the button's Tag. When the Tag holds no colour, the button text is
            // converted instead.
            Autodesk.AutoCAD.Colors.Color ac = GetColorDialog(butColor.Tag as Autodesk.AutoCAD.Colors.Color, butColor.Text);
            // The dialog always returns a colour object here, so the 0 index is not used.
            SetColorBut(0, ac);
        }
        private void BlockPropertiesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Read back by the constructor to reopen the same tab.
            Option.SetLast("BlockProperties", tabs.SelectedIndex);
        }

        /// <summary>
        /// Clears any old error text on a value cell being edited. When default values exist for
        /// the cell, it overlays a combo that lists them next to the current value.
        /// </summary>
        private void dgv_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Header rows and columns other than the value column get no overlay.
            if (e.RowIndex < 0 || e.ColumnIndex != colValue.Index)
            {
                return;
            }

            DataGridViewCell c = dgv.Rows[e.RowIndex].Cells[e.ColumnIndex];
            if (c.ErrorText.Length > 0)
            {
                c.ErrorText = "";
            }

            #region dropdown combobox
            // When DefaultValues supplies a list, an overlay combo is placed over the cell. The
            // grid's own editor still opens underneath.
            bool bEditStyle = false;
            // GetList sets bEditStyle through the ref parameter and returns null or an empty list
            // when the cell has no defaults.
            List<string> listCombo = DefaultValues.GetList(m_defaultValues, c, ref bEditStyle);
            if ((listCombo != null) && listCombo.Count > 0)
            {
                // bEditStyle decides whether free text is allowed besides the listed values.
                cbGridCell.DropDownStyle = (bEditStyle ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList);

                string strCurrentText = c.Value.ToString();
                // The Tag remembers which cell the combo edits, for cbGridCell_LostFocus.
                cbGridCell.Tag = c;
                cbGridCell.Items.Clear();
                foreach (string s in listCombo)
                {
                    cbGridCell.Items.Add(s);
                }

                // The current value is added when it is missing, so it can be selected and is not
                // lost.
                if (!cbGridCell.Items.Contains(strCurrentText))
                {
                    // For example, a list "A", "B" with a current value "C" shows the three items
                    // A, B and C.
                    cbGridCell.Items.Add(strCurrentText);
                }
                // IndexOf always finds the current value, because the step above added it when
                // missing.
                cbGridCell.SelectedIndex = cbGridCell.Items.IndexOf(strCurrentText);

                // The rectangle is in grid coordinates, which matches the combo's parent set in
                // BlockPropertiesForm_Load.
                System.Drawing.Rectangle r = dgv.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
                
				cbGridCell.Location = r.Location;
				// A zero width means the cell is scrolled out of view, so the previous size is
				// kept.
				if (r.Size.Width > 0)
				{
					cbGridCell.Size = r.Size;
				}

                cbGridCell.SelectedValue = dgv.CurrentCell.Value;
                // The combo stays shown until a selection change or a loss of focus hides it.
                cbGridCell.Show();
            }
            #endregion dropdown combobox
        }
        #endregion design init

		private void BlockPropertiesForm_Load(object sender, EventArgs e)
		{
            // The overlay combo is hosted inside the grid so its location uses grid coordinates.
            cbGridCell.LostFocus += new EventHandler(cbGridCell_LostFocus);
            cbGridCell.Hide();
            dgv.Controls.Add(cbGridCell);
		}

        private void dgv_SelectionChanged(object sender, EventArgs e)
        {
            // Moving to another cell hides the overlay without writing its value back.
            if (cbGridCell.Visible)
            {
                cbGridCell.Hide();
            }
        }

        /// <summary>
        /// Hides the combo first, then writes its text into the remembered cell when the text
        /// differs from the cell's current value.
        /// </summary>
        private void cbGridCell_LostFocus(object sender, EventArgs e)
        {
            cbGridCell.Hide();
            DataGridViewCell c = cbGridCell.Tag as DataGridViewCell;

            // The cell is written only when the text changed, so an unchanged cell does not raise
            // CellValueChanged.
            if (c == null || cbGridCell.Text.Equals(c.Value.ToString()))
            {
                return;
            }

            // Mono would end the grid's own edit under the list after this and write its old text back.
            if (Type.GetType("Mono.Runtime") != null) dgv.CancelEdit();
            // For colour cells this assignment goes through dgv_CellValueChanged, which sets the
            // Tag.
            c.Value = cbGridCell.Text;
        }

        private void Form1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if(e.KeyCode == Keys.Return)
            {
                int r = dgv.Rows.Add();
                dgv.Rows.RemoveAt(r);
            }
        }

        private void dgv_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            try
            {
            }
            catch (System.Exception error)
            {
                gc.DebugErrorLog(error, "dgv_EditingControlShowing");
            }
        }

        private void dgv_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            try
            {
            }
            catch (System.Exception error)
            {
                gc.DebugErrorLog(error, "dgv_CellValidating");
            }

        }

        private void dgv_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
            }
            catch (System.Exception error)
            {
                gc.DebugErrorLog(error, "dgv_CellValidated");
            }
        }

        /// <summary>
        /// Releases the designer components when disposing, then lets the base form release the
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout: creates the controls, applies localized resources and wires events. The
        /// designer items on the three text combos are replaced by Init. butOk, butCancel and
        /// butCancel2 close the form through their DialogResult, and CancelButton maps Escape to
        /// butCancel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlockPropertiesForm));
            this.butCancel = new System.Windows.Forms.Button();
            this.tabs = new System.Windows.Forms.TabControl();
            this.tabTree = new System.Windows.Forms.TabPage();
            this.tvList = new System.Windows.Forms.TreeView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.butColor = new System.Windows.Forms.Button();
            this.butClear = new System.Windows.Forms.Button();
            this.gbText = new System.Windows.Forms.GroupBox();
            this.chbMirrorY = new System.Windows.Forms.CheckBox();
            this.chbMirrorX = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.cbVerticalMode = new System.Windows.Forms.ComboBox();
            this.cbJustify = new System.Windows.Forms.ComboBox();
            this.label18 = new System.Windows.Forms.Label();
            this.cbHorizontalMode = new System.Windows.Forms.ComboBox();
            this.labelHorizontalMode = new System.Windows.Forms.Label();
            this.labelVerticalMode = new System.Windows.Forms.Label();
            this.tbWidthFactor = new System.Windows.Forms.TextBox();
            this.tbOblique = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.labelSize = new System.Windows.Forms.Label();
            this.tbSize = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.tbThickness = new System.Windows.Forms.TextBox();
            this.gbEntity = new System.Windows.Forms.GroupBox();
            this.chbVisible = new System.Windows.Forms.CheckBox();
            this.tbScale = new System.Windows.Forms.TextBox();
            this.tbRotation = new System.Windows.Forms.TextBox();
            this.labelScale = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.butApply = new System.Windows.Forms.Button();
            this.butApplyDef = new System.Windows.Forms.Button();
            this.butLoadDef = new System.Windows.Forms.Button();
            this.gbPosition = new System.Windows.Forms.GroupBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.tbLocationZ = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.tbLocationX = new System.Windows.Forms.TextBox();
            this.tbLocationY = new System.Windows.Forms.TextBox();
            this.cbTextStyle = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.labelTextStyle = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cbLayer = new System.Windows.Forms.ComboBox();
            this.tabGrid = new System.Windows.Forms.TabPage();
            this.dgv = new System.Windows.Forms.DataGridView();
            this.butOk = new System.Windows.Forms.Button();
            this.butCancel2 = new System.Windows.Forms.Button();
            this.colVisible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colTag = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colColor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLayer = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colTextStyle = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colHeight = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colVerticalMode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colHorizontalMode = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colJustify = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colRotation = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOblique = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colThickness = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colWidthFactor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMirrorX = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colMirrorY = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.tabs.SuspendLayout();
            this.tabTree.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.gbText.SuspendLayout();
            this.gbEntity.SuspendLayout();
            this.gbPosition.SuspendLayout();
            this.tabGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).BeginInit();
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
            this.butCancel.Image = lantara.datamngr.Properties.Resources.imageCancel;
            this.butCancel.Name = "butCancel";
            this.butCancel.UseVisualStyleBackColor = true;
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // tabs
            // 
            this.tabs.AccessibleDescription = null;
            this.tabs.AccessibleName = null;
            resources.ApplyResources(this.tabs, "tabs");
            this.tabs.BackgroundImage = null;
            this.tabs.Controls.Add(this.tabTree);
            this.tabs.Controls.Add(this.tabGrid);
            this.tabs.Font = null;
            this.tabs.Name = "tabs";
            this.tabs.SelectedIndex = 0;
            this.tabs.SelectedIndexChanged += new System.EventHandler(this.tabs_SelectedIndexChanged);
            // 
            // tabTree
            // 
            this.tabTree.AccessibleDescription = null;
            this.tabTree.AccessibleName = null;
            resources.ApplyResources(this.tabTree, "tabTree");
            this.tabTree.BackgroundImage = null;
            this.tabTree.Controls.Add(this.butCancel);
            this.tabTree.Controls.Add(this.tvList);
            this.tabTree.Controls.Add(this.groupBox2);
            this.tabTree.Font = null;
            this.tabTree.Name = "tabTree";
            this.tabTree.UseVisualStyleBackColor = true;
            // 
            // tvList
            // 
            this.tvList.AccessibleDescription = null;
            this.tvList.AccessibleName = null;
            resources.ApplyResources(this.tvList, "tvList");
            this.tvList.BackgroundImage = null;
            this.tvList.CheckBoxes = true;
            this.tvList.Font = null;
            this.tvList.Name = "tvList";
            this.tvList.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tvList_AfterCheck);
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleDescription = null;
            this.groupBox2.AccessibleName = null;
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.BackgroundImage = null;
            this.groupBox2.Controls.Add(this.butColor);
            this.groupBox2.Controls.Add(this.butClear);
            this.groupBox2.Controls.Add(this.gbText);
            this.groupBox2.Controls.Add(this.gbEntity);
            this.groupBox2.Controls.Add(this.butApply);
            this.groupBox2.Controls.Add(this.butApplyDef);
            this.groupBox2.Controls.Add(this.butLoadDef);
            this.groupBox2.Controls.Add(this.gbPosition);
            this.groupBox2.Controls.Add(this.cbTextStyle);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.labelTextStyle);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.cbLayer);
            this.groupBox2.Font = null;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // butColor
            // 
            this.butColor.AccessibleDescription = null;
            this.butColor.AccessibleName = null;
            resources.ApplyResources(this.butColor, "butColor");
            this.butColor.BackColor = System.Drawing.Color.White;
            this.butColor.BackgroundImage = null;
            this.butColor.Cursor = System.Windows.Forms.Cursors.Hand;
            this.butColor.Font = null;
            this.butColor.Name = "butColor";
            this.butColor.UseVisualStyleBackColor = false;
            this.butColor.Click += new System.EventHandler(this.butColor_Click);
            // 
            // butClear
            // 
            this.butClear.AccessibleDescription = null;
            this.butClear.AccessibleName = null;
            resources.ApplyResources(this.butClear, "butClear");
            this.butClear.BackgroundImage = null;
            this.butClear.Font = null;
            this.butClear.Name = "butClear";
            this.butClear.UseVisualStyleBackColor = true;
            this.butClear.Click += new System.EventHandler(this.butClear_Click);
            // 
            // gbText
            // 
            this.gbText.AccessibleDescription = null;
            this.gbText.AccessibleName = null;
            resources.ApplyResources(this.gbText, "gbText");
            this.gbText.BackgroundImage = null;
            this.gbText.Controls.Add(this.chbMirrorY);
            this.gbText.Controls.Add(this.chbMirrorX);
            this.gbText.Controls.Add(this.label2);
            this.gbText.Controls.Add(this.label6);
            this.gbText.Controls.Add(this.cbVerticalMode);
            this.gbText.Controls.Add(this.cbJustify);
            this.gbText.Controls.Add(this.label18);
            this.gbText.Controls.Add(this.cbHorizontalMode);
            this.gbText.Controls.Add(this.labelHorizontalMode);
            this.gbText.Controls.Add(this.labelVerticalMode);
            this.gbText.Controls.Add(this.tbWidthFactor);
            this.gbText.Controls.Add(this.tbOblique);
            this.gbText.Controls.Add(this.label12);
            this.gbText.Controls.Add(this.labelSize);
            this.gbText.Controls.Add(this.tbSize);
            this.gbText.Controls.Add(this.label14);
            this.gbText.Controls.Add(this.tbThickness);
            this.gbText.Font = null;
            this.gbText.Name = "gbText";
            this.gbText.TabStop = false;
            // 
            // chbMirrorY
            // 
            this.chbMirrorY.AccessibleDescription = null;
            this.chbMirrorY.AccessibleName = null;
            resources.ApplyResources(this.chbMirrorY, "chbMirrorY");
            this.chbMirrorY.BackgroundImage = null;
            this.chbMirrorY.Checked = true;
            this.chbMirrorY.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.chbMirrorY.Font = null;
            this.chbMirrorY.Name = "chbMirrorY";
            this.chbMirrorY.ThreeState = true;
            this.chbMirrorY.UseVisualStyleBackColor = true;
            // 
            // chbMirrorX
            // 
            this.chbMirrorX.AccessibleDescription = null;
            this.chbMirrorX.AccessibleName = null;
            resources.ApplyResources(this.chbMirrorX, "chbMirrorX");
            this.chbMirrorX.BackgroundImage = null;
            this.chbMirrorX.Checked = true;
            this.chbMirrorX.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.chbMirrorX.Font = null;
            this.chbMirrorX.Name = "chbMirrorX";
            this.chbMirrorX.ThreeState = true;
            this.chbMirrorX.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AccessibleDescription = null;
            this.label2.AccessibleName = null;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Font = null;
            this.label2.Name = "label2";
            // 
            // label6
            // 
            this.label6.AccessibleDescription = null;
            this.label6.AccessibleName = null;
            resources.ApplyResources(this.label6, "label6");
            this.label6.Font = null;
            this.label6.Name = "label6";
            // 
            // cbVerticalMode
            // 
            this.cbVerticalMode.AccessibleDescription = null;
            this.cbVerticalMode.AccessibleName = null;
            resources.ApplyResources(this.cbVerticalMode, "cbVerticalMode");
            this.cbVerticalMode.BackgroundImage = null;
            this.cbVerticalMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbVerticalMode.Font = null;
            this.cbVerticalMode.FormattingEnabled = true;
            this.cbVerticalMode.Items.AddRange(new object[] {
            resources.GetString("cbVerticalMode.Items"),
            resources.GetString("cbVerticalMode.Items1"),
            resources.GetString("cbVerticalMode.Items2")});
            this.cbVerticalMode.Name = "cbVerticalMode";
            // 
            // cbJustify
            // 
            this.cbJustify.AccessibleDescription = null;
            this.cbJustify.AccessibleName = null;
            resources.ApplyResources(this.cbJustify, "cbJustify");
            this.cbJustify.BackgroundImage = null;
            this.cbJustify.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbJustify.Font = null;
            this.cbJustify.FormattingEnabled = true;
            this.cbJustify.Items.AddRange(new object[] {
            resources.GetString("cbJustify.Items"),
            resources.GetString("cbJustify.Items1"),
            resources.GetString("cbJustify.Items2")});
            this.cbJustify.Name = "cbJustify";
            this.cbJustify.Sorted = true;
            // 
            // label18
            // 
            this.label18.AccessibleDescription = null;
            this.label18.AccessibleName = null;
            resources.ApplyResources(this.label18, "label18");
            this.label18.Font = null;
            this.label18.Name = "label18";
            // 
            // cbHorizontalMode
            // 
            this.cbHorizontalMode.AccessibleDescription = null;
            this.cbHorizontalMode.AccessibleName = null;
            resources.ApplyResources(this.cbHorizontalMode, "cbHorizontalMode");
            this.cbHorizontalMode.BackgroundImage = null;
            this.cbHorizontalMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbHorizontalMode.Font = null;
            this.cbHorizontalMode.FormattingEnabled = true;
            this.cbHorizontalMode.Items.AddRange(new object[] {
            resources.GetString("cbHorizontalMode.Items"),
            resources.GetString("cbHorizontalMode.Items1"),
            resources.GetString("cbHorizontalMode.Items2")});
            this.cbHorizontalMode.Name = "cbHorizontalMode";
            // 
            // labelHorizontalMode
            // 
            this.labelHorizontalMode.AccessibleDescription = null;
            this.labelHorizontalMode.AccessibleName = null;
            resources.ApplyResources(this.labelHorizontalMode, "labelHorizontalMode");
            this.labelHorizontalMode.Font = null;
            this.labelHorizontalMode.Name = "labelHorizontalMode";
            // 
            // labelVerticalMode
            // 
            this.labelVerticalMode.AccessibleDescription = null;
            this.labelVerticalMode.AccessibleName = null;
            resources.ApplyResources(this.labelVerticalMode, "labelVerticalMode");
            this.labelVerticalMode.Font = null;
            this.labelVerticalMode.Name = "labelVerticalMode";
            // 
            // tbWidthFactor
            // 
            this.tbWidthFactor.AccessibleDescription = null;
            this.tbWidthFactor.AccessibleName = null;
            resources.ApplyResources(this.tbWidthFactor, "tbWidthFactor");
            this.tbWidthFactor.BackgroundImage = null;
            this.tbWidthFactor.Font = null;
            this.tbWidthFactor.Name = "tbWidthFactor";
            // 
            // tbOblique
            // 
            this.tbOblique.AccessibleDescription = null;
            this.tbOblique.AccessibleName = null;
            resources.ApplyResources(this.tbOblique, "tbOblique");
            this.tbOblique.BackgroundImage = null;
            this.tbOblique.Font = null;
            this.tbOblique.Name = "tbOblique";
            // 
            // label12
            // 
            this.label12.AccessibleDescription = null;
            this.label12.AccessibleName = null;
            resources.ApplyResources(this.label12, "label12");
            this.label12.Font = null;
            this.label12.Name = "label12";
            // 
            // labelSize
            // 
            this.labelSize.AccessibleDescription = null;
            this.labelSize.AccessibleName = null;
            resources.ApplyResources(this.labelSize, "labelSize");
            this.labelSize.Font = null;
            this.labelSize.Name = "labelSize";
            // 
            // tbSize
            // 
            this.tbSize.AccessibleDescription = null;
            this.tbSize.AccessibleName = null;
            resources.ApplyResources(this.tbSize, "tbSize");
            this.tbSize.BackgroundImage = null;
            this.tbSize.Font = null;
            this.tbSize.Name = "tbSize";
            // 
            // label14
            // 
            this.label14.AccessibleDescription = null;
            this.label14.AccessibleName = null;
            resources.ApplyResources(this.label14, "label14");
            this.label14.Font = null;
            this.label14.Name = "label14";
            // 
            // tbThickness
            // 
            this.tbThickness.AccessibleDescription = null;
            this.tbThickness.AccessibleName = null;
            resources.ApplyResources(this.tbThickness, "tbThickness");
            this.tbThickness.BackgroundImage = null;
            this.tbThickness.Font = null;
            this.tbThickness.Name = "tbThickness";
            // 
            // gbEntity
            // 
            this.gbEntity.AccessibleDescription = null;
            this.gbEntity.AccessibleName = null;
            resources.ApplyResources(this.gbEntity, "gbEntity");
            this.gbEntity.BackgroundImage = null;
            this.gbEntity.Controls.Add(this.chbVisible);
            this.gbEntity.Controls.Add(this.tbScale);
            this.gbEntity.Controls.Add(this.tbRotation);
            this.gbEntity.Controls.Add(this.labelScale);
            this.gbEntity.Controls.Add(this.label15);
            this.gbEntity.Controls.Add(this.label7);
            this.gbEntity.Font = null;
            this.gbEntity.Name = "gbEntity";
            this.gbEntity.TabStop = false;
            // 
            // chbVisible
            // 
            this.chbVisible.AccessibleDescription = null;
            this.chbVisible.AccessibleName = null;
            resources.ApplyResources(this.chbVisible, "chbVisible");
            this.chbVisible.BackgroundImage = null;
            this.chbVisible.Checked = true;
            this.chbVisible.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.chbVisible.Font = null;
            this.chbVisible.Name = "chbVisible";
            this.chbVisible.ThreeState = true;
            this.chbVisible.UseVisualStyleBackColor = true;
            // 
            // tbScale
            // 
            this.tbScale.AccessibleDescription = null;
            this.tbScale.AccessibleName = null;
            resources.ApplyResources(this.tbScale, "tbScale");
            this.tbScale.BackgroundImage = null;
            this.tbScale.Font = null;
            this.tbScale.Name = "tbScale";
            // 
            // tbRotation
            // 
            this.tbRotation.AccessibleDescription = null;
            this.tbRotation.AccessibleName = null;
            resources.ApplyResources(this.tbRotation, "tbRotation");
            this.tbRotation.BackgroundImage = null;
            this.tbRotation.Font = null;
            this.tbRotation.Name = "tbRotation";
            // 
            // labelScale
            // 
            this.labelScale.AccessibleDescription = null;
            this.labelScale.AccessibleName = null;
            resources.ApplyResources(this.labelScale, "labelScale");
            this.labelScale.Font = null;
            this.labelScale.Name = "labelScale";
            // 
            // label15
            // 
            this.label15.AccessibleDescription = null;
            this.label15.AccessibleName = null;
            resources.ApplyResources(this.label15, "label15");
            this.label15.Font = null;
            this.label15.Name = "label15";
            // 
            // label7
            // 
            this.label7.AccessibleDescription = null;
            this.label7.AccessibleName = null;
            resources.ApplyResources(this.label7, "label7");
            this.label7.Font = null;
            this.label7.Name = "label7";
            // 
            // butApply
            // 
            this.butApply.AccessibleDescription = null;
            this.butApply.AccessibleName = null;
            resources.ApplyResources(this.butApply, "butApply");
            this.butApply.BackgroundImage = null;
            this.butApply.Font = null;
            this.butApply.Name = "butApply";
            this.butApply.UseVisualStyleBackColor = true;
            this.butApply.Click += new System.EventHandler(this.butApply_Click);
            // 
            // butApplyDef
            // 
            this.butApplyDef.AccessibleDescription = null;
            this.butApplyDef.AccessibleName = null;
            resources.ApplyResources(this.butApplyDef, "butApplyDef");
            this.butApplyDef.BackgroundImage = null;
            this.butApplyDef.Font = null;
            this.butApplyDef.Name = "butApplyDef";
            this.butApplyDef.UseVisualStyleBackColor = true;
            this.butApplyDef.Click += new System.EventHandler(this.butApplyDef_Click);
            // 
            // butLoadDef
            // 
            this.butLoadDef.AccessibleDescription = null;
            this.butLoadDef.AccessibleName = null;
            resources.ApplyResources(this.butLoadDef, "butLoadDef");
            this.butLoadDef.BackgroundImage = null;
            this.butLoadDef.Font = null;
            this.butLoadDef.Name = "butLoadDef";
            this.butLoadDef.UseVisualStyleBackColor = true;
            this.butLoadDef.Click += new System.EventHandler(this.butLoadDef_Click);
            // 
            // gbPosition
            // 
            this.gbPosition.AccessibleDescription = null;
            this.gbPosition.AccessibleName = null;
            resources.ApplyResources(this.gbPosition, "gbPosition");
            this.gbPosition.BackgroundImage = null;
            this.gbPosition.Controls.Add(this.label10);
            this.gbPosition.Controls.Add(this.label9);
            this.gbPosition.Controls.Add(this.tbLocationZ);
            this.gbPosition.Controls.Add(this.label11);
            this.gbPosition.Controls.Add(this.tbLocationX);
            this.gbPosition.Controls.Add(this.tbLocationY);
            this.gbPosition.Font = null;
            this.gbPosition.Name = "gbPosition";
            this.gbPosition.TabStop = false;
            // 
            // label10
            // 
            this.label10.AccessibleDescription = null;
            this.label10.AccessibleName = null;
            resources.ApplyResources(this.label10, "label10");
            this.label10.Font = null;
            this.label10.Name = "label10";
            // 
            // label9
            // 
            this.label9.AccessibleDescription = null;
            this.label9.AccessibleName = null;
            resources.ApplyResources(this.label9, "label9");
            this.label9.Font = null;
            this.label9.Name = "label9";
            // 
            // tbLocationZ
            // 
            this.tbLocationZ.AccessibleDescription = null;
            this.tbLocationZ.AccessibleName = null;
            resources.ApplyResources(this.tbLocationZ, "tbLocationZ");
            this.tbLocationZ.BackgroundImage = null;
            this.tbLocationZ.Font = null;
            this.tbLocationZ.Name = "tbLocationZ";
            // 
            // label11
            // 
            this.label11.AccessibleDescription = null;
            this.label11.AccessibleName = null;
            resources.ApplyResources(this.label11, "label11");
            this.label11.Font = null;
            this.label11.Name = "label11";
            // 
            // tbLocationX
            // 
            this.tbLocationX.AccessibleDescription = null;
            this.tbLocationX.AccessibleName = null;
            resources.ApplyResources(this.tbLocationX, "tbLocationX");
            this.tbLocationX.BackgroundImage = null;
            this.tbLocationX.Font = null;
            this.tbLocationX.Name = "tbLocationX";
            // 
            // tbLocationY
            // 
            this.tbLocationY.AccessibleDescription = null;
            this.tbLocationY.AccessibleName = null;
            resources.ApplyResources(this.tbLocationY, "tbLocationY");
            this.tbLocationY.BackgroundImage = null;
            this.tbLocationY.Font = null;
            this.tbLocationY.Name = "tbLocationY";
            // 
            // cbTextStyle
            // 
            this.cbTextStyle.AccessibleDescription = null;
            this.cbTextStyle.AccessibleName = null;
            resources.ApplyResources(this.cbTextStyle, "cbTextStyle");
            this.cbTextStyle.BackgroundImage = null;
            this.cbTextStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTextStyle.Font = null;
            this.cbTextStyle.FormattingEnabled = true;
            this.cbTextStyle.Name = "cbTextStyle";
            // 
            // label3
            // 
            this.label3.AccessibleDescription = null;
            this.label3.AccessibleName = null;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Font = null;
            this.label3.Name = "label3";
            // 
            // labelTextStyle
            // 
            this.labelTextStyle.AccessibleDescription = null;
            this.labelTextStyle.AccessibleName = null;
            resources.ApplyResources(this.labelTextStyle, "labelTextStyle");
            this.labelTextStyle.Font = null;
            this.labelTextStyle.Name = "labelTextStyle";
            // 
            // label4
            // 
            this.label4.AccessibleDescription = null;
            this.label4.AccessibleName = null;
            resources.ApplyResources(this.label4, "label4");
            this.label4.Font = null;
            this.label4.Name = "label4";
            // 
            // cbLayer
            // 
            this.cbLayer.AccessibleDescription = null;
            this.cbLayer.AccessibleName = null;
            resources.ApplyResources(this.cbLayer, "cbLayer");
            this.cbLayer.BackgroundImage = null;
            this.cbLayer.Font = null;
            this.cbLayer.FormattingEnabled = true;
            this.cbLayer.Name = "cbLayer";
            this.cbLayer.Sorted = true;
            // 
            // tabGrid
            // 
            this.tabGrid.AccessibleDescription = null;
            this.tabGrid.AccessibleName = null;
            resources.ApplyResources(this.tabGrid, "tabGrid");
            this.tabGrid.BackgroundImage = null;
            this.tabGrid.Controls.Add(this.dgv);
            this.tabGrid.Controls.Add(this.butOk);
            this.tabGrid.Controls.Add(this.butCancel2);
            this.tabGrid.Font = null;
            this.tabGrid.Name = "tabGrid";
            this.tabGrid.UseVisualStyleBackColor = true;
            // 
            // dgv
            // 
            this.dgv.AccessibleDescription = null;
            this.dgv.AccessibleName = null;
            this.dgv.AllowUserToAddRows = false;
            this.dgv.AllowUserToDeleteRows = false;
            this.dgv.AllowUserToOrderColumns = true;
            resources.ApplyResources(this.dgv, "dgv");
            this.dgv.BackgroundImage = null;
            this.dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgv.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colVisible,
            this.colTag,
            this.colValue,
            this.colColor,
            this.colLayer,
            this.colTextStyle,
            this.colHeight,
            this.colVerticalMode,
            this.colHorizontalMode,
            this.colJustify,
            this.colRotation,
            this.colOblique,
            this.colThickness,
            this.colWidthFactor,
            this.colMirrorX,
            this.colMirrorY});
            this.dgv.Font = null;
            this.dgv.MultiSelect = false;
            this.dgv.Name = "dgv";
            this.dgv.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dgv.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellValueChanged);
            this.dgv.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_CellMouseUp);
            this.dgv.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgv_CellBeginEdit);
            this.dgv.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellDoubleClick);
            this.dgv.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellValidated);
            this.dgv.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_CellMouseDown);
            this.dgv.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgv_CellValidating);
            this.dgv.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgv_CellClick);
            this.dgv.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgv_CellMouseDoubleClick);
            this.dgv.CellErrorTextNeeded += new System.Windows.Forms.DataGridViewCellErrorTextNeededEventHandler(this.dgv_CellErrorTextNeeded);
            this.dgv.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgv_EditingControlShowing);
            this.dgv.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgv_DataError);
            this.dgv.SelectionChanged += new System.EventHandler(this.dgv_SelectionChanged);
            // 
            // butOk
            // 
            this.butOk.AccessibleDescription = null;
            this.butOk.AccessibleName = null;
            resources.ApplyResources(this.butOk, "butOk");
            this.butOk.BackgroundImage = null;
            this.butOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.butOk.Font = null;
            this.butOk.Image = lantara.datamngr.Properties.Resources.imageOk;
            this.butOk.Name = "butOk";
            this.butOk.UseVisualStyleBackColor = true;
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel2
            // 
            this.butCancel2.AccessibleDescription = null;
            this.butCancel2.AccessibleName = null;
            resources.ApplyResources(this.butCancel2, "butCancel2");
            this.butCancel2.BackgroundImage = null;
            this.butCancel2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel2.Font = null;
            this.butCancel2.Image = lantara.datamngr.Properties.Resources.imageCancel;
            this.butCancel2.Name = "butCancel2";
            this.butCancel2.UseVisualStyleBackColor = true;
            // 
            // colVisible
            // 
            this.colVisible.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.colVisible.Frozen = true;
            resources.ApplyResources(this.colVisible, "colVisible");
            this.colVisible.Name = "colVisible";
            this.colVisible.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colVisible.ThreeState = true;
            // 
            // colTag
            // 
            this.colTag.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colTag.Frozen = true;
            resources.ApplyResources(this.colTag, "colTag");
            this.colTag.Name = "colTag";
            this.colTag.ReadOnly = true;
            // 
            // colValue
            // 
            resources.ApplyResources(this.colValue, "colValue");
            this.colValue.Name = "colValue";
            // 
            // colColor
            // 
            this.colColor.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colColor.FillWeight = 50F;
            resources.ApplyResources(this.colColor, "colColor");
            this.colColor.Name = "colColor";
            // 
            // colLayer
            // 
            resources.ApplyResources(this.colLayer, "colLayer");
            this.colLayer.Name = "colLayer";
            this.colLayer.Sorted = true;
            // 
            // colTextStyle
            // 
            resources.ApplyResources(this.colTextStyle, "colTextStyle");
            this.colTextStyle.Name = "colTextStyle";
            this.colTextStyle.Sorted = true;
            // 
            // colHeight
            // 
            this.colHeight.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.colHeight, "colHeight");
            this.colHeight.Name = "colHeight";
            // 
            // colVerticalMode
            // 
            this.colVerticalMode.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.colVerticalMode, "colVerticalMode");
            this.colVerticalMode.Name = "colVerticalMode";
            // 
            // colHorizontalMode
            // 
            this.colHorizontalMode.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.colHorizontalMode, "colHorizontalMode");
            this.colHorizontalMode.Name = "colHorizontalMode";
            // 
            // colJustify
            // 
            this.colJustify.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.colJustify, "colJustify");
            this.colJustify.Name = "colJustify";
            this.colJustify.Sorted = true;
            // 
            // colRotation
            // 
            this.colRotation.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.colRotation, "colRotation");
            this.colRotation.Name = "colRotation";
            // 
            // colOblique
            // 
            this.colOblique.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.colOblique, "colOblique");
            this.colOblique.Name = "colOblique";
            // 
            // colThickness
            // 
            this.colThickness.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.colThickness, "colThickness");
            this.colThickness.Name = "colThickness";
            // 
            // colWidthFactor
            // 
            this.colWidthFactor.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.colWidthFactor, "colWidthFactor");
            this.colWidthFactor.Name = "colWidthFactor";
            // 
            // colMirrorX
            // 
            this.colMirrorX.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.colMirrorX, "colMirrorX");
            this.colMirrorX.Name = "colMirrorX";
            this.colMirrorX.ThreeState = true;
            // 
            // colMirrorY
            // 
            this.colMirrorY.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            resources.ApplyResources(this.colMirrorY, "colMirrorY");
            this.colMirrorY.Name = "colMirrorY";
            this.colMirrorY.ThreeState = true;
            // 
            // BlockPropertiesForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.butCancel;
            this.Controls.Add(this.tabs);
            this.Font = null;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BlockPropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.BlockPropertiesForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BlockPropertiesForm_FormClosed);
            this.tabs.ResumeLayout(false);
            this.tabTree.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.gbText.ResumeLayout(false);
            this.gbText.PerformLayout();
            this.gbEntity.ResumeLayout(false);
            this.gbEntity.PerformLayout();
            this.gbPosition.ResumeLayout(false);
            this.gbPosition.PerformLayout();
            this.tabGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgv)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
