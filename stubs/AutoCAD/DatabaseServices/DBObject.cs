// Part of the AutoCAD stand-in: drawing objects and entities, with extended data (XData).
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Color = Autodesk.AutoCAD.Colors.Color;
using ColorMethod = Autodesk.AutoCAD.Colors.ColorMethod;
using AcadException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// An object of a drawing. A drawing keeps one live instance per object: GetObject always
    /// returns it, and disposing it does nothing while it belongs to a drawing.
    /// </summary>
    public abstract class DBObject : Autodesk.AutoCAD.GraphicsInterface.Drawable
    {
        [NonSerialized] internal Database db;
        [NonSerialized] bool writeEnabled = true;      // new objects are open for write
        [NonSerialized] Transaction openBy;

        internal long handle;
        internal ObjectId owner;
        internal bool erased;
        internal List<TypedValue> xdata;
        internal ObjectId fieldId;                     // the "TEXT" field of this object

        protected DBObject() { }

        public Database Database { get { return db; } }
        public Handle Handle { get { return new Handle(handle); } }
        public ObjectId ObjectId { get { return db == null ? ObjectId.Null : db.IdOf(handle); } }
        public ObjectId Id { get { return ObjectId; } }
        public ObjectId OwnerId { get { return owner; } }
        public bool IsErased { get { return erased; } }
        public bool IsWriteEnabled { get { return writeEnabled; } }
        /// <summary>
        /// IsModified is true for any write-enabled object that belongs to a drawing, whether or
        /// not it was changed; AutoCAD reports whether the object was actually modified.
        /// </summary>
        public bool IsModified { get { return writeEnabled && db != null; } }

        protected override bool CanDispose { get { return db == null; } }

        public void UpgradeOpen() { Touch(); writeEnabled = true; }
        public void DowngradeOpen() { writeEnabled = false; }
        /// <summary>
        /// Does nothing in this stub; in AutoCAD it records that the object's graphics changed so
        /// they are redrawn.
        /// </summary>
        public void RecordGraphicsModified(bool setModified) { }

        /// <summary>
        /// Erase works here even on an object opened for read, and neither it nor any setter of
        /// these classes checks IsWriteEnabled; AutoCAD throws eNotOpenForWrite in that case.
        /// </summary>
        public void Erase()
        {
            Touch();
            erased = true;
            OnErase();
        }

        internal virtual void OnErase() { }

        internal void Open(Transaction tr, OpenMode mode)
        {
            if (openBy == null || openBy.IsDisposed || openBy.Done)
            {
                openBy = tr;
                writeEnabled = mode == OpenMode.ForWrite;
            }
            else if (mode == OpenMode.ForWrite) writeEnabled = true;
        }

        internal void Opened(Transaction tr) { openBy = tr; writeEnabled = true; }

        /// <summary>Lets the running transaction undo a change made to this object without GetObject.</summary>
        internal void Touch()
        {
            if (db != null && db.TransactionManager.Top != null) db.TransactionManager.Top.Track(this);
        }

        internal DBObject Snapshot()
        {
            var copy = (DBObject)MemberwiseClone();
            DrawingFile.CopyLists(copy);
            return copy;
        }

        internal void RestoreFrom(DBObject snapshot) { DrawingFile.CopyFields(snapshot, this); openBy = null; }

        // ---- extended data ----

        /// <summary>All extended data, one (1001 application) group after another; null when there is none.</summary>
        public ResultBuffer XData
        {
            get { return xdata == null || xdata.Count == 0 ? null : new ResultBuffer(xdata.ToArray()); }
            set
            {
                if (value == null) return;
                var items = value.Values;
                for (int i = 0; i < items.Count; )
                {
                    if (items[i].TypeCode != 1001) throw new AcadException("eBadDxfSequence");
                    string app = items[i].Value as string;
                    if (db != null)
                    {
                        var regApps = (RegAppTable)db.Find(db.RegAppTableId);
                        if (regApps == null || !regApps.Has(app)) throw new AcadException("eRegappIdNotFound");
                    }
                    int end = i + 1;
                    while (end < items.Count && items[end].TypeCode != 1001) end++;
                    RemoveXData(app);
                    if (end > i + 1)
                    {
                        if (xdata == null) xdata = new List<TypedValue>();
                        xdata.AddRange(items.GetRange(i, end - i));
                    }
                    i = end;
                }
            }
        }

        public ResultBuffer GetXDataForApplication(string applicationName)
        {
            int start, end;
            if (!FindXData(applicationName, out start, out end)) return null;
            return new ResultBuffer(xdata.GetRange(start, end - start).ToArray());
        }

        bool FindXData(string app, out int start, out int end)
        {
            start = end = -1;
            if (xdata == null) return false;
            for (int i = 0; i < xdata.Count; i++)
            {
                if (xdata[i].TypeCode == 1001 && string.Equals(xdata[i].Value as string, app, StringComparison.OrdinalIgnoreCase))
                {
                    start = i;
                    end = i + 1;
                    while (end < xdata.Count && xdata[end].TypeCode != 1001) end++;
                    return true;
                }
            }
            return false;
        }

        void RemoveXData(string app)
        {
            int start, end;
            if (FindXData(app, out start, out end)) xdata.RemoveRange(start, end - start);
        }

        // ---- fields ----

        /// <summary>For a text: it has a field. For a field: its code holds child fields.</summary>
        public bool HasFields { get { return HasFieldsCore; } }
        internal virtual bool HasFieldsCore { get { return fieldId.IsValid; } }

        public ObjectId GetField() { return fieldId.IsValid ? fieldId : ObjectId.Null; }

        /// <summary>Only the "TEXT" property (the text of a text or attribute) holds a field.</summary>
        public ObjectId GetField(string propertyName)
        {
            return string.Equals(propertyName, "TEXT", StringComparison.OrdinalIgnoreCase) ? GetField() : ObjectId.Null;
        }

        public ObjectId SetField(Field field)
        {
            if (field == null) throw new AcadException("eNullObjectPointer");
            Touch();
            DBObject old = fieldId.Resolve();
            if (old != null && old != field) old.Erase();
            if (field.Database == null && db != null) db.Add(field, ObjectId);
            else field.owner = ObjectId;
            fieldId = field.ObjectId;
            return fieldId;
        }
    }

    /// <summary>An object with graphics: layer, colour, visibility.</summary>
    public abstract class Entity : DBObject
    {
        internal ObjectId layer;
        internal string layerName;                     // for an entity not yet in a drawing
        internal Color color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        internal bool visible = true;
        internal string material = "ByLayer";

        protected Entity() { }

        public string Layer
        {
            get
            {
                var rec = layer.Resolve() as LayerTableRecord;
                return rec != null ? rec.Name : (layerName ?? "0");
            }
            set
            {
                if (db == null) { layerName = value; return; }
                LayerId = db.LayerByName(value);
            }
        }

        public ObjectId LayerId
        {
            get { return layer; }
            set
            {
                if (!(value.Resolve() is LayerTableRecord)) throw new AcadException("eKeyNotFound");
                layer = value;
                layerName = null;
            }
        }

        public Color Color
        {
            get { return color; }
            set { color = value ?? Color.FromColorIndex(ColorMethod.ByLayer, 256); }
        }

        public int ColorIndex
        {
            get { return color.ColorIndex; }
            set { color = Color.FromColorIndex(value == 256 ? ColorMethod.ByLayer : value == 0 ? ColorMethod.ByBlock : ColorMethod.ByAci, (short)value); }
        }

        public bool Visible { get { return visible; } set { visible = value; } }
        public string Material { get { return material; } set { material = value; } }

        /// <summary>The block (model space, a layout or a block definition) the entity lies in.</summary>
        public ObjectId BlockId
        {
            get
            {
                DBObject o = owner.Resolve();
                return o is Entity ? ((Entity)o).BlockId : owner;
            }
        }

        public string BlockName
        {
            get { var btr = BlockId.Resolve() as BlockTableRecord; return btr == null ? "" : btr.Name; }
        }

        /// <summary>The box around the entity in world coordinates.</summary>
        public virtual Extents3d GeometricExtents { get { throw new AcadException("eInvalidExtents"); } }

        public virtual void TransformBy(Matrix3d transform) { throw new AcadException("eNotApplicable"); }

        /// <summary>Called when the entity is added to a drawing: takes the drawing's layer (and defaults).</summary>
        internal virtual void SetDatabaseDefaults()
        {
            if (!layer.IsValid)
            {
                try { layer = db.LayerByName(layerName ?? "0"); }
                catch (AcadException) { layer = db.LayerByName("0"); }
            }
            layerName = null;
        }
    }

    /// <summary>
    /// Holds only a subset of the members of AutoCAD's DxfCode.
    /// </summary>
    public enum DxfCode
    {
        Start = 0,
        Text = 1,
        BlockName = 2,
        Handle = 5,
        LayerName = 8,
        ExtendedDataAsciiString = 1000,
        ExtendedDataRegAppName = 1001,
        ExtendedDataControlString = 1002,
        ExtendedDataLayerName = 1003,
        ExtendedDataBinaryChunk = 1004,
        ExtendedDataHandle = 1005,
        ExtendedDataXCoordinate = 1010,
        ExtendedDataWorldXCoordinate = 1011,
        ExtendedDataWorldXDisp = 1012,
        ExtendedDataWorldXDir = 1013,
        ExtendedDataYCoordinate = 1020,
        ExtendedDataWorldYCoordinate = 1021,
        ExtendedDataWorldYDisp = 1022,
        ExtendedDataWorldYDir = 1023,
        ExtendedDataZCoordinate = 1030,
        ExtendedDataWorldZCoordinate = 1031,
        ExtendedDataWorldZDisp = 1032,
        ExtendedDataWorldZDir = 1033,
        ExtendedDataReal = 1040,
        ExtendedDataDist = 1041,
        ExtendedDataScale = 1042,
        ExtendedDataInteger16 = 1070,
        ExtendedDataInteger32 = 1071
    }

    public struct TypedValue
    {
        readonly short typeCode;
        readonly object value;
        public TypedValue(int typeCode, object value) { this.typeCode = (short)typeCode; this.value = value; }
        public short TypeCode { get { return typeCode; } }
        public object Value { get { return value; } }
        public override string ToString() { return "(" + typeCode + "," + value + ")"; }
    }

    /// <summary>A list of typed values; enumerating it gives boxed TypedValues.</summary>
    public sealed class ResultBuffer : Autodesk.AutoCAD.Runtime.DisposableWrapper, IEnumerable
    {
        internal readonly List<TypedValue> Values = new List<TypedValue>();
        public ResultBuffer(params TypedValue[] values) { Values.AddRange(values); }
        public void Add(TypedValue value) { Values.Add(value); }
        public ResultBufferEnumerator GetEnumerator() { return new ResultBufferEnumerator(Values); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class ResultBufferEnumerator : IEnumerator
    {
        readonly TypedValue[] items;
        int i = -1;
        internal ResultBufferEnumerator(List<TypedValue> values) { items = values.ToArray(); }
        public object Current { get { return items[i]; } }
        public bool MoveNext() { return ++i < items.Length; }
        public void Reset() { i = -1; }
    }
}
