/*
 * Builds value lists from the database and picks the one that applies to a grid cell.
 * GetDefaultValues reads every default-value row, keeps those whose table mask matches the current
 * table, and gives each entry the same block column name. GetList then checks a cell in a fixed
 * order: allowed values from the column's formula come first, then the layer column, then the
 * first stored entry whose column mask and optional block mask fit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace lantara.datamngr
{
	public class DefaultValues
    {
		bool bEditable;
		string sTableMask = string.Empty;
		string sBlockColumnName = string.Empty;
		string sBlockMask = string.Empty;
		string sColumnMask = string.Empty;
		List<string> aList = new List<string>();
		
		/// <summary>
		/// Trailing whitespace is trimmed from every mask so that padded database text still
		/// compares as intended.
		/// </summary>
		public DefaultValues(string _sBlockColumnName, string _sTable, string _sBlock, string _sColumn, string[] _aList, bool _bEditable) {
			sTableMask = _sTable.TrimEnd();
			sBlockMask = _sBlock.TrimEnd();
			sColumnMask = _sColumn.TrimEnd();
			sBlockColumnName = _sBlockColumnName.TrimEnd();
			aList.AddRange(_aList);
			bEditable = _bEditable;
		}
		
		public static List<DefaultValues> GetDefaultValues() {
			List<DefaultValues> list = new List<DefaultValues>();
			try {
				DataTable dt = dbUtil.DmGetDefaultValues();
				if (dt == null) return list;
				
				string[] arr;
				string tableMask;
				string blockMask;
				string columnMask;
				string sTableName = "";
				string sBlockColumnName = "";
				// Without a form, the table name and block column name stay empty.
				if (gc.DmForm != null) {
					sTableName = gc.DmForm.CurrentDmTableName;
					sBlockColumnName = gc.DmForm.ColumnTagName2Name(acad.FormulaBlockName);
				}
				string[] aList;
				bool bEditable;
				foreach (DataRow row in dt.Rows) {
					// "dmName" is split into four parts separated by ";": table mask, block mask,
					// column mask and the editable flag.
					arr = su.String2Array(dbUtil.GetValueStr(row, "dmName"), ";", 4);
					tableMask = arr[0];
					if (!su.VyhovujeMaska(sTableName, tableMask)) continue;
					blockMask = arr[1];
					columnMask = arr[2];
					bEditable = su.String2Bool(arr[3]);
					aList = su.String2Array(dbUtil.GetValueStr(row, "dmValue"), ";", 0);
                    list.Add(new DefaultValues(sBlockColumnName, tableMask, blockMask, columnMask, aList, bEditable));
				}
			} catch (Exception ex) {gc.DebugError(ex, "SetDefaultValues");}
			return list;
		}
		
		public static List<string> GetList(List<DefaultValues> list, DataGridViewCell cell, ref bool bEditable) {
			try {
			    // Allowed values from the formula take priority. Editing is switched off before
			    // the list is read, so if Cell2List yields null the search goes on with bEditable
			    // already false.
			    if (CAttrib.Formula2AllowedValuesCount(cell.OwningColumn.Tag as string) > 0) {
                    bEditable = false;
			        List<string> aList = acadUtil.Cell2List(cell);
			        if (aList != null) return aList;
			    }

                var columnTag = cell.OwningColumn.Tag as string;
                // The layer column is recognised case-insensitively. Its list is the drawing's
                // layers, and editing is allowed.
                if (!string.IsNullOrEmpty(columnTag) && columnTag.Equals(acad.FormulaLayer, StringComparison.InvariantCultureIgnoreCase)) {
                    bEditable = true;
                    string dwgPath = dm.GetDwgPath(cell.OwningRow);
                    return acadUtil.GetLayers(dwgPath);
                }

                var columnFormula = CAttrib.Formula2TagName(columnTag);
                // Order matters here: the first matching entry decides both the list and
                // bEditable.
                foreach (DefaultValues dv in list) {
					if (su.VyhovujeMaska(cell.OwningColumn.Name, dv.ColumnMask) || su.VyhovujeMaska(columnFormula, dv.ColumnMask)) {
                        // The block filter applies only with a block column name and a block mask
                        // that is neither empty nor "*". A row with an empty block value still
                        // passes.
                        if (!string.IsNullOrEmpty(dv.BlockColumnName) && dv.BlockMask.Length > 0 && dv.BlockMask != "*") {
							string strBlockValue = dm.GetCellValue(cell.OwningRow, dv.BlockColumnName);
							if (!string.IsNullOrEmpty(strBlockValue) && !su.VyhovujeMaska(strBlockValue, dv.BlockMask)) continue;
						}
						bEditable = dv.Editable;
						return dv.List;						
					}			
				}
			} catch (Exception ex) {gc.DebugError(ex, "DefaultValues.GetList");}
			// Null is returned when nothing matches or an exception was logged. Any change already
			// made to bEditable stays.
			return null;
		}
		
		public bool Editable {get{return bEditable;}}
		public string TableMask {get{return sTableMask;}}
		public string BlockColumnName {get{return sBlockColumnName;}}
		public string BlockMask {get{return sBlockMask;}}
		public string ColumnMask {get{return sColumnMask;}}

		public List<string> List {get{return aList;}}
	}
}
