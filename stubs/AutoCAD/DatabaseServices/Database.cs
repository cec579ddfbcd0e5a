// Part of the AutoCAD stand-in: the in-memory drawing, its transactions and its file.
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.Geometry;
using AcadException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DwgVersion
    {
        AC1009, AC1012, AC1014, AC1015, AC1500, AC1800, AC1800a, AC1021, AC1024, AC1027, AC1032,
        Current, Newest, MC0To0
    }

    public enum MaintenanceReleaseVersion { Release0 = 0 }

    /// <summary>
    /// A drawing: objects by handle, the tables, the layout dictionary. It is kept in memory; a
    /// file holds it as XML (see DrawingFile).
    /// </summary>
    public sealed class Database : Autodesk.AutoCAD.Runtime.DisposableWrapper
    {
        readonly Dictionary<long, DBObject> objects = new Dictionary<long, DBObject>();
        readonly Dictionary<long, IntPtr> ids = new Dictionary<long, IntPtr>();
        internal long handseed = 1;
        internal long blockTable, layerTable, textStyleTable, regAppTable, viewTable, layoutDictionary;
        internal Point3d insbase;
        internal DwgVersion originalVersion = DwgVersion.AC1032, lastSavedAsVersion = DwgVersion.AC1032;
        FileStream input;                                  // the file a document-like read keeps open

        /// <summary>
        /// noDocument is ignored here; in AutoCAD it keeps the new database from being tied to the
        /// active document.
        /// </summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            Filename = "";
            if (buildDefaultDrawing) BuildDefaultDrawing();
        }

        public TransactionManager TransactionManager { get; private set; }
        /// <summary>The file the drawing was read from or last saved to; "" for a new drawing.</summary>
        public string Filename { get; private set; }
        public ObjectId BlockTableId { get { return Id(blockTable); } }
        public ObjectId LayerTableId { get { return Id(layerTable); } }
        public ObjectId TextStyleTableId { get { return Id(textStyleTable); } }
        public ObjectId RegAppTableId { get { return Id(regAppTable); } }
        public ObjectId ViewTableId { get { return Id(viewTable); } }
        public ObjectId LayoutDictionaryId { get { return Id(layoutDictionary); } }
        public Point3d Insbase { get { return insbase; } }
        public DwgVersion OriginalFileVersion { get { return originalVersion; } }
        /// <summary>
        /// Returns the same value as OriginalFileVersion in this stub, where AutoCAD gives the
        /// version of the program that last saved the file.
        /// </summary>
        public DwgVersion OriginalFileSavedByVersion { get { return originalVersion; } }
        public DwgVersion LastSavedAsVersion { get { return lastSavedAsVersion; } }
        /// <summary>
        /// Always Release0 in this stub.
        /// </summary>
        public MaintenanceReleaseVersion LastSavedAsMaintenanceVersion { get { return MaintenanceReleaseVersion.Release0; } }
        public bool RetainOriginalThumbnailBitmap { get; set; }

        /// <summary>The id of the object with this handle; unknown handles throw unless createIfNotFound.</summary>
        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
        {
            if (!objects.ContainsKey(objHandle.Value) && !createIfNotFound) throw new AcadException("eUnknownHandle");
            return IdOf(objHandle.Value);
        }

        /// <summary>
        /// Reads a drawing saved by SaveAs. With fileSharing ReadWrite the file is read and closed;
        /// otherwise (as a document does) it stays open, and no one else can write it, until the
        /// drawing is disposed.
        /// </summary>
        public void ReadDwgFile(string fileName, FileShare fileSharing, bool allowCPConversion, string password)
        {
            if (!File.Exists(fileName)) throw new AcadException("eFileNotFound");
            Release();
            byte[] bytes;
            FileStream fs = null;
            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, fileSharing);
                bool hold = (fileSharing & FileShare.Write) == 0;
                if (hold && !FileLock.Try(fs, false)) throw new IOException();
                var ms = new MemoryStream();
                fs.CopyTo(ms);
                bytes = ms.ToArray();
                if (hold) { input = fs; fs = null; }
            }
            catch (IOException) { throw new AcadException("eFileSharingViolation"); }
            catch (UnauthorizedAccessException) { throw new AcadException("eFileAccessErr"); }
            finally { if (fs != null) fs.Dispose(); }
            Clear();
            DrawingFile.Read(this, bytes);
            Filename = Path.GetFullPath(fileName);
        }

        /// <summary>Writes the drawing as XML. A file someone else holds open gives "eFileSharingViolation".</summary>
        public void SaveAs(string fileName, DwgVersion version)
        {
            if (version == DwgVersion.Current || version == DwgVersion.Newest || version == DwgVersion.MC0To0) version = DwgVersion.AC1032;
            byte[] bytes = DrawingFile.Write(this, version);
            string path = Path.GetFullPath(fileName);
            bool own = input != null && path == Filename;
            if (own) Release();
            try
            {
                using (var fs = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None))
                {
                    if (!FileLock.Try(fs, true)) throw new IOException();
                    fs.SetLength(0);
                    fs.Write(bytes, 0, bytes.Length);
                }
            }
            catch (IOException) { throw new AcadException("eFileSharingViolation"); }
            catch (UnauthorizedAccessException) { throw new AcadException("eFileAccessErr"); }
            finally
            {
                if (own)
                {
                    input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                    FileLock.Try(input, false);
                }
            }
            Filename = path;
            lastSavedAsVersion = version;
        }

        void Release()
        {
            if (input != null) input.Dispose();
            input = null;
        }

        protected override void OnDisposed()
        {
            Release();
            objects.Clear();
            if (HostApplicationServices.WorkingDatabase == this) HostApplicationServices.WorkingDatabase = null;
        }

        // ---- the object store ----

        ObjectId Id(long handle) { return handle == 0 ? ObjectId.Null : IdOf(handle); }

        internal ObjectId IdOf(long handle) { return ObjectId.For(this, handle, ids); }

        internal DBObject Find(long handle)
        {
            DBObject o;
            return objects.TryGetValue(handle, out o) ? o : null;
        }

        internal DBObject Find(ObjectId id) { return id.Database == this ? Find(id.Handle.Value) : null; }

        internal IEnumerable<DBObject> Objects { get { return objects.Values; } }

        /// <summary>Puts a new object into the drawing under the next handle; a running transaction
        /// takes it back out if it is aborted.</summary>
        internal ObjectId Add(DBObject obj, ObjectId owner)
        {
            if (obj.db != null) throw new AcadException("eAlreadyInDb");
            obj.handle = handseed++;
            obj.owner = owner;
            Register(obj);
            Transaction top = TransactionManager.Top;
            if (top != null) { top.Created(obj); obj.Opened(top); }
            if (obj is Entity) ((Entity)obj).SetDatabaseDefaults();
            return IdOf(obj.handle);
        }

        internal void Register(DBObject obj)
        {
            obj.db = this;
            objects[obj.handle] = obj;
            if (obj.handle >= handseed) handseed = obj.handle + 1;
        }

        internal void Remove(DBObject obj)
        {
            objects.Remove(obj.handle);
            obj.db = null;
        }

        void Clear()
        {
            foreach (DBObject o in new List<DBObject>(objects.Values)) o.db = null;
            objects.Clear();
            handseed = 1;
            blockTable = layerTable = textStyleTable = regAppTable = viewTable = layoutDictionary = 0;
        }

        internal ObjectId LayerByName(string name) { return ((SymbolTable)Find(LayerTableId))[name]; }

        internal ObjectId TextStyleStandard()
        {
            var t = Find(TextStyleTableId) as SymbolTable;
            if (t == null) return ObjectId.Null;
            ObjectId id = t.Find("Standard");
            return id.IsNull && t.records.Count > 0 ? t.records[0] : id;
        }

        /// <summary>Tables, layer "0", text style "Standard", application "ACAD", model space with
        /// layout "Model" and one paper space with layout "Layout1".</summary>
        void BuildDefaultDrawing()
        {
            // Builds fewer tables than AutoCAD's default drawing, which also has linetype,
            // dimension style, UCS and viewport tables among others.
            var bt = new BlockTable();
            var lt = new LayerTable();
            var tst = new TextStyleTable();
            var rat = new RegAppTable();
            var vt = new ViewTable();
            var layouts = new DBDictionary();
            blockTable = Add(bt, ObjectId.Null).Handle.Value;
            layerTable = Add(lt, ObjectId.Null).Handle.Value;
            textStyleTable = Add(tst, ObjectId.Null).Handle.Value;
            regAppTable = Add(rat, ObjectId.Null).Handle.Value;
            viewTable = Add(vt, ObjectId.Null).Handle.Value;
            layoutDictionary = Add(layouts, ObjectId.Null).Handle.Value;
            lt.Add(new LayerTableRecord { Name = "0" });
            tst.Add(new TextStyleTableRecord { Name = "Standard" });
            rat.Add(new RegAppTableRecord { Name = "ACAD" });
            AddLayout(bt, layouts, BlockTableRecord.ModelSpace, "Model");
            AddLayout(bt, layouts, BlockTableRecord.PaperSpace, "Layout1");
        }

        void AddLayout(BlockTable bt, DBDictionary layouts, string blockName, string layoutName)
        {
            ObjectId btrId = bt.Add(new BlockTableRecord { Name = blockName });
            var layout = new Layout(layoutName, btrId);
            ObjectId layoutId = Add(layout, layouts.ObjectId);
            layouts.entries.Add(new DBDictionaryEntry(layoutName, layoutId));
            ((BlockTableRecord)Find(btrId)).layout = layoutId;
        }
    }

    public sealed class TransactionManager
    {
        readonly Database db;
        readonly List<Transaction> stack = new List<Transaction>();
        internal TransactionManager(Database db) { this.db = db; }

        internal Transaction Top { get { return stack.Count == 0 ? null : stack[stack.Count - 1]; } }

        public Transaction StartTransaction()
        {
            var tr = new Transaction(db, Top);
            stack.Add(tr);
            return tr;
        }

        internal void Ended(Transaction tr) { stack.Remove(tr); }
    }

    /// <summary>
    /// Changes to the objects it opened (and the objects created while it runs) are undone when it
    /// is disposed without Commit. An inner transaction's committed changes pass to the outer one.
    /// </summary>
    public sealed class Transaction : Autodesk.AutoCAD.Runtime.DisposableWrapper
    {
        readonly Database db;
        readonly Transaction parent;
        readonly Dictionary<DBObject, DBObject> snapshots = new Dictionary<DBObject, DBObject>();
        readonly List<DBObject> created = new List<DBObject>();
        internal bool Done;

        internal Transaction(Database db, Transaction parent) { this.db = db; this.parent = parent; }

        public DBObject GetObject(ObjectId id, OpenMode mode) { return GetObject(id, mode, false); }

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            if (id.IsNull) throw new AcadException("eNullObjectId");
            DBObject obj = id.Resolve();
            if (obj == null) throw new AcadException(id.Database == null || id.Database.IsDisposed ? "eNoDatabase" : "eUnknownHandle");
            if (obj.IsErased && !openErased) throw new AcadException("eWasErased");
            Track(obj);
            obj.Open(this, mode);
            return obj;
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (!add) return;
            if (obj.Database == null) db.Add(obj, ObjectId.Null);
            Created(obj);
        }

        public void Commit()
        {
            if (Done) return;
            Done = true;
            if (parent == null || parent.Done) return;
            foreach (var kv in snapshots)
                if (!parent.snapshots.ContainsKey(kv.Key)) parent.snapshots[kv.Key] = kv.Value;
            foreach (DBObject o in created) parent.Created(o);
        }

        internal void Track(DBObject obj)
        {
            if (!Done && !snapshots.ContainsKey(obj)) snapshots[obj] = obj.Snapshot();
        }

        internal void Created(DBObject obj)
        {
            if (!created.Contains(obj)) created.Add(obj);
        }

        protected override void OnDisposed()
        {
            if (!Done)
            {
                Done = true;
                foreach (var kv in snapshots) kv.Key.RestoreFrom(kv.Value);
                foreach (DBObject o in created) if (o.db == db) db.Remove(o);
            }
            db.TransactionManager.Ended(this);
        }
    }

    /// <summary>Advisory whole-file locks (flock), so that drawings held open by another process are seen.</summary>
    internal static class FileLock
    {
        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        static extern int flock(int fd, int operation);

        internal static bool Try(FileStream fs, bool exclusive)
        {
            try { return flock(fs.SafeFileHandle.DangerousGetHandle().ToInt32(), (exclusive ? 2 : 1) | 4) == 0; }
            catch (DllNotFoundException) { return true; }
            catch (EntryPointNotFoundException) { return true; }
        }
    }

    /// <summary>Services of the host: the drawing commands work on, and whether the user asked to break off.</summary>
    public class HostApplicationServices
    {
        protected HostApplicationServices() { }
        public static Database WorkingDatabase { get; set; }
        public static HostApplicationServices Current { get; set; } = new HostApplicationServices();
        /// <summary>
        /// Always false in this stub, so a long command is never broken off; AutoCAD reports
        /// whether the user pressed Esc.
        /// </summary>
        public virtual bool UserBreak() { return false; }
    }
}
