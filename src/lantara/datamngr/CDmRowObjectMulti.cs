using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace lantara.datamngr
{
	/// <summary>
	/// Instance predstavuje dwg file.
	/// Obsahuje kolekciu riadkov, ktore patria k danemu dwg file.
	/// </summary>
	public class CDmRowObjectMulti
	{
		/// <summary>
		/// The full path is taken from the first row that creates this group. Later rows with the
		/// same file id do not change it.
		/// </summary>
		string strFile; //nazov suboru
		int iFileId; //Id suboru z databazy

		/// <summary>
		/// Set from outside through Modified. Nothing in this class sets or clears it.
		/// </summary>
		bool bModified;
		/// <summary>
		/// Instancia dwg file.
		/// </summary>
		/// <param name="_strFile">Nazov suboru. Plna cesta ku steboru, vratane nazvu suboru.</param>
		/// <param name="_strFileId">Id suboru.</param>
		/// <param name="row">Kazdy dwg soubor moze obsahovat viac riadkov reprezentujucich data o tomto subore. Tento parameter je jeden z mozne viacerych riadkov.</param>
		public CDmRowObjectMulti(string _strFile, string _strFileId, DataGridViewRow row) {
			strFile = _strFile;
			// The file id is parsed once here and is used to match further rows to this group.
			iFileId = su.String2Int(_strFileId);
            Add(row);
		}

		List<DataGridViewRow> rows = new List<DataGridViewRow>();

        List<string> aIds = new List<string>();
        List<long> aHandles = new List<long>();

        /// <summary>
        /// Id suboru v DB.
        /// </summary>
        public int FileId {get{return iFileId;}}
		
        /// <summary>
        /// Cesta k dwg suboru. Plna cesta, vratane nazvu suboru.
        /// </summary>
		public string File {get{return strFile;}}
		
        /// <summary>
        /// Prida sa dalsi riadok, ktory obsahuje informacne data o tomto subore.
        /// </summary>
        /// <param name="row"></param>
		public void Add(DataGridViewRow row) {
            // Rows are deduplicated by the text of their id cell, so a second row with the same id
            // is silently ignored.
            string  id = dm.GetCellValue(row, dbUtil.DmColumnId);
            if (aIds.Contains(id)) {
                gc.DebugMsg("Add to File " + iFileId.ToString() + " idRow=" + id + " ALREADY CONTAINS");
                return;
            }
            // aIds, aHandles and rows are filled together, so the same index refers to the same
            // row in all three lists.
            aIds.Add(id);
            // The handle is captured when the row is added. GetHandle re-reads the cell, so the
            // two can differ if the cell changes afterwards.
            aHandles.Add(su.String2Long(dm.GetCellValue(row, dbUtil.DmColumnHandle)));
			rows.Add(row);
		}
		
        /// <summary>
        /// Pocet informacnych riedkov o tomto dwg subore.
        /// </summary>
		public int Count {get {return rows.Count;}}

        /// <summary>
        /// Ci sa nastavilo, na o ukladanie.
        /// </summary>
		public bool Modified {
			get {return this.bModified;}
			set {this.bModified = value;}
		}
		
        /// <summary>
        /// Vrati hodnotu ziadaneho stlpca ziadaneho riadka.
        /// </summary>
        /// <param name="iRow"></param>
        /// <param name="strColumn"></param>
        /// <returns></returns>
		public string GetValue(int iRow, string strColumn) {
			// iRow indexes rows in the order they were added. An out-of-range value throws.
			return dm.GetCellValue(rows[iRow], strColumn);
		}
		
        /// <summary>
        /// Vrati Id ziadaneho riadka.
        /// </summary>
        /// <param name="iRow"></param>
        /// <returns></returns>
		public int GetId(int iRow) {
			return su.String2Int(GetValue(iRow, dbUtil.DmColumnId));
		}
		
        /// <summary>
        /// Vrati handle ziadaneho riadka.
        /// </summary>
        /// <param name="iRow"></param>
        /// <returns></returns>
        public long GetHandle(int iRow) {
            return su.String2Long(GetValue(iRow, dbUtil.DmColumnHandle));
        }
		
        /// <summary>
        /// Vrati pole handlov.
        /// </summary>
        public List<long> Handles {
            // Returns the live list, so callers that modify it also change this object.
            get { return aHandles; }
        }

        /// <summary>
        /// Row ids as text, in the same order as Handles.
        /// </summary>
        public List<string> Ids {
            get { return aIds; }
        }

        /// <summary>
        /// Vrati gridRow ziadaneho riadka.
        /// </summary>
        /// <param name="iRow"></param>
        /// <returns></returns>
        public DataGridViewRow GetGridRow(int iRow) {
            return rows[iRow];
        }

        /// <summary>
        /// Vrati zoznam gridRow
        /// </summary>
        public List<DataGridViewRow> GridRows {
            get{return rows;}
        }
	}
}
