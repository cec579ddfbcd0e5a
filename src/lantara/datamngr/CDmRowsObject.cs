using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Windows.Forms;

namespace lantara.datamngr
{
	/// <summary>
	/// Collects selected grid rows grouped by drawing file and builds one property list across all
	/// of them.
	/// </summary>
	public class CDmRowsObject
	{
		IList columns; //obsahuje zoznam stlpcov

		//Pre multidoc zoznam reprezentuje zoznam suborov. Kazdy subor moze obsahovat viac informacnych riadkov.
		List<CDmRowObjectMulti> aRows = new List<CDmRowObjectMulti>();

		public CDmRowsObject(IList _columns) {
			columns = _columns;
		}


		/// <summary>
		/// Prida riadok a vrati objekt, do ktoreho sa prida.
		/// </summary>
		/// <returns></returns>
		public CDmRowObjectMulti Add(DataGridViewRow row) {
			// Rows with no drawing file id are not added, and null is returned for them.
			string strFileId = dm.GetCellValue(row,dbUtil.DmColumnDwgId);
			if (string.IsNullOrEmpty(strFileId)) return null;
			string strFile = dm.GetDwgPath(row);

			foreach (CDmRowObjectMulti row2 in aRows) {
				// Files are matched by the integer value of the id, so "7" and "07" fall into the
				// same group.
				if (su.String2Int(strFileId) == row2.FileId) {
					row2.Add(row);
					return row2;
				}
			}
				
			CDmRowObjectMulti newRow = new CDmRowObjectMulti(strFile, strFileId, row);
			aRows.Add(newRow);
			return newRow;
		}

        public IList Columns { get { return columns;}}


		public bool IsReadOnly(string strColumn, int iRow) {
			try {
                // A negative row index is treated as read-only.
                if (iRow < 0) return true;
                // The row index runs across all file groups in order. A row index beyond
                // all groups is reported as editable.
                foreach (CDmRowObjectMulti row2 in aRows) {
                    if (iRow < row2.Count) return dm.IsReadOnly(row2.GetGridRow(iRow).Cells[strColumn]);
                    iRow -= row2.Count;
                }
			} catch (Exception ex) {
				gc.DebugMsg("IsEditable: " + ex.Message);
			}
			return false;
		}

        /// <summary>
        /// Prevyedie tagy atributov na mena atributov.
        /// </summary>
        /// <returns></returns>
        public List<string> ColumnFormulas {
            get {
                List<string> columns1 = new List<string>();
                foreach (DataGridViewColumn dataGridViewColumn in columns) {
                    // Columns whose Tag is not a string are skipped, so this list can be shorter
                    // than Columns.
                    if (dataGridViewColumn!=null && (dataGridViewColumn.Tag is string)) columns1.Add(CAttrib.Formula2TagName(dataGridViewColumn.Tag as string));
                }
                return columns1;
            }
        }

        public List<CDmRowObjectMulti> Rows {
            get {return aRows;}
        }

        public List<string> GetIds() {
            List<string> aIds = new List<string>();
            // Ids are concatenated file by file, in the order the groups were created.
            foreach (CDmRowObjectMulti row in aRows) aIds.AddRange(row.Ids);
            return aIds;
        }

        /// <summary>
        /// Vrati celkovy pocet informacnych riadkov za vsetky dwg subory.
        /// </summary>
        public int Count {
            // Sum of rows over all files. For example, files with 2 and 3 rows give 5.
            get {
                int iCount = 0;
                foreach (CDmRowObjectMulti row in aRows) iCount += row.Count;
                return iCount;
            }
        }

        /// <summary>
        /// Vrati PropertySpec pre undoEtitor.
        /// Plnym reprezentacou zhromazdenych dat.
        /// Ak nejake informacne riadky obsahuju ten isty stlpec, tak
        /// funkcia zhodnoti, ci obsahuje rozne hodnoty a ak hej, vrati vsade pre tento atribut
        /// hodnotu buble - potlacenie takeho atributu v undoEdit.
        /// Vysvetlenie: ak su dva rozne atributy s tym isthym nazvom (s rozneymi hodnotami), 
        /// tak ako to mam vypisat do undo editora? Ak obsahuju zhodne hodnoty, tak nazov atributu sa vypise.
        /// </summary>
        public List<PropertySpec> GetPropertyValues(List<DefaultValues> defaultValues) {
            gc.DebugMsg("GetPropertyValues");
            // The combo box lists are cleared first so that lists from an earlier call are not
            // carried over.
            clsPropertyComboBox.Reset(); //Vymazat zoznaamy v poperty grid
            List<PropertySpec> propertyGrids = new List<PropertySpec>();
            try {
                if (columns.Count == 0) return propertyGrids;
                PropertySpec propertyGrid;

                foreach (DataGridViewColumn dataGridViewColumn in columns) {
                    // Hidden columns and system columns are not offered for editing.
                    if (dataGridViewColumn == null || !dataGridViewColumn.Visible) continue;
                    string columnName = dataGridViewColumn.Name;
                    if (dbUtil.IsDmSystemColumn(columnName)) continue;
                    string columnValue = null;
                    bool bReadOnly = false;
                    DataGridViewCell cell = null; 
                    foreach (CDmRowObjectMulti row2 in aRows) {
                        foreach (DataGridViewRow row in row2.GridRows) {
                            string columnValue1 = dm.GetCellValue(row, columnName);
                            // A column becomes read-only if its cell is read-only in any selected
                            // row, not only in the first row.
                            if (!bReadOnly) bReadOnly = dm.IsReadOnly(row.Cells[dataGridViewColumn.Name]);
                            // The first row's cell is the one used to look up the pick list for
                            // this column.
                            if (cell == null) cell = row.Cells[dataGridViewColumn.Name];
                            if (columnValue == null) {
                                columnValue = columnValue1;
                            } else if (!columnValue.Equals(columnValue1)) {
                                columnValue = dm.VAL_VARIOUS;
                                if (bReadOnly) break;
                            }
                        }
                        if (bReadOnly && columnValue != null && columnValue.Equals(dm.VAL_VARIOUS)) break;
                    }
                    // With no rows at all, the column shows an empty value.
                    if (columnValue == null) columnValue = "";

                    List<string> aList = null;
                    if (cell != null && defaultValues != null) {
                        bool ret = !bReadOnly;
                        aList = DefaultValues.GetList(defaultValues, cell, ref ret);
                    }

                    string category = dm.GetCategory(dataGridViewColumn);

                    // A non-empty pick list turns the property into a combo box. Keys are numbered
                    // "key1", "key2" and so on, in list order.
                    if (aList != null && aList.Count > 0) {
                        string addComboBox = clsPropertyComboBox.addComboBox("PropertyGrid", columnName, category, false);
                        int i = 0;
                        foreach (var s in aList) {
                            i++;
                            clsPropertyComboBox.addValue(addComboBox, "key"+i, s);
                        }
                        propertyGrid = new PropertySpec(columnName, typeof(clsPropertyComboBox.UITypeComboBox), category, dataGridViewColumn.ToolTipText, columnValue, typeof(clsPropertyComboBox.UITypeComboBox), typeof(clsPropertyComboBox.UITypeComboBox));
                    } else {
                        propertyGrid = new PropertySpec(columnName, typeof(string), category, dataGridViewColumn.ToolTipText, columnValue);
                    }
                    if (bReadOnly) propertyGrid.ReadOnly = true;
                    propertyGrid.Tag = dataGridViewColumn.Tag;
                    propertyGrids.Add(propertyGrid);
                }
            } catch (Exception ex) { gc.DebugError(ex, "Values "); }
            gc.DebugMsg("GetPropertyValuesEND");
            return propertyGrids;
        }
	}
}
