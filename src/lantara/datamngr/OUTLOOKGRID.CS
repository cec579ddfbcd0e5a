using System;
using System.Collections;
using System.Windows.Forms;

namespace lantara
{
    namespace datamngr
    {
        class DataSourceRowComparer : IComparer
        {
            System.Collections.IComparer baseComparer;
            public DataSourceRowComparer(System.Collections.IComparer baseComparer)
            {
                this.baseComparer = baseComparer;
            }
            public int Compare(object x, object y)
            {
                DataSourceRow row1 = (DataSourceRow)x;
                DataSourceRow row2 = (DataSourceRow)y;
                return this.baseComparer.Compare(row1.BoundItem, row2.BoundItem);
            }
        }
        public class DataSourceRow : CollectionBase
        {
            public DataSourceRow(DataSourceManager manager, DataGridViewRow boundItem)
            {
                this.manager = manager;
                this.boundItem = boundItem;
            }

            public object this[int index]
            {
                get { return List[index]; }
                set { List[index] = value; }
            }

            DataSourceManager manager;

            public System.Windows.Forms.DataGridViewRow BoundItem
            {
                get { return boundItem; }
            }
            System.Windows.Forms.DataGridViewRow boundItem;

            public int Add(object val)
            {
                return List.Add(val);
            }
        }
        public class DataSourceManager
        {
            public DataSourceManager(object dataSource, string dataMember)
            {
                this.dataSource = dataSource;
                this.dataMember = dataMember;

                this.InitManager();
            }

            public string DataMember { get { return dataMember; } }
            public object DataSource { get { return dataSource; } }

            private void InitManager()
            {
                if (dataSource is System.Windows.Forms.DataGridView)
                {
                    this.InitDataGridView();
                }
            }

            public int GetColumnIndex(string strColumn)
            {
                for (int i = 0; i < Columns.Count; i++)
                {
                    string col = Columns[i] as string;
                    if (col != null && col.Equals(strColumn, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return i;
                    }
                }
                return -1;
            }

            public bool SetValue(int iRow, int iColumn, object oValue)
            {
                if (iRow < 0 || iRow >= Rows.Count || iColumn < 0 || iColumn >= Columns.Count)
                {
                    gc.DebugMsg("DataSetManager SetValue: invalid parameters iRow=" + iRow.ToString() + " iColumn=" + iColumn.ToString() + " Rows.Count=" + Rows.Count.ToString());
                    return false;
                }
                try
                {
                    this.Rows[iRow][iColumn] = oValue;
                    return true;
                }
                catch (Exception exc)
                {
                    gc.DebugMsg("DataSetManager SetValue: " + exc.Message);
                }
                return false;
            }
            public ArrayList Columns;
            public System.Collections.Generic.List<DataSourceRow> Rows;
            private void InitDataGridView()
            {
                gc.DebugMsg("InitDataGridView");

                this.Columns = new ArrayList();
                this.Rows = new System.Collections.Generic.List<DataSourceRow>();

                System.Windows.Forms.DataGridView view = (System.Windows.Forms.DataGridView)this.dataSource;

                // Copy the list of columns.
                foreach (System.Windows.Forms.DataGridViewColumn column in view.Columns)
                {
                    this.Columns.Add(column.Name);
                }
                // Copy all the data.
                foreach (DataGridViewRow row in view.Rows)
                {
                    // Hack to ignore all the empty rows at the grid bottom. 
                    // These rows have DataGridViewRow.IsNewRow set to true
                    if (row.IsNewRow)
                        continue;

                    DataSourceRow newRow = new DataSourceRow(this, row);
                    for (int i = 0; i < this.Columns.Count; i++)
                    {
                        newRow.Add(row.Cells[i].Value);
                    }
                    this.Rows.Add(newRow);
                }
            }

            public void Sort(OutlookGridRowComparer comparer)
            {
                try
                {
                    Rows.Sort(comparer);
                }
                catch (Exception exc)
                {
                    gc.DebugMsg("OutlookGrid.Sort: " + exc.Message);
                }
            }

            private object dataSource;
            private string dataMember;
        }
    }
}
