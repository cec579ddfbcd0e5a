// Part of the AutoCAD stand-in: fields — text computed from a field code, e.g. an object's property.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace Autodesk.AutoCAD.DatabaseServices
{
    [Flags]
    public enum FieldCodeFlags
    {
        FieldCode = 0x1,
        EvaluatedText = 0x2,
        EvaluatedChildren = 0x4,
        AddMarkers = 0x10,
        PreserveFields = 0x40,
        StripOptions = 0x200
    }

    public enum DataType { Unknown = 0, Long = 1, Double = 2, CharPtr = 4, Point = 8, Point3d = 16, ObjectId = 32 }

    /// <summary>
    /// A field. Its code is text with field expressions %&lt;\Evaluator ...&gt;%. Evaluated are
    /// \AcObjProp Object(%&lt;\_ObjId N&gt;%).Property — a public property of the object whose
    /// ObjectId has OldIdPtr N — with the format options %prN (decimals) and %ps[prefix,suffix],
    /// \AcVar Filename, \AcVar Date and the child field \_ObjId N. Anything else gives "####".
    /// </summary>
    public class Field : DBObject
    {
        internal string code = "";
        internal string value = "";
        internal DataType dataType;

        Field() { }

        public Field(string fieldCode, bool noEvaluate)
        {
            code = fieldCode ?? "";
            if (!noEvaluate) Evaluate();
        }

        public string GetFieldCode() { return code; }

        /// <summary>EvaluatedText: the value. Otherwise the code; without PreserveFields child
        /// fields are replaced by their values; StripOptions drops the \f "format" parts.</summary>
        public string GetFieldCode(FieldCodeFlags flags)
        {
            if ((flags & FieldCodeFlags.EvaluatedText) != 0) return value;
            string s = code;
            if ((flags & FieldCodeFlags.StripOptions) != 0) s = Regex.Replace(s, "\\s*\\\\f\\s*\"[^\"]*\"", "");
            if ((flags & FieldCodeFlags.PreserveFields) == 0) s = ReplaceChildren(s);
            return s;
        }

        public void SetFieldCode(string fieldCode) { code = fieldCode ?? ""; }

        public string GetStringValue() { return value; }
        public DataType DataType { get { return dataType; } }

        public string EvaluatorId
        {
            get { Match m = Regex.Match(code, "^%<\\\\(\\w+)"); return m.Success ? m.Groups[1].Value : ""; }
        }

        public string Format
        {
            get { Match m = Regex.Match(code, "\\\\f\\s*\"([^\"]*)\""); return m.Success ? m.Groups[1].Value : ""; }
        }

        internal override bool HasFieldsCore { get { return ChildStart(code, 0) >= 0; } }

        /// <summary>Computes the value and puts it into the text that holds the field.</summary>
        public void Evaluate()
        {
            double number;
            var sb = new StringBuilder();
            int pos = 0;
            dataType = DataType.CharPtr;
            while (pos < code.Length)
            {
                int start = code.IndexOf("%<", pos, StringComparison.Ordinal);
                if (start < 0) { sb.Append(code, pos, code.Length - pos); break; }
                int end = MatchingEnd(code, start);
                if (end < 0) { sb.Append(code, pos, code.Length - pos); break; }
                sb.Append(code, pos, start - pos);
                sb.Append(EvaluateExpression(code.Substring(start + 2, end - start - 2), out number));
                if (start == 0 && end + 2 == code.Length && !double.IsNaN(number)) dataType = DataType.Double;
                pos = end + 2;
            }
            value = sb.ToString();
            var text = owner.Resolve() as DBText;
            if (text != null) { text.Touch(); text.textString = value; }
        }

        string EvaluateExpression(string expr, out double number)
        {
            number = double.NaN;
            expr = expr.Trim();
            Match m = Regex.Match(expr, "^\\\\_ObjId\\s+(-?\\d+)$");
            if (m.Success) { dataType = DataType.ObjectId; return m.Groups[1].Value; }

            m = Regex.Match(expr, "^\\\\AcVar\\s+(\\w+)");
            if (m.Success)
            {
                string name = m.Groups[1].Value;
                if (name.Equals("Filename", StringComparison.OrdinalIgnoreCase) && owner.Database != null) return owner.Database.Filename;
                if (name.Equals("Date", StringComparison.OrdinalIgnoreCase)) return DateTime.Now.ToString(CultureInfo.CurrentCulture);
                return "####";
            }

            m = Regex.Match(expr, "^\\\\AcObjProp(\\.\\w+)?\\s+Object\\((.*?)\\)\\.(\\w+)(.*)$", RegexOptions.Singleline);
            if (!m.Success) return "####";
            Match idm = Regex.Match(m.Groups[2].Value, "^\\s*(?:%<\\\\_ObjId\\s+)?(-?\\d+)(?:>%)?\\s*$");
            long ptr;
            if (!idm.Success || !long.TryParse(idm.Groups[1].Value, out ptr)) return "####";
            DBObject target = new ObjectId(new IntPtr(ptr)).Resolve();
            PropertyInfo prop = target == null ? null : target.GetType().GetProperty(m.Groups[3].Value);
            if (prop == null || target.IsErased) return "####";
            object val = prop.GetValue(target, null);
            if (!(val is double || val is int || val is short || val is long)) return val == null ? "" : val.ToString();

            number = Convert.ToDouble(val, CultureInfo.InvariantCulture);
            string format = m.Groups[4].Value;
            Match pr = Regex.Match(format, "%pr(\\d)");
            string s = number.ToString(pr.Success ? "F" + pr.Groups[1].Value : "0.####", CultureInfo.InvariantCulture);
            Match ps = Regex.Match(format, "%ps\\[((?:[^\\],\\\\]|\\\\.)*),((?:[^\\]\\\\]|\\\\.)*)\\]");
            if (ps.Success) s = ps.Groups[1].Value.Replace("\\,", ",") + s + ps.Groups[2].Value.Replace("\\,", ",");
            return s;
        }

        /// <summary>Replaces the fields nested in a field by their values.</summary>
        static string ReplaceChildren(string s)
        {
            int start;
            while ((start = ChildStart(s, 0)) >= 0)
            {
                int end = MatchingEnd(s, start);
                string inner = s.Substring(start + 2, end - start - 2).Trim();
                Match m = Regex.Match(inner, "^\\\\_ObjId\\s+(-?\\d+)$");
                s = s.Substring(0, start) + (m.Success ? m.Groups[1].Value : "####") + s.Substring(end + 2);
            }
            return s;
        }

        /// <summary>The start of the first field nested inside a top-level field, or -1.</summary>
        static int ChildStart(string s, int from)
        {
            int top = s.IndexOf("%<", from, StringComparison.Ordinal);
            while (top >= 0)
            {
                int end = MatchingEnd(s, top);
                if (end < 0) return -1;
                int child = s.IndexOf("%<", top + 2, StringComparison.Ordinal);
                if (child >= 0 && child < end) return child;
                top = s.IndexOf("%<", end + 2, StringComparison.Ordinal);
            }
            return -1;
        }

        /// <summary>The position of the "&gt;%" closing the field that starts at start, or -1.</summary>
        static int MatchingEnd(string s, int start)
        {
            int depth = 0;
            for (int i = start; i < s.Length - 1; i++)
            {
                if (s[i] == '%' && s[i + 1] == '<') { depth++; i++; }
                else if (s[i] == '>' && s[i + 1] == '%') { if (--depth == 0) return i; i++; }
            }
            return -1;
        }
    }
}
