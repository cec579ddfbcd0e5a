// Reads and writes the Excel stand-in's workbooks as SpreadsheetML 2003 XML.
namespace Microsoft.Office.Interop.Excel
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// A Workbook element with one Worksheet (ss:Name) per sheet, each a Table of Rows and Cells
    /// with ss:Index, and a Data element of ss:Type Number, String, Boolean (1/0) or DateTime.
    /// A cell's ss:StyleID and the file's Styles element are kept through a read and write.
    /// </summary>
    internal static class SpreadsheetMl
    {
        const string Ns = "urn:schemas-microsoft-com:office:spreadsheet";
        const string DateFormat = "yyyy-MM-ddTHH:mm:ss.fff";

        public static void Read(string sFile, Workbook book)
        {
            XmlDocument doc = new XmlDocument();
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(sFile, settings))
                doc.Load(reader);
            XmlElement root = doc.DocumentElement;
            if (root.LocalName != "Workbook" || root.NamespaceURI != Ns)
                throw new InvalidDataException(sFile + " is not a SpreadsheetML workbook.");

            foreach (XmlElement e in Children(root, "Styles")) book.StylesXml = e.OuterXml;
            foreach (XmlElement eSheet in Children(root, "Worksheet"))
            {
                Worksheet sheet = (Worksheet)book.Worksheets.Add(null, null, null, null);
                sheet.Name = eSheet.GetAttribute("Name", Ns);
                int iRow = 0;
                foreach (XmlElement eTable in Children(eSheet, "Table"))
                    foreach (XmlElement eRow in Children(eTable, "Row"))
                    {
                        iRow = Index(eRow, iRow);
                        int iCol = 0;
                        foreach (XmlElement eCell in Children(eRow, "Cell"))
                        {
                            iCol = Index(eCell, iCol);
                            Cell cell = sheet.GetCell(iRow, iCol, true);
                            if (eCell.HasAttribute("StyleID", Ns)) cell.StyleID = eCell.GetAttribute("StyleID", Ns);
                            foreach (XmlElement eData in Children(eCell, "Data"))
                                cell.Value = Value(eData.GetAttribute("Type", Ns), eData.InnerText);
                            if (eCell.HasAttribute("MergeAcross", Ns))
                                iCol += int.Parse(eCell.GetAttribute("MergeAcross", Ns), CultureInfo.InvariantCulture);
                        }
                    }
            }
            if (book.Worksheets.Count == 0) throw new InvalidDataException(sFile + " holds no worksheet.");
        }

        public static void Write(string sFile, Workbook book)
        {
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
            using (XmlWriter w = XmlWriter.Create(sFile, settings))
            {
                w.WriteStartDocument();
                w.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                w.WriteStartElement("", "Workbook", Ns);
                w.WriteAttributeString("xmlns", "ss", null, Ns);
                if (book.StylesXml != null)
                {
                    using (XmlReader styles = XmlReader.Create(new StringReader(book.StylesXml)))
                        w.WriteNode(styles, false);
                }
                foreach (Worksheet sheet in book.Worksheets.List)
                {
                    w.WriteStartElement("", "Worksheet", Ns);
                    w.WriteAttributeString("ss", "Name", Ns, sheet.Name);
                    w.WriteStartElement("", "Table", Ns);
                    foreach (KeyValuePair<int, SortedDictionary<int, Cell>> row in sheet.Data)
                    {
                        w.WriteStartElement("", "Row", Ns);
                        w.WriteAttributeString("ss", "Index", Ns, row.Key.ToString(CultureInfo.InvariantCulture));
                        foreach (KeyValuePair<int, Cell> cell in row.Value)
                            WriteCell(w, cell.Key, cell.Value);
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
        }

        static void WriteCell(XmlWriter w, int iCol, Cell cell)
        {
            w.WriteStartElement("", "Cell", Ns);
            w.WriteAttributeString("ss", "Index", Ns, iCol.ToString(CultureInfo.InvariantCulture));
            if (cell.StyleID != null) w.WriteAttributeString("ss", "StyleID", Ns, cell.StyleID);
            object o = cell.Value;
            if (o != null)
            {
                w.WriteStartElement("", "Data", Ns);
                if (o is double)
                {
                    w.WriteAttributeString("ss", "Type", Ns, "Number");
                    w.WriteString(((double)o).ToString("R", CultureInfo.InvariantCulture));
                }
                else if (o is bool)
                {
                    w.WriteAttributeString("ss", "Type", Ns, "Boolean");
                    w.WriteString((bool)o ? "1" : "0");
                }
                else if (o is DateTime)
                {
                    w.WriteAttributeString("ss", "Type", Ns, "DateTime");
                    w.WriteString(((DateTime)o).ToString(DateFormat, CultureInfo.InvariantCulture));
                }
                else
                {
                    w.WriteAttributeString("ss", "Type", Ns, "String");
                    w.WriteString((string)o);
                }
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        static object Value(string sType, string sText)
        {
            switch (sType)
            {
                case "Number": return double.Parse(sText, NumberStyles.Float, CultureInfo.InvariantCulture);
                case "Boolean": return sText.Trim() == "1" || sText.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
                case "DateTime": return DateTime.Parse(sText, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            return sText;
        }

        /// <summary>
        /// ss:Index when given, else the one after the previous row or cell.
        /// </summary>
        static int Index(XmlElement e, int iPrevious)
        {
            return e.HasAttribute("Index", Ns) ? int.Parse(e.GetAttribute("Index", Ns), CultureInfo.InvariantCulture) : iPrevious + 1;
        }

        static IEnumerable<XmlElement> Children(XmlElement parent, string sName)
        {
            foreach (XmlNode node in parent.ChildNodes)
                if (node is XmlElement && node.LocalName == sName && node.NamespaceURI == Ns) yield return (XmlElement)node;
        }
    }
}
