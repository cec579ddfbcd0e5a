using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace lantara
{
	namespace datamngr
	{
        public class MultiEditDataGridView : DataGridView
        {
            public MultiEditDataGridView()
            {
                this.PreviewKeyDown += new PreviewKeyDownEventHandler(MultiEditDataGridView_PreviewKeyDown);
                this.AllowDrop = true;
                this.m_AutoFillRowStartIndex = -1;
                this.m_AutoFillColumnStartIndex = -1;
                this.m_AutoFillRowEndIndex = -1;
                this.m_AutoFillColumnEndIndex = -1;
            }
            private bool m_AllowCopyPaste = true;
            public bool AllowCopyPaste
            {
                get
                {
                    return m_AllowCopyPaste;
                }
                set
                {
                    m_AllowCopyPaste = value;
                }
            }
            protected override void OnMouseUp(MouseEventArgs e)
            {
                try
                {
                    base.OnMouseUp(e);
                }
                catch (Exception exc)
                {
                    gc.DebugErrorLog(exc, "OnMouseUp");
                }
            }
            int m_AutoFillRowStartIndex, m_AutoFillColumnStartIndex;
            int m_AutoFillRowEndIndex, m_AutoFillColumnEndIndex;
            bool m_AutoFillMultipleCells = false;
            int m_AutoFillRowStartIndex2, m_AutoFillColumnStartIndex2;
            protected override void OnMouseDown(MouseEventArgs e)
            {
                try
                {
                    DataGridView.HitTestInfo hitTestInfo = this.HitTest(e.X, e.Y);
                    if (this.AllowDrop)
                    {
                        if (e.Button == MouseButtons.Right)
                        {
                            if (this.SelectionMode != DataGridViewSelectionMode.CellSelect || hitTestInfo.Type != DataGridViewHitTestType.Cell || (hitTestInfo.ColumnIndex >= 0 && hitTestInfo.RowIndex >= 0 && hitTestInfo.RowIndex < this.Rows.Count && !this.SelectedCells.Contains(this.Rows[hitTestInfo.RowIndex].Cells[hitTestInfo.ColumnIndex])))
                            {
                                return;
                            }

                            Size dragSize = SystemInformation.DragSize;
                            if(SelectedCells.Count > 1)
                            {
                                m_AutoFillMultipleCells = true;
                                foreach (DataGridViewCell cell in SelectedCells)
                                {
                                    if (m_AutoFillRowStartIndex == -1 || cell.RowIndex <= m_AutoFillRowStartIndex)
                                    {
                                        m_AutoFillRowStartIndex = cell.RowIndex;
                                    }
                                    if (m_AutoFillRowStartIndex2 == -1 || cell.RowIndex >= m_AutoFillRowStartIndex2)
                                    {
                                        m_AutoFillRowStartIndex2 = cell.RowIndex;
                                    }
                                    if (m_AutoFillColumnStartIndex == -1 || cell.ColumnIndex <= m_AutoFillColumnStartIndex)
                                    {
                                        m_AutoFillColumnStartIndex = cell.ColumnIndex;
                                    }
                                    if (m_AutoFillColumnStartIndex2 == -1 || cell.ColumnIndex >= m_AutoFillColumnStartIndex2)
                                    {
                                        m_AutoFillColumnStartIndex2 = cell.ColumnIndex;
                                    }
                                    m_AutoFillRowEndIndex = m_AutoFillRowStartIndex2;
                                    m_AutoFillColumnEndIndex = m_AutoFillColumnStartIndex2;
                                }
 
                            }
                            else
                            {
                                m_AutoFillMultipleCells = false;
                                m_AutoFillRowStartIndex = hitTestInfo.RowIndex;
                                m_AutoFillColumnStartIndex = hitTestInfo.ColumnIndex;
                                m_AutoFillRowEndIndex = hitTestInfo.RowIndex;
                                m_AutoFillColumnEndIndex = hitTestInfo.ColumnIndex;
                            }
                            this.DoDragDrop(this[m_AutoFillColumnStartIndex, m_AutoFillRowStartIndex], DragDropEffects.Copy);
                        }
                        else
                        {
                            m_AutoFillMultipleCells = false;
                            m_AutoFillRowStartIndex = -1;
                            m_AutoFillColumnStartIndex = -1;
                            m_AutoFillRowEndIndex = -1;
                            m_AutoFillColumnEndIndex = -1;
                            m_AutoFillColumnStartIndex2 = -1;
                            m_AutoFillRowStartIndex2 = -1;
                        }
                    }
                    // Mono's grid selects the clicked cell alone on any button; Windows keeps the
                    // selection on a right click, which the cell menu acts on.
                    if (e.Button != MouseButtons.Right || Type.GetType("Mono.Runtime") == null)
                        base.OnMouseDown(e);
                }
                catch (Exception exc)
                {
                    gc.DebugErrorLog(exc, "OnMouseDown");
                }
            }
            protected override void OnDragOver(DragEventArgs drgevent)
            {
                gc.DebugMsg("OnDragOver");
                if (m_AutoFillColumnStartIndex != -1 && m_AutoFillRowStartIndex != -1)
                {
                    drgevent.Effect = DragDropEffects.Copy;
                    Point point = this.PointToClient(new Point(drgevent.X, drgevent.Y));
                    int iColumn = this.HitTest(point.X, point.Y).ColumnIndex;
                    int iRow = this.HitTest(point.X, point.Y).RowIndex;
                    if (iColumn != -1 && iRow != -1)
                    {
                        if (iRow == RowCount - 1) iRow--;
                        if (!m_AutoFillMultipleCells)
                        {
                            m_AutoFillColumnEndIndex = iColumn;
                            m_AutoFillRowEndIndex = iRow;
                        }
                        else
                        {
                            m_AutoFillColumnEndIndex = iColumn;
                            m_AutoFillRowEndIndex = iRow;
                            if (iColumn > m_AutoFillColumnStartIndex2 || iColumn < m_AutoFillColumnStartIndex)
                            {
                                m_AutoFillRowEndIndex = m_AutoFillRowStartIndex2;
                            }
                            else if (iRow > m_AutoFillRowStartIndex2 || iColumn < m_AutoFillRowStartIndex)
                            {
                                m_AutoFillColumnEndIndex = m_AutoFillColumnStartIndex2;
                            }
                            if (iRow >= m_AutoFillRowStartIndex && iRow <= m_AutoFillRowStartIndex2)
                            {
                                m_AutoFillRowEndIndex = m_AutoFillRowStartIndex2;
                            }
                            if (iColumn >= m_AutoFillColumnStartIndex && iColumn <= m_AutoFillColumnStartIndex2)
                            {
                                m_AutoFillColumnEndIndex = m_AutoFillColumnStartIndex2;
                            }
                               
                        }
                    }
                    this.Invalidate();
                }
                base.OnDragOver(drgevent);
            }

            protected override void OnDragDrop(DragEventArgs drgevent)
            {
                gc.DebugMsg("OnDragDrop m_AutoFillMultipleCells=" + m_AutoFillMultipleCells.ToString());
                if (!m_AutoFillMultipleCells)
                {
                    if (m_AutoFillColumnStartIndex != -1 && m_AutoFillRowStartIndex != -1 && m_AutoFillColumnEndIndex != -1 && m_AutoFillRowEndIndex != -1)
                    {
                        int iStartRow, iEndRow;
                        int iStartColumn, iEndColumn;
                        object oValue = this[m_AutoFillColumnStartIndex, m_AutoFillRowStartIndex].Value;
                        if (m_AutoFillColumnStartIndex > m_AutoFillColumnEndIndex)
                        {
                            iStartColumn = m_AutoFillColumnEndIndex;
                            iEndColumn = m_AutoFillColumnStartIndex;
                        }
                        else
                        {
                            iStartColumn = m_AutoFillColumnStartIndex;
                            iEndColumn = m_AutoFillColumnEndIndex;
                        }
                        if (m_AutoFillRowStartIndex > m_AutoFillRowEndIndex)
                        {
                            iStartRow = m_AutoFillRowEndIndex;
                            iEndRow = m_AutoFillRowStartIndex;
                        }
                        else
                        {
                            iStartRow = m_AutoFillRowStartIndex;
                            iEndRow = m_AutoFillRowEndIndex;
                        }

                        for (int iRow = iStartRow; iRow <= iEndRow; iRow++)
                        {
                            for (int iColumn = iStartColumn; iColumn <= iEndColumn; iColumn++)
                            {
                                if (iRow == m_AutoFillRowStartIndex && iColumn == m_AutoFillColumnStartIndex)
                                    continue;
                                try
                                {
                                    if (!this[iColumn, iRow].ReadOnly)
                                    {
                                        this[iColumn, iRow].Value = Convert.ChangeType(oValue, this[iColumn, iRow].ValueType);
                                    }
                                }
                                catch
                                {
                                }

                            }
                        }

                    }
                }
                else
                {
                    if (m_AutoFillColumnStartIndex != -1 && m_AutoFillRowStartIndex != -1 && m_AutoFillColumnEndIndex != -1 && m_AutoFillRowEndIndex != -1)
                    {

                        if (m_AutoFillRowEndIndex > m_AutoFillRowStartIndex2)
                        {
                            int iTemplateRow = m_AutoFillRowStartIndex2 - m_AutoFillRowStartIndex + 1;
                            int iCount = 0;
                            for (int iRow = m_AutoFillRowStartIndex2 + 1; iRow <= m_AutoFillRowEndIndex; iRow++)
                            {

                                for (int iColumn = m_AutoFillColumnStartIndex; iColumn <= m_AutoFillColumnStartIndex2; iColumn++)
                                {
                                    object oValue = this[iColumn, m_AutoFillRowStartIndex + iCount].Value;
                                    try
                                    {
                                        if (!this[iColumn, iRow].ReadOnly)
                                        {
                                            this[iColumn, iRow].Value = Convert.ChangeType(oValue, this[iColumn, iRow].ValueType);
                                        }
                                    }
                                    catch
                                    {
                                    }

                                }
                                if (iCount >= iTemplateRow)
                                    iCount = 0;
                                iCount++;
                            }
                        }
                        else if (m_AutoFillRowEndIndex < m_AutoFillRowStartIndex)
                        {
                            int iTemplateRow = m_AutoFillRowStartIndex2 - m_AutoFillRowStartIndex + 1;

                            int iCount = 0;
                            for (int iRow = m_AutoFillRowStartIndex - 1; iRow >= m_AutoFillRowEndIndex; iRow--)
                            {

                                for (int iColumn = m_AutoFillColumnStartIndex; iColumn <= m_AutoFillColumnStartIndex2; iColumn++)
                                {
                                    object oValue = this[iColumn, m_AutoFillRowStartIndex2 - iCount].Value;
                                    try
                                    {
                                        if (!this[iColumn, iRow].ReadOnly)
                                        {
                                            this[iColumn, iRow].Value = Convert.ChangeType(oValue, this[iColumn, iRow].ValueType);
                                        }
                                    }
                                    catch
                                    {
                                    }

                                }
                                if (iCount >= iTemplateRow)
                                    iCount = 0;
                                iCount++;
                            }
                        }
                        else if (m_AutoFillColumnEndIndex > m_AutoFillColumnStartIndex2)
                        {
                            int iTemplateColumn = m_AutoFillColumnStartIndex2 - m_AutoFillColumnStartIndex + 1;
                            int iCount = 0;
                            for (int iColumn = m_AutoFillColumnStartIndex2 + 1; iColumn <= m_AutoFillColumnEndIndex; iColumn++)
                            {

                                for (int iRow = m_AutoFillRowStartIndex; iRow <= m_AutoFillRowStartIndex2; iRow++)
                                {
                                    object oValue = this[m_AutoFillColumnStartIndex + iCount, iRow].Value;
                                    try
                                    {
                                        if (!this[iColumn, iRow].ReadOnly)
                                        {
                                            this[iColumn, iRow].Value = Convert.ChangeType(oValue, this[iColumn, iRow].ValueType);
                                        }
                                    }
                                    catch
                                    {
                                    }

                                }
                                if (iCount >= iTemplateColumn)
                                    iCount = 0;
                                iCount++;
                            }

                        }
                        else if (m_AutoFillColumnEndIndex < m_AutoFillColumnStartIndex)
                        {
                            int iTemplateColumn = m_AutoFillColumnStartIndex2 - m_AutoFillColumnStartIndex + 1;
                            int iCount = 0;
                            for (int iColumn = m_AutoFillColumnStartIndex - 1; iColumn >= m_AutoFillColumnEndIndex; iColumn--)
                            {

                                for (int iRow = m_AutoFillRowStartIndex; iRow <= m_AutoFillRowStartIndex2; iRow++)
                                {
                                    object oValue = this[m_AutoFillColumnStartIndex2 - iCount, iRow].Value;
                                    try
                                    {
                                        if (!this[iColumn, iRow].ReadOnly)
                                        {
                                            this[iColumn, iRow].Value = Convert.ChangeType(oValue, this[iColumn, iRow].ValueType);
                                        }
                                    }
                                    catch
                                    {
                                    }

                                }
                                if (iCount >= iTemplateColumn)
                                    iCount = 0;
                                iCount++;
                            }
                        }
                    }
                }
                m_AutoFillMultipleCells = false;
                m_AutoFillRowStartIndex = -1;
                m_AutoFillColumnStartIndex = -1;
                m_AutoFillRowEndIndex = -1;
                m_AutoFillColumnEndIndex = -1;
                m_AutoFillColumnStartIndex2 = -1;
                m_AutoFillRowStartIndex2 = -1;
                this.Invalidate();
                this.EndEdit();
 

                base.OnDragDrop(drgevent);
            }
            // Mono commits the first value typed into the new row while it is still the new row,
            // whose cells read empty; the handlers get the change once the row is added, as on Windows.
            protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
            {
                if (e.RowIndex >= 0 && e.RowIndex == NewRowIndex && IsHandleCreated)
                    BeginInvoke((Action)(() => base.OnCellValueChanged(e)));
                else
                    base.OnCellValueChanged(e);
            }
            protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
            {
                if (!m_AutoFillMultipleCells)
                {
                    if (m_AutoFillColumnStartIndex != -1 && m_AutoFillRowStartIndex != -1 && m_AutoFillColumnEndIndex != -1 && m_AutoFillRowEndIndex != -1)
                    {
                        Pen p = new Pen(Color.Red, 1f);
                        Pen pTemplate = new Pen(Color.Blue, 2f);
                        Rectangle rStart = this.GetCellDisplayRectangle(m_AutoFillColumnStartIndex, m_AutoFillRowStartIndex, false);
                        Rectangle rEnd = this.GetCellDisplayRectangle(m_AutoFillColumnEndIndex, m_AutoFillRowEndIndex, false);
                        int iWidth, iHeight, x, y;
                        if (rEnd.X > rStart.X)
                        {
                            iWidth = rEnd.X - rStart.X + rEnd.Width;
                            x = rStart.X;
                        }
                        else
                        {
                            iWidth = rStart.X - rEnd.X + rStart.Width;
                            x = rEnd.X;
                        }
                        if (rEnd.Y > rStart.Y)
                        {
                            iHeight = rEnd.Y - rStart.Y + rEnd.Height;
                            y = rStart.Y;
                        }
                        else
                        {
                            iHeight = rStart.Y - rEnd.Y + rStart.Height;
                            y = rEnd.Y;
                        }
                        Rectangle r = new Rectangle(x, y, iWidth, iHeight);
                        e.Graphics.DrawRectangle(p, r);
                        e.Graphics.DrawRectangle(pTemplate, rStart);

                    }
                }
                else
                {
                    if (m_AutoFillColumnStartIndex != -1 && m_AutoFillRowStartIndex != -1 && m_AutoFillColumnEndIndex != -1 && m_AutoFillRowEndIndex != -1)
                    {
                        Pen p = new Pen(Color.Red, 1f);
                        Pen pTemplate = new Pen(Color.Blue, 2f);
                        Rectangle rStart = this.GetCellDisplayRectangle(m_AutoFillColumnStartIndex, m_AutoFillRowStartIndex, false);
                        Rectangle rStart2 = this.GetCellDisplayRectangle(m_AutoFillColumnStartIndex2, m_AutoFillRowStartIndex2, false);
                        Rectangle rEnd = this.GetCellDisplayRectangle(m_AutoFillColumnEndIndex, m_AutoFillRowEndIndex, false);

                        int iWidth, iHeight, x, y;
                        if (rEnd.X > rStart.X)
                        {
                            iWidth = rEnd.X - rStart.X + rEnd.Width;
                            x = rStart.X;
                        }
                        else
                        {
                            iWidth = rStart.X - rEnd.X + rStart.Width;
                            x = rEnd.X;
                        }
                        if (rEnd.Y > rStart.Y)
                        {
                            iHeight = rEnd.Y - rStart.Y + rEnd.Height;
                            y = rStart.Y;
                        }
                        else
                        {
                            iHeight = rStart.Y - rEnd.Y + rStart.Height;
                            y = rEnd.Y;
                        }
                        Rectangle r = new Rectangle(x, y, iWidth, iHeight);
                        e.Graphics.DrawRectangle(p, r);
                        e.Graphics.DrawRectangle(pTemplate, new Rectangle(rStart.X, rStart.Y, rStart2.X - rStart.X + rStart2.Width, rStart2.Y - rStart.Y + rStart2.Height));

                    }
                }
                base.OnCellPainting(e);
            }
            void MultiEditDataGridView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
            {
                if (!m_AllowCopyPaste)
                    return;
                if (e.KeyCode == Keys.Delete && SelectedCells.Count > 0)
                {
                    foreach (DataGridViewCell cell in SelectedCells)
                    {
                        cell.Value = cell.DefaultNewRowValue;
                    }
                }
                if (e.Control && e.KeyCode == Keys.C)
                {
                    Clipboard.SetDataObject(GetClipboardContent());
                }

                else if (e.Control && e.KeyCode == Keys.V)
                {
                    string string_HTML = Clipboard.GetData(DataFormats.Html) as string;
                    List<List<string>> rows = new List<List<string>>();

                    if (string_HTML != null)
                    {
                        Regex regexTableRow = new Regex(@"<( )*tr([^>])*>", RegexOptions.IgnoreCase);
                        Regex regexTableCell = new Regex(@"<( )*td([^>])*>", RegexOptions.IgnoreCase);

                        for (Match matchRow = regexTableRow.Match(string_HTML); !string.IsNullOrEmpty(matchRow.Value); matchRow = matchRow.NextMatch())
                        {
                            int startRow = matchRow.Index + matchRow.Length;
                            int endRow = string_HTML.IndexOf("</tr>", startRow, StringComparison.InvariantCultureIgnoreCase);

                            List<string> cells = new List<string>();
                            for (Match matchCell = regexTableCell.Match(string_HTML, startRow, endRow - startRow);
                                !string.IsNullOrEmpty(matchCell.Value); matchCell = matchCell.NextMatch())
                            {
                                int startCell = matchCell.Index + matchCell.Length;
                                int endCell = string_HTML.IndexOf("</td>", startCell, StringComparison.InvariantCultureIgnoreCase);
                                string cell = string_HTML.Substring(startCell, endCell - startCell);

                                cell = Regex.Replace(cell, @"<( )*br( )*>", "\r\n", RegexOptions.IgnoreCase);
                                cell = Regex.Replace(cell, @"<( )*li( )*>", "\r\n", RegexOptions.IgnoreCase);
                                cell = Regex.Replace(cell, @"<( )*div([^>])*>", "\r\n\r\n", RegexOptions.IgnoreCase);
                                cell = Regex.Replace(cell, @"<( )*p([^>])*>", "\r\n\r\n", RegexOptions.IgnoreCase); ;
                                cell = cell.Replace("&nbsp;", " ");
                                cells.Add(cell);
                            }

                            if (cells.Count > 0)
                                rows.Add(cells);
                        }
                    }
                    else
                    {
                        string[] lines = Clipboard.GetText().Split('\n');
                        foreach (string line in lines)
                        {
                            List<string> cells = new List<string>(line.Split('\t'));

                            if (cells.Count > 0)
                                rows.Add(cells);
                        }
                    }

                    int rowIndex = CurrentCell.RowIndex;
                    if (rowIndex + rows.Count > Rows.Count)
                        return;

                    foreach (List<string> cells in rows)
                    {
                        int columnIndex = CurrentCell.ColumnIndex;

                        foreach (string cell in cells)
                        {
                            try
                            {
                                if (columnIndex < Columns.Count)
                                {
                                    DataGridViewCell refCell = this[columnIndex, rowIndex];

                                    if (!refCell.ReadOnly)
                                    {
                                        refCell.Value = Convert.ChangeType(cell, refCell.ValueType);
                                    }
                                }
                            }
                            catch
                            {
                            }

                            columnIndex++;
                        }

                        rowIndex++;

                        if (rowIndex >= Rows.Count)
                            break;
                    }
                }
            }
        }
    }
}
