// Part of the AutoCAD stand-in: object identity (ObjectId, Handle) and id collections.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }

    /// <summary>A per-drawing object number, shown as upper-case hex.</summary>
    public struct Handle
    {
        readonly long value;
        public Handle(long value) { this.value = value; }
        public long Value { get { return value; } }
        public override string ToString() { return value.ToString("X"); }
        public override bool Equals(object o) { return o is Handle && ((Handle)o).value == value; }
        public override int GetHashCode() { return value.GetHashCode(); }
    }

    /// <summary>
    /// The session-wide id of an object: one per (drawing, handle), the same every time it is asked
    /// for. OldIdPtr is its number, and new ObjectId(ptr) gives it back.
    /// </summary>
    public struct ObjectId
    {
        struct Entry { public Database Db; public long Handle; }
        static readonly List<Entry> s_entries = new List<Entry>();
        const long Base = 0x40000000L;

        readonly IntPtr ptr;

        public ObjectId(IntPtr oldId) { ptr = oldId; }

        internal static ObjectId For(Database db, long handle, Dictionary<long, IntPtr> map)
        {
            IntPtr p;
            lock (s_entries)
            {
                if (!map.TryGetValue(handle, out p))
                {
                    s_entries.Add(new Entry { Db = db, Handle = handle });
                    // These numbers count up from a fixed base in steps of 16. In AutoCAD,
                    // OldIdPtr is the address of an object's stub in memory. Here new
                    // ObjectId(ptr) resolves only numbers that this method has given out.
                    p = new IntPtr(Base + s_entries.Count * 16L);
                    map[handle] = p;
                }
            }
            return new ObjectId(p);
        }

        bool Lookup(out Entry e)
        {
            e = default(Entry);
            long i = (ptr.ToInt64() - Base) / 16 - 1;
            if (ptr == IntPtr.Zero || (ptr.ToInt64() - Base) % 16 != 0 || i < 0) return false;
            lock (s_entries)
            {
                if (i >= s_entries.Count) return false;
                e = s_entries[(int)i];
            }
            return true;
        }

        public static ObjectId Null { get { return new ObjectId(); } }
        public IntPtr OldIdPtr { get { return ptr; } }
        public bool IsNull { get { return ptr == IntPtr.Zero; } }
        public Database Database { get { Entry e; return Lookup(out e) ? e.Db : null; } }
        public Handle Handle { get { Entry e; return Lookup(out e) ? new Handle(e.Handle) : new Handle(0); } }
        /// <summary>True while the object exists, is not erased and its drawing is open.</summary>
        public bool IsValid { get { DBObject o = Resolve(); return o != null && !o.IsErased; } }

        internal DBObject Resolve()
        {
            Entry e;
            if (!Lookup(out e) || e.Db.IsDisposed) return null;
            return e.Db.Find(e.Handle);
        }

        public static bool operator ==(ObjectId a, ObjectId b) { return a.ptr == b.ptr; }
        public static bool operator !=(ObjectId a, ObjectId b) { return a.ptr != b.ptr; }
        public override bool Equals(object o) { return o is ObjectId && ((ObjectId)o).ptr == ptr; }
        public override int GetHashCode() { return ptr.GetHashCode(); }
        public override string ToString() { return "(" + ptr.ToInt64() + ")"; }
    }

    public class ObjectIdCollection : IEnumerable
    {
        readonly List<ObjectId> ids = new List<ObjectId>();
        public ObjectIdCollection() { }
        public int Add(ObjectId id) { ids.Add(id); return ids.Count - 1; }
        public int Count { get { return ids.Count; } }
        public IEnumerator GetEnumerator() { return ids.GetEnumerator(); }
    }
}
