// Stand-in for Excel's automation interface: workbooks live in memory and are saved and opened as SpreadsheetML 2003 XML.
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;

    public enum XlPlatform
    {
        xlWindows
    }

    public enum XlSaveAsAccessMode
    {
        xlExclusive
    }

    /// <summary>
    /// One instance of the spreadsheet program, with its own open workbooks.
    /// </summary>
    public class Application
    {
        readonly Workbooks m_workbooks = new Workbooks();

        public string Version
        {
            get { return typeof(Application).Assembly.GetName().Version.ToString(2); }
        }

        public Workbooks Workbooks
        {
            get { return m_workbooks; }
        }

        /// <summary>
        /// Closes every open workbook without saving it.
        /// </summary>
        public void Quit()
        {
            while (m_workbooks.Count > 0) m_workbooks[1].Close(false, null, null);
        }
    }

    public class ApplicationClass : Application
    {
    }

    /// <summary>
    /// The open workbooks, numbered from 1.
    /// </summary>
    public class Workbooks
    {
        readonly List<Workbook> m_list = new List<Workbook>();
        int m_iNewBooks;

        public int Count
        {
            get { return m_list.Count; }
        }

        public Workbook this[int index]
        {
            get { return m_list[index - 1]; }
        }

        /// <summary>
        /// A new workbook with one empty sheet; it has no file until SaveAs.
        /// </summary>
        public Workbook Add(object ignoredTemplate)
        {
            Workbook book = new Workbook(this, "Book" + (++m_iNewBooks), false, false);
            book.Worksheets.Add(null, null, null, null);
            m_list.Add(book);
            return book;
        }

        /// <summary>
        /// Reads a SpreadsheetML file; any other file throws. Of the options only ReadOnly counts.
        /// </summary>
        public Workbook Open(string fileName, object updateLinks, object readOnly, object format, object password,
            object writeResPassword, object ignoreReadOnlyRecommended, object origin, object delimiter, object editable,
            object notify, object converter, object addToMru, object local, object corruptLoad)
        {
            Workbook book = new Workbook(this, Path.GetFullPath(fileName), true, readOnly is bool && (bool)readOnly);
            SpreadsheetMl.Read(fileName, book);
            m_list.Add(book);
            return book;
        }

        internal void Remove(Workbook book)
        {
            m_list.Remove(book);
        }
    }

    public class Workbook
    {
        readonly Workbooks m_owner;
        readonly Sheets m_sheets = new Sheets();
        string m_sFullName;
        bool m_bHasFile;
        bool m_bReadOnly;

        /// <summary>
        /// The Styles element of the file the workbook was read from, written back on save, so
        /// that a template keeps its formatting.
        /// </summary>
        internal string StylesXml;

        internal Workbook(Workbooks owner, string sFullName, bool bHasFile, bool bReadOnly)
        {
            m_owner = owner;
            m_sFullName = sFullName;
            m_bHasFile = bHasFile;
            m_bReadOnly = bReadOnly;
        }

        public string FullName
        {
            get { return m_sFullName; }
        }

        public string Name
        {
            get { return Path.GetFileName(m_sFullName); }
        }

        public Sheets Worksheets
        {
            get { return m_sheets; }
        }

        public Sheets Sheets
        {
            get { return m_sheets; }
        }

        public void Save()
        {
            if (!m_bHasFile) throw new InvalidOperationException(Name + " has no file yet; save it with SaveAs.");
            if (m_bReadOnly) throw new IOException(Name + " is open read-only.");
            SpreadsheetMl.Write(m_sFullName, this);
        }

        /// <summary>
        /// Writes SpreadsheetML whatever the file format asked for; the other options are ignored.
        /// </summary>
        public void SaveAs(object fileName, object fileFormat, object ignored3, object ignored4, object ignored5,
            object ignored6, XlSaveAsAccessMode accessMode, object ignored8, object ignored9, object ignored10,
            object ignored11, object ignored12)
        {
            string sFullName = Path.GetFullPath((string)fileName);
            SpreadsheetMl.Write(sFullName, this);
            m_sFullName = sFullName;
            m_bHasFile = true;
            m_bReadOnly = false;
        }

        public void Close(object saveChanges, object ignored2, object ignored3)
        {
            if (saveChanges is bool && (bool)saveChanges) Save();
            m_owner.Remove(this);
        }
    }

    /// <summary>
    /// The worksheets of a workbook, numbered from 1.
    /// </summary>
    public class Sheets
    {
        readonly List<Worksheet> m_list = new List<Worksheet>();

        public int Count
        {
            get { return m_list.Count; }
        }

        public object this[int index]
        {
            get { return m_list[index - 1]; }
        }

        /// <summary>
        /// Adds one empty sheet after the sheet "after", else before "before", else at the end.
        /// </summary>
        public object Add(object before, object after, object ignoredCount, object ignoredType)
        {
            int at = m_list.Count;
            if (after is Worksheet) at = m_list.IndexOf((Worksheet)after) + 1;
            else if (before is Worksheet) at = m_list.IndexOf((Worksheet)before);
            int n = 1;
            while (m_list.Exists(s => s.Name.Equals("Sheet" + n, StringComparison.OrdinalIgnoreCase))) n++;
            Worksheet sheet = new Worksheet("Sheet" + n);
            m_list.Insert(at, sheet);
            return sheet;
        }

        internal List<Worksheet> List
        {
            get { return m_list; }
        }
    }

    public class Worksheet
    {
        internal const int MaxRows = 1048576;
        internal const int MaxColumns = 16384;

        /// <summary>
        /// Filled cells by row, then column; a cell is its value and its style.
        /// </summary>
        internal readonly SortedDictionary<int, SortedDictionary<int, Cell>> Data = new SortedDictionary<int, SortedDictionary<int, Cell>>();

        internal Worksheet(string sName)
        {
            Name = sName;
        }

        public string Name { get; set; }

        /// <summary>
        /// All cells of the sheet; Rows and Columns count its whole height and width.
        /// </summary>
        public Range Cells
        {
            get { return new Range(this, 1, 1, Range.Unit.Cells); }
        }

        public Range Rows
        {
            get { return new Range(this, 1, 1, Range.Unit.Rows); }
        }

        public Range Columns
        {
            get { return new Range(this, 1, 1, Range.Unit.Columns); }
        }

        internal Cell GetCell(int iRow, int iCol, bool bCreate)
        {
            SortedDictionary<int, Cell> row;
            Cell cell;
            if (!Data.TryGetValue(iRow, out row))
            {
                if (!bCreate) return null;
                Data[iRow] = row = new SortedDictionary<int, Cell>();
            }
            if (!row.TryGetValue(iCol, out cell) && bCreate) row[iCol] = cell = new Cell();
            return cell;
        }
    }

    internal class Cell
    {
        public object Value;
        public string StyleID;
    }

    /// <summary>
    /// A block of a sheet from its top-left cell: the whole sheet (Cells, Rows, Columns) or one cell.
    /// </summary>
    public class Range
    {
        internal enum Unit { Cell, Cells, Rows, Columns }

        readonly Worksheet m_sheet;
        readonly int m_iRow;
        readonly int m_iCol;
        readonly Unit m_unit;

        internal Range(Worksheet sheet, int iRow, int iCol, Unit unit)
        {
            m_sheet = sheet;
            m_iRow = iRow;
            m_iCol = iCol;
            m_unit = unit;
        }

        public int Count
        {
            get
            {
                switch (m_unit)
                {
                    case Unit.Rows: return Worksheet.MaxRows;
                    case Unit.Columns: return Worksheet.MaxColumns;
                    case Unit.Cells: throw new OverflowException("A whole sheet has more cells than an int counts.");
                }
                return 1;
            }
        }

        /// <summary>
        /// The cell at a 1-based row and a column given by number or by letters ("AB"), counted
        /// from this range's top-left cell. Setting it stores the value as the cell's.
        /// </summary>
        public object this[object row, object column]
        {
            get { return CellAt(row, column); }
            set
            {
                Range at = CellAt(row, column);
                object o = StoredValue(value);
                Cell cell = m_sheet.GetCell(at.m_iRow, at.m_iCol, o != null);
                if (cell != null) cell.Value = o;
            }
        }

        /// <summary>
        /// The cell's raw value: a number or date as double, text, a bool, or null when empty.
        /// </summary>
        public object Value2
        {
            get
            {
                if (m_unit != Unit.Cell) throw new NotSupportedException("Value2 is read here from single cells only.");
                Cell cell = m_sheet.GetCell(m_iRow, m_iCol, false);
                object o = cell == null ? null : cell.Value;
                return o is DateTime ? ((DateTime)o).ToOADate() : o;
            }
        }

        Range CellAt(object row, object column)
        {
            int iRow = m_iRow + Convert.ToInt32(row, CultureInfo.InvariantCulture) - 1;
            int iCol = m_iCol + ColumnNumber(column) - 1;
            if (iRow < 1 || iRow > Worksheet.MaxRows || iCol < 1 || iCol > Worksheet.MaxColumns)
                throw new ArgumentOutOfRangeException("row", "No cell at row " + row + ", column " + column + ".");
            return new Range(m_sheet, iRow, iCol, Unit.Cell);
        }

        static int ColumnNumber(object column)
        {
            string s = column as string;
            if (s == null) return Convert.ToInt32(column, CultureInfo.InvariantCulture);
            int n = 0;
            foreach (char ch in s.Trim().ToUpperInvariant())
            {
                if (ch < 'A' || ch > 'Z') throw new ArgumentException("Not a column name: " + s, "column");
                n = n * 26 + (ch - 'A' + 1);
            }
            return n;
        }

        /// <summary>
        /// What a cell keeps of an assigned value, as when it is typed in: text that reads as a
        /// number becomes the number, unless it starts with an apostrophe, which marks text and is
        /// dropped. Empty text, null and DBNull leave the cell empty.
        /// </summary>
        static object StoredValue(object value)
        {
            if (value == null || value is DBNull) return null;
            string s = value as string;
            if (s != null)
            {
                if (s.StartsWith("'")) return s.Substring(1);
                double d;
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d) && !double.IsNaN(d) && !double.IsInfinity(d))
                    return d;
                return s.Length == 0 ? null : s;
            }
            if (value is bool || value is DateTime) return value;
            TypeCode code = Type.GetTypeCode(value.GetType());
            if (code >= TypeCode.SByte && code <= TypeCode.Decimal && !value.GetType().IsEnum)
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return value.ToString();
        }
    }
}
