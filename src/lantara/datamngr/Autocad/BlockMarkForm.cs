/*
 * Collects the settings for a block mark (shape, colour, layer, width, size and placement) and
 * keeps them between uses. The constructor takes the drawing path from the first row and calls
 * Init, which fills the controls from defaults, then saved options, then a mark already in the
 * drawing. The caller reads the choices through the public properties. butOk_Click writes them
 * back under one option section, so the next Init starts from them. The chosen colour lives in
 * butColor.Tag, which SetColorBut writes and which Color, butColor_Click and butOk_Click read.
 */
using System.Resources;
namespace lantara.datamngr.Autocad
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Collections.Generic;
    using Autodesk.AutoCAD.Colors;
    using Autodesk.AutoCAD.DatabaseServices;

    public class BlockMarkForm : Form
    {
	    /// <summary>
	    /// Option section shared by Init and butOk_Click. Values saved under one name are not found
	    /// under another.
	    /// </summary>
	    private string m_strSection = "BlockMark";

	    /// <summary>
	    /// Rows supplied by the caller. Only the first row's file and first handle are read; the
	    /// count is shown in tbCount.
	    /// </summary>
	    private CDmRowsObject m_pRows;

	    /// <summary>
	    /// Path of the drawing. It is used both to list layers and to open the database for the
	    /// existing mark.
	    /// </summary>
	    private string m_sFile;

	    private IContainer components;

	    private Button butCancel;

	    private Button butOk;

	    private GroupBox groupBox1;

	    private GroupBox groupBox2;

	    private Label label1;

	    private ComboBox cbType;

	    private GroupBox groupBox3;

	    private RadioButton rbInsertPoint;

	    private RadioButton rbExtents;

	    private Label label3;

	    private Label labelSize;

	    private ComboBox cbLayer;

	    private TextBox tbThickness;

	    private Label label4;

	    private CheckBox chbKeepOldMark;

	    private Label label2;

	    public TextBox tbSize;

	    private TextBox tbCount;

	    private Label label5;

	    /// <summary>
	    /// Its Tag holds the chosen Autodesk Color, which the Color property and butOk_Click read
	    /// back.
	    /// </summary>
	    public Button butColor;

	    /// <summary>
	    /// pRows must hold at least one row, because the drawing file is read from its first row
	    /// here.
	    /// </summary>
	    public BlockMarkForm(CDmRowsObject pRows)
        {
            m_pRows = pRows;
            m_sFile = m_pRows.Rows[0].File;
            gc.SetLanguage();
            InitializeComponent();
            // tbCount is read-only, so this only reports how many rows the dialog will act on.
            tbCount.Text = pRows.Count.ToString();
            // Init must run after InitializeComponent because it fills controls created there.
            Init();
        }

	    /// <summary>
	    /// Values are filled in three layers, each overriding the last: built-in defaults, then
	    /// saved options, then an existing mark on the first row's first handle.
	    /// </summary>
	    private void Init()
        {
            try
            {
                cbType.Items.Add("Box");
                cbType.Items.Add("Ring");
                List<string> layers = acadUtil.GetLayers(m_sFile);
                // The empty entry sorts first, because the layer list is sorted.
                cbLayer.Items.Add("");
                foreach (string str in layers)
                {
                    cbLayer.Items.Add(str);
                }
                // Index 0 is Box and 1 is Ring. EntityType returns this index and butOk_Click
                // saves it.
                cbType.SelectedIndex = 0;
                rbExtents.Checked = true;
                tbThickness.Text = "100";
                tbSize.Text = "1000";
                // With a null colour, SetColorBut rebuilds one from index 256, the ACI ByLayer
                // index, so the default colour is ByLayer.
                SetColorBut(256, null);
                string sLayer = "0";
                // Saved settings are used only if a Type was ever stored. Otherwise the defaults
                // stand, with layer "0".
                if (!string.IsNullOrEmpty(Option.Get(m_strSection, "Type")))
                {
                    // The list holds only two entries, so a stored index other than 0 or 1 throws,
                    // and the outer catch then skips the rest of Init.
                    cbType.SelectedIndex = Option.GetInt(m_strSection, "Type");
                    // If the stored text yields no colour, SetColorBut falls back to index 256
                    // again.
                    SetColorBut(256, PropEnt.StringToColor(Option.Get(m_strSection, "Color"), Option.Get(m_strSection, "Color")));
                    sLayer = Option.Get(m_strSection, "Layer");
                    tbThickness.Text = Option.Get(m_strSection, "Thickness");
                    tbSize.Text = Option.Get(m_strSection, "Size");
                    if (Option.GetBool(m_strSection, "InsertPoint"))
                    {
                        rbInsertPoint.Checked = true;
                    }
                    else
                    {
                        rbExtents.Checked = true;
                    }
                }
                // A saved layer that the drawing lacks is still added, so the text can show it.
                if (!cbLayer.Items.Contains(sLayer))
                {
                    cbLayer.Items.Add(sLayer);
                }
                cbLayer.Text = sLayer;
                // With no file, no rows or no handle, the dialog keeps its defaults and saved
                // values.
                if (string.IsNullOrEmpty(m_sFile) || m_pRows.Rows.Count == 0)
                {
                    return;
                }
                if (m_pRows.Rows[0].Handles.Count == 0)
                {
                    return;
                }
                var database = acad.DwgPath2Database(m_sFile);
                long handle = m_pRows.Rows[0].Handles[0];
                // Marks are looked up by the handle of the first row only. The other rows do not
                // affect the values shown.
                List<ObjectId> blockMarks = acadUtil.GetBlockMarks(database, handle);
                if (blockMarks.Count == 0)
                {
                    return;
                }
                // The transaction is only read from and is never committed, so disposing it leaves
                // the drawing unchanged.
                using (var transaction = database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Only the first id that opens as an Entity is read. The loop stops after
                        // it.
                        foreach (ObjectId id in blockMarks)
                        {
                            // Passing false skips erased objects. Ids that are not entities come
                            // back as null and are passed over.
                            Entity entity = transaction.GetObject(id, OpenMode.ForRead, false) as Entity;
                            if (!(entity == null))
                            {
                                // The entity's Color is never null here, so the index is not used
                                // to rebuild it.
                                SetColorBut(entity.ColorIndex, entity.Color);
                                cbLayer.Text = entity.Layer;
                                Polyline polyline = entity as Polyline;
                                if (polyline != null)
                                {
                                    // Width comes from vertex 0. Any bulge means Ring. Size is the
                                    // start-to-end distance rounded to an integer, for example
                                    // 999.6 gives 1000.
                                    tbThickness.Text = polyline.GetStartWidthAt(0).ToString();
                                    if (polyline.HasBulges)
                                    {
                                        cbType.SelectedIndex = 1;
                                    }
                                    tbSize.Text = Convert.ToInt32(polyline.EndPoint.DistanceTo(polyline.StartPoint)).ToString();
                                }
                                // The entity is disposed before the break, because the loop ends
                                // here.
                                entity.Dispose();
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // On failure the fields keep the values set before the mark was read.
                        gc.DebugError(ex, "MarkErase");
                    }
                }
            }
            catch (Exception ex2)
            {
                // Any failure before the transaction, such as a bad saved Type or an unreadable
                // drawing, is only logged. The form still opens with whatever was set up to that
                // point.
                gc.DebugError(ex2, "Init");
            }
        }

	    public string Layer
	    {
		    get
		    {
			    return cbLayer.Text;
		    }
	    }

	    public Color Color
	    {
		    get
		    {
			    // Null when SetColorBut has never stored a colour.
			    return butColor.Tag as Color;
		    }
	    }

	    public int ColorIndex
	    {
		    get
		    {
                if (Color != null)
                {
                    return Color.ColorIndex;
                }
                // Used when the button holds no Color.
                return 256;
		    }
	    }

	    public bool KeepOldMarks
	    {
		    get
		    {
			    return chbKeepOldMark.Checked;
		    }
	    }

	    public bool AroundInsertPoint
	    {
		    get
		    {
			    return rbInsertPoint.Checked;
		    }
	    }

	    public double Thickness
	    {
		    get
		    {
			    return su.String2Double(tbThickness.Text);
		    }
	    }

	    public double Dimension
	    {
		    get
		    {
			    // This is read even when the size box is hidden in extents mode. It then holds the
			    // saved or default value.
			    return su.String2Double(tbSize.Text);
		    }
	    }

	    public int EntityType
	    {
		    get
		    {
			    return cbType.SelectedIndex;
		    }
	    }

	    private void cbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // cbType is a drop-down list, so the index is 0, 1 or -1. Anything but 1 gets the box
            // wording.
            if (cbType.SelectedIndex == 1)
            {
                labelSize.Text = "Diameter";
                return;
            }
            labelSize.Text = "Box Size";
        }

	    /// <summary>
	    /// This handler is wired to both radio buttons. Size is shown only for insert-point marks.
	    /// </summary>
	    private void rbInsertPoint_CheckedChanged(object sender, EventArgs e)
        {
            // Init checks rbExtents at startup, which fires this and hides the size fields unless
            // insert point was saved.
            labelSize.Visible = rbInsertPoint.Checked;
            tbSize.Visible = rbInsertPoint.Checked;
        }

	    /// <summary>
	    /// These keys are read back by Init on the next open. Text fields are stored as typed.
	    /// KeepOldMarks is not stored, so it starts unchecked each time.
	    /// </summary>
	    private void butOk_Click(object sender, EventArgs e)
        {
            // This runs before the dialog closes with OK, because the button also carries
            // DialogResult.OK. No value is validated first.
            Option.Set(m_strSection, "Type", cbType.SelectedIndex);
            // The Tag may hold no Color, in which case null is passed to ColorToString.
            Option.Set(m_strSection, "Color", PropEnt.ColorToString(butColor.Tag as Color));
            Option.Set(m_strSection, "Layer", cbLayer.Text);
            Option.Set(m_strSection, "Thickness", tbThickness.Text);
            Option.Set(m_strSection, "Size", tbSize.Text);
            Option.Set(m_strSection, "InsertPoint", rbInsertPoint.Checked);
        }

	    /// <summary>
	    /// A null colour is rebuilt from the index. If that is also null, the button stays
	    /// unchanged.
	    /// </summary>
	    private void SetColorBut(int iColorIndex, Color ac)
        {
            if (ac == null)
            {
                // The index is passed as text for both arguments. For example, 256 becomes "256",
                // "256".
                ac = PropEnt.StringToColor(iColorIndex.ToString(), iColorIndex.ToString());
            }
            if (ac == null)
            {
                return;
            }
            butColor.Tag = ac;
            butColor.Text = BlockPropertiesForm.GetColorButText(ac);
            // ByBlock and ByLayer have no own colour value, so they are shown on white.
            if (ac.IsByBlock || ac.IsByLayer)
            {
                butColor.BackColor = System.Drawing.Color.White;
                return;
            }
            // Only true colours and index colours reach this line, and ColorValue gives their
            // screen colour.
            butColor.BackColor = ac.ColorValue;
        }

	    private void butColor_Click(object sender, EventArgs e)
        {
            // The dialog opens on the current colour and button text.
            Color color = BlockPropertiesForm.GetColorDialog(butColor.Tag as Color, butColor.Text);
            // If the dialog returns null, the colour is rebuilt from index 0.
            SetColorBut(0, color);
        }

	    /// <summary>
	    /// Frees the designer components before the base form is disposed.
	    /// </summary>
	    protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

	    private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlockMarkForm));
            butCancel = new Button();
            butOk = new Button();
            groupBox1 = new GroupBox();
            tbCount = new TextBox();
            label5 = new Label();
            groupBox2 = new GroupBox();
            butColor = new Button();
            chbKeepOldMark = new CheckBox();
            tbSize = new TextBox();
            tbThickness = new TextBox();
            groupBox3 = new GroupBox();
            rbExtents = new RadioButton();
            rbInsertPoint = new RadioButton();
            label3 = new Label();
            label4 = new Label();
            labelSize = new Label();
            label2 = new Label();
            label1 = new Label();
            cbLayer = new ComboBox();
            cbType = new ComboBox();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox3.SuspendLayout();
            SuspendLayout();
            // 
            // butCancel
            // 
            butCancel.AccessibleDescription = null;
            butCancel.AccessibleName = null;
            resources.ApplyResources(butCancel, "butCancel");
            butCancel.BackgroundImage = null;
            butCancel.DialogResult = DialogResult.Cancel;
            butCancel.Font = null;
            butCancel.Image = datamngr.Properties.Resources.imageCancel;
            butCancel.Name = "butCancel";
            butCancel.UseVisualStyleBackColor = true;
            // 
            // butOk
            // 
            butOk.AccessibleDescription = null;
            butOk.AccessibleName = null;
            resources.ApplyResources(butOk, "butOk");
            butOk.BackgroundImage = null;
            butOk.DialogResult = DialogResult.OK;
            butOk.Font = null;
            butOk.Image = datamngr.Properties.Resources.imageOk;
            butOk.Name = "butOk";
            butOk.UseVisualStyleBackColor = true;
            butOk.Click += new EventHandler(butOk_Click);
            // 
            // groupBox1
            // 
            groupBox1.AccessibleDescription = null;
            groupBox1.AccessibleName = null;
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.BackgroundImage = null;
            groupBox1.Controls.Add(tbCount);
            groupBox1.Controls.Add(label5);
            groupBox1.Font = null;
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // tbCount
            // 
            tbCount.AccessibleDescription = null;
            tbCount.AccessibleName = null;
            resources.ApplyResources(tbCount, "tbCount");
            tbCount.BackgroundImage = null;
            tbCount.Font = null;
            tbCount.Name = "tbCount";
            tbCount.ReadOnly = true;
            // 
            // label5
            // 
            label5.AccessibleDescription = null;
            label5.AccessibleName = null;
            resources.ApplyResources(label5, "label5");
            label5.Font = null;
            label5.Name = "label5";
            // 
            // groupBox2
            // 
            groupBox2.AccessibleDescription = null;
            groupBox2.AccessibleName = null;
            resources.ApplyResources(groupBox2, "groupBox2");
            groupBox2.BackgroundImage = null;
            groupBox2.Controls.Add(butColor);
            groupBox2.Controls.Add(chbKeepOldMark);
            groupBox2.Controls.Add(tbSize);
            groupBox2.Controls.Add(tbThickness);
            groupBox2.Controls.Add(groupBox3);
            groupBox2.Controls.Add(label3);
            groupBox2.Controls.Add(label4);
            groupBox2.Controls.Add(labelSize);
            groupBox2.Controls.Add(label2);
            groupBox2.Controls.Add(label1);
            groupBox2.Controls.Add(cbLayer);
            groupBox2.Controls.Add(cbType);
            groupBox2.Font = null;
            groupBox2.Name = "groupBox2";
            groupBox2.TabStop = false;
            // 
            // butColor
            // 
            butColor.AccessibleDescription = null;
            butColor.AccessibleName = null;
            resources.ApplyResources(butColor, "butColor");
            butColor.BackColor = System.Drawing.Color.White;
            butColor.BackgroundImage = null;
            butColor.Cursor = Cursors.Hand;
            butColor.Font = null;
            butColor.Name = "butColor";
            butColor.UseVisualStyleBackColor = false;
            butColor.Click += new EventHandler(butColor_Click);
            // 
            // chbKeepOldMark
            // 
            chbKeepOldMark.AccessibleDescription = null;
            chbKeepOldMark.AccessibleName = null;
            resources.ApplyResources(chbKeepOldMark, "chbKeepOldMark");
            chbKeepOldMark.BackgroundImage = null;
            chbKeepOldMark.Font = null;
            chbKeepOldMark.Name = "chbKeepOldMark";
            chbKeepOldMark.UseVisualStyleBackColor = true;
            // 
            // tbSize
            // 
            tbSize.AccessibleDescription = null;
            tbSize.AccessibleName = null;
            resources.ApplyResources(tbSize, "tbSize");
            tbSize.BackgroundImage = null;
            tbSize.Font = null;
            tbSize.Name = "tbSize";
            // 
            // tbThickness
            // 
            tbThickness.AccessibleDescription = null;
            tbThickness.AccessibleName = null;
            resources.ApplyResources(tbThickness, "tbThickness");
            tbThickness.BackgroundImage = null;
            tbThickness.Font = null;
            tbThickness.Name = "tbThickness";
            // 
            // groupBox3
            // 
            groupBox3.AccessibleDescription = null;
            groupBox3.AccessibleName = null;
            resources.ApplyResources(groupBox3, "groupBox3");
            groupBox3.BackgroundImage = null;
            groupBox3.Controls.Add(rbExtents);
            groupBox3.Controls.Add(rbInsertPoint);
            groupBox3.Font = null;
            groupBox3.Name = "groupBox3";
            groupBox3.TabStop = false;
            // 
            // rbExtents
            // 
            rbExtents.AccessibleDescription = null;
            rbExtents.AccessibleName = null;
            resources.ApplyResources(rbExtents, "rbExtents");
            rbExtents.BackgroundImage = null;
            rbExtents.Font = null;
            rbExtents.Name = "rbExtents";
            rbExtents.TabStop = true;
            rbExtents.UseVisualStyleBackColor = true;
            rbExtents.CheckedChanged += new EventHandler(rbInsertPoint_CheckedChanged);
            // 
            // rbInsertPoint
            // 
            rbInsertPoint.AccessibleDescription = null;
            rbInsertPoint.AccessibleName = null;
            resources.ApplyResources(rbInsertPoint, "rbInsertPoint");
            rbInsertPoint.BackgroundImage = null;
            rbInsertPoint.Font = null;
            rbInsertPoint.Name = "rbInsertPoint";
            rbInsertPoint.TabStop = true;
            rbInsertPoint.UseVisualStyleBackColor = true;
            rbInsertPoint.CheckedChanged += new EventHandler(rbInsertPoint_CheckedChanged);
            // 
            // label3
            // 
            label3.AccessibleDescription = null;
            label3.AccessibleName = null;
            resources.ApplyResources(label3, "label3");
            label3.Font = null;
            label3.Name = "label3";
            // 
            // label4
            // 
            label4.AccessibleDescription = null;
            label4.AccessibleName = null;
            resources.ApplyResources(label4, "label4");
            label4.Font = null;
            label4.Name = "label4";
            // 
            // labelSize
            // 
            labelSize.AccessibleDescription = null;
            labelSize.AccessibleName = null;
            resources.ApplyResources(labelSize, "labelSize");
            labelSize.Font = null;
            labelSize.Name = "labelSize";
            // 
            // label2
            // 
            label2.AccessibleDescription = null;
            label2.AccessibleName = null;
            resources.ApplyResources(label2, "label2");
            label2.Font = null;
            label2.Name = "label2";
            // 
            // label1
            // 
            label1.AccessibleDescription = null;
            label1.AccessibleName = null;
            resources.ApplyResources(label1, "label1");
            label1.Font = null;
            label1.Name = "label1";
            // 
            // cbLayer
            // 
            cbLayer.AccessibleDescription = null;
            cbLayer.AccessibleName = null;
            resources.ApplyResources(cbLayer, "cbLayer");
            cbLayer.BackgroundImage = null;
            cbLayer.Font = null;
            cbLayer.FormattingEnabled = true;
            cbLayer.Name = "cbLayer";
            cbLayer.Sorted = true;
            // 
            // cbType
            // 
            cbType.AccessibleDescription = null;
            cbType.AccessibleName = null;
            resources.ApplyResources(cbType, "cbType");
            cbType.BackgroundImage = null;
            cbType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbType.Font = null;
            cbType.FormattingEnabled = true;
            cbType.Name = "cbType";
            cbType.SelectedIndexChanged += new EventHandler(cbType_SelectedIndexChanged);
            // 
            // BlockMarkForm
            // 
            AcceptButton = butOk;
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = null;
            CancelButton = butCancel;
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            Controls.Add(butCancel);
            Controls.Add(butOk);
            Font = null;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = null;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BlockMarkForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            ResumeLayout(false);
        }
    }
}
