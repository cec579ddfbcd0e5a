/*
 * Shows the values of a set of selected rows in a PropertyGrid and writes the user's edits back.
 * The constructor loads PropertySpec values from the rows object into m_aValues. Init copies them
 * into a PropertyBag, whose GetValue and SetValue handlers read and write that same list by name.
 * A grid edit marks the matching spec as changed and enables OK. OK sends each changed value
 * either to a data column or to a block attribute, for every handle of every row, and then
 * refreshes the selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;

using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows;

using Autodesk.AutoCAD.Runtime;
using lantara.datamngr.Autocad;

using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Data.OleDb;

using System.ComponentModel;


namespace lantara.datamngr.dman
{
	public class dmEditForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds every spec, including read-only ones hidden from the grid. The handlers below look
		/// specs up here by Name, and the first match wins.
		/// </summary>
		List<PropertySpec> m_aValues;
		CDmRowsObject      m_Rows;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PropertyGrid propGrid;
        private System.Windows.Forms.Button butOk;
        private System.Windows.Forms.Button butCancel;
        private System.Windows.Forms.CheckBox chbHideReadOnly;
        private System.Windows.Forms.Button butProperties;
        private System.Windows.Forms.ToolTip toolTip1;

		PropertyBag myProperties = new PropertyBag();

        public dmEditForm(CDmRowsObject pRows, List<DefaultValues> defaultValues)
		{

			gc.SetLanguage();
            
			InitializeComponent();

			try
			{
				m_Rows = pRows;
				m_aValues = pRows.GetPropertyValues(defaultValues);

				propGrid.SelectedObject = myProperties;

				// Only propGrid_PropertyValueChanged enables OK, and butProperties_Click uses that
				// state to decide whether to ask about saving.
				butOk.Enabled = false;

				Option.RestoreWindowStatus(this, "EditForm");

				myProperties.GetValue += new PropertySpecEventHandler(bag1_GetValue);
				myProperties.SetValue += new PropertySpecEventHandler(bag1_SetValue);

				// Setting Checked raises CheckedChanged, which calls Init, when the stored value
				// differs. The explicit Init covers the case where it does not.
				chbHideReadOnly.Checked = Option.GetLastBool("EditHideReadOnly");
				Init();


			}
			catch (System.Exception ex)
			{
				gc.DebugError(ex, "dmEditForm");
			}

		}
	

		/// <summary>
		/// Rebuilds the bag from m_aValues and skips null entries. Read-only specs are counted even
		/// when hidden, so the checkbox stays visible whenever any exist. For example, with 5 specs
		/// of which 2 are read-only and the box checked, the grid shows 3.
		/// </summary>
		private void Init()
		{
			myProperties.Properties.Clear();

			int iRO = 0;

			foreach (PropertySpec p in m_aValues)
			{
				if (p!=null)
				{
					if (p.ReadOnly) iRO++;
					if (!chbHideReadOnly.Checked || !p.ReadOnly)
					{
						myProperties.Properties.Add(p);
					}
				}
			}

			chbHideReadOnly.Visible = iRO>0;

			propGrid.Refresh();

		}

        public PropertyBag Properties
        {
            get { return myProperties; }
        }

		private void butOk_Click(object sender, System.EventArgs e)
		{
			Option.SaveWindowStatus(this, "EditForm");
			Option.SetLast("EditHideReadOnly", chbHideReadOnly.Checked);

			Cursor oldCursor  = Cursor.Current;
			Cursor.Current    = Cursors.WaitCursor;

			try
        	{
				// A spec with an empty Tag is keyed by its own name. Otherwise it is keyed by the
				// tag name derived from its formula. Both dictionaries ignore case, so keys
				// differing only in case collide; Add then throws into the catch before anything
				// is written.
				Dictionary<string,string> _formulaDictionary   = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				Dictionary<string,string> _columnDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

				foreach (PropertySpec pro in myProperties.Properties)
				{
					if (pro.Changed)
					{
						string formula = pro.Tag as string;
						if (String.IsNullOrEmpty(formula)) formula = "";

						gc.DebugMsg(pro.Name + " strFormula=" + formula + "  " + CAttrib.Formula2TagName(formula) + "=" + pro.Value.ToString());

						if (String.IsNullOrEmpty(formula)){
							_columnDictionary.Add(pro.Name, pro.Value.ToString());
						} else {
							_formulaDictionary.Add(CAttrib.Formula2TagName(formula), pro.Value.ToString());
						}

					}

				}

				gc.DebugMsg("butOk_Click START  ");
				
				List<CDmColumn> aStructure = null;

				// Column values are written only when gc.DmForm exists and a column changed. The
				// table structure is fetched once and reused for all rows. Attributes are set for
				// every handle.
				foreach (CDmRowObjectMulti rowsobject in m_Rows.Rows)
				{
					int nFileId = rowsobject.FileId;
					
					foreach (long lAutocadHandle in rowsobject.Handles)
					{
						if (gc.DmForm!=null && _columnDictionary.Count > 0)
						{
							if (aStructure == null)
								aStructure = dbUtil.DmGetStructure(gc.DmForm.CurrentDmTableName);

							gc.DmForm.SetRowValues(nFileId, lAutocadHandle, aStructure, _columnDictionary);
                        }

                        acadUtil.SetAttributes(rowsobject.File, lAutocadHandle, _formulaDictionary);
                    }
				}

				dbUtil.RefreshSelected(null, m_Rows);

                gc.DebugMsg("butOk_Click STOP  ");

			}
            catch (System.Exception ex) 
            { 
                gc.DebugError(ex, "dmEditForm_OK"); 
            }



            // Runs after the catch, so the cursor is restored even on failure. The form closes
            // through butOk's DialogResult.
            System.Windows.Forms.Cursor.Current = oldCursor;
		}


		private void propGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			butOk.Enabled = true;

			// The old and new values may be null; concatenation shows a null value as empty.
			gc.DebugMsg("PropertyValueChanged " + e.ChangedItem.Label + "=" + e.OldValue + " => " + e.ChangedItem.Value);

			foreach (PropertySpec p in m_aValues)
			{
				// Matches the grid label against the spec name and stops at the first hit.
				if (p.Name.Equals(e.ChangedItem.Label))
				{
					p.Value = e.ChangedItem.Value;
					p.Changed = true;
					return;
				}
			}
		}

    
		/// <summary>
		/// If no spec matches, e.Value is left as it was. Exceptions are swallowed.
		/// </summary>
		void bag1_GetValue(object sender, PropertySpecEventArgs e)
		{
			try
			{
				foreach (PropertySpec p in m_aValues)
				{
					if (p.Name.Equals(e.Property.Name))
					{
						e.Value = p.Value;
						break;
					}
				}
			}
			catch
			{
			}
		}
    
		void bag1_SetValue(object sender, PropertySpecEventArgs e)
		{

			try
			{

				foreach (PropertySpec p in m_aValues)
				{
					if (p.Name.Equals(e.Property.Name))
					{
						// Does not set Changed; only propGrid_PropertyValueChanged does, so only
						// grid edits reach butOk_Click.
						p.Value = e.Value;
						break;
					}
				}
			}
			catch
			{
			}
		}
    
		private void chbHideReadOnly_CheckedChanged(object sender, System.EventArgs e)
		{
			Init();
		}

		private void butProperties_Click(object sender, System.EventArgs e)
		{

			// Defaults to No, so with no edits the form closes at once. Yes saves first, and
			// Cancel returns and keeps the form open.
			DialogResult res = DialogResult.No;
			if (butOk.Enabled)
			{
				res = su.YesNoCancel(this, gc.S("Save_your_changes"));
			}

			if (res == DialogResult.Yes)
			{
				butOk_Click(sender, e);
			}
			else if (res != DialogResult.No) return;

			Close();

			// This form is already closed; the block dialog gets the same rows and runs modally
			// inside the culture override scope.
			using (new MyCultureOverride())
			{
				BlockPropertiesForm f = new BlockPropertiesForm(m_Rows);

				f.ShowDialog();
			}
		}

		#region Windows Form Designer generated code

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(dmEditForm));
            this.propGrid = new System.Windows.Forms.PropertyGrid();
            this.butOk = new System.Windows.Forms.Button();
            this.butCancel = new System.Windows.Forms.Button();
            this.chbHideReadOnly = new System.Windows.Forms.CheckBox();
            this.butProperties = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // propGrid
            // 
            this.propGrid.AccessibleDescription = null;
            this.propGrid.AccessibleName = null;
            resources.ApplyResources(this.propGrid, "propGrid");
            this.propGrid.BackgroundImage = null;
            this.propGrid.Font = null;
            this.propGrid.Name = "propGrid";
            this.toolTip1.SetToolTip(this.propGrid, resources.GetString("propGrid.ToolTip"));
            this.propGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propGrid_PropertyValueChanged);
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
            this.toolTip1.SetToolTip(this.butOk, resources.GetString("butOk.ToolTip"));
            this.butOk.UseVisualStyleBackColor = true;
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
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
            this.toolTip1.SetToolTip(this.butCancel, resources.GetString("butCancel.ToolTip"));
            this.butCancel.UseVisualStyleBackColor = true;
            // 
            // chbHideReadOnly
            // 
            this.chbHideReadOnly.AccessibleDescription = null;
            this.chbHideReadOnly.AccessibleName = null;
            resources.ApplyResources(this.chbHideReadOnly, "chbHideReadOnly");
            this.chbHideReadOnly.BackgroundImage = null;
            this.chbHideReadOnly.Font = null;
            this.chbHideReadOnly.Name = "chbHideReadOnly";
            this.toolTip1.SetToolTip(this.chbHideReadOnly, resources.GetString("chbHideReadOnly.ToolTip"));
            this.chbHideReadOnly.UseVisualStyleBackColor = true;
            this.chbHideReadOnly.CheckedChanged += new System.EventHandler(this.chbHideReadOnly_CheckedChanged);
            // 
            // butProperties
            // 
            this.butProperties.AccessibleDescription = null;
            this.butProperties.AccessibleName = null;
            resources.ApplyResources(this.butProperties, "butProperties");
            this.butProperties.BackgroundImage = null;
            this.butProperties.Font = null;
            this.butProperties.Name = "butProperties";
            this.toolTip1.SetToolTip(this.butProperties, resources.GetString("butProperties.ToolTip"));
            this.butProperties.UseVisualStyleBackColor = true;
            this.butProperties.Click += new System.EventHandler(this.butProperties_Click);
            // 
            // dmEditForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.butProperties);
            this.Controls.Add(this.chbHideReadOnly);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.propGrid);
            this.Font = null;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "dmEditForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion


	}
}
