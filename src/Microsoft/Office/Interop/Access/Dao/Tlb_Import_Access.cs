/*
 * Declares the COM interfaces and enums for the DAO objects the program uses: the engine's
 * Workspaces, each Workspace's Databases, TableDefs, and Recordsets with their Fields. A caller
 * starts at _DBEngine, indexes a Workspace, and reaches recordsets from there. Each recordset is
 * read by checking EOF, reading Fields, calling MoveNext, and finally calling Close. Every type
 * carries a fixed GUID and TypeIdentifier, so it is matched by identity to the DAO type and
 * declares only the members needed here.
 */
namespace Microsoft.Office.Interop.Access.Dao
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// DefaultMember("Item") makes Item the default member for late-bound callers, although only
    /// Count and enumeration are declared here.
    /// </summary>
    [ComImport, Guid("00000053-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, DefaultMember("Item")]
    public interface Fields : _DynaCollection
    {
        [DispId(0x60020000)]
        short Count { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x60020000)] get; }
        /// <summary>
        /// DispId -4 is the standard COM enumerator id; the custom marshaler wraps the returned
        /// IEnumVARIANT as an IEnumerator, so foreach works over the collection.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();
    }

    /// <summary>
    /// The values must stay equal to the DAO constants, because they pass to COM as plain integers.
    /// </summary>
    [Guid("D5662DFD-B471-3E11-865D-F0177E687E3D"), TypeIdentifier("4ac9e1da-5bad-4ac7-86e3-24f4cdceca28", "Microsoft.Office.Interop.Access.Dao.LockTypeEnum")]
    public enum LockTypeEnum
    {
        dbPessimistic = 2,
        dbOptimistic = 3,
        dbOptimisticValue = 1,
        dbOptimisticBatch = 5
    }

    [ComImport, Guid("00000031-0000-0010-8000-00AA006D2EA4"), DefaultMember("Fields"), TypeIdentifier]
    public interface Recordset : _DAO
    {
        /// <summary>
        /// EOF becomes true after MoveNext passes the last record, so a read loop checks it before
        /// each access to Fields.
        /// </summary>
        [DispId(0x69)]
        bool EOF { [MethodImpl(MethodImplOptions.InternalCall), DispId(0x69)] get; }
        [DispId(0)]
        Fields Fields { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(0x85), MethodImpl(MethodImplOptions.InternalCall)]
        void Close();
        [DispId(0x8f), MethodImpl(MethodImplOptions.InternalCall)]
        void MoveNext();
    }

    [Guid("86DBAF96-C3BE-3773-A5E6-97EB2F1749F4"), TypeIdentifier("4ac9e1da-5bad-4ac7-86e3-24f4cdceca28", "Microsoft.Office.Interop.Access.Dao.RecordsetOptionEnum")]
    public enum RecordsetOptionEnum
    {
        /// <summary>
        /// Each value is a single bit, so options combine with OR; for example dbReadOnly |
        /// dbForwardOnly gives 4 + 0x100 = 0x104.
        /// </summary>
        dbDenyWrite = 1,
        dbDenyRead = 2,
        dbReadOnly = 4,
        dbAppendOnly = 8,
        dbInconsistent = 0x10,
        dbConsistent = 0x20,
        dbSQLPassThrough = 0x40,
        dbFailOnError = 0x80,
        dbForwardOnly = 0x100,
        dbSeeChanges = 0x200,
        dbRunAsync = 0x400,
        dbExecDirect = 0x800
    }

    [Guid("B6CE0046-20C3-340F-985C-3559E85DC5E1"), TypeIdentifier("4ac9e1da-5bad-4ac7-86e3-24f4cdceca28", "Microsoft.Office.Interop.Access.Dao.RecordsetTypeEnum")]
    public enum RecordsetTypeEnum
    {
        /// <summary>
        /// These are DAO open-type codes, passed unchanged as integers when a recordset is opened.
        /// </summary>
        dbOpenTable = 1,
        dbOpenDynaset = 2,
        dbOpenSnapshot = 4,
        dbOpenForwardOnly = 8,
        dbOpenDynamic = 0x10
    }

    [ComImport, Guid("0000004B-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, DefaultMember("Item")]
    public interface TableDefs : _DynaCollection
    {
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        IEnumerator GetEnumerator();
    }

    [ComImport, Guid("00000039-0000-0010-8000-00AA006D2EA4"), DefaultMember("Databases"), TypeIdentifier]
    public interface Workspace : _DAO
    {
        [DispId(0)]
        Databases Databases { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, Guid("0000003B-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
    public interface Workspaces : _DynaCollection
    {
        /// <summary>
        /// The index is marshalled as a VARIANT, so it can be an ordinal number or a workspace
        /// name.
        /// </summary>
        [DispId(0)]
        Workspace this[[In, MarshalAs(UnmanagedType.Struct)] object Item] { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport, Guid("00000021-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, DefaultMember("Workspaces")]
    public interface _DBEngine : _DAO
    {
        /// <summary>
        /// DispId 0 makes Workspaces the engine's default member.
        /// </summary>
        [DispId(0)]
        Workspaces Workspaces { [MethodImpl(MethodImplOptions.InternalCall), DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
