// Part of the AutoCAD stand-in: the drawing file format (XML) and the field copying behind transaction undo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Linq;
using Autodesk.AutoCAD.Geometry;
using AcadException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// The stand-in's drawing file: UTF-8 XML, root &lt;drawing format="acad-standin-drawing 1"
    /// version=".." handseed=".." blockTable=".." ...&gt; holding one element per object, named
    /// after its class, in handle order. An object's stored fields are attributes (handles and
    /// object references in hex, numbers invariant, points "x,y,z"); lists are child elements of
    /// &lt;i&gt; items, other compound values (a colour) child elements.
    /// </summary>
    internal static class DrawingFile
    {
        const string Format = "acad-standin-drawing 1";
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>The stored instance fields of a type and its bases (not the [NonSerialized] ones).</summary>
        internal static FieldInfo[] Fields(Type t)
        {
            lock (s_fields)
            {
                FieldInfo[] f;
                if (s_fields.TryGetValue(t, out f)) return f;
                var list = new List<FieldInfo>();
                for (Type c = t; c != null && c != typeof(object) && c != typeof(Autodesk.AutoCAD.Runtime.DisposableWrapper); c = c.BaseType)
                    list.InsertRange(0, c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                                        .Where(x => !x.IsNotSerialized));
                return s_fields[t] = list.ToArray();
            }
        }

        internal static void CopyLists(object obj)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                var list = f.GetValue(obj) as IList;
                if (list != null && f.FieldType.IsGenericType) f.SetValue(obj, Activator.CreateInstance(f.FieldType, list));
            }
        }

        internal static void CopyFields(object from, object to)
        {
            foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, f.GetValue(from));
        }

        static string XmlName(FieldInfo f)
        {
            string n = f.Name;
            return n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : n;   // auto-property backing field
        }

        // ---- writing ----

        internal static byte[] Write(Database db, DwgVersion version)
        {
            // The version argument is only recorded in the version attribute. The content written
            // is the same for every DwgVersion, whereas AutoCAD writes the drawing in the format
            // of the requested release.
            var root = new XElement("drawing",
                new XAttribute("format", Format),
                new XAttribute("version", version),
                new XAttribute("handseed", db.handseed.ToString("X")),
                new XAttribute("blockTable", db.blockTable.ToString("X")),
                new XAttribute("layerTable", db.layerTable.ToString("X")),
                new XAttribute("textStyleTable", db.textStyleTable.ToString("X")),
                new XAttribute("regAppTable", db.regAppTable.ToString("X")),
                new XAttribute("viewTable", db.viewTable.ToString("X")),
                new XAttribute("layoutDictionary", db.layoutDictionary.ToString("X")),
                new XAttribute("insbase", Simple(db.insbase, db)));
            foreach (DBObject o in db.Objects.Where(x => !x.erased).OrderBy(x => x.handle))
            {
                Type t = o.GetType();
                var e = new XElement(t.Namespace == typeof(DrawingFile).Namespace && t.Assembly == typeof(DrawingFile).Assembly ? t.Name : t.FullName);
                WriteFields(e, o, db);
                root.Add(e);
            }
            using (var ms = new MemoryStream())
            {
                using (var w = new StreamWriter(ms, new UTF8Encoding(false)))
                    new XDocument(new XDeclaration("1.0", "utf-8", null), root).Save(w);
                return ms.ToArray();
            }
        }

        static void WriteFields(XElement e, object obj, Database db)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                object v = f.GetValue(obj);
                string name = XmlName(f);
                if (v == null || name == "erased") continue;        // erased objects are not written
                if (name == "handle") { e.SetAttributeValue(name, ((long)v).ToString("X")); continue; }
                if (f.FieldType == typeof(object)) { e.SetAttributeValue(name, Tagged(v, db)); continue; }
                string s = Simple(v, db);
                if (s != null) { if (!(v is ObjectId) || s.Length > 0) e.SetAttributeValue(name, s); continue; }
                var child = new XElement(name);
                var list = v as IList;
                if (list != null)
                    foreach (object item in list)
                    {
                        var i = new XElement("i");
                        string si = item == null ? null : item.GetType() == typeof(object) || ElementType(f.FieldType) == typeof(object) ? Tagged(item, db) : Simple(item, db);
                        if (si != null) i.SetAttributeValue("v", si);
                        else if (item != null) WriteFields(i, item, db);
                        child.Add(i);
                    }
                else WriteFields(child, v, db);
                e.Add(child);
            }
        }

        static Type ElementType(Type listType)
        {
            return listType.IsArray ? listType.GetElementType() : listType.GetGenericArguments().FirstOrDefault();
        }

        /// <summary>Text of a value written as an attribute, or null for a compound value.</summary>
        static string Simple(object v, Database db)
        {
            if (v is string) return (string)v;
            if (v is double) return ((double)v).ToString("R", Inv);
            if (v is bool || v is Enum) return v.ToString();
            if (v is int || v is short || v is long || v is byte) return Convert.ToString(v, Inv);
            if (v is Point3d) { var p = (Point3d)v; return Join(p.X, p.Y, p.Z); }
            if (v is Vector3d) { var p = (Vector3d)v; return Join(p.X, p.Y, p.Z); }
            if (v is Scale3d) { var p = (Scale3d)v; return Join(p.X, p.Y, p.Z); }
            if (v is Point2d) { var p = (Point2d)v; return Join(p.X, p.Y); }
            if (v is Handle) return v.ToString();
            if (v is ObjectId) { var id = (ObjectId)v; return id.IsNull || id.Database != db ? "" : id.Handle.ToString(); }
            return null;
        }

        static string Join(params double[] d) { return string.Join(",", d.Select(x => x.ToString("R", Inv))); }

        /// <summary>A value of any type: a type letter, ':' and the text.</summary>
        static string Tagged(object v, Database db)
        {
            char c = v is string ? 's' : v is int ? 'i' : v is short ? 'n' : v is long ? 'l' : v is double ? 'd'
                   : v is bool ? 'b' : v is Handle ? 'h' : v is Point3d ? 'p' : v is ObjectId ? 'o' : 's';
            return c + ":" + (Simple(v, db) ?? v.ToString());
        }

        // ---- reading ----

        internal static void Read(Database db, byte[] bytes)
        {
            XElement root;
            try { root = XDocument.Load(new MemoryStream(bytes)).Root; }
            catch (System.Xml.XmlException) { throw new AcadException("eBadDwgHeader"); }
            if (root == null || root.Name != "drawing" || (string)root.Attribute("format") != Format) throw new AcadException("eBadDwgHeader");
            db.originalVersion = (DwgVersion)Enum.Parse(typeof(DwgVersion), (string)root.Attribute("version"));
            db.lastSavedAsVersion = db.originalVersion;
            db.blockTable = Hex(root, "blockTable");
            db.layerTable = Hex(root, "layerTable");
            db.textStyleTable = Hex(root, "textStyleTable");
            db.regAppTable = Hex(root, "regAppTable");
            db.viewTable = Hex(root, "viewTable");
            db.layoutDictionary = Hex(root, "layoutDictionary");
            db.insbase = (Point3d)Parse(typeof(Point3d), (string)root.Attribute("insbase") ?? "0,0,0", db);
            foreach (XElement e in root.Elements())
            {
                Type t = FindType(e.Name.LocalName);
                if (t == null || !typeof(DBObject).IsAssignableFrom(t)) throw new AcadException("eBadDwgHeader");
                var obj = (DBObject)Activator.CreateInstance(t, true);
                ReadFields(e, obj, db);
                db.Register(obj);
                obj.DowngradeOpen();
            }
            db.handseed = Math.Max(db.handseed, Hex(root, "handseed"));
        }

        static long Hex(XElement e, string name)
        {
            string s = (string)e.Attribute(name);
            return string.IsNullOrEmpty(s) ? 0 : long.Parse(s, NumberStyles.HexNumber, Inv);
        }

        static Type FindType(string name)
        {
            Type t = typeof(DrawingFile).Assembly.GetType(typeof(DrawingFile).Namespace + "." + name);
            if (t != null) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if ((t = a.GetType(name)) != null) return t;
            return null;
        }

        static void ReadFields(XElement e, object obj, Database db)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                string name = XmlName(f);
                XAttribute a = e.Attribute(name);
                if (a != null)
                {
                    f.SetValue(obj, name == "handle" ? long.Parse(a.Value, NumberStyles.HexNumber, Inv)
                                  : f.FieldType == typeof(object) ? Untagged(a.Value, db) : Parse(f.FieldType, a.Value, db));
                    continue;
                }
                XElement child = e.Element(name);
                if (child == null) continue;
                if (typeof(IList).IsAssignableFrom(f.FieldType))
                {
                    Type it = ElementType(f.FieldType);
                    var items = new List<object>();
                    foreach (XElement i in child.Elements("i"))
                    {
                        string v = (string)i.Attribute("v");
                        if (v != null) items.Add(it == typeof(object) ? Untagged(v, db) : Parse(it, v, db));
                        else { object item = New(it); ReadFields(i, item, db); items.Add(item); }
                    }
                    IList list;
                    if (f.FieldType.IsArray) { var arr = Array.CreateInstance(it, items.Count); for (int k = 0; k < items.Count; k++) arr.SetValue(items[k], k); list = arr; }
                    else { list = (IList)Activator.CreateInstance(f.FieldType); foreach (object item in items) list.Add(item); }
                    f.SetValue(obj, list);
                }
                else
                {
                    object value = New(f.FieldType);
                    ReadFields(child, value, db);
                    f.SetValue(obj, value);
                }
            }
        }

        static object New(Type t) { return FormatterServices.GetUninitializedObject(t); }

        static object Parse(Type t, string s, Database db)
        {
            if (t == typeof(string)) return s;
            if (t == typeof(double)) return double.Parse(s, Inv);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t == typeof(int) || t == typeof(short) || t == typeof(long) || t == typeof(byte)) return Convert.ChangeType(s, t, Inv);
            if (t == typeof(Handle)) return new Handle(long.Parse(s, NumberStyles.HexNumber, Inv));
            if (t == typeof(ObjectId)) return s.Length == 0 ? ObjectId.Null : db.IdOf(long.Parse(s, NumberStyles.HexNumber, Inv));
            double[] d = s.Split(',').Select(x => double.Parse(x, Inv)).ToArray();
            if (t == typeof(Point3d)) return new Point3d(d[0], d[1], d[2]);
            if (t == typeof(Vector3d)) return new Vector3d(d[0], d[1], d[2]);
            if (t == typeof(Scale3d)) return new Scale3d(d[0], d[1], d[2]);
            if (t == typeof(Point2d)) return new Point2d(d[0], d[1]);
            throw new AcadException("eBadDwgHeader");
        }

        static object Untagged(string s, Database db)
        {
            string text = s.Length > 1 ? s.Substring(2) : "";
            switch (s[0])
            {
                case 'i': return Parse(typeof(int), text, db);
                case 'n': return Parse(typeof(short), text, db);
                case 'l': return Parse(typeof(long), text, db);
                case 'd': return Parse(typeof(double), text, db);
                case 'b': return Parse(typeof(bool), text, db);
                case 'h': return Parse(typeof(Handle), text, db);
                case 'p': return Parse(typeof(Point3d), text, db);
                case 'o': return Parse(typeof(ObjectId), text, db);
                default: return text;
            }
        }
    }
}
