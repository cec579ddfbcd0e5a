// Part of the AutoCAD stand-in: symbol tables (blocks, layers, text styles, applications, views) and the layout dictionary.
#pragma warning disable 0649 // some fields are only set when a drawing file is read
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Color = Autodesk.AutoCAD.Colors.Color;
using ColorMethod = Autodesk.AutoCAD.Colors.ColorMethod;
using AcadException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>Named records; names compare without regard to case.</summary>
    public abstract class SymbolTable : DBObject, IEnumerable
    {
        internal List<ObjectId> records = new List<ObjectId>();

        protected SymbolTable() { }

        internal ObjectId Find(string name)
        {
            foreach (ObjectId id in records)
            {
                var r = id.Resolve() as SymbolTableRecord;
                if (r != null && !r.erased && string.Equals(r.name, name, StringComparison.OrdinalIgnoreCase)) return id;
            }
            return ObjectId.Null;
        }

        public bool Has(string key) { return !Find(key).IsNull; }

        public ObjectId this[string key]
        {
            get
            {
                ObjectId id = Find(key);
                if (id.IsNull) throw new AcadException("eKeyNotFound");
                return id;
            }
        }

        public ObjectId Add(SymbolTableRecord value)
        {
            if (db == null) throw new AcadException("eNoDatabase");
            if (string.IsNullOrEmpty(value.name)) throw new AcadException("eInvalidSymbolTableName");
            if (Has(value.name)) throw new AcadException("eDuplicateRecordName");
            Touch();
            ObjectId id = db.Add(value, ObjectId);
            records.Add(id);
            return id;
        }

        public SymbolTableEnumerator GetEnumerator() { return new SymbolTableEnumerator(records); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>Steps over the ids that are not erased, as they were when it was made.</summary>
    public class SymbolTableEnumerator : IEnumerator
    {
        readonly ObjectId[] ids;
        int i = -1;
        internal SymbolTableEnumerator(List<ObjectId> list) { ids = list.FindAll(id => id.IsValid).ToArray(); }
        public ObjectId Current { get { return ids[i]; } }
        object IEnumerator.Current { get { return Current; } }
        public bool MoveNext() { return ++i < ids.Length; }
        public void Reset() { i = -1; }
    }

    public sealed class BlockTableRecordEnumerator : SymbolTableEnumerator
    {
        internal BlockTableRecordEnumerator(List<ObjectId> list) : base(list) { }
    }

    public sealed class BlockTable : SymbolTable { }
    public sealed class LayerTable : SymbolTable { }
    public sealed class TextStyleTable : SymbolTable { }
    public sealed class RegAppTable : SymbolTable { }
    public sealed class ViewTable : SymbolTable { }

    public abstract class SymbolTableRecord : DBObject
    {
        internal string name = "";
        protected SymbolTableRecord() { }
        public string Name { get { return name; } set { name = value ?? ""; } }
    }

    public class LayerTableRecord : SymbolTableRecord
    {
        internal Color color = Color.FromColorIndex(ColorMethod.ByAci, 7);
        internal bool frozen;
        public LayerTableRecord() { }
        public Color Color { get { return color; } set { color = value; } }
        public bool IsFrozen { get { return frozen; } set { frozen = value; } }
    }

    public class TextStyleTableRecord : SymbolTableRecord { public TextStyleTableRecord() { } }

    public class RegAppTableRecord : SymbolTableRecord { public RegAppTableRecord() { } }

    public abstract class AbstractViewTableRecord : SymbolTableRecord
    {
        internal Point2d centerPoint;
        internal double height, width;
        public Point2d CenterPoint { get { return centerPoint; } set { centerPoint = value; } }
        public double Height { get { return height; } set { height = value; } }
        public double Width { get { return width; } set { width = value; } }
    }

    public class ViewTableRecord : AbstractViewTableRecord
    {
        public ViewTableRecord() { }
        /// <summary>The stand-in keeps no preview images.</summary>
        public System.Drawing.Bitmap Thumbnail { get { return null; } }
    }

    public enum XrefStatus { NotAnXref = 0, Resolved = 1, Unloaded = 2, Unreferenced = 3, FileNotFound = 4, Unresolved = 5 }

    /// <summary>
    /// A block: model space ("*Model_Space"), a paper space layout ("*Paper_Space..."), a block
    /// definition or an external reference (PathName set).
    /// </summary>
    public class BlockTableRecord : SymbolTableRecord, IEnumerable
    {
        internal List<ObjectId> entities = new List<ObjectId>();
        internal Point3d origin;
        internal ObjectId layout;
        internal string pathName = "";
        internal bool overlay, unloaded, dynamicBlock;

        public BlockTableRecord() { }

        public static string ModelSpace { get { return "*Model_Space"; } }
        public static string PaperSpace { get { return "*Paper_Space"; } }

        public ObjectId AppendEntity(Entity entity)
        {
            if (db == null) throw new AcadException("eNoDatabase");
            if (entity.Database != null) throw new AcadException("eAlreadyInDb");
            Touch();
            ObjectId id = db.Add(entity, ObjectId);
            entities.Add(id);
            return id;
        }

        public BlockTableRecordEnumerator GetEnumerator() { return new BlockTableRecordEnumerator(entities); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public bool IsLayout { get { return !layout.IsNull; } }
        public ObjectId LayoutId { get { return layout; } }
        public bool IsAnonymous { get { return name.StartsWith("*") && !IsLayout; } }
        public bool IsDynamicBlock { get { return dynamicBlock; } }
        public bool IsFromExternalReference { get { return pathName.Length > 0 && !overlay; } }
        public bool IsFromOverlayReference { get { return pathName.Length > 0 && overlay; } }
        public bool IsUnloaded { get { return unloaded; } }
        public string PathName { get { return pathName; } }

        /// <summary>
        /// The status is worked out from the file system on every read. It checks the stored path
        /// first, and otherwise the path's file name in the drawing's own folder. Because nothing
        /// is ever attached, Resolved here only means that file exists. AutoCAD instead reports the
        /// state found when the reference was last resolved.
        /// </summary>
        public XrefStatus XrefStatus
        {
            get
            {
                if (pathName.Length == 0) return XrefStatus.NotAnXref;
                if (unloaded) return XrefStatus.Unloaded;
                return System.IO.File.Exists(ResolvedPath) ? XrefStatus.Resolved : XrefStatus.FileNotFound;
            }
        }

        string ResolvedPath
        {
            get
            {
                if (System.IO.File.Exists(pathName) || db == null || string.IsNullOrEmpty(db.Filename)) return pathName;
                return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(db.Filename), System.IO.Path.GetFileName(pathName.Replace('\\', '/')));
            }
        }

        /// <summary>The stand-in attaches no external references itself: there is no xref drawing in memory.</summary>
        public Database GetXrefDatabase(bool includeUnresolved)
        {
            if (pathName.Length == 0) throw new AcadException("eNotAnXref");
            return null;
        }
    }

    /// <summary>The layouts (paper space tabs and "Model"), each linked to its block both ways.</summary>
    public class Layout : DBObject
    {
        internal string layoutName = "";
        internal ObjectId blockTableRecord;
        Layout() { }
        internal Layout(string name, ObjectId btr) { layoutName = name; blockTableRecord = btr; }
        public string LayoutName { get { return layoutName; } set { layoutName = value ?? ""; } }
    }

    public struct DBDictionaryEntry
    {
        readonly string key;
        readonly ObjectId value;
        public DBDictionaryEntry(string key, ObjectId value) { this.key = key; this.value = value; }
        public ObjectId Value { get { return value; } }
        public static implicit operator DictionaryEntry(DBDictionaryEntry e) { return new DictionaryEntry(e.key, e.value); }
    }

    /// <summary>A dictionary of named objects. A layout is listed under its current name.</summary>
    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        internal List<DBDictionaryEntry> entries = new List<DBDictionaryEntry>();
        public DBDictionary() { }

        public IEnumerator<DBDictionaryEntry> GetEnumerator()
        {
            foreach (DBDictionaryEntry e in entries.ToArray())
            {
                DBObject o = e.Value.Resolve();
                if (o == null || o.erased) continue;
                yield return o is Layout ? new DBDictionaryEntry(((Layout)o).layoutName, e.Value) : e;
            }
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
