/*
 * Reads and edits block references, their attributes and dynamic-block properties, xdata, layers,
 * layouts and marker polylines in AutoCAD drawing databases, both for opened documents and for
 * drawings reached through acad.GetDatabase. The edit entry points turn a file name into a
 * Database, take a lock from acad.GetDocumentLock, find each entity by its handle inside a
 * transaction, and release the lock before refreshing the screen. ScanDb walks the block table and
 * goes one level into xref databases through GetXrefDwg. ScanBTR and BlockRef2BlockObj turn
 * matching references into CBlock objects with CAttrib lists. Xdata travels as text of code|value
 * items joined by ¤, built by Resbuf2String and parsed by SetXData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices ;
using Autodesk.AutoCAD.Geometry ;
using Autodesk.AutoCAD.EditorInput ;
using Autodesk.AutoCAD.ApplicationServices ;
using Autodesk.AutoCAD.Colors;

namespace lantara.datamngr
{
    static partial class acadUtil
    {
        /// <summary>
        /// Binds the field dialog export of AcFdUi.arx for 32-bit hosts; the twin below differs
        /// only in its export name, and callers pick one through is64bits. Field is the field
        /// pointer passed by reference, edit chooses edit mode over create mode, database is the
        /// unmanaged pointer of the target Database, and wnd is the owner window handle,
        /// IntPtr.Zero for none. Callers treat only a true result together with a non-zero pointer
        /// as a returned field.
        /// </summary>
        [DllImport("AcFdUi.arx", EntryPoint = "?AcFdUiInvokeFieldDialog@@YAHAAPAVAcDbField@@HPAVAcDbDatabase@@PAVCWnd@@@Z", CharSet = CharSet.Auto)]
        static extern bool AcFdUiInvokeFieldDialog_32(
             out IntPtr Field,
             bool edit, 
	         IntPtr database, 
	         IntPtr wnd
	    );

	    /// <summary>
	    /// Must keep exactly the same parameter list as the 32-bit import, because showFieldDialog
	    /// and EditField call either one with identical arguments depending on is64bits.
	    /// </summary>
	    [DllImport("AcFdUi.arx", EntryPoint = "?AcFdUiInvokeFieldDialog@@YAHAEAPEAVAcDbField@@HPEAVAcDbDatabase@@PEAVCWnd@@@Z", CharSet = CharSet.Auto)]
	    static extern bool AcFdUiInvokeFieldDialog_64(
             out IntPtr Field,
		     bool edit, 
		     IntPtr database, 
		     IntPtr wnd
	    );

        /// <summary>
        /// Packs the running AutoCAD version into one integer as Major * 10 + Minor, so major 24
        /// with minor 1 yields 241. The full four-part version and its parts go to gc.DebugMsg
        /// first.
        /// </summary>
        public static int GetAcadVersion()
        {
            gc.DebugMsg("ACAD=" + Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.ToString(4) + 
                  " major=" + Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major + 
                  " majorRev=" + Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.MajorRevision +
                  " minor=" + Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Minor) ;
            return Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Major * 10 + 
                   Autodesk.AutoCAD.ApplicationServices.Core.Application.Version.Minor ;  // 213
        }
        /// <summary>
        /// Re-reads the PLATFORM system variable on every access and reports 64-bit when the text
        /// contains 64 at an index greater than 0; an occurrence at the very first character does
        /// not count.
        /// </summary>
        public static bool is64bits
        {
            get
            {
                return Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("PLATFORM").ToString().IndexOf("64") > 0;
            }
        }


        /// <summary>
        /// Command that exercises the field dialog on the active document. It opens the dialog
        /// twice in create mode with no owner window and keeps only the first result. If that
        /// result is a field, it wraps it, shows its field code, reopens the dialog in edit mode on
        /// the same native pointer, and shows the code again, wrapping a new pointer when the edit
        /// call returns one.
        /// </summary>
        [CommandMethod("showFieldDialog")]
        public static void showFieldDialog()
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database ;
            IntPtr ptrField = IntPtr.Zero;
            bool bTest = false ;
            if (is64bits) bTest = AcFdUiInvokeFieldDialog_64(out ptrField, false, db.UnmanagedObject, IntPtr.Zero);
            else bTest = AcFdUiInvokeFieldDialog_32(out ptrField, false, db.UnmanagedObject, IntPtr.Zero) ;
            su.MessageInfo("test 2 - ci vymaze");
            IntPtr newPtrField = IntPtr.Zero;
            if (is64bits) AcFdUiInvokeFieldDialog_64(out newPtrField, false, db.UnmanagedObject, IntPtr.Zero);
            else AcFdUiInvokeFieldDialog_32(out newPtrField, false, db.UnmanagedObject, IntPtr.Zero);

            // A false result or a zero pointer from the first call is treated as no field, so
            // nothing is wrapped and the edit round is skipped.
            if (bTest && ptrField != IntPtr.Zero)
            {
                // DisposableWrapper.Create with autoDelete false builds a managed Field around the
                // native pointer without making the wrapper responsible for deleting the native
                // object.
                Autodesk.AutoCAD.DatabaseServices.Field newField = (Autodesk.AutoCAD.DatabaseServices.Field)Autodesk.AutoCAD.Runtime.DisposableWrapper.Create(typeof(Autodesk.AutoCAD.DatabaseServices.Field), ptrField, false);
                if (newField != null)
                {
                    su.MessageInfo("newField.GetFieldCode=" + newField.GetFieldCode());
                    // The wrapped field's own UnmanagedObject is loaded into ptrField so the
                    // edit-mode call receives that same native field by reference.
                    ptrField = newField.UnmanagedObject ;
                    if (is64bits) bTest = AcFdUiInvokeFieldDialog_64(out ptrField, true, db.UnmanagedObject, IntPtr.Zero);
                    else bTest = AcFdUiInvokeFieldDialog_32(out ptrField, true, db.UnmanagedObject, IntPtr.Zero);
                    if (bTest && ptrField != IntPtr.Zero)
                    {
                        newField = (Autodesk.AutoCAD.DatabaseServices.Field)Autodesk.AutoCAD.Runtime.DisposableWrapper.Create(typeof(Autodesk.AutoCAD.DatabaseServices.Field), ptrField, false);
                    }
                    su.MessageInfo("=> newField.GetFieldCode=" + newField.GetFieldCode());
                }
            }
        }

        /// <summary>
        /// Lets the user edit or create the field behind one attribute of a block reference. The
        /// drawing is found by file name, the block by handle and the attribute by tag. The field
        /// dialog runs on a detached copy of the existing field code, and the result is written
        /// back either as new code on the existing field or as a new field. Returns true only when
        /// a field came back from the dialog and the attribute could be opened for write; strText
        /// then holds the attribute text read after evaluation.
        /// </summary>
        public static bool EditFieldCode(string sFile, long lHandle, string strTag, Form parent, ref string strText)
        {
            // Cleared first so every early false return hands back an empty string rather than the
            // caller's old text.
            strText = "";
            DocumentLock docLock = null ;
            Document doc = null ;
            Database pDb = null ;
            bool bRet = false;
            try
            {
                // An empty tag or handle 0 is rejected before any drawing is touched; no lock
                // exists yet, so returning here leaves nothing held.
                if (string.IsNullOrEmpty(strTag) || lHandle == 0) return false;
                gc.DebugMsg("EditFieldCode  " + sFile + " H:" + lHandle);
                // An opened document is preferred so it can be refreshed later. Otherwise the
                // database comes from acad.GetDatabase with false, and doc stays null, which keeps
                // UpdateScreen from running at the end.
                doc = acad.GetOpenedDocument(sFile);
                if (doc != null)
                {
                    pDb = doc.Database ;
                }
                else
                {
                    pDb = acad.GetDatabase(sFile, false);
                }
                if (pDb == null)
                {
                    gc.DebugMsg("EditFieldCode pDb == null");
                    return false ;
                }

                // The lock is requested with doc possibly null. It is released only after the
                // transaction has been disposed, by code placed after the catch, so both normal
                // and failed paths drop it.
                docLock = acad.GetDocumentLock(doc);

                using (Transaction trans = pDb.TransactionManager.StartTransaction())
                {
                    // The block is opened read-only; writes go through acad.UpgradeOpen on the
                    // attribute, not on the block.
                    using (Entity pEnt = acad.Handle2Entity(trans, pDb, lHandle, OpenMode.ForRead))
                    {
                        if (pEnt is Autodesk.AutoCAD.DatabaseServices.BlockReference)
                        {
                            Autodesk.AutoCAD.DatabaseServices.BlockReference pRef = pEnt as Autodesk.AutoCAD.DatabaseServices.BlockReference;
                            if (pRef != null)
                            {
                                Field pField = null ;
                                Field pFieldOld = null ;
                                // The returned attribute stays open in trans and is disposed in
                                // the finally below, whether or not the dialog succeeds.
                                AttributeReference pAtt = GetAttributeReference(trans, pRef, strTag);
                                try
                                {
                                    if (pAtt != null && pAtt.HasFields)
                                    {
                                        
                                                // The parameterless field lookup is tried first; a
                                                // null result is retried with the TEXT property name
                                                // before giving up.
                                                ObjectId fieldId = pAtt.GetField();
                                                if (fieldId.IsNull)
                                                {
                                                    gc.DebugMsg("GetField(TEXT)");
                                                    fieldId = pAtt.GetField("TEXT");
                                                }
                                                gc.DebugMsg("att " + pAtt.Tag + "=" + pAtt.TextString + " objId=" + fieldId.OldIdPtr.ToString() + "   GetField(TEXT)=" + pAtt.GetField("TEXT").OldIdPtr.ToString()) ;

                                                if (!fieldId.IsNull)
                                                {
                                                    // The database field is opened for write so its code
                                                    // can be replaced in place. The dialog gets
                                                    // pFieldOld instead, a separate Field built from the
                                                    // same code, so cancelling the dialog leaves the
                                                    // database field untouched.
                                                    pField = (Field)trans.GetObject(fieldId, OpenMode.ForWrite);
                                                    pFieldOld = new Field(pField.GetFieldCode(), true);
                                                }
                                    }
                                    // bEdit is true only when a copy of an existing field exists;
                                    // with no field the dialog opens in create mode with a null
                                    // pointer.
                                    Field pFieldNew = EditField(pDb, pFieldOld, pFieldOld != null, parent);
                                    // Because of short-circuit evaluation, acad.UpgradeOpen is
                                    // reached only when the dialog produced a field, so a
                                    // cancelled dialog never opens the attribute for write.
                                    if (pFieldNew != null && acad.UpgradeOpen(pAtt))
                                    {
                                        string fieldCode = pFieldNew.GetFieldCode();
                                        gc.DebugMsg(" pFieldNew.GetFieldCode()=" + fieldCode + " pFieldNew.HasFields=" + pFieldNew.HasFields) ;
                                        // Compares native pointers to record whether the dialog
                                        // handed back the very object it received or a different
                                        // one.
                                        if (pField == null || pFieldNew.UnmanagedObject != pField.UnmanagedObject) gc.DebugMsg("pFieldNew != pField");
                                        else gc.DebugMsg("pFieldNew == pField");
                                        // SetField puts a new field into the database under the
                                        // attribute; only then is it added to the transaction. An
                                        // existing field only takes over the edited code, so its
                                        // ObjectId stays the same.
                                        if (pField == null)
                                        {
                                            gc.DebugMsg("SetField(pFieldNew)");
                                            pAtt.SetField(pFieldNew);
                                            trans.AddNewlyCreatedDBObject(pFieldNew, true);
                                            pFieldNew.Evaluate();
                                        }
                                        else
                                        {
                                            // For an existing field only the code text is carried
                                            // over, and Evaluate refreshes the displayed value.
                                            // The detached copy was never added to the database,
                                            // so it is disposed here.
                                            pField.SetFieldCode(fieldCode);
                                            pField.Evaluate();
                                            if (pFieldOld != null) pFieldOld.Dispose();
    
                                        }
                                        // The result text is read from the attribute after
                                        // Evaluate through CAttrib.GetText, so the caller receives
                                        // the text as it stands after evaluation.
                                        strText = CAttrib.GetText(pAtt);
                                        gc.DebugMsg("att " + pAtt.Tag + "=" + pAtt.TextString + " strText=" + strText + "   GetField()=" + pAtt.GetField().OldIdPtr.ToString() + " pField.GetStringValue()=" + (pField == null ? "" : pField.GetStringValue())) ;
                                        bRet = true ;
                                    }
                                }
                                finally
                                {
                                    if (pAtt != null) pAtt.Dispose();
                                }
                            }
                        }
                        // Commit also runs when the handle names something other than a block
                        // reference or the dialog was cancelled; nothing was written in those
                        // cases.
                        trans.Commit();
                    }
                }
            }
            catch (System.Exception err)
            {
                // Exceptions are only logged. bRet keeps whatever value it had reached, and the
                // code after the catch still releases the lock.
                gc.DebugError(err, "EditFieldCode");
            }
            if (docLock != null) docLock.Dispose();
            // Only an opened document is refreshed. acad.ExtDwgChanged is told about every
            // successful edit, including one in a drawing obtained without a document.
            if (bRet && doc != null)
            {
                acad.UpdateScreen(doc);
            }
            if (bRet) acad.ExtDwgChanged(pDb);
            
            return bRet;
        }

        /// <summary>
        /// Runs the field dialog for database db, owned by parent's window when one is given,
        /// starting from pField's native pointer or IntPtr.Zero. A true result with a non-zero
        /// pointer is wrapped into a Field with autoDelete false; any other outcome returns null.
        /// The caller decides what becomes of the returned field: EditFieldCode either attaches it
        /// with SetField or copies its code.
        /// </summary>
        public static Field EditField(Database db, Field pField, bool bEdit, Form parent)
        {
            IntPtr ptrField = (pField == null ? IntPtr.Zero : pField.UnmanagedObject);
            gc.DebugMsg("EditField  ptrField=" + ptrField);
            bool bRet = false;
            if (is64bits) bRet = AcFdUiInvokeFieldDialog_64(out ptrField, bEdit, db.UnmanagedObject, (parent == null ? IntPtr.Zero : parent.Handle));
            else bRet = AcFdUiInvokeFieldDialog_32(out ptrField, bEdit, db.UnmanagedObject, (parent == null ? IntPtr.Zero : parent.Handle)) ;
            gc.DebugMsg("bReturn=" + bRet  + " ptrField=" + ptrField) ;
            if (bRet && ptrField != IntPtr.Zero)
            {
                return (Field)Autodesk.AutoCAD.Runtime.DisposableWrapper.Create(typeof(Autodesk.AutoCAD.DatabaseServices.Field), ptrField, false);
            }
            return null;
        }

        /// <summary>
        /// Follows the clone link of an entity. Xdata2Handle reads the first handle stored under
        /// the EAKL_CLONE_OF application, and Database.GetObjectId with createIfNotFound false
        /// turns it into an ObjectId. A null entity or a missing handle gives the default null
        /// ObjectId.
        /// </summary>
        public static ObjectId CloneGetOriginal(Entity pEnt)
        {
            ObjectId id = new ObjectId();
            if (pEnt == null) return id;
            long lHandle = Xdata2Handle(pEnt, "EAKL_CLONE_OF");
            if (lHandle == 0) return id;
            id = pEnt.Database.GetObjectId(false, new Handle(lHandle), 0);
            return id;
        }

        /// <summary>
        /// True when the entity carries any non-zero handle under EAKL_CLONE_OF; it does not check
        /// that the handle still resolves to an object.
        /// </summary>
        public static bool IsClone(Entity pEnt)
        {
            if (pEnt == null) return false;
            if (0 == Xdata2Handle(pEnt, "EAKL_CLONE_OF")) return false;
            return true;
        }

        /// <summary>
        /// Flattens all xdata of the entity, for every application, into the code|value text of
        /// Resbuf2String. A null entity or no xdata gives an empty string, and the buffer is
        /// disposed after conversion.
        /// </summary>
        public static string XData2String(Entity ent)
        {
            if (ent == null) return "";
            using (ResultBuffer pRes = ent.XData)
            {
                return Resbuf2String(pRes);
            }
        }

        /// <summary>
        /// Reads one application's xdata as text, with an optional selector after a bar. For
        /// APP|1000.2 and xdata 1001|APP, 1000|a, 1000|b, 1070|5, the regapp item is stripped,
        /// items whose code text is 1000 are matched, and the second match b is returned. With
        /// APP|1000 all matches are joined as a¤b, and with APP alone the remaining data comes back
        /// whole. An empty argument falls back to all xdata of the entity.
        /// </summary>
        public static string XData2String(Entity ent, string _sRegap)
        {
            if (string.IsNullOrEmpty(_sRegap)) return XData2String(ent);

            if (ent == null) return "";
            string strRegap = _sRegap;
            // A bar at index 0 does not count as a separator, so such text is used whole as the
            // application name.
            int iPos = _sRegap.IndexOf('|');
            string strSelect = "";
            if (iPos > 0)
            {
                strRegap = _sRegap.Substring(0, iPos);
                strSelect = _sRegap.Substring(iPos + 1);
            }
            string strRet = "";
            using (ResultBuffer pRb = ent.GetXDataForApplication(strRegap))
            {
                strRet = Resbuf2String(pRb);
                // Resbuf2String puts the 1001 regapp item first. That prefix is the regapp length
                // plus six characters, for example nine for APP, and it is cut off so only the
                // data items remain.
                if (strRet.StartsWith("1001|" + strRegap + "¤"))
                {
                    strRet = strRet.Substring(strRegap.Length + 6);  // 1001|strRegap|¤hodnota
                }
            }
            // A selector shorter than two characters is ignored and the whole value string is
            // returned.
            if (strSelect.Length < 2) return strRet;
            string[] items = su.String2Array(strRet, "¤", 1);
            // When the selector holds a dot, the part before it is the code to match and the
            // number after it is a 1-based occurrence. Without a dot iPos is -1, which no counter
            // reaches, so every match is joined.
            iPos = strSelect.IndexOf('.');
            if (iPos > 0)
            {
                string sValue = strSelect;
                strSelect = sValue.Substring(0, iPos);
                iPos = su.String2Int(sValue.Substring(iPos + 1));
            }
            strRet = "";
            int iIndex = 0;
            foreach (string item in items)
            {
                if (item.StartsWith(strSelect + "|"))
                {
                    iIndex++;
                    // Reaching the requested occurrence returns just that value immediately and
                    // discards anything joined so far.
                    if (iIndex == iPos)
                    {
                        return item.Substring(strSelect.Length + 1);
                    }
                    else if (iIndex > 1)
                    {
                        strRet += "¤";
                    }
                    strRet += item.Substring(strSelect.Length + 1);
                }
            }
            return strRet;
        }

        /// <summary>
        /// Writes xdata for strRegap from text of the form code|value¤code|value, the same shape
        /// Resbuf2String produces for data items. The object is upgraded for write and the
        /// application is registered first; then each item becomes a TypedValue after a leading
        /// 1001 item with the application name. An item that fails to parse or convert lands in the
        /// catch, which returns false with no xdata written.
        /// </summary>
        public static bool SetXData(DBObject obj, string strRegap, string sValue)
        {
            if (obj == null) return false;
            try
            {
                if (!acad.UpgradeOpen(obj)) return false;
                AddRegAppTableRecord(obj.Database, strRegap);

                string[] items= su.String2Array(sValue, "¤", 1);

                ResultBuffer pRes = new ResultBuffer(new TypedValue(1001, strRegap));
                foreach (string item in items)
                {
                    string[] val = su.String2Array(item, "|", 2);
                    int iCode = su.String2Int(val[0]);
                    // The value type is chosen from the text of the DxfCode name. A name
                    // containing Handle gives a Handle; Real, Coord, World, Dist or Scale give a
                    // double; Int gives an int; Bool gives a bool; anything else keeps the raw
                    // string. For 1000|abc¤1040|2.5, ExtendedDataAsciiString keeps abc as text and
                    // ExtendedDataReal turns 2.5 into a double. A code not defined in DxfCode
                    // prints as its number and stays a string.
                    DxfCode code = (DxfCode)iCode;
                    object oVal = new object();
                    if (code.ToString().Contains("Handle"))
                    {
                        oVal = new Handle(su.String2Long(val[1]));
                    } else if (code.ToString().Contains("Real") || code.ToString().Contains("Coord") || code.ToString().Contains("World") 
                            || code.ToString().Contains("Dist") || code.ToString().Contains("Scale"))
                    {
                        oVal = su.String2Double(val[1]);
                    } else if (code.ToString().Contains("Int"))
                    {
                        oVal = su.String2Int(val[1]);
                    } else if (code.ToString().Contains("Bool"))
                    {
                        oVal = su.String2Bool(val[1]);
                    } else
                    {
                        oVal = val[1];
                    }

                    pRes.Add(new TypedValue(iCode,oVal));
                }
                gc.DebugMsg(" XDATA " + sValue + " => " + Resbuf2String(pRes));
                // Setting XData replaces only the data of the application named in the buffer;
                // other applications' data on the object stay as they were.
                obj.XData = pRes;
                pRes.Dispose();
                return true;
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "SetXData");
            }
            return false;
        }

        /// <summary>
        /// Turns a ResultBuffer into text: each TypedValue becomes code|value and items are joined
        /// with ¤, so (1001,APP),(1000,x) gives 1001|APP¤1000|x. A buffer holding exactly one value
        /// returns that value alone without its code, for example x. A null buffer gives an empty
        /// string. An exception, such as one from a null value, returns the exception message as
        /// the result text.
        /// </summary>
        public static string Resbuf2String(ResultBuffer xdataResBuf)
        {
            if (xdataResBuf == null) return "";
            string strRet = "";
            try
            {
                IEnumerator pRE = xdataResBuf.GetEnumerator() as IEnumerator;
                TypedValue tv;
                int i = 0 ;
                string strValue = "";
                while (pRE.MoveNext())
                {
                    tv = (TypedValue)pRE.Current;
                    if (strRet.Length > 0) strRet += "¤";
                    strValue = tv.Value.ToString();
                    strRet += tv.TypeCode.ToString() + "|" + strValue;
                    i++;
                }
                if (i == 1) strRet = strValue;
            }
            catch (System.Exception err)
            {
                return err.Message; 
            }
            return strRet;
        }

        /// <summary>
        /// Converts the forms a handle can take into its numeric value. A Handle gives Value; a
        /// string is parsed as hexadecimal, so 1F gives 31; a long is returned unchanged. Anything
        /// else is printed and parsed in base 16, so a boxed int 16 becomes 22. Null input or a
        /// parse failure gives 0.
        /// </summary>
        public static long ObjectHandle2Long(object obj)
        {
            if (obj == null) return 0;
            try
            {
                if (obj is Handle)
                {
                    Handle hd = (Handle)obj;
                    return hd.Value;
                }
                else if (obj is string)
                {
                    return Int64.Parse((string)obj, System.Globalization.NumberStyles.HexNumber);
                }
                else if (obj is long)
                {
                    return (long)obj;
                }
                return Convert.ToInt64(obj.ToString(), 16);
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "ObjectHandle2Long");
            }
            return 0 ;
        }

        /// <summary>
        /// Returns the first handle-typed value, code 5 or 1005, in the entity's xdata for sRegap,
        /// converted through ObjectHandle2Long. A null entity, no xdata for that application or no
        /// handle item gives 0.
        /// </summary>
        public static long Xdata2Handle(Entity ent, string sRegap)
        {
            if (ent == null) return 0;
            using (ResultBuffer rb = ent.GetXDataForApplication(sRegap))
            {
                if (rb != null)
                {
                    IEnumerator pRE = rb.GetEnumerator() as IEnumerator;
                    while (pRE.MoveNext())
                    {
                        TypedValue tv = (TypedValue)pRE.Current;
                        if (tv.TypeCode == 5 || tv.TypeCode == 1005)
                        {
                            return ObjectHandle2Long(tv.Value);
                        }
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Builds a CBlock through GetBlockObj for every handle of every row, opening each row's
        /// drawing with acad.GetDatabase; handles that are not block references add nothing. The
        /// cursor is restored after the catch, so an exception ends the scan early but still
        /// returns the blocks collected so far.
        /// </summary>
        public static List<CBlock> DmRows2BlockList(CDmRowsObject pRows)
        {
            System.Windows.Forms.Cursor oldCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            List<CBlock> blockList = new List<CBlock>();
            try
            {
                CBlock oBlock = null;
                foreach (CDmRowObjectMulti multiRow in pRows.Rows)
                {
                    Database db = acad.GetDatabase(multiRow.File);
                    foreach (long lHandle in multiRow.Handles)
                    {
                        oBlock = GetBlockObj(db, lHandle);
                        if (oBlock != null)
                            blockList.Add(oBlock);
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "DmRows2BlockList");
            }
            System.Windows.Forms.Cursor.Current = oldCursor;
            return blockList;
        }

        /// <summary>
        /// Resets the attributes named in propEnt to their block definition while keeping their
        /// current text. Each attribute reference whose tag propEnt lists and whose definition
        /// exists is upgraded and its text saved. SetAttributeFromBlock then reapplies the
        /// definition's properties under the block transform, and SetAttributeText places the saved
        /// text for the definition's justification.
        /// </summary>
        public static bool ModifyPropByDef(Database pDb, long lHandle, lantara.datamngr.Autocad.PropEnt propEnt)
        {
            bool bRet = false;
            if (pDb == null || lHandle == 0)
            {
                gc.DebugMsg("ModifyProp NULL");
                return false;
            }
            try
            {
                using (Transaction trans = pDb.TransactionManager.StartTransaction())
                {
                    using (Entity pEnt = acad.Handle2Entity(trans, pDb, lHandle, OpenMode.ForWrite))
                    {
                        if (pEnt == null)
                        {
                            // Returning inside the using disposes the transaction without Commit,
                            // so nothing opened for write here is kept.
                            su.MessageWarning(string.Format(gc.S("Invalid_entity_with_handle_1"), lHandle));
                            return false;
                        }

                        BlockReference pRef = pEnt as BlockReference;
                        if (pRef == null)
                        {
                            su.MessageWarning(gc.S("Invalid_entity_type_BlockReference_expected"));
                            return false;
                        }

                        if (pRef != null)
                        {
                            // Both lists hold objects opened in trans; ClearList disposes their
                            // wrappers before Commit.
                            List<AttributeReference> attRefList = GetAttributeReferences(trans, pRef);
                            List<AttributeDefinition> attDefList = GetAttributeDefinitions(trans, pRef);
                            Matrix3d matTran = pRef.BlockTransform;
                            AttributeDefinition attDef;
                            foreach (AttributeReference att in attRefList)
                            {
                                if (att == null) continue;
                                if (!propEnt.ExistsAttribute(att.Tag)) continue;
                                attDef = FindAttributeDefinition(attDefList, att.Tag);
                                if (attDef == null) continue;
                                if (acad.UpgradeOpen(att))
                                {
                                    string sText = CAttrib.GetText(att);
                                    // The definition's justification is read before
                                    // SetAttributeFromBlock so it can serve as the target
                                    // alignment afterwards.
                                    AttachmentPoint justif = attDef.Justify;
                                    att.SetAttributeFromBlock(attDef, matTran);
                                    // Forcing BaseLeft makes SetAttributeText use Position, not
                                    // AlignmentPoint, as the anchor, and move the text to justif
                                    // from there.
                                    att.Justify = AttachmentPoint.BaseLeft;
                                    SetAttributeText(att, ref sText, justif);
                                    // SetAttributeText can leave a justification other than
                                    // justif, for instance MiddleCenter for a requested Mid
                                    // alignment. In that case justif is set directly and the
                                    // two-argument overload runs, which returns early when the
                                    // text already matches.
                                    if (justif != att.Justify)
                                    {
                                        att.Justify = justif;
                                        SetAttributeText(att, ref sText);
                                    }
                                }
                            }
                            ClearList(attRefList);
                            ClearList(attDefList);
                        }
                        trans.Commit();
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "ModifyPropDef");
            }

            return bRet;
        }

        /// <summary>
        /// Writes strText into an attribute reference or definition, keeping its justification.
        /// Nothing is written and false is returned when dm.IsValueVar accepts the text; identical
        /// text, compared through CAttrib.GetText, returns true without a write. Otherwise the
        /// three-argument overload does the work. For an attribute definition in a database,
        /// dbUtil.ChangedField then receives the owner's handle, the tag, the stored TextString and
        /// strText.
        /// </summary>
        public static bool SetAttributeText(DBText att, ref string strText)
        {
            if (att == null) return false;
            if (dm.IsValueVar(strText)) return false;
            if (CAttrib.GetText(att) == strText) return true;
            bool bRet = SetAttributeText(att, ref strText, att.Justify);
            // ak sa meni blok je potrebne poslat event ze sa zmenil obsah NEDA SA !!!

            AttributeDefinition attDef = att as AttributeDefinition;
            if (attDef != null && attDef.Database != null) dbUtil.ChangedField(acad.GetFileName(att.Database),acad.ObjectId2Handle(att.OwnerId),attDef.Tag,att.TextString,strText) ;
            return bRet;
        }

        /// <summary>
        /// Stores strText and keeps the text visually anchored when its justification or width
        /// changes. It measures the old extents, writes the text, and compares the new extents.
        /// When a move is needed, it computes a new Position and AlignmentPoint from the anchor
        /// point, width and height. strText is replaced by the text actually stored. Only a failed
        /// UpgradeOpen returns false; every other path, including a logged exception, returns true.
        /// </summary>
        public static bool SetAttributeText(DBText attRef, ref string strText, AttachmentPoint justify)
        {
            // https://adndevblog.typepad.com/autocad/2012/06/setting-attributes-when-inserting-blocks-using-net.html
            // https://adndevblog.typepad.com/autocad/2012/06/correcting-the-text-position-of-autocad-attributes--3.html

            if (acad.UpgradeOpen(attRef) == false) 
            {
                gc.DebugMsg("SetAttributeText !acad.UpgradeOpen");
                return false;
            }

            try
            {
                bool bUpdatePosition = false;
                bool bUpdateText = false;
                // Height is captured before any change because the Bottom cases below lift the
                // text by a third of it.
                double attRefHeight = attRef.Height;

                Extents2d curExt = GetExtents(attRef);
                Extents2d newExt = curExt;

                Autodesk.AutoCAD.Geometry.Point3d attRefAlignPoint = attRef.AlignmentPoint;
                Autodesk.AutoCAD.Geometry.Point3d attRefPosition = attRef.Position;
                double curX = Math.Abs( curExt.MaxPoint.X - curExt.MinPoint.X);
                double curY = Math.Abs( curExt.MaxPoint.Y - curExt.MinPoint.Y);

                // An empty string can still report extents, so its width is treated as 0.
                if (attRef.TextString.Length == 0) curX = 0;
    
                if (CAttrib.GetText(attRef) != strText)  // ak je text prazdny a chceme tak daj prazdny 
                {
                    bUpdateText = true;
                    attRef.TextString = strText;  // sem dat ked tu hodnotu nastavim
                    // strText is reread so the caller receives what the attribute actually holds
                    // after the assignment.
                    strText = CAttrib.GetText(attRef);
                }

                AttachmentPoint currentJustif = attRef.Justify;
                TextHorizontalMode currentHmode = attRef.HorizontalMode;
                TextVerticalMode currentVmode = attRef.VerticalMode;

                TextHorizontalMode newHmode = currentHmode;
                TextVerticalMode newVmode = currentVmode;

                // When the justification changes, newHmode and newVmode keep the modes from before
                // the change, while currentHmode and currentVmode take the modes of the new
                // justification. The anchor choice below relies on the old modes held in the new
                // variables.
                bUpdatePosition = (attRef.Justify != justify);
                if (bUpdatePosition)
                {
                    attRef.Justify = justify;
                    newHmode = currentHmode;
                    newVmode = currentVmode;

                    currentHmode = attRef.HorizontalMode;
                    currentVmode = attRef.VerticalMode;
                
                }

                double newX = curX;  // musi sa nastavit predtym ako sa kontroluje bUpdatePosition
                double newY = curY;

                // Extents are measured again only after something changed. A text-only change
                // counts as a move only when the width differs by more than 0.01 units, so a width
                // going from 12.300 to 12.305 leaves the text where it is.
                if (bUpdatePosition || bUpdateText)
                {
                    newExt = GetExtents(attRef);
                    newX = Math.Abs(newExt.MaxPoint.X - newExt.MinPoint.X);
                    newY = Math.Abs(newExt.MaxPoint.Y - newExt.MinPoint.Y);
                    if (attRef.TextString.Length == 0) newX = 0;

                    double fTol = 0.01;
                    if (bUpdatePosition == false) bUpdatePosition = Math.Abs(newX - curX) > fTol;
                }
                if (bUpdatePosition == false)
                {
                    gc.DebugMsg(" => without Justification ");
                    return true;
                }
                // A zero width or height, as after writing an empty text, leaves Position and
                // AlignmentPoint unchanged, because the offsets below would collapse.
                if (newX == 0 || newY == 0)
                {
                    gc.DebugMsg("SetAttributeText dExtX == 0 || dExtY == 0");
                    return true;
                }
                // The anchor defaults to the AlignmentPoint read before any change. For text that
                // was left and baseline aligned, or BaseLeft before this call, Position is the
                // anchor instead; ModifyPropByDef relies on this when it forces BaseLeft.
                Point3d currentPoint = attRefAlignPoint;

                if ((newHmode == TextHorizontalMode.TextLeft && newVmode == TextVerticalMode.TextBase) || currentJustif == AttachmentPoint.BaseLeft)
                {
                    currentPoint = attRefPosition;
                }

                Point3d pnt, curPnt;
                curPnt = currentPoint;
                pnt = currentPoint;

                double dRot;
                AttachmentPoint oldJustif;

                dRot = attRef.Rotation;
                oldJustif = attRef.Justify;

                // The justification is set again if it still differs. When the property refuses
                // the value, a message is logged and the branches below use whatever Justify
                // really holds.
                if (oldJustif != justify)
                {
                    gc.DebugMsg("justify " + justify + " != " + oldJustif + " !!!! ");
                    attRef.Justify = justify;
                    if (attRef.Justify != justify)
                    {
                        gc.DebugMsg("SVINA justify " + justify + " != " + attRef.Justify + " !!!! ");
                    }
                    oldJustif = attRef.Justify;
                }

                // vecX spans the text width along the rotation and vecY its height perpendicular
                // to it. vecYexp points up with a length of a third of Height. With rotation 0,
                // width 10, height 2.5 and Height 2.5, vecX is (10,0), vecY is (0,2.5) and vecYexp
                // is (0,0.833).
                Vector3d vecX = new Vector3d(newX * Math.Cos(dRot), newX * Math.Sin(dRot), 0.0);
                Vector3d vecY = new Vector3d(-newY * Math.Sin(dRot), newY * Math.Cos(dRot), 0.0);
                Vector3d vecYn = vecY / vecY.Length;
                Vector3d vecYexp = vecYn * (attRefHeight / 3.0);
                pnt = curPnt;


                // Each branch moves pnt from the anchor back to the lower-left start that Position
                // needs. Top cases drop by the full height, Middle cases by half, and Bottom cases
                // rise by a third of Height. Center cases shift left by half the width and Right
                // cases by the full width. For a TopCenter anchor at (100,50) with the vectors
                // above, Position becomes (95,47.5).
                if (oldJustif == AttachmentPoint.TopLeft)
                {
                    pnt -= vecY;
                }
                else if (oldJustif == AttachmentPoint.TopCenter)
                {
                    pnt -= vecY;
                    pnt -= vecX / 2.0;
                }
                else if (oldJustif == AttachmentPoint.TopRight)
                {
                    pnt -= vecY;
                    pnt -= vecX;
                }
                else if (oldJustif == AttachmentPoint.MiddleLeft)
                {
                    pnt -= vecY / 2.0;
                }
                else if (oldJustif == AttachmentPoint.MiddleCenter || oldJustif == AttachmentPoint.BaseMid ||
                         oldJustif == AttachmentPoint.BottomMid || oldJustif == AttachmentPoint.MiddleMid || oldJustif == AttachmentPoint.TopMid)
                {
                    // MiddleCenter and all Mid variants are handled alike and stored as
                    // MiddleCenter, so a requested BaseMid, BottomMid, MiddleMid or TopMid ends up
                    // as MiddleCenter.
                    if (oldJustif != AttachmentPoint.MiddleCenter)
                    {
                        attRef.Justify = AttachmentPoint.MiddleCenter;
                    }
                    pnt -= vecY / 2.0;
                    pnt -= vecX / 2.0;
                }
                else if (oldJustif == AttachmentPoint.MiddleRight)
                {
                    pnt -= vecY / 2.0;
                    pnt -= vecX;
                }
                else if (oldJustif == AttachmentPoint.BottomLeft)
                {
                    pnt += vecYexp;
                }
                else if (oldJustif == AttachmentPoint.BottomCenter)
                {
                    pnt += vecYexp;
                    pnt -= vecX / 2.0;
                }
                else if (oldJustif == AttachmentPoint.BottomRight)
                {
                    pnt += vecYexp;
                    pnt -= vecX;
                }
                else if (oldJustif == AttachmentPoint.BaseCenter)
                {
                    pnt -= vecX / 2.0;
                }
                else if (oldJustif == AttachmentPoint.BaseRight)
                {
                    pnt -= vecX;
                }
                else if (oldJustif != AttachmentPoint.BaseLeft &&
                         (oldJustif == AttachmentPoint.BaseAlign || oldJustif == AttachmentPoint.BottomAlign || oldJustif == AttachmentPoint.MiddleAlign || oldJustif == AttachmentPoint.TopAlign ||
                          oldJustif == AttachmentPoint.BaseFit || oldJustif == AttachmentPoint.BottomFit || oldJustif == AttachmentPoint.MiddleFit || oldJustif == AttachmentPoint.TopFit ||
                          newHmode == TextHorizontalMode.TextAlign || newHmode == TextHorizontalMode.TextFit))
                {
                    // Align and Fit texts, whether identified by their current justification or by
                    // the old horizontal mode, become BaseFit or BaseAlign and keep their existing
                    // Position. The second point is the old anchor when the justification did not
                    // change in this call; otherwise it is the start point plus the text width.
                    if (newHmode == TextHorizontalMode.TextFit)
                    {
                        attRef.Justify = AttachmentPoint.BaseFit;
                    }
                    else
                    {
                        attRef.Justify = AttachmentPoint.BaseAlign;
                    }

                    if (currentJustif == oldJustif)
                    {
                        pnt = attRefPosition;
                        curPnt = currentPoint;
                    }
                    else
                    {
                        pnt = attRefPosition;
                        curPnt = pnt;
                        curPnt += vecX;
                    }
                }

                // BaseLeft text is placed by Position alone, so AlignmentPoint is written only for
                // other justifications. A BaseLeft result that matched no branch keeps Position at
                // the anchor.
                attRef.Position = pnt;

                if (attRef.Justify != AttachmentPoint.BaseLeft)
                {
                    attRef.AlignmentPoint = curPnt;
                }
            }
            catch (System.Exception err)
            {
                gc.DebugErrorLog(err, "SetAttributeText");
            }
            return true;
        }

        /// <summary>
        /// Applies every PropEnt in propEnts whose ExistsAttribute accepts this attribute's tag, in
        /// list order, so a later matching entry overrides an earlier one. Each flag enables one
        /// property. Text and justification come last through SetAttributeText, which measures the
        /// text with the height, style and rotation already set. Returns false only for null input
        /// or a failed upgrade; exceptions are logged and still give true.
        /// </summary>
        public static bool SetAttributeProperties(AttributeReference attRef, List<lantara.datamngr.Autocad.PropEnt> propEnts)
        {
            if (attRef == null || propEnts == null) return false;
            if (acad.UpgradeOpen(attRef) == false) return false;
            try
            {
                gc.DebugMsg("SetAttributeProperties " + attRef.Tag) ;

                foreach (lantara.datamngr.Autocad.PropEnt pEnt in propEnts)
                {
                    if (pEnt.ExistsAttribute(attRef.Tag))
                    {
                        if (pEnt.IsLayer && attRef.Database != null)
                        {
                            SetLayer(attRef, pEnt.Layer);
                        }
                        if (pEnt.IsColor)
                        {
                            gc.DebugMsg("tag=" + attRef.Tag + " old color=" + lantara.datamngr.Autocad.PropEnt.ColorToString(attRef.Color) + " ci=" + attRef.ColorIndex +
                                                    " new color=" + lantara.datamngr.Autocad.PropEnt.ColorToString(pEnt.Color) + " pe=" + pEnt.ColorIndex);
                            // ColorIndex is written before Color, so the full Color value from
                            // pEnt is what remains on the attribute.
                            attRef.ColorIndex = pEnt.ColorIndex;
                            attRef.Color = pEnt.Color;
                        }
                        if (pEnt.IsVisible)
                        {
                            attRef.Visible = pEnt.Visible;
                        }

                        if (pEnt.IsMirrorX)
                        {
                            attRef.IsMirroredInX = pEnt.MiroredInX;
                        }
                        if (pEnt.IsMirrorY)
                        {
                            attRef.IsMirroredInY = pEnt.MiroredInY;
                        }
                        if (pEnt.IsOblique)
                        {
                            attRef.Oblique = pEnt.Oblique;
                        }
                        if (pEnt.IsRotation)
                        {
                            attRef.Rotation = pEnt.Rotation;
                        }
                        if (pEnt.IsTextHeight)
                        {
                            attRef.Height = pEnt.TextHeight;
                        }
                        if (pEnt.IsTextStyle)
                        {
                            // GetTextStyleId looks the name up in its own transaction and yields
                            // ObjectId.Null when the style is missing.
                            attRef.TextStyleId = GetTextStyleId(attRef.Database, pEnt.TextStyle);
                        }
                        if (pEnt.IsThickness)
                        {
                            attRef.Thickness = pEnt.Thickness;
                        }
                        if (pEnt.IsWidthFactor)
                        {
                            attRef.WidthFactor = pEnt.WidthFactor;
                        }
                        // A justification change alone still rewrites the text: strText starts as
                        // the current text and is replaced only when a text string is flagged.
                        bool bTextChange = pEnt.IsTextString;
                        string strText = CAttrib.GetText(attRef);
                        AttachmentPoint oJustif = attRef.Justify;
                        if (bTextChange) strText = pEnt.TextString;
                            
                        if (pEnt.IsJustify)
                        {
                            oJustif = pEnt.Justify;
                            bTextChange = true;
                        }
                        if (bTextChange)
                        {
                            SetAttributeText(attRef, ref strText, oJustif);
                        }
                        // RecordGraphicsModified runs for every matching PropEnt, even one with no
                        // property flag set.
                        attRef.RecordGraphicsModified(true);
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugErrorLog(err, "SetAttributeProperties");
            }
            return true;
        }

        /// <summary>
        /// Changes a block reference and its attributes from the PropEnt list. Block-level
        /// properties come from the first entry, and only when its ModifyBlock is set. The
        /// attribute pass runs when the list has more than one entry or the first has
        /// ModifyAttribute; every attribute reference then goes through SetAttributeProperties with
        /// the full list. With one entry, ModifyBlock true and ModifyAttribute false, only the
        /// block changes.
        /// </summary>
        public static bool ModifyProp(Database pDb, long lHandle, List<lantara.datamngr.Autocad.PropEnt> propEnts)
        {
            bool bRet = false;
            // An empty list is rejected here because the first entry is read unconditionally
            // below.
            if (pDb == null || lHandle == 0 || propEnts.Count == 0)
            {
                gc.DebugMsg("ModifyProp NULL");
                return false;
            }
            try
            {
                bool bModifyEnt = false; // fakticky ci sa zmenia len atributy (ak sa viac bloikov nacita tak by to bolo redundantne a pomale
                bool bModifyAtt = true ;

                lantara.datamngr.Autocad.PropEnt peEnt = propEnts[0] ;
                bModifyEnt = peEnt.ModifyBlock ;
                bModifyAtt = propEnts.Count > 1 || peEnt.ModifyAttribute;
                using (Transaction trans = pDb.TransactionManager.StartTransaction())
                {
                    using (Entity pEnt = acad.Handle2Entity(trans, pDb, lHandle, OpenMode.ForWrite))
                    {
                        if (pEnt == null)
                        {
                            su.MessageWarning(string.Format(gc.S("Invalid_entity_with_handle_1"), lHandle));
                            return false;
                        }

                        Autodesk.AutoCAD.DatabaseServices.BlockReference pRef = pEnt as Autodesk.AutoCAD.DatabaseServices.BlockReference;
                        if (bModifyEnt)
                        {
                            if (peEnt.IsPointLocation && pRef != null)
                            {
                                pRef.Position = peEnt.PointLocation;
                            }
                            // Layer and color are applied to any entity type. A non-block entity
                            // then returns false just below without Commit, so these changes are
                            // discarded with the transaction.
                            if (peEnt.IsLayer)
                            {
                                SetLayer(pEnt, peEnt.Layer);
                            }
                            if (peEnt.IsColor)
                            {
                                pEnt.ColorIndex = peEnt.ColorIndex;
                                pEnt.Color = peEnt.Color;
                            }
                        }

                        if (pRef == null)
                        {
                            su.MessageWarning(gc.S("Invalid_entity_type_BlockReference_expected"));
                            return false;
                        }

                        if (pRef != null && bModifyEnt)
                        {
                            if (peEnt.IsRotation)
                            {
                                pRef.Rotation = peEnt.Rotation;
                            }
                            if (peEnt.IsPointLocation)
                            {
                                pRef.Position = peEnt.PointLocation;
                            }
                            if (peEnt.IsVisible)
                            {
                                pRef.Visible = peEnt.Visible;
                            }
                            if (peEnt.IsScale)
                            {
                                // ScaleFactors takes the PropEnt's Scale3d as it is, so
                                // non-uniform scales pass through unchanged.
                                pRef.ScaleFactors = peEnt.Scale;
                            }
                        }

                        if (pRef != null && bModifyAtt)
                        {
                            List<AttributeReference> attRefList = GetAttributeReferences(trans, pRef);
                            foreach (AttributeReference att in attRefList)
                            {
                                SetAttributeProperties(att, propEnts);
                            }
                            ClearList(attRefList);
                        }
                        trans.Commit();
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "ModifyProp");
            }

            return bRet;
        }

        /// <summary>
        /// Erases every marker object tied to the block with handle lHandle, as found by
        /// GetBlockMarks in model space. With no marks it returns true without opening a
        /// transaction. An exception stops the loop, but Commit still runs, so marks erased before
        /// the failure stay erased. Every path that does not throw returns true.
        /// </summary>
        public static bool MarkErase(Database pDb, long lHandle)
        {
            List<ObjectId> marks = GetBlockMarks(pDb, lHandle);
            if (marks.Count == 0) return true;
            using (Transaction trans = pDb.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach (ObjectId id in marks)
                    {
                        // Objects are opened for write with openErased false.
                        using (DBObject obj = trans.GetObject(id, OpenMode.ForWrite,false))
                        {
                            if (obj == null) continue;
                            obj.Erase();
                        }
                    }
                }
                catch (System.Exception err)
                {
                    gc.DebugError(err, "MarkErase");
                }
                trans.Commit();
            }
            return true;
        }

        /// <summary>
        /// Draws a closed marker polyline around a block reference and links it to the block
        /// through a 1005 handle in dm.REGAPP_BLOCK_MARK xdata, which GetBlockMarks later searches.
        /// Unless KeepOldMarks is set, old marks are erased first in their own committed
        /// transaction, so they are gone even when this method later returns early. The marker is a
        /// rectangle, or for EntityType 1 a circle built from two bulged vertices. It is sized from
        /// the block's extents or from Dimension around the insertion point.
        /// </summary>
        public static bool MarkCreate(Database pDb, long lHandle, lantara.datamngr.Autocad.BlockMarkForm dlgBlockMark)
        {
            gc.DebugMsg("MarkCreate START");
            bool bRet = false;
            if (pDb == null || lHandle == 0)
            {
                gc.DebugMsg("MarkCreate NULL");
                return false;
            }
            try
            {
                if (!dlgBlockMark.KeepOldMarks) MarkErase(pDb, lHandle);  // old properties must be deleted
                using (Transaction trans = pDb.TransactionManager.StartTransaction())
                {
                    using (Entity pEnt = acad.Handle2Entity(trans, pDb, lHandle, OpenMode.ForRead))
                    {
                        if (pEnt == null)
                        {
                            su.MessageWarning(string.Format(gc.S("Invalid_entity_with_handle_1"), lHandle));
                            return false;
                        }

                        Point3d pointIp = new Point3d();
                        Point3d localMin = Point3d.Origin;
                        Point3d localMax = Point3d.Origin;
                        Point3d pointV = new Point3d();
                        Extents3d pExt;
                        Vector3d vecNorm = new Vector3d(0.0, 0.0, 1.0);
                        ObjectId idOwner = pEnt.OwnerId;
                        double dRotation = 0.0;
                        double dSize = dlgBlockMark.Dimension;

                        Autodesk.AutoCAD.DatabaseServices.BlockReference pRef = pEnt as Autodesk.AutoCAD.DatabaseServices.BlockReference;
                        if (pRef == null)
                        {
                            su.MessageWarning(gc.S("Invalid_entity_type_BlockReference_expected"));
                            return false;
                        }

                        if (pRef != null)
                        {
                            vecNorm = pRef.Normal;
                            pointIp = pRef.Position;
                            pointV = pRef.Position;
                        }
                        // For an extents-sized mark the block is turned by minus its rotation
                        // around its insertion point so its extents come out axis-aligned. The
                        // extents are measured and grown 5 percent around their centre, so a 20 by
                        // 10 box becomes 21 by 10.5. A circle skips the turn. The turn is undone
                        // below; if anything throws first, the transaction ends without Commit and
                        // discards it.
                        if (dlgBlockMark.AroundInsertPoint == false)
                        {
                            if (pRef != null) dRotation = pRef.Rotation;
                            if (dlgBlockMark.EntityType == 1) dRotation = 0.0;  // kruh
                            if (dRotation != 0.0)
                            {
                                if (acad.UpgradeOpen(pEnt))
                                {
                                    Matrix3d mat = Matrix3d.Rotation(-dRotation, vecNorm, pointIp);  // urobit rotaciu aby bol obdlznik zarovnany podla X a Y osi
                                    pEnt.TransformBy(mat);
                                }
                            }
                            pExt = GetExtension(pEnt);
                            Point3d mid = new Point3d((pExt.MinPoint.X + pExt.MaxPoint.X) / 2.0, (pExt.MinPoint.Y + pExt.MaxPoint.Y) / 2.0, (pExt.MinPoint.Z + pExt.MaxPoint.Z) / 2.0);
                            Matrix3d sc = Matrix3d.Scaling(1.05, mid);
                            pExt.TransformBy(sc);
                            localMin = pExt.MinPoint;
                            localMax = pExt.MaxPoint;
                        }
                        // GetExtension returns extents with equal corners when measurement fails,
                        // which also lands here. The mark is then a square of side Dimension
                        // centred on the insertion point, so Dimension 10 at (100,200) spans
                        // (95,195) to (105,205).
                        if (dlgBlockMark.AroundInsertPoint || localMin == localMax)
                        {
                            localMin = new Point3d(pointV.X - dSize / 2.0, pointV.Y - dSize / 2.0, 0.0);
                            localMax = new Point3d(pointV.X + dSize / 2.0, pointV.Y + dSize / 2.0, 0.0);
                        }

                        // The marker goes into the same block table record that owns the block,
                        // whether model space or a layout.
                        BlockTableRecord pBTR = (BlockTableRecord)trans.GetObject(idOwner, OpenMode.ForWrite);
                        double dThickness = dlgBlockMark.Thickness;
                        // A thickness of 0 is replaced by -1 before it is used both as the vertex
                        // widths and as the polyline Thickness.
                        if (dThickness == 0.0) dThickness = -1.0;

                        Polyline pLine;
                        // With bulge 1.0 on both vertices each segment is a half circle, so the
                        // two diagonal corners form a circle whose diameter is the box diagonal.
                        if (dlgBlockMark.EntityType == 1)
                        {
                            pLine = new Polyline(2);
                            pLine.AddVertexAt(0, new Point2d(localMin.X, localMin.Y), 1.0, dThickness, dThickness);  // kruh
                            pLine.AddVertexAt(1, new Point2d(localMax.X, localMax.Y), 1.0, dThickness, dThickness);
                        }
                        else
                        {
                            pLine = new Polyline(4);
                            pLine.AddVertexAt(0, new Point2d(localMin.X, localMin.Y), 0.0, dThickness, dThickness);
                            pLine.AddVertexAt(1, new Point2d(localMax.X, localMin.Y), 0.0, dThickness, dThickness);
                            pLine.AddVertexAt(2, new Point2d(localMax.X, localMax.Y), 0.0, dThickness, dThickness);
                            pLine.AddVertexAt(3, new Point2d(localMin.X, localMax.Y), 0.0, dThickness, dThickness);
                        }
                        pLine.Thickness = dThickness;
                        pLine.Normal = vecNorm;
                        pLine.Closed = true;

                        if (pBTR != null)
                        {
                            pBTR.AppendEntity(pLine);
                            trans.AddNewlyCreatedDBObject(pLine, true);
                        }

                        // The turn is undone only for rectangles whose block was actually turned:
                        // block and marker are rotated back by the saved angle, and the insertion
                        // point is then reassigned to pointV, the position read before the turn.
                        if ((dlgBlockMark.EntityType != 1) && (!dlgBlockMark.AroundInsertPoint) && (dRotation != 0.0))
                        {
                            Matrix3d matRot3 = Matrix3d.Rotation(dRotation, vecNorm, pointIp);  // vratit spat rotaciu
                            if (acad.UpgradeOpen(pEnt))
                            {
                                pEnt.TransformBy(matRot3);
                                if (pRef != null) pRef.Position = pointV;
                            }
                            if (acad.UpgradeOpen(pLine))
                            {
                                pLine.TransformBy(matRot3);
                            }
                        }
                        SetLayer(pLine, dlgBlockMark.Layer);

                        pLine.ColorIndex = dlgBlockMark.ColorIndex ;
                        
                        // ColorIndex is written first and then overridden by the dialog's Color
                        // when it is not null.
                        if (dlgBlockMark.Color != null)
                        {
                            pLine.Color = dlgBlockMark.Color ;
                        }
                        // This handle is the only link from marker to block. MarkErase finds
                        // markers through it with GetObjectsFromXData, which searches model space.
                        SetXDataHandle(pLine, dm.REGAPP_BLOCK_MARK, lHandle);
                        trans.Commit();
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "MarkCreate");
            }
            return bRet;
        }

        /// <summary>
        /// Looks up a text style by name in its own read-only transaction, which is never
        /// committed. A null database, a missing name or an exception gives ObjectId.Null.
        /// </summary>
        static ObjectId GetTextStyleId(Database DB, string sTextStyle)
        {
            ObjectId styleId = ObjectId.Null;

            try
            {
                if (DB == null) return styleId;
                using (Transaction trans = DB.TransactionManager.StartTransaction())
                {
                    TextStyleTable tst = (TextStyleTable)trans.GetObject(DB.TextStyleTableId, OpenMode.ForRead);
                    if (tst != null)
                    {
                        if (tst.Has(sTextStyle)) styleId = tst[sTextStyle];
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetTextStyleId");
            }
            return styleId;
        }

        /// <summary>
        /// The layer table is opened for write even for a plain lookup. Only the branch that
        /// creates a new layer, with colour index 7, commits; a lookup's uncommitted transaction
        /// changes nothing. Exceptions leave ObjectId.Null.
        /// </summary>
        static ObjectId GetLayerId(Database DB, string LayerName)
        {
            // Returns the layer ID in the given database
            // and create the layer if not present
            ObjectId ltId = ObjectId.Null;
            if (DB == null) return ltId;
            
            try
            {
                using (Transaction trans = DB.TransactionManager.StartTransaction())
                {
                    // Create our new layer table record...
                    LayerTable lt = (LayerTable)trans.GetObject(DB.LayerTableId, OpenMode.ForWrite);
                    if (lt != null)
                    {
                        if (lt.Has(LayerName))
                            ltId = lt[LayerName];
                        else
                        {
                            using (LayerTableRecord ltr = new LayerTableRecord())
                            {
                                // ... and set its properties
                                ltr.Name = LayerName;
                                ltr.Color = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.ByAci, (short)7);

                                // Add the new layer to the Layer table
                                ltId = lt.Add(ltr);
                                trans.AddNewlyCreatedDBObject(ltr, true);
                                ltr.IsFrozen = false;
                            }
                            trans.Commit();
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetLayer");
            }

            return ltId;
        }

        /// <summary>
        /// Puts the entity on layer sLayer, creating the layer through GetLayerId when it is
        /// missing. Only assigning a valid LayerId returns true. When GetLayerId gives no valid id,
        /// the name is assigned to Layer as a second attempt, but that path returns false whether
        /// or not it worked. A null entity, no database, a failed upgrade or an empty name return
        /// false without change.
        /// </summary>
        static bool SetLayer(Entity pEnt, string sLayer)
        {
            try
            {
                if (pEnt == null || pEnt.Database == null)
                {
                    gc.DebugMsg("SetLayer(" + sLayer + ") pEnt.Database == null ");
                    return false;
                }
                if (acad.UpgradeOpen(pEnt) == false) return false;

                if (!string.IsNullOrEmpty(sLayer))
                {
                    ObjectId idLayer = GetLayerId(pEnt.Database, sLayer);
                    if (idLayer.IsValid)
                    {
                        pEnt.LayerId = idLayer;
                        return true;
                    }
                    // pre istotu robim aj druhy zavod
                    try
                    {
                        pEnt.Layer = sLayer;
                    }
                    catch (System.Exception err)
                    {
                        gc.DebugMsg("SetLayer(" + sLayer + ") " + err);
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "SetLayer " + sLayer);
            }
            return false;
        }

        public static List<string> GetLayers(string sFile)
        {
            return GetLayers(acad.GetDatabase(sFile));
        }

        /// <summary>
        /// Collects the names of all layer table records with a valid id, in table order, inside a
        /// read-only transaction. A null database gives an empty list, and an exception returns the
        /// names gathered so far.
        /// </summary>
        public static List<string> GetLayers(Database db)
        {
            List<string> list = new List<string>();
            try
            {
                if (db == null) return list;
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    LayerTable lt1 = trans.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    if (lt1 == null) return list;

                    LayerTableRecord ltr ;
                    SymbolTableEnumerator ltEnum = lt1.GetEnumerator();
                    while (ltEnum.MoveNext())
                    {
                        ObjectId id = ltEnum.Current;
                        if (id.IsValid)
                        {
                            ltr = trans.GetObject(id, OpenMode.ForRead) as LayerTableRecord ;
                            if (ltr != null) list.Add(ltr.Name);
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetLayers2");
            }
            return list;
        }

        /// <summary>
        /// Same pattern over the text style table; a failing cast or read ends the loop and returns
        /// the partial list.
        /// </summary>
        public static List<string> GetTextStyles(Database db)
        {
            List<string> list = new List<string>();
            try
            {
                if (db == null) return list;
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    TextStyleTable tstyletab = trans.GetObject(db.TextStyleTableId, OpenMode.ForRead) as TextStyleTable;
                    if (tstyletab == null) return list;

                    TextStyleTableRecord tstylerec;
                    foreach (ObjectId id in tstyletab)
                    {
                        tstylerec = (TextStyleTableRecord)trans.GetObject(id, OpenMode.ForRead);
                        if (tstylerec != null) list.Add(tstylerec.Name);
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetTextStyles");
            }
            return list;
        }

        /// <summary>
        /// Writes several values from mapValues into one block reference in a single transaction
        /// and stores the resulting values back into mapValues. Keys starting with
        /// acad.FormulaCategoryBlockStart go to SetProperty first. For block references, every key
        /// then goes through a second pass. Xdata keys go to SetXData. Other keys go to the
        /// attribute reference with that tag, then to the attribute definition, and finally to
        /// SetProperty when no attribute matches.
        /// </summary>
        public static bool SetAttributes(string sFile, long lHandle, Dictionary<string, string> mapValues)
        {
            gc.DebugMsg("SetAttributes(" + sFile + ", " + lHandle + ", " + mapValues.Count + ")");
            DocumentLock docLock = null ;
            Document doc = null ;
            Database pDb = null ;
            bool bRet = false;
            try
            {
                doc = acad.GetOpenedDocument(sFile);
                if (doc != null)
                {
                    pDb = doc.Database ;
                }
                else
                {
                    // acad.GetDatabase is called with true here, whereas EditFieldCode passes
                    // false.
                    pDb = acad.GetDatabase(sFile,true);
                }
                if (pDb == null)
                {
                    return false;
                }

                // mapValues is copied so the loops can enumerate mapTmp while assigning updated
                // values into mapValues.
                Dictionary<string, string> mapTmp = new Dictionary<string, string>();
                foreach (KeyValuePair<string, string> pair in mapValues)
                    mapTmp.Add(pair.Key,pair.Value) ;
                
                
                using (Transaction trans = pDb.TransactionManager.StartTransaction())
                {
                    using (Entity pEnt = acad.Handle2Entity(trans, pDb, lHandle, OpenMode.ForRead))
                    {
                        // The lock is taken only after the entity has been opened, inside the
                        // transaction, and released after the transaction has been disposed.
                        docLock = acad.GetDocumentLock(doc);
                        string strValue;
                        foreach (KeyValuePair<string, string> pair in mapTmp)
                        {
                            strValue = pair.Value;
                            // Keys handled in this first pass are not removed; the second pass
                            // treats them again as xdata or tag keys.
                            if (pair.Key.StartsWith(acad.FormulaCategoryBlockStart))
                            {
                                bRet = SetProperty(trans, pEnt, pair.Key, ref strValue);
                                mapValues[pair.Key] = strValue;
                            }
                        }

                        BlockReference pRef = pEnt as BlockReference;
                        if (pRef != null)
                        {
                            List<AttributeReference> attRefList = GetAttributeReferences(trans, pRef);
                            List<AttributeDefinition> attDefList = null;

                            try
                            {
                                foreach (KeyValuePair<string, string> pair in mapTmp)
                                {
                                    if (pair.Key.StartsWith(acad.FormulaXData))
                                    {
                                        // The key text after the FormulaXData prefix and one
                                        // further separator character is passed to SetXData as its
                                        // application argument.
                                        string sRegapAndSel = pair.Key.Substring(acad.FormulaXData.Length + 1);
                                        bRet = SetXData(pEnt,sRegapAndSel, pair.Value);
                                    } else
                                    {
                                        DBText att = FindAttributeReference(attRefList, pair.Key);
                                        if (att == null)
                                        {
                                            gc.DebugMsg(" att " + pair.Key + " not found ");
                                            // Definitions are read only once some tag has no
                                            // attribute reference, and are then reused for later
                                            // keys.
                                            if (attDefList == null) attDefList = GetAttributeDefinitions(trans, pRef);
                                            att = FindAttributeDefinition(attDefList, pair.Key);
                                        }

                                        strValue = pair.Value;
                                        if (att == null)
                                        {
                                            gc.DebugMsg("SetAttributes - Tag:" + pair.Key + " not found ");
                                            if (SetProperty(trans, pRef, pair.Key, ref strValue))
                                            {
                                                bRet = true;
                                            }
                                        }
                                        else
                                        {
                                            // Only a successful attribute write stores the text
                                            // actually held by the attribute back into mapValues.
                                            if (SetAttributeText(att, ref strValue))
                                            {
                                                mapValues[pair.Key] = strValue;
                                                bRet = true;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (System.Exception err)
                            {
                                gc.DebugError(err, "SetAttributes-InTrans ");
                            }
                            // ClearList accepts null, so an attDefList that was never loaded
                            // passes through without effect.
                            ClearList(attDefList);
                            ClearList(attRefList);
                        }
                        if (!bRet)
                        {
                            gc.DebugMsg(" SetAttributes bRet=" + bRet);
                        }
                        trans.Commit();

                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err,"SetAttributes");
            }
            if (docLock != null) docLock.Dispose();
            // Opened documents get neither acad.ExtDwgChanged nor UpdateScreen here, unlike in
            // SetAttribute, and UpdateScreen receives the null doc.
            if (bRet && doc == null)  // means it is external DWG
            {
                acad.ExtDwgChanged(pDb);
                acad.UpdateScreen(doc);
            }
            return bRet;
        }

        /// <summary>
        /// Writes one value into one entity and returns the stored text in sValue. An xdata key
        /// goes to SetXData for any entity type. Otherwise, for block references, the tag is tried
        /// as an attribute reference, then as an attribute definition, and finally as a property
        /// through SetProperty. With Option.ZoomAfterEdit the document comes from acad.GetDocument
        /// instead of acad.GetOpenedDocument. On success an opened document is refreshed and
        /// acad.ExtDwgChanged is called.
        /// </summary>
        public static bool SetAttribute(string sFile, long lHandle, string strTag, ref string sValue)
        {
            gc.DebugMsg("SetAttribute(" + sFile + "," + lHandle + "," + strTag + "," + sValue + ")");
            DocumentLock docLock = null;
            Document doc = null;
            Database pDb = null;
            bool bRet = false;
            try
            {
                if (string.IsNullOrEmpty(strTag) || lHandle == 0) return false;
                if (Option.ZoomAfterEdit)
                {
                    doc = acad.GetDocument(sFile);
                }
                else
                {
                    doc = acad.GetOpenedDocument(sFile);
                }
                if (doc != null)
                {
                    pDb = doc.Database;
                }
                else
                {
                    pDb = acad.GetDatabase(sFile,true);
                }
                if (pDb == null)
                {
                    gc.DebugMsg("SetAttribute pDb == null");
                    return false;
                }

                docLock = acad.GetDocumentLock(doc);

                using (Transaction trans = pDb.TransactionManager.StartTransaction())
                {
                    using (Entity pEnt = acad.Handle2Entity(trans, pDb, lHandle, OpenMode.ForRead))
                    {
                        if (strTag.StartsWith(acad.FormulaXData)) 
                        {
                            string sRegapAndSel = strTag.Substring(acad.FormulaXData.Length + 1);
                            bRet = SetXData(pEnt,sRegapAndSel, sValue);
                        }
                        else    if (pEnt is Autodesk.AutoCAD.DatabaseServices.BlockReference)
                        {
                            Autodesk.AutoCAD.DatabaseServices.BlockReference pRef = pEnt as Autodesk.AutoCAD.DatabaseServices.BlockReference;
                            if (pRef != null)
                            {
                                DBText att = GetAttributeReference(trans, pRef, strTag);
                                if (att == null) att = GetAttributeDefinition(trans, pRef, strTag);
                                if (att == null)
                                {
                                    if (SetProperty(trans, pRef, strTag, ref sValue))
                                    {
                                        bRet=true;
                                    }
                                }
                                else
                                {
                                    if (SetAttributeText(att, ref sValue))
                                    {
                                        bRet = true;
                                    } 
                                }
                            }
                        }
                        trans.Commit();
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "SetAttribute");
            }
            if (docLock != null) docLock.Dispose();
            if (bRet && doc != null)
            {
                acad.UpdateScreen(doc);
            }
            if (bRet) acad.ExtDwgChanged(pDb);
            return bRet;
        }

        /// <summary>
        /// Applies propEnts to every handle of every row, one file at a time under that file's
        /// lock. The first entry's ModifyByDef chooses ModifyPropByDef, which uses only that first
        /// entry, over ModifyProp, which uses the whole list. Per-handle results are not collected;
        /// the method returns false only when an exception escapes, for example from an empty
        /// propEnts.
        /// </summary>
        public static bool ModifyProperties(CDmRowsObject pRows, List<lantara.datamngr.Autocad.PropEnt> propEnts)
        {
            System.Windows.Forms.Cursor oldCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            bool bRet = true;
            try
            {
                Document doc = null;
                Database pDb = null;
                DocumentLock docLock = null;
                foreach (CDmRowObjectMulti multiRow in pRows.Rows)
                {
                    doc = acad.GetOpenedDocument(multiRow.File);
                    docLock = null;
                    if (doc != null)
                    {
                        pDb = doc.Database;
                    }
                    else
                    {
                        pDb = acad.GetDatabase(multiRow.File,true);
                        // For a drawing without an open document, acad.ExtDwgChanged is called
                        // before any handle is processed, whatever the later outcome.
                        acad.ExtDwgChanged(pDb);
                    }
                    if (pDb == null)
                    {
                        gc.DebugMsg("pDb == null");
                        continue;
                    }
                    
                    docLock = acad.GetDocumentLock(doc);

                    foreach (long lHandle in multiRow.Handles)
                    {
                        if (propEnts[0].ModifyByDef)
                        {
                                ModifyPropByDef(pDb, lHandle, propEnts[0]);
                        }
                        else
                        {
                            ModifyProp(pDb, lHandle, propEnts);
                        }
                    }
                    if (docLock != null) docLock.Dispose();
                    acad.UpdateScreen(doc);
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "MarksCreate");
                bRet = false;
            }
            System.Windows.Forms.Cursor.Current = oldCursor;

            return bRet;
        }

        /// <summary>
        /// Asks for mark settings once with BlockMarkForm under MyCultureOverride, then creates a
        /// mark with those settings through MarkCreate for each handle of each row. Cancelling the
        /// dialog returns false before any drawing is touched. The result does not depend on
        /// individual MarkCreate calls: it is true when the loop finishes without an exception.
        /// </summary>
        public static bool MarksCreate(CDmRowsObject pRows)
        {
            try
            {
                if (pRows == null || pRows.Rows.Count == 0) 
                    return false;
                using (new MyCultureOverride())
                {
                    lantara.datamngr.Autocad.BlockMarkForm dlgBlockMark = new lantara.datamngr.Autocad.BlockMarkForm(pRows);
                    if (dlgBlockMark.ShowDialog() != DialogResult.OK) return false;
                    System.Windows.Forms.Cursor oldCursor = System.Windows.Forms.Cursor.Current;
                    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                    Document doc = null ;
                    Database pDb = null ;
                    DocumentLock docLock = null ;
                    foreach (CDmRowObjectMulti multiRow in pRows.Rows)
                    {
                        doc = acad.GetOpenedDocument(multiRow.File);
                        docLock = null;
                        if (doc != null)
                        {
                            pDb = doc.Database;
                        }
                        else
                        {
                            pDb = acad.GetDatabase(multiRow.File,true);
                            acad.ExtDwgChanged(pDb);
                        }
                        if (pDb == null)
                        {
                            gc.DebugMsg("MarksCreate pDb == null");
                            continue;
                        }

                        docLock = acad.GetDocumentLock(doc);

                        foreach (long lHandle in multiRow.Handles)
                        {
                            MarkCreate(pDb, lHandle, dlgBlockMark);
                        }
                        if (docLock != null) docLock.Dispose();
                        acad.UpdateScreen(doc);
                    }
                    System.Windows.Forms.Cursor.Current = oldCursor;
                }
                return true;
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "MarksCreate");
            }
            return false;
        }

        /// <summary>
        /// Erases the marks of every handle in every row through MarkErase, file by file under that
        /// file's lock. Returns true once the loop completes, and false for no rows or an
        /// exception.
        /// </summary>
        public static bool MarksRemove(CDmRowsObject pRows)
        {
            try
            {
                if (pRows == null || pRows.Rows.Count == 0) 
                    return false;

                Document doc = null ;
                Database pDb = null ;
                DocumentLock docLock = null ;
                foreach (CDmRowObjectMulti multiRow in pRows.Rows)
                {
                    doc = acad.GetOpenedDocument(multiRow.File);
                    docLock = null;
                    if (doc != null)
                    {
                        pDb = doc.Database;
                    }
                    else
                    {
                        pDb = acad.GetDatabase(multiRow.File,true);
                    }
                    if (pDb == null)
                    {
                        gc.DebugMsg("pDb == null");
                        continue;
                    }

                    docLock = acad.GetDocumentLock(doc);


                    foreach (long lHandle in multiRow.Handles)
                    {
                        MarkErase(pDb, lHandle);
                    }
                    if (docLock != null) docLock.Dispose();
                    acad.UpdateScreen(doc);
                }

                return true;
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "MarksRemove");
            }
            return false;
        }

        /// <summary>
        /// Selects the rows' entities by sending a SELECT command to each file's document, one
        /// command per file. Each handle is written in lowercase hex inside a handent expression,
        /// so 26 becomes (handent "1a"), and the trailing spaces act as Enter to close the prompt.
        /// Files without a document or editor are skipped.
        /// </summary>
        public static bool Select(CDmRowsObject pRows)
        {
            try
            {
                gc.DebugMsg("DWG-Select 1");
                if (pRows == null || pRows.Rows.Count == 0)
                    return false;

                Document doc = null ;

                Editor ed = null;
                foreach (CDmRowObjectMulti multiRow in pRows.Rows)
                {
                    if (Option.ZoomAfterEdit)
                    {
                        doc = acad.GetDocument(multiRow.File);
                    }
                    else
                    {
                        doc = acad.GetOpenedDocument(multiRow.File);
                    }
                    ed = null;
                    if (doc != null)
                    {
                        ed = doc.Editor;
                    }
                    if (ed == null)
                    {
                        gc.DebugMsg("ed == null");
                        continue;
                    }
                    string sHandles = "";
                    foreach (long lHandle in multiRow.Handles)
                    {
                        if (sHandles.Length > 0) sHandles += " ";
                        sHandles += string.Format("(handent \"{0:x}\")", lHandle);
                    }
                    gc.DebugMsg(" Handle =  '" + sHandles + "'");
                    // SendStringToExecute queues the command with activate false, so the selection
                    // runs later, after this method has returned.
                    doc.SendStringToExecute("_SELECT " + sHandles + "  ", false, false, true);
                }
                return true;
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "Select");
            }
            return false;
        }

        /// <summary>
        /// Returns the editor of the active document, or null when there is none; any exception is
        /// swallowed.
        /// </summary>
        public static Editor GetEditor()
        {
            try
            {
                return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor ;

            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the handle values of the picked objects; a cancelled prompt, no editor or an
        /// exception gives an empty list.
        /// </summary>
        public static List<long> GetSelectedObjects()
        {
            List<long> list = new List<long>();
            Editor ed = GetEditor();
            if (ed == null) return list;
            try
            {
                //Get an array of IDs of the selected objects (you could use any method of creating the selection object)
                PromptSelectionOptions opts = new PromptSelectionOptions();
                opts.MessageForAdding = "Select entities: ";
                //The following line creates a filter that will filter on inserts it is equivilent to (Setq ss (ssget '((0 . "INSERT"))))
                SelectionFilter filter = new SelectionFilter(new TypedValue[] { new TypedValue((int)DxfCode.Start, "INSERT") });
                PromptSelectionResult res = ed.GetSelection(opts, filter);
                if (res.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                    return list;

                if (res.Value != null)
                {
                    for (int i = 0; i < res.Value.Count; i++)
                    {
                        list.Add(res.Value[i].ObjectId.Handle.Value);
                    }
                }
            }
            catch { }
            return list;
        }

        /// <summary>
        /// Writes every object the active editor can select to the command line with its handle and
        /// type name; the type name is the object's text with the
        /// Autodesk.AutoCAD.DatabaseServices. prefix removed. Objects are opened read-only in a
        /// transaction of the working database.
        /// </summary>
        public static void SelectAll()
        {
            PromptSelectionResult res = GetEditor().SelectAll();

            // If the prompt status is OK, objects were selected 
            if (res.Value != null)
            {
                GetEditor().WriteMessage("Object count = " + res.Value.Count + "\n");

                // Step through the objects in the selection set 
                using (Transaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                {
                    for (int i = 0; i < res.Value.Count; i++)
                    {
                        res.Value[i].GetType().ToString();

                        string idString = res.Value[i].ObjectId.Handle.ToString();

                        string type = tr.GetObject(res.Value[i].ObjectId, OpenMode.ForRead).ToString().Replace("Autodesk.AutoCAD.DatabaseServices.", "");

                        GetEditor().WriteMessage("Object Handle = " + idString + "    Object type = " + type + "\n");
                    }
                    tr.Commit();
                }
            }
            else
            {
                GetEditor().WriteMessage("No objects found");
            }
        }

        /// <summary>
        /// Pushes the visible grid values of every row back into the drawings. For each grid row
        /// with a non-zero handle, a tag-to-value map is built from the visible columns and passed
        /// to SetAttributes. Keys come from dm.Column2TagName without regard to case, and the first
        /// column wins for a repeated tag. Progress is reported per file and row, and
        /// acad.ExtDwgClear runs at the end.
        /// </summary>
        public static bool WriteToDwg(CDmRowsObject pRows)
        {
            if (pRows == null)
            {
                gc.DebugMsg("WriteToDwg pRows == null " );
                return false;
            }
            gc.DebugMsg("WriteToDwg");
            gc.LNDM();
            gc.ProgressCreate(gc.DmForm);
            gc.Progress.TotalFiles = pRows.Rows.Count;
            try
            {
                // The map is reused and cleared for each row; SetAttributes writes stored values
                // back into it, and the next Clear discards them.
                Dictionary<string, string> mapValue = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                long lHandle;
                int iRow, iCurrentCount;
                foreach (CDmRowObjectMulti multiRow in pRows.Rows)
                {
                    gc.Progress.CurrentFile++;
                    gc.Progress.Label2 = multiRow.File;
                    gc.Progress.Label3 = gc.S("file_opening");
                    iRow = 0;
                    iCurrentCount = multiRow.GridRows.Count;
                    gc.DebugMsg("FILE " + multiRow.File + " iCurrentCount=" + iCurrentCount) ;
                    foreach (DataGridViewRow row in multiRow.GridRows)
                    {
                        iRow++;
                        lHandle = su.String2Long(dm.GetCellValue(row, dbUtil.DmColumnHandle));
                        if (lHandle == 0) continue;
                        mapValue.Clear();
                        string aTagName;
                        foreach (DataGridViewColumn col in pRows.Columns)
                        {
                            if (col.Visible)
                            {
                                aTagName = dm.Column2TagName(col);
                                if (!mapValue.ContainsKey(aTagName))
                                {
                                    mapValue.Add(aTagName, dm.GetCellValue(row, col.Name));
                                }
                            }
                        }
                        acadUtil.SetAttributes(multiRow.File, lHandle, mapValue);
                        gc.Progress.Label3 = gc.S("attribute_values_writting");
                        // Integer arithmetic: 50 * iRow is divided by the row count, so row 1 of 4
                        // gives 50 + 12 = 62 and the last row gives 100.
                        gc.Progress.PercInCurrentFile = 50 + 50 * iRow/iCurrentCount ;
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "WriteToDwg");
            }
            gc.ProgressDestroy();
            acad.ExtDwgClear();
            return false;
        }

        /// <summary>
        /// GeometricExtents can throw; the default Extents3d returned then has both corners at the
        /// origin, which MarkCreate detects as equal corners.
        /// </summary>
        public static Extents3d GetExtension(Entity pEnt)
        {
            try
            {
                return pEnt.GeometricExtents;
            }
            catch (System.Exception err)
            {
                gc.DebugMsg("GetExtension ERROR: " + err.Message);
            }
            return new Extents3d();
        }

        /// <summary>
        /// Zooms a document to the entities of one row. For an xref path the ZoomXref option
        /// chooses where to zoom: 1 zooms in the xref drawing, other values in the master, and 2
        /// first asks the user, where Cancel aborts. The window is either a ZoomSize box around the
        /// first entity's insertion point or the union of extents grown by a margin. In master mode
        /// (0), coordinates from the xref are scaled and shifted by the xref's insertion in the
        /// master before ZoomWin4 sends the zoom commands.
        /// </summary>
        public static bool Zoom(CDmRowObjectMulti multiRow)
        {
            try
            {
                if (multiRow == null) return false;
                string sFile = multiRow.File;

                int iZoomXref = -1 ;
                if (acad.IsXrefPath(multiRow.File))
                {
                    iZoomXref = Option.GetGridInt("ZoomXref");
                    if (iZoomXref == 2) 
                    {
                        DialogResult dlg = su.YesNoCancel(gc.DmForm,gc.S("Zoom_to_Master_or_Xref"));
                        if (dlg == DialogResult.Yes)
                        {
                            iZoomXref = 0;
                        } else if (dlg == DialogResult.No)
                        {
                            iZoomXref = 1;
                        } else return false;
                    }
                    if (iZoomXref == 1)
                    {
                        sFile = acad.GetValidPathXref(multiRow.File);
                    }
                    else
                    {
                        sFile = acad.GetValidPathMaster(multiRow.File);
                    }
                }
                gc.DebugMsg(" Zoom " + sFile) ;

                Document doc = acad.GetDocument(sFile);
                if (doc == null || doc.IsDisposed || doc.Database == null) return false;
                
                Editor ed = doc.Editor ;
                string sLayout = "";
                Entity pEnt = null;
                Database pDb = doc.Database;
                Point3d pointXref = Point3d.Origin;

                double size = Option.GetGridDouble("ZoomSize");
                bool bZoomInsertPoint = Option.GetGridBool("ZoomInsertPoint");

                // Out-of-range ZoomSize values are reset and saved: 0, a negative size in
                // insertion-point mode, or more than 500 in extents mode become 100 in
                // insertion-point mode and 10 in extents mode.
                if (size == 0 || (size < 0 && bZoomInsertPoint) || (size > 500 && !bZoomInsertPoint)) 
                {
                    if (bZoomInsertPoint) size = 100; else size = 10;
                    Option.SetGrid("ZoomSize",size.ToString()) ;
                }
                double dS1 = size / 2;
                double dS2 = dS1;
                Point3d pointMin = Point3d.Origin;
                Point3d pointMax = Point3d.Origin;


                double dScaleFactor = 1.0;
                // In master mode the entities are read from the xref database, while GetXrefIP
                // supplies the xref's insertion point and scale in the master.
                if (iZoomXref == 0) 
                {
                    pDb = acad.GetDatabase(acad.GetValidPathXref(multiRow.File));
                    pointXref = GetXrefIP(multiRow.File, pDb, ref dScaleFactor);
                    gc.DebugMsg(" => pointXref = " + pointXref[0] + "," + pointXref[1]);
                }
                if (pDb == null) 
                {
                    gc.DebugMsg(" pDb=null ");
                    return false ;
                }
                int i = 0;
                foreach (long lHandle in multiRow.Handles)
                {
                    try
                    {
                        using (Transaction trans = pDb.TransactionManager.StartTransaction())
                        {
                            using (pEnt = acad.Handle2Entity(trans, pDb, lHandle, OpenMode.ForRead))
                            {
                                if (pEnt == null)
                                {
                                    gc.DebugMsg(" pEnt=null ");
                                    // A handle that does not resolve ends the whole zoom with
                                    // false, even when earlier handles were read.
                                    return false ;
                                }

                                sLayout = GetLayoutName(trans, pEnt);
                                Point3d pos1 = GetPosition(pEnt);
                                Point3d pos2 = pos1;
                                // In extents mode the box is transformed by the inverse of the
                                // current UCS so it is measured in UCS coordinates. A failing
                                // measurement switches to insertion-point mode.
                                if (bZoomInsertPoint == false)
                                {
                                    try
                                    {
                                        Extents3d pExt = GetExtension(pEnt);
                                        if (ed != null) 
                                        {
                                            pos1 = pExt.MinPoint;
                                            pExt.TransformBy(ed.CurrentUserCoordinateSystem.Inverse()) ;    // zabezpeci ze ked je aktualny altitudesobradenia ciste XY tak sa to prepocita
                                        }
                                        pos1 = pExt.MinPoint;
                                        pos2 = pExt.MaxPoint;
                                    }
                                    catch (System.Exception err)
                                    {
                                        gc.DebugMsg("Extension ERROR: " + err.Message);
                                        bZoomInsertPoint = true;
                                    }
                                }
                                if (bZoomInsertPoint)
                                {
                                    dS1 = size / 2;
                                    dS2 = dS1;
                                    pos1 = GetPosition(pEnt);
                                    pos2 = pos1;
                                }
                                if (i == 0)
                                {
                                    pointMin = pos1;
                                    pointMax = pos2;
                                }
                                else
                                {
                                    pointMin = Minimum(pointMin, pos1);
                                    pointMax = Maximum(pointMax, pos2);
                                }
                                i++;
                            }
                        }
                    }
                    catch
                    {
                    }

                    // Insertion-point mode uses only the first entity and stops here.
                    if (bZoomInsertPoint) break;
                }
                // For a single entity in extents mode the margin is ZoomSize percent of the box,
                // so size 10 on a 200 by 100 box adds 20 and 10 on each side. Several entities
                // keep the fixed margin of size/2 units.
                if (bZoomInsertPoint == false && i == 1)
                {
                    dS1 = size/100 * (pointMax[0] - pointMin[0]);
                    dS2 = size/100 * (pointMax[1] - pointMin[1]);
                }
                pointMin = new Point3d(pointMin[0] - dS1, pointMin[1] - dS2, pointMin[2]);
                pointMax = new Point3d(pointMax[0] + dS1, pointMax[1] + dS2, pointMax[2]);

                
                // Insertion-point windows are brought into the UCS by removing the UCS origin and
                // rotating by the angle between the UCS X axis and the world X axis about the UCS
                // Z axis.
                if (bZoomInsertPoint && ed != null)
                {
                    Matrix3d matrix3d = ed.CurrentUserCoordinateSystem;
                    double dAngle = ed.CurrentUserCoordinateSystem.CoordinateSystem3d.Xaxis.GetAngleTo(new Vector3d(1,0,0)) ; // sucin - cosinus
                    pointMin -= ed.CurrentUserCoordinateSystem.CoordinateSystem3d.Origin.GetAsVector();
                    pointMax -= ed.CurrentUserCoordinateSystem.CoordinateSystem3d.Origin.GetAsVector();
                    pointMin = pointMin.RotateBy(-dAngle, ed.CurrentUserCoordinateSystem.CoordinateSystem3d.Zaxis, new Point3d(0,0,0));
                    pointMax = pointMax.RotateBy(-dAngle, ed.CurrentUserCoordinateSystem.CoordinateSystem3d.Zaxis, new Point3d(0,0,0));
                }
                // A scale of 1 or 0 leaves the points alone. Any other value from GetXrefIP scales
                // them about the origin before the xref insertion offset is added.
                if (dScaleFactor != 1.0 && dScaleFactor != 0.0)
                {
                    pointMin *= dScaleFactor;
                    pointMax *= dScaleFactor;
                }
                if (pointXref != Point3d.Origin)
                {
                    pointMin += pointXref.GetAsVector();
                    pointMax += pointXref.GetAsVector();
                }
                ZoomWin4(doc, sLayout, pointMin, pointMax);
                return true;
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "Zoom");
            }
            return false;
        }

        /// <summary>
        /// Anchor point used by Zoom: a block's insertion point, or for other entities the centre
        /// of their extents, which is the origin when GetExtension fails.
        /// </summary>
        static Point3d GetPosition(Entity pEnt)
        {
            Autodesk.AutoCAD.DatabaseServices.BlockReference pRef = pEnt as Autodesk.AutoCAD.DatabaseServices.BlockReference;
            if (pRef != null)
            {
                return pRef.Position;
            }
            Extents3d ext = GetExtension(pEnt);
            double dX = (ext.MinPoint[0] + ext.MaxPoint[0]) / 2;
            double dY = (ext.MinPoint[1] + ext.MaxPoint[1]) / 2;
            double dZ = (ext.MinPoint[2] + ext.MaxPoint[2]) / 2;
            return new Point3d(dX, dY, dZ);
        }

        /// <summary>
        /// Component-wise minimum of two points; Maximum below does the same with the larger
        /// values.
        /// </summary>
        static Point3d Minimum(Point3d p1, Point3d p2)
        {
            double dX = (p1[0] < p2[0] ? p1[0] : p2[0]);
            double dY = (p1[1] < p2[1] ? p1[1] : p2[1]);
            double dZ = (p1[2] < p2[2] ? p1[2] : p2[2]) ;
            return new Point3d(dX, dY, dZ);
        }

        static Point3d Maximum(Point3d p1, Point3d p2)
        {
            double dX = (p1[0] > p2[0] ? p1[0] : p2[0]);
            double dY = (p1[1] > p2[1] ? p1[1] : p2[1]);
            double dZ = (p1[2] > p2[2] ? p1[2] : p2[2]);
            return new Point3d(dX, dY, dZ);
        }


        /// <summary>
        /// Finds where an xref sits in its master drawing. The master is scanned for block
        /// references whose names match a mask made from the xref file name without extension,
        /// reading empty blocks and skipping attributes, and the first match is used. Its position
        /// minus the xref's INSBASE is returned, and its X scale goes into dScaleFactor. A non-xref
        /// path or no match returns the origin and leaves dScaleFactor as it was.
        /// </summary>
        public static Point3d GetXrefIP(string sFile, Database dbXref, ref double dScaleFactor)
        {
            if (!acad.IsXrefPath(sFile)) return Point3d.Origin ;
            gc.DebugMsg(" GetXrefIP(" + sFile +")");
            string strPath = acad.GetValidPathMaster(sFile);
            CScanDbInfo scanInfo = new CScanDbInfo(su.GetFileNameWithoutExtension(acad.GetValidPathXref(sFile)));
            scanInfo.ReadAtrib = false;
            scanInfo.ReadBlockRef = true;
            scanInfo.ReadEmptyBlocks = true;
            scanInfo.ReadBlockDef = false;
            List<CBlock> listBlocks = GetBlocks( acad.GetDatabase(strPath), scanInfo);
            gc.DebugMsg(" listBlocks.Count = " + listBlocks.Count);

            if (listBlocks.Count == 0) return Point3d.Origin;
            CBlock b = listBlocks[0];
            if (dbXref != null)
            {
                b.pointOrigin -= dbXref.Insbase.GetAsVector();
            }
            dScaleFactor = b.scale[0];
            return b.pointOrigin; 
        }

        /// <summary>
        /// Sets the editor's view to the rectangle from min to max, centred on its midpoint; a zero
        /// height or width is replaced by 100 so the view never collapses. Any failure falls back
        /// to ZoomWin4 with no layout.
        /// </summary>
        public static void ZoomWin(Editor ed, Point3d min, Point3d max)
        {
            try
            {
                if (ed == null) return;
                // Select 2 points around an object
                Point2d pt1 = new Point2d(min.X, min.Y);
                Point2d pt2 = new Point2d(max.X, max.Y);
                ViewTableRecord view = new ViewTableRecord();
                // Set the location of the target point of the new view to
                // the midpoint of the range specified
                view.CenterPoint = pt1 + ((pt2 - pt1) / 2.0);
                view.Height = pt2.Y - pt1.Y;
                if (view.Height == 0)
                {
                    gc.DebugMsg("ZoomWin Height==0  <=" + min.X + "," + min.Y + " - " + max.X + "," + max.Y);
                    view.Height = 100;
                }
                view.Width = pt2.X - pt1.X;
                if (view.Width == 0)
                {
                    gc.DebugMsg("ZoomWin Width==0  <=" + min.X + "," + min.Y + " - " + max.X + "," + max.Y);
                    view.Width = 100;
                }
                // Set it current
                ed.SetCurrentView(view);
            }
            catch
            {
                ZoomWin4(ed.Document, "", min, max);
            }
        }

        /// <summary>
        /// Builds and queues a command script for the zoom. The layout Model turns TILEMODE on; any
        /// other non-empty layout turns it off, makes that layout current and enters paper space;
        /// an empty name leaves the space as it is. Only X and Y are used, formatted through
        /// su.Double2StringPoint, and each command ends with a carriage return.
        /// </summary>
        public static void ZoomWin4(Document doc, string strLayout, Point3d min, Point3d max)
        {
            string sP1 = (min.ToString()).Substring(1, min.ToString().Length - 2);
            string sP2 = max.ToString().Substring(1, max.ToString().Length - 2) ;
            sP1 = su.Double2StringPoint(min[0]) + "," + su.Double2StringPoint(min[1]) ;
            sP2 = su.Double2StringPoint(max[0]) + "," + su.Double2StringPoint(max[1]) ;
            string sCmds = "";
            if (su.Equals(strLayout, "Model"))
            {
                sCmds = "_.TILEMODE 1\r";
            }
            else if (!string.IsNullOrEmpty(strLayout))
            {
                sCmds = "_.TILEMODE 0\r_.LAYOUT _S " + strLayout + "\r_.PSPACE ";
            }
            sCmds = sCmds + "_.ZOOM _W " + sP1 + " " + sP2 + "\r";


            // activate true brings the document forward before the script runs.
            doc.SendStringToExecute(sCmds, true, false, true);
        }

        /// <summary>
        /// Collects the CBlock objects that ScanDb finds for pScanInfo into a new list.
        /// </summary>
        public static List<CBlock> GetBlocks(Database pDwgDB, CScanDbInfo pScanInfo)
        {
            List<CBlock> blockList = new List<CBlock>();
            ScanDb(pDwgDB, pScanInfo, ref blockList);
            return blockList;
        }

        /// <summary>
        /// Collects the distinct attributes of blocks matching strBlockMask, with definitions and
        /// dynamic properties read. An empty mask returns an empty list without scanning.
        /// </summary>
        public static List<CAttrib> GetAttributes(Database pDwgDB, string strBlockMask)
        {
            List<CAttrib> attList = new List<CAttrib>();
            if (string.IsNullOrEmpty(strBlockMask)) return attList;
            CScanDbInfo scanInfo = new CScanDbInfo(strBlockMask);
            scanInfo.ReadAtrib = true;
            scanInfo.ReadBlockDef = true;
            scanInfo.ReadBlockRef = false;
            scanInfo.ReadDynamicBlocks = true;
            GetAttributes(pDwgDB, scanInfo, ref attList);
            return attList;
        }

        /// <summary>
        /// Merges the attributes from one scan into dicPar, keyed by CAttrib.Name: new names are
        /// added, and existing entries receive the new CAttrib through AddValue. Returns the number
        /// of distinct attributes in this scan, not the size of dicPar.
        /// </summary>
        public static int LoadParameters(Database pDwgDB, CScanDbInfo pScanInfo, ref Dictionary<string, CAttrib> dicPar)
        {
            List<CAttrib> attList = new List<CAttrib>();
            GetAttributes(pDwgDB, pScanInfo, ref attList);
            foreach (CAttrib o in attList)
            {
                if (!dicPar.ContainsKey(o.Name))
                {
                    dicPar.Add(o.Name, o);
                }
                else
                {
                    dicPar[o.Name].AddValue(o); ;
                }
            }
            return attList.Count ;
        }

        /// <summary>
        /// Scans the database and merges the attributes of all found blocks into attList by tag,
        /// matched through GetAttrib, keeping the first CAttrib seen for each tag. ReadAtrib is
        /// forced on in the caller's pScanInfo. With bAttCheckLength the kept entry's length grows
        /// to the longest text seen, so texts AB and ABCDE give at least 5.
        /// </summary>
        public static int GetAttributes(Database pDwgDB, CScanDbInfo pScanInfo, ref List<CAttrib> attList)
        {
            List<CBlock> blockList = new List<CBlock>();
            pScanInfo.ReadAtrib = true;
            ScanDb(pDwgDB, pScanInfo, ref blockList);
            CAttrib att;
            foreach (CBlock b in blockList)
            {
                if (b != null)
                {
                    foreach (CAttrib a in b.pAtribList)
                    {
                        att = GetAttrib(attList, a.tag);
                        if (att == null)
                        {
                            attList.Add(a);
                            att = a;
                        }
                        if (pScanInfo.bAttCheckLength)
                        {
                            att.length = su.Maximum(att.length, a.textString.Length);
                        }
                    }
                }
            }
            return attList.Count;
        }

        /// <summary>
        /// A block's markers are the model-space objects whose dm.REGAPP_BLOCK_MARK xdata holds its
        /// handle.
        /// </summary>
        public static List<ObjectId> GetBlockMarks(Database pDb, long lHandle)
        {
            return GetObjectsFromXData(pDb, dm.REGAPP_BLOCK_MARK, lHandle);
        }

        /// <summary>
        /// Returns the ids of model-space objects whose first 1005 handle under strRegapp equals
        /// lHandle. Errors are logged and the ids found so far are returned.
        /// </summary>
        public static List<ObjectId> GetObjectsFromXData(Database pDwgDB, string strRegapp, long lHandle)
        {
            List<ObjectId> ids = new List<ObjectId>();

            // Handle 0 is rejected up front because GetXDataHandle returns 0 for every object
            // without that xdata, so a search for 0 would match them all.
            if (pDwgDB == null || lHandle == 0) return ids;
            System.Windows.Forms.Cursor oldCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            
            try
            {
                using (Transaction trans = pDwgDB.TransactionManager.StartTransaction())
                {
                    try
                    {
                        BlockTable bt = (BlockTable)trans.GetObject(pDwgDB.BlockTableId, OpenMode.ForRead);
                        foreach (ObjectId id in (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead))
                        {
                            DBObject pObj = (DBObject)trans.GetObject(id, OpenMode.ForRead, false);
                            if (pObj == null) continue;

                            if (lHandle == acadUtil.GetXDataHandle(pObj, strRegapp))
                            {
                                ids.Add(pObj.ObjectId);
                            }
                        }
                    }
                    catch (System.Exception err)
                    {
                        gc.DebugError(err, "GetObjectsFromRegapp");
                    }

                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetObjectsFromRegapp2");
            }
            System.Windows.Forms.Cursor.Current = oldCursor;
            return ids;
        }

        /// <summary>
        /// Fills blockList with blocks read from model space and/or paper-space layouts, as
        /// pScanDbInfo requests. With bFromXref, xref and overlay definitions whose names pass the
        /// mask are opened through GetXrefDwg and scanned recursively with pXrefDWG set and
        /// bFromXref cleared, so nested xrefs are not followed; both fields are restored
        /// afterwards. The scan info is changed in place: ReadAecObjects is cleared, and
        /// ReadBlockRef is forced on when definitions are not read.
        /// </summary>
        public static void ScanDb(Database pDwgDB, CScanDbInfo pScanDbInfo, ref List<CBlock> blockList)
        {
            if (pDwgDB == null) return;
            System.Windows.Forms.Cursor oldCursor = System.Windows.Forms.Cursor.Current;
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
            gc.DebugMsg("ScanDb=" + acad.GetFileName(pDwgDB) +
                           " bReadBlockDef=" + pScanDbInfo.ReadBlockDef +
                           " bReadBlockRef=" + pScanDbInfo.ReadBlockRef +
                           " bReadAecObjects=" + pScanDbInfo.ReadAecObjects + 
                           " bFromXref=" + pScanDbInfo.bFromXref +
                           " bFromModelSpace=" + pScanDbInfo.bFromModelSpace +
                           " bFromLayouts=" + pScanDbInfo.bFromLayouts +
                           " ReadAnonymousBlocks=" + pScanDbInfo.ReadAnonymousBlocks +
                           " ReadConstAttrib=" + pScanDbInfo.ReadConstAttrib);
            pScanDbInfo.ReadAecObjects = false;  // este nie !!!
            if (!pScanDbInfo.ReadBlockDef) pScanDbInfo.ReadBlockRef = true;

            try
            {
                using (Transaction trans = pDwgDB.TransactionManager.StartTransaction())
                {
                    try
                    {
                        using (BlockTable bt = (BlockTable)trans.GetObject(pDwgDB.BlockTableId, OpenMode.ForRead))
                        {
                            foreach (ObjectId id in bt)
                            {
                                if (pScanDbInfo.ReadBlockDef || pScanDbInfo.bFromXref)   // blocky by boli aj z XRefu
                                {
                                    using (BlockTableRecord btr = (BlockTableRecord)trans.GetObject(id, OpenMode.ForRead))
                                    {
                                        if (pScanDbInfo.bFromXref)
                                        {
                                            if (btr.IsFromExternalReference || btr.IsFromOverlayReference)
                                            {
                                                // The xref filter uses the mask text before the
                                                // delimiter, or before the first * when there is no
                                                // delimiter; when neither is found after the first
                                                // character, every xref passes.
                                                int iBar = pScanDbInfo.strBlockMask.IndexOf(dm.XREF_NAME_DELIMITER);
                                                if (iBar <= 0) iBar = pScanDbInfo.strBlockMask.IndexOf('*');
                                                if (iBar > 0)
                                                {
                                                    if (!su.VyhovujeMaska(btr.Name, pScanDbInfo.strBlockMask.Substring(0, iBar)))
                                                    {
                                                        gc.DebugMsg("XReferencia " + btr.Name + " nevyhovuje maske " + pScanDbInfo.strBlockMask + " => " + pScanDbInfo.strBlockMask.Substring(0, iBar));
                                                        continue;
                                                    }
                                                    gc.DebugMsg("XReferencia " + btr.Name + " VYhovuje maske " + pScanDbInfo.strBlockMask);
                                                }

                                                CExtDWG pExt = GetXrefDwg(btr);
                                                gc.DebugMsg("pScanDbInfo.bFromXref btr=" + btr.Name + " btr.IsFromExternalReference=" + btr.IsFromExternalReference);
                                                
                                                if (pExt != null)
                                                {
                                                    gc.DebugMsg(" GetXrefDwg pExt != null ");
                                                    pScanDbInfo.pXrefDWG = pExt ;
                                                    pScanDbInfo.bFromXref = false ;
                                                    ScanDb(pExt.Database, pScanDbInfo, ref blockList);
                                                    pScanDbInfo.bFromXref = true;
                                                    pScanDbInfo.pXrefDWG = null ;
                                                }
                                                continue;  // XREF
                                            }
                                        }
                                    }
                                }
                                // With bFromLayouts every record other than model space passes
                                // this test. Only layout records whose names start with * followed
                                // by M for model space or P for paper space then reach ScanBTR.
                                if ((id == bt[BlockTableRecord.ModelSpace] && pScanDbInfo.bFromModelSpace) || (pScanDbInfo.bFromLayouts && id != bt[BlockTableRecord.ModelSpace]))
                                {
                                    using (BlockTableRecord btr = (BlockTableRecord)trans.GetObject(id, OpenMode.ForRead))
                                    {
                                        if (btr.IsLayout && ((SymbolTableRecord)btr).Name[0] == '*')
                                        {
                                            if ((pScanDbInfo.bFromModelSpace && ((SymbolTableRecord)btr).Name[1] == 'M') || (pScanDbInfo.bFromLayouts && ((SymbolTableRecord)btr).Name[1] == 'P'))
                                            {
                                                ScanBTR(trans, btr, pScanDbInfo, ref blockList);
                                            }  // end if
                                        }  // end if
                                    }  // end using
                                }
                            }  // end foreach
                        }  // end using
                    }
                    catch (System.Exception err)
                    {
                        gc.DebugError(err, "ScanDb1");
                    }
                }  // end using
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "ScanDb2");
            }
            System.Windows.Forms.Cursor.Current = oldCursor;
            gc.DebugMsg(" ScanDb END ");
        }

        /// <summary>
        /// Name of the layout that a layout block table record belongs to; non-layout records, a
        /// null layout id, null input or errors give an empty string.
        /// </summary>
        public static string GetLayoutName(Transaction trans, BlockTableRecord pBTR)
        {
            string strLayout = "";
            try
            {
                if (trans != null && pBTR != null && pBTR.IsLayout)
                {
                    ObjectId oId = pBTR.LayoutId;
                    if (oId.IsNull) return "";
                    using (Autodesk.AutoCAD.DatabaseServices.Layout pLayout = (Autodesk.AutoCAD.DatabaseServices.Layout)trans.GetObject(oId, OpenMode.ForRead))
                    {
                        strLayout = pLayout.LayoutName;
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetLayoutName");
            }
            return strLayout;
        }

        /// <summary>
        /// Opens a read-only transaction on the entity's database only to find its layout name.
        /// </summary>
        public static string GetLayoutName(Entity ent)
        {
            if (ent != null && ent.Database != null)
            {
                using (Transaction trans = ent.Database.TransactionManager.StartTransaction())
                {
                    return GetLayoutName(trans, ent);
                }
            }
            return "";
        }

        /// <summary>
        /// Tries the entity's BlockId, then its OwnerId, and returns the first layout name found,
        /// or an empty string for entities outside any layout.
        /// </summary>
        public static string GetLayoutName(Transaction trans, Entity ent)
        {
            string strRet = "";
            try
            {
                if (trans != null && ent != null)
                {
                    ObjectIdCollection IDs = new ObjectIdCollection();
                    IDs.Add(ent.BlockId);
                    IDs.Add(ent.OwnerId);
                    foreach (ObjectId id in IDs)
                    {
                        using (DBObject pObj = trans.GetObject(id, OpenMode.ForRead))
                        {
                            if (pObj == null) continue;
                            strRet = GetLayoutName(trans, pObj as BlockTableRecord);
                            if (!string.IsNullOrEmpty(strRet)) return strRet;
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetLayoutName");
            }
            return strRet;
        }

        /// <summary>
        /// Renames the layout of a layout record under a document lock for its database. Returns
        /// true whenever a Layout object was reached, even when the name already matched and
        /// nothing changed.
        /// </summary>
        public static bool SetLayoutName(Transaction trans, BlockTableRecord pBTR, string strLayout)
        {
            bool bRet = false;
            DocumentLock docLock = null;
            try
            {
                if (trans != null && pBTR != null && pBTR.IsLayout)
                {
                    docLock = acad.GetDocumentLock(pBTR.Database);
                    using (DBObject pObj = trans.GetObject(pBTR.LayoutId, OpenMode.ForWrite))
                    {
                        Autodesk.AutoCAD.DatabaseServices.Layout pLayout = pObj as Autodesk.AutoCAD.DatabaseServices.Layout;
                        if (pLayout != null)
                        {
                            if (!strLayout.Equals(pLayout.LayoutName)) pLayout.LayoutName = strLayout;
                            bRet = true;
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "SetLayoutName BTR (" + strLayout + ")");
            }
            if (docLock != null) docLock.Dispose();
            return bRet;
        }

        /// <summary>
        /// Tries BlockId, then OwnerId, and stops at the first record whose layout could be
        /// renamed.
        /// </summary>
        public static bool SetLayoutName(Transaction trans, Entity ent, string strLayout)
        {
            if (trans == null || ent == null || ent.Database == null)
            {
                return false ;
            }
            ObjectIdCollection IDs = new ObjectIdCollection();
            try
            {
                if (trans != null && ent != null)
                {
                    IDs.Add(ent.BlockId);
                    IDs.Add(ent.OwnerId);
                    bool bRet ;
                    foreach (ObjectId id in IDs)
                    {
                        using (DBObject pObj = trans.GetObject(id, OpenMode.ForRead))
                        {
                            bRet = SetLayoutName(trans, pObj as BlockTableRecord, strLayout);
                            if (bRet) return bRet;
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "SetLayoutName(" + strLayout + ")");
            }
            return false;
        }

        /// <summary>
        /// Reads IsDynamicBlock and retries once after a 50 ms pause when it throws. If the retry
        /// also throws, a valid DynamicBlockTableRecord counts as dynamic. An exception from that
        /// last check is not caught here.
        /// </summary>
        public static bool IsDynamicBlock(BlockReference pRef)
        {
            if (pRef == null) return false;
            try
            {
                if (pRef.IsDynamicBlock) return true;
            }
            catch (System.Exception err)
            {
                gc.DebugErrorLog(err, "IsDynamicBlock(" + pRef.Name + ")");
                System.Threading.Thread.Sleep(50);
                try
                {
                    if (pRef.IsDynamicBlock) return true;
                }
                catch (System.Exception err2)
                {
                    gc.DebugErrorLog(err2, "IsDynamicBlock druhy pokus ");
                    ObjectId btrDyn = pRef.DynamicBlockTableRecord;
                    if (pRef.DynamicBlockTableRecord.IsValid) return true;  // trviam na tom fakt ze to tam je !!!
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a CBlock with all properties, attributes and definitions for the entity at
        /// lHandle. The empty mask never filters because BlockRef2BlockObj does not call
        /// TrebaCitat. A non-block entity yields null.
        /// </summary>
        public static CBlock GetBlockObj(Database pDb, long lHandle)
        {
            CScanDbInfo scanInfo = new CScanDbInfo("");
            scanInfo.ReadAtrib = true;
            scanInfo.ReadAllProperties = true;
            scanInfo.ReadAttDefinition = true;
            CBlock oRet = null;
            using (Transaction trans = pDb.TransactionManager.StartTransaction())
            {
                using (Entity pEnt = acad.Handle2Entity(trans, pDb, lHandle, OpenMode.ForRead))
                {
                    oRet = BlockRef2BlockObj(trans, pEnt as BlockReference, scanInfo);
                }
            }
            return oRet;
        }

        public static string GetBlockName(Database pDb, long lHandle)
        {
            string strRet = "";
            using (Transaction trans = pDb.TransactionManager.StartTransaction())
            {
                using (Entity pEnt = acad.Handle2Entity(trans, pDb, lHandle, OpenMode.ForRead))
                {
                    strRet = acadUtil.GetBlockName(trans,pEnt as BlockReference);
                }
            }
            return strRet;
        }

        /// <summary>
        /// Returns the name a block is known by: for a dynamic block, the name of its dynamic
        /// definition rather than the anonymous definition of the reference. Names that contain *
        /// but do not start with it have each * replaced by dm.XREF_NAME_DELIMITER, so A*B becomes
        /// A, delimiter, B. The dynamic lookup runs in its own nested transaction, and errors leave
        /// the plain reference name.
        /// </summary>
        public static string GetBlockName(Transaction trans, BlockReference pRef)
        {
            if (trans == null || pRef == null || pRef.IsDisposed || pRef.Database == null)
                return "";
            string strRet = pRef.Name;
            try
            {
                if (IsDynamicBlock(pRef))
                {
                    using (Transaction tr = pRef.Database.TransactionManager.StartTransaction())
                    {
                        using (DBObject obj = tr.GetObject(pRef.DynamicBlockTableRecord, OpenMode.ForRead))
                        {
                            if (obj != null)
                            {
                                BlockTableRecord pBTR = obj as BlockTableRecord;
                                if (pBTR != null) strRet = ((SymbolTableRecord)pBTR).Name;
                            }
                        }
                    }
                }
                if (strRet.Length > 0 && strRet[0] != '*')
                {
                    if (strRet.Contains("*"))
                    {
                        strRet = strRet.Replace("*", dm.XREF_NAME_DELIMITER);
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetBlockName");
            }
            return strRet;
        }

        /// <summary>
        /// Renames the block definition itself, or the dynamic definition for dynamic blocks, so
        /// every reference of that block shows the new name. Returns true only when the record
        /// could be upgraded for write.
        /// </summary>
        public static bool SetBlockName(Transaction trans, BlockReference pRef, string strBlockName)
        {
            if (trans == null || pRef == null || pRef.Database == null)
                return false;
            try
            {
                bool bRet = false;
                ObjectId oId = pRef.BlockTableRecord;
                if (IsDynamicBlock(pRef)) oId = pRef.DynamicBlockTableRecord;
                using (DBObject obj = trans.GetObject(oId, OpenMode.ForRead))
                {
                    BlockTableRecord pBTR = obj as BlockTableRecord;
                    if (pBTR != null)
                    {
                        pBTR.UpgradeOpen();
                        if (pBTR.IsWriteEnabled)
                        {
                            ((SymbolTableRecord)pBTR).Name = strBlockName;
                            bRet = true;
                        }
                    }
                    return bRet;
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "SetBlockName(" + strBlockName + ")");
            }
            return false;
        }

        /// <summary>
        /// Applies a uniform scale to all three axes and rejects 0. The reference must already be
        /// writable; SetProperty ensures this with acad.UpgradeOpen.
        /// </summary>
        public static bool SetScale(BlockReference pRef, double dScale)
        {
            if (pRef == null || pRef.Database == null || dScale == 0.0) return false;
            try
            {
                pRef.ScaleFactors = new Scale3d(dScale);
                return true;
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "SetScale(" + dScale + ")");
            }
            return false;
        }

        /// <summary>
        /// Walks the layout dictionary and renames every layout whose LayoutName equals
        /// strLayoutOld by exact, case-sensitive comparison, taking a document lock when a match is
        /// found. Returns false when nothing matched or the upgrade failed.
        /// </summary>
        public static bool RenameLayout(Transaction trans, Database db, string strLayoutOld, string strLayoutNew)
        {
            if (trans == null || db == null)
            {
                return false;
            }
            DocumentLock docLock = null;
            bool bRet = false;
            try
            {
                using (DBDictionary layoutDic = (DBDictionary)trans.GetObject(db.LayoutDictionaryId, OpenMode.ForRead))
                {
                    foreach (DBDictionaryEntry layoutEntry in layoutDic)
                    {
                        DictionaryEntry dictEntry = (DictionaryEntry)layoutEntry;
                        using (Autodesk.AutoCAD.DatabaseServices.Layout lt = (Autodesk.AutoCAD.DatabaseServices.Layout)trans.GetObject((ObjectId)dictEntry.Value, OpenMode.ForRead))
                        {
                            if (strLayoutOld.Equals(lt.LayoutName))
                            {
                                docLock = acad.GetDocumentLock(db);
                                if (acad.UpgradeOpen(lt))
                                {
                                    lt.LayoutName = strLayoutNew; // dirty !!!
                                    bRet = true;
                                }
                            }

                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "RenameLayout(" + strLayoutNew + ", " + strLayoutOld + ") ");
            }
            if (docLock != null) docLock.Dispose();
            return bRet;
        }

        /// <summary>
        /// Renames a layer under a document lock. LayerTable.Has ignores case but the Name check
        /// does not, so renaming layer a when the layer is called A finds the record, leaves it
        /// unchanged and returns false.
        /// </summary>
        public static bool RenameLayer(Transaction trans, Database db, string strOld, string strNew)
        {
            if (trans == null || db == null)
            {
                return false;
            }
            DocumentLock docLock = null;
            bool bRet = false;
            try
            {
                LayerTable layerTable = (LayerTable)trans.GetObject(db.LayerTableId, OpenMode.ForWrite);
                if (layerTable != null && layerTable.Has(strOld) && layerTable[strOld] != ObjectId.Null)
                {
                    using (LayerTableRecord ltr = (LayerTableRecord)trans.GetObject(layerTable[strOld], OpenMode.ForWrite, true))
                    {
                        if (ltr.Name == strOld)
                        {
                            docLock = acad.GetDocumentLock(db);
                            gc.DebugMsg("RenameLayer " + strOld + " => " + strNew);
                            ltr.Name = strNew;
                            bRet = true;
                        }
                    }  // using
                }
                else
                {
                    gc.DebugMsg("RenameLayer !LT.Has(" + strOld + ")");
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "RenameLayer(" + strNew + ", " + strOld + ") ");
            }
            if (docLock != null) docLock.Dispose();
            return bRet;
        }

        /// <summary>
        /// Turns the block references of one block table record into CBlock objects. It skips
        /// entities failing the layer mask, dynamic blocks when they are not wanted, blocks with
        /// empty names, blocks without attributes when ReadEmptyBlocks is off, anonymous * blocks
        /// when they are not wanted, and names TrebaCitat rejects. A built block is kept when
        /// definitions are read, attributes are not read, empty blocks are allowed, or it collected
        /// at least one attribute.
        /// </summary>
        public static void ScanBTR(Transaction trans, BlockTableRecord pBTR, CScanDbInfo pScanDbInfo, ref List<CBlock> blockList)
        {
            if (pBTR == null || pBTR.Database == null || blockList==null || trans == null || trans.IsDisposed)
            {
                gc.DebugMsg("ScanBTR pBTR == null");
                return;
            }

            Database pDwgDB = pBTR.Database;
            int iCounter = 0;
            string strFile = acad.GetFileName(pDwgDB);
            gc.DebugMsg("ScanBTR strFile=" + strFile + " strBlockMask=" + pScanDbInfo.strBlockMask + " bReadAecObjects=" + pScanDbInfo.ReadAecObjects + " pBTR.Name=" + pBTR.Name + " trans.AutoDelete=" + trans.AutoDelete);
            try
            {
                string strBlockName;
                Autodesk.AutoCAD.DatabaseServices.BlockReference pRef;
                bool bHasAtt;
                foreach (ObjectId objId in pBTR)
                {
                    using (Entity ent = (Entity)trans.GetObject(objId, OpenMode.ForRead, false))
                    {
                        if (ent == null || (pScanDbInfo.IsLayerFilter && !su.VyhovujeMaska(ent.Layer, pScanDbInfo.LayerMask)))
                        {
                            continue;
                        }

                        if (su.EqualsType(ent ,typeof(Autodesk.AutoCAD.DatabaseServices.BlockReference)))
                        {
                            pRef = ent as Autodesk.AutoCAD.DatabaseServices.BlockReference;
                            if (pRef == null) continue;
                            if (pScanDbInfo.ReadDynamicBlocks == false)
                            {
                                if (IsDynamicBlock(pRef)) continue;
                            }

                            // iCounter counts references that passed the dynamic-block filter,
                            // before the name filters, and is used only in the debug message.
                            iCounter++;

                            bHasAtt = HasAttributes(pRef);
                            strBlockName = GetBlockName(trans, pRef);
                            if (string.IsNullOrEmpty(strBlockName) ||
                                (pScanDbInfo.ReadEmptyBlocks == false && bHasAtt == false) ||
                                (strBlockName[0] == '*' && pScanDbInfo.ReadAnonymousBlocks == false)) continue;

                            if (TrebaCitat(strBlockName, pScanDbInfo) == false) continue;

                            CBlock pBlock = null;
                            pBlock = BlockRef2BlockObj(trans, pRef, pScanDbInfo);

                            if (pBlock != null)
                            {
                                // isEmpty comes from HasAttributes, which counts dynamic blocks as
                                // having attributes.
                                pBlock.isEmpty = !bHasAtt;
                                if (pScanDbInfo.ReadBlockDef ||
                                    pScanDbInfo.ReadAtrib == false ||
                                    pScanDbInfo.ReadEmptyBlocks ||
                                    pBlock.pAtribList.Count != 0)
                                {
                                    blockList.Add(pBlock);
                                }
                            }  // end if
                        }  // end if
                    }  // end using
                }  // end foreach
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "ScanBTR");
            }
            gc.DebugMsg(" ScanBTR - iCounter=" + iCounter + " blockList=" + blockList.Count);
        }

        /// <summary>
        /// True for a block reference with at least one attribute or a dynamic block; errors are
        /// logged and give false.
        /// </summary>
        static bool HasAttributes(BlockReference pBRef)
        {
            try
            {
                // && binds tighter than ||, so the test reads as a non-empty attribute collection
                // or a dynamic block; IsDynamicBlock returns false for null.
                return (pBRef != null && pBRef.AttributeCollection != null && pBRef.AttributeCollection.Count > 0 || IsDynamicBlock(pBRef));
            }
            catch (System.Exception err)
            { 
                string strInfo = "";
                if (pBRef != null)  strInfo = pBRef.Name + " H:" + pBRef.Handle.Value ;
                gc.DebugErrorLog(err,"HasAttributes(" + strInfo + ")");
            }
            return false;
        }

        /// <summary>
        /// Matches a block name against the scan mask. During an xref scan with a mask other than
        /// *, a plain name is first prefixed with the xref name and the delimiter, so DOOR inside
        /// xref PLAN is matched as PLAN, delimiter, DOOR.
        /// </summary>
        public static bool TrebaCitat(string blockName, CScanDbInfo pScanDbInfo)
        {
            string strFormula = pScanDbInfo.strBlockMask;
            if (pScanDbInfo.pXrefDWG != null && pScanDbInfo.strBlockMask != "*" && string.IsNullOrEmpty(pScanDbInfo.pXrefDWG.XrefName) == false && !blockName.Contains(dm.XREF_NAME_DELIMITER))
            {
                blockName = pScanDbInfo.pXrefDWG.XrefName + dm.XREF_NAME_DELIMITER + blockName;
            }
            if (su.VyhovujeMaska(blockName, strFormula))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the first attribute whose tag matches strFormula through CAttrib.IsEqualFormula;
        /// an empty formula or no match gives null.
        /// </summary>
        public static CAttrib GetAttrib(List<CAttrib> pAtribList, string strFormula)
        {
            if (string.IsNullOrEmpty(strFormula)) return null;
            foreach (CAttrib item in pAtribList)
            {
                if (item != null && CAttrib.IsEqualFormula(strFormula, item.tag))
                    return item ;
            }
            return null;
        }

        /// <summary>
        /// Builds a CBlock from a block definition that passes TrebaCitat. The type starts as
        /// BlockRef, is overridden by anonymous and then by dynamic, so a dynamic anonymous
        /// definition counts as dynamic. With ReadAtrib the definitions form the attribute list,
        /// and isEmpty says whether there were any. An exception returns the partly filled object.
        /// </summary>
        public static CBlock BlockDef2BlockObj(Transaction trans, BlockTableRecord pDef, CScanDbInfo pScanDbInfo)
        {
            if (pDef == null)
            {
                gc.DebugMsg("\n!!!BlockDef2BlockObj !pDef");
                return null;
            }

            if (acadUtil.TrebaCitat(((SymbolTableRecord)pDef).Name, pScanDbInfo) == false)
                return null;

            CBlock pBloOb = null;
            try
            {
                pBloOb = new CBlock(EntType.BlockRef);

                if (pDef.IsAnonymous) pBloOb.entType = EntType.AnonymousBlock;
                if (pDef.IsDynamicBlock) pBloOb.entType = EntType.DynamicBlock;

                pBloOb.blockName = ((SymbolTableRecord)pDef).Name;
                pBloOb.handle = pDef.Handle.Value;
                pBloOb.objectId = pDef.ObjectId;
                pBloOb.database = pDef.Database;

                if (pScanDbInfo.ReadAtrib)
                {
                    LoadAttributeDefinition(trans, pDef, ref pBloOb.pAtribList, pScanDbInfo);
                    pBloOb.isEmpty = (pBloOb.pAtribList.Count == 0);
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "BlockDef2BlockObj");
            }
            return pBloOb;
        }


        /// <summary>
        /// Supplies the allowed values for a grid cell's drop-down. The row's drawing and handle
        /// locate the block, its dynamic properties are read, and the property whose tag matches
        /// the column formula provides the list. Non-dynamic blocks, read-only properties,
        /// properties without allowed values and any failure give null.
        /// </summary>
        public static List<string> Cell2List(DataGridViewCell cell) 
        {
            gc.DebugMsg("Cell2List " + cell.OwningColumn.Name + " formula=" + su.ToString(cell.OwningColumn.Tag as string));
            string strPathFile = dm.GetDwgPath(cell.OwningRow);
            long lHandle = su.String2Long(dm.GetCellValue(cell.OwningRow,dbUtil.DmColumnHandle)) ;
            if (string.IsNullOrEmpty(strPathFile) || lHandle == 0) 
                return null;
            try
            {
                Document doc = null;
                Database pDb = null;
                doc = acad.GetOpenedDocument(strPathFile);
                if (doc != null)
                {
                    pDb = doc.Database;
                }
                else
                {
                    pDb = acad.GetDatabase(strPathFile, false);
                }
                if (pDb == null)
                {
                    gc.DebugMsg("pDb == null");
                    return null ;
                }
                
                using (Transaction trans = pDb.TransactionManager.StartTransaction())
                {
                    using (Entity pEnt = acad.Handle2Entity(trans, pDb, lHandle, OpenMode.ForRead))
                    {
                        Autodesk.AutoCAD.DatabaseServices.BlockReference pRef = pEnt as Autodesk.AutoCAD.DatabaseServices.BlockReference;
                        List<CAttrib> attributes = new List<CAttrib>();

                        if (pRef == null)
                        {
                            gc.DebugMsg("pRef == null");
                            return null;
                        }

                        acadUtil.GetDynBlockRefAtt(pRef, ref attributes) ;

                        if (attributes.Count == 0) return null;

                        string oTag = CAttrib.Formula2TagName(cell.OwningColumn.Tag as string);

                        foreach (CAttrib att in attributes)
                        {
                            if (!su.Equals(oTag, att.tag)) continue;
                            if (att.isReadOnly) return null;
                            if (att.allowedValues != null)
                            {
                                List<string> listRet = new List<string>();
                                foreach (object obj in att.allowedValues)
                                {
                                    listRet.Add(su.ToString(obj));
                                }
                                return listRet;
                            }
                            return null;
                        }
                    }
                }
                return null;
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "Cell2List");
            }
            return null;
        }

        /// <summary>
        /// CBlock for the block reference at lHandle, or null when the handle is missing or names
        /// another entity type.
        /// </summary>
        public static CBlock Entity2BlockObj(Database db, long lHandle, CScanDbInfo pScanDbInfo)
        {
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                using (Entity pEnt = acad.Handle2Entity(trans, db, lHandle, OpenMode.ForRead))
                {
                    if (pEnt == null) return null;
                    Autodesk.AutoCAD.DatabaseServices.BlockReference pRef = pEnt as Autodesk.AutoCAD.DatabaseServices.BlockReference;
                    if (pRef != null) 
                        return BlockRef2BlockObj(trans, pRef, pScanDbInfo);
                }
            }
            return null;
        }

        /// <summary>
        /// True when the id names an entity that su.EqualsType matches with Polyline; invalid ids,
        /// missing databases and exceptions give false.
        /// </summary>
        public static bool IsPolyline(ObjectId polyId)
        {
            bool bRet = false;
            try
            {
                    if (polyId.IsValid == false) return false;
                    Database db = polyId.Database;
                    if (db == null || db.IsDisposed) return false;

                    using (Transaction trans = db.TransactionManager.StartTransaction())
                    {
                        using (Entity pEnt = (Entity)trans.GetObject(polyId, OpenMode.ForRead, false)) 
                        {
                            if (su.EqualsType(pEnt,typeof(Autodesk.AutoCAD.DatabaseServices.Polyline)))
                            {
                                bRet = true;
                            }
                        }
                    }
            }
            catch 
            {
            }

            return bRet ;
        }

        /// <summary>
        /// Builds a CBlock from a block reference. Name and type come first, then file, handle,
        /// layout, position, colour, layer, scale, rotation and visibility. With ReadAtrib, dynamic
        /// properties (when enabled), attribute references and definitions follow. An exception
        /// part-way returns the partly filled object rather than null.
        /// </summary>
        public static CBlock BlockRef2BlockObj(Transaction trans, BlockReference pBRef, CScanDbInfo pScanDbInfo)
        {
            if (pBRef == null || trans == null)
            {
                gc.DebugMsg("\n!!!BlockRef2BlockObj !pBRef");
                return null;
            }

            if (pBRef.IsDisposed || trans.IsDisposed)
            {
                gc.DebugMsg("\n!!!BlockRef2BlockObj pBRef.IsDisposed !!!!!!!!!!!! || trans.IsDisposed ");
                return null;
            }

            ObjectId blockDefId = pBRef.BlockTableRecord;

            if (pBRef.Database == null)
            {
                gc.DebugMsg("\n!!!BlockRef2BlockObj pBRef.BlockTableRecord == null || pBRef.Database == null ");
                return null;
            }

            bool bAtt = pScanDbInfo.ReadAtrib;
            Database pDwgDB = pBRef.Database;

            CBlock pBloOb = null ;
            try
            {
                string strBlockName = GetBlockName(trans, pBRef);

                pBloOb = new CBlock(EntType.BlockRef);

                if (IsDynamicBlock(pBRef)) pBloOb.entType = EntType.DynamicBlock;

                pBloOb.dwgName = acad.GetFileName(pDwgDB);

                // Checked after the dynamic test, so a name starting with * overrides the dynamic
                // type with AnonymousBlock.
                if (strBlockName.Length > 0 && strBlockName[0] == '*') pBloOb.entType = EntType.AnonymousBlock;

                // While scanning an xref, the file name becomes the parent drawing plus the
                // delimiter and the xref: only the xref file name without extension when both lie
                // in the same folder, otherwise the full xref path. The block name is prefixed
                // with the xref name in the same way.
                if (pScanDbInfo.pXrefDWG != null)
                {
                    if (pScanDbInfo.pXrefDWG.parentDB != null)
                    {
                        pBloOb.dwgName = acad.GetFileName(pScanDbInfo.pXrefDWG.parentDB);
                    }
                    string xName = su.GetFileNameWithoutExtension(pScanDbInfo.pXrefDWG.XrefPath) ;
                    if (System.IO.Path.GetDirectoryName(pBloOb.dwgName).Equals(System.IO.Path.GetDirectoryName(pScanDbInfo.pXrefDWG.XrefPath), StringComparison.InvariantCultureIgnoreCase))
                    {
                        pBloOb.dwgName = pBloOb.dwgName + dm.XREF_NAME_DELIMITER + su.GetFileNameWithoutExtension(pScanDbInfo.pXrefDWG.XrefPath);
                    }
                    else
                    {
                        pBloOb.dwgName = pBloOb.dwgName + dm.XREF_NAME_DELIMITER + pScanDbInfo.pXrefDWG.XrefPath;  // taketo   meno
                    }

                    pBloOb.blockName = pScanDbInfo.pXrefDWG.XrefName + dm.XREF_NAME_DELIMITER + strBlockName;
                }
                else
                {
                    pBloOb.blockName = strBlockName;
                }

                pBloOb.handle = acad.Entity2Handle(pBRef);
                pBloOb.objectId = pBRef.ObjectId;
                pBloOb.database = pDwgDB;

                if (pScanDbInfo.ReadExtents)
                {
                    try
                    {
                        Extents3d pExt = GetExtension(pBRef);
                        pBloOb.pointMin = pExt.MinPoint;
                        pBloOb.pointMax = pExt.MaxPoint;
                    }
                    catch { }
                }

                pBloOb.layout = GetLayoutName(trans, pBRef);
                pBloOb.pointOrigin = pBRef.Position;
                pBloOb.colorIndex = pBRef.ColorIndex;
                pBloOb.color = pBRef.Color;
                ObjectId id = pBRef.LayerId;
                // The layer name is read only when LayerId is valid.
                if (id.IsValid) 
                {
                    pBloOb.layer = pBRef.Layer;
                }
                pBloOb.scale = pBRef.ScaleFactors;
                pBloOb.RotationRad = pBRef.Rotation;
                pBloOb.visible = pBRef.Visible;
                // Without ReadAtrib the block is returned with its placement and display
                // properties only.
                if (bAtt == false) return pBloOb;

                if (pScanDbInfo.ReadDynamicBlocks) DynBlockRef2BlockObj(pBRef, ref pBloOb);
                List<AttributeReference> pAttRefList = GetAttributeReferences(trans, pBRef);
                foreach (AttributeReference attRef in pAttRefList)
                {
                    if (attRef == null || string.IsNullOrEmpty(attRef.Tag)) continue;
                    // Constant attributes are skipped unless ReadConstAttrib is set.
                    if (attRef.IsConstant && pScanDbInfo.ReadConstAttrib == false) continue;
                    pBloOb.pAtribList.Add(new CAttrib(attRef, pScanDbInfo));
                }
                ClearList(pAttRefList);

                // Definitions are merged after the references, so LoadAttributeDefinition adds
                // only tags the references lacked and enriches existing entries with prompt and
                // definition.
                using (DBObject obj = trans.GetObject(pBRef.BlockTableRecord, OpenMode.ForRead, true))
                {
                    if (obj != null)
                        LoadAttributeDefinition(trans, (BlockTableRecord)obj, ref pBloOb.pAtribList, pScanDbInfo);
                }

            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "BlockRef2BlockObj");
            }
            return pBloOb;
        }

        /// <summary>
        /// Disposes each wrapper that is not yet disposed and empties the list, so its objects must
        /// not be used afterwards. Null is accepted.
        /// </summary>
        public static void ClearList(List<AttributeReference> listAtt)
        {
            if (listAtt == null) return;
            for (int i = 0; i < listAtt.Count; i++)
            {
                if (listAtt[i] != null && listAtt[i].IsDisposed == false)
                {
                    listAtt[i].Dispose();
                }
                listAtt[i] = null;
            }
            listAtt.Clear();
        }

        public static void ClearList(List<AttributeDefinition> listAtt)
        {
            if (listAtt == null) return;
            for (int i = 0; i < listAtt.Count; i++)
            {
                if (listAtt[i] != null && listAtt[i].IsDisposed == false)
                {
                    listAtt[i].Dispose();
                }
                listAtt[i] = null;
            }
            listAtt.Clear();
        }

        /// <summary>
        /// Text style id of a text entity, or ObjectId.Null for null input or a failing read.
        /// </summary>
        public static ObjectId GetTextStyle(DBText pEnt)
        {
            if (pEnt != null)
            {
                try
                {
                    return pEnt.TextStyleId;
                }
                catch
                {
                }
            }
            return ObjectId.Null;
        }

        /// <summary>
        /// Adds or refreshes one CAttrib per named dynamic property of a dynamic block. A tag
        /// already in attribList, matched through GetAttrib, is reinitialised with Init; others are
        /// appended. Returns false for null input, non-dynamic blocks or an exception.
        /// </summary>
        public static bool GetDynBlockRefAtt(Autodesk.AutoCAD.DatabaseServices.BlockReference pBlkRef, ref List<CAttrib> attribList)
        {
            if (pBlkRef == null || attribList == null || !IsDynamicBlock(pBlkRef))  return false;
            try
            {
                using (DynamicBlockReferencePropertyCollection pPropCollecion = pBlkRef.DynamicBlockReferencePropertyCollection)
                {
                    CAttrib att;
                    foreach (DynamicBlockReferenceProperty oProp in pPropCollecion)
                    {
                        if (oProp == null || string.IsNullOrEmpty(oProp.PropertyName))
                        {
                            continue;
                        }

                        att = acadUtil.GetAttrib(attribList, oProp.PropertyName);
                        if (att == null)
                        {
                            attribList.Add(new CAttrib(oProp));
                        }
                        else
                        {
                            att.Init(oProp);
                        }
                    }
                }
                return true;
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetDynBlockRefAtt");
            }
            return false;
        }

        /// <summary>
        /// Adds the dynamic properties to pBlock's attribute list in place and returns the same
        /// object.
        /// </summary>
        public static CBlock DynBlockRef2BlockObj(Autodesk.AutoCAD.DatabaseServices.BlockReference pBlkRef, ref CBlock pBlock)
        {
            if (pBlkRef != null && pBlock != null)
            {
                    GetDynBlockRefAtt(pBlkRef, ref pBlock.pAtribList);
            }
            return pBlock;
        }

        public static string GetBlockName(BlockTableRecord pBlockRec)
        {
            if (pBlockRec != null)
            {
                return ((SymbolTableRecord)pBlockRec).Name;
            }
            return "" ;
        }

        /// <summary>
        /// CAttrib copy of an attribute definition, or null for null input or a failing
        /// constructor.
        /// </summary>
        public static CAttrib AttribDef2AttribObj(AttributeDefinition pDef)
        {
            if (pDef == null) return null ;
            try
            {
                return new CAttrib(pDef);
            }
            catch (System.Exception err)
            {
                    gc.DebugError(err, "AttribDef2AttribObj");
            }
            return null ;
        }

        /// <summary>
        /// Merges a block definition's attribute definitions into pAtribList. They are enumerated
        /// in a separate transaction on the record's database that is never committed. Missing tags
        /// are added only when ReadAtrib is set and the definition is non-constant or constants are
        /// wanted. Every entry found or added gets the prompt, constant text for constants, and
        /// with ReadAttDefinition a CAttrib copy of the definition. Returns 1 on success and 0 for
        /// null input or errors.
        /// </summary>
        public static int LoadAttributeDefinition(Transaction trans, BlockTableRecord pBTR, ref List<CAttrib> pAtribList, CScanDbInfo pScanInfo)
        {
            try
            {
                if (pBTR == null || pBTR.Database == null)
                {
                    return 0;
                }
                using (Transaction trans2 = pBTR.Database.TransactionManager.StartTransaction())
                {
                    List<AttributeDefinition> attDefs = GetAttributeDefinitions(trans2, pBTR);
                    CAttrib att;
                    foreach (AttributeDefinition attDef in attDefs)
                    {
                        if (attDef == null || string.IsNullOrEmpty(attDef.Tag)) continue;
                        att = GetAttrib(pAtribList, attDef.Tag);
                        if (pScanInfo.ReadAtrib)
                        {
                            if (pScanInfo.ReadConstAttrib || attDef.Constant == false)
                            {
                                if (att == null)
                                {
                                    att = new CAttrib(attDef);
                                    pAtribList.Add(att);
                                }
                            }
                        }
                        if (att != null)
                        {
                            att.prompt = attDef.Prompt;
                            if (attDef.Constant)
                            {
                                att.entType = EntType.ConstantAttribute;
                                att.textString = attDef.TextString;
                                att.oValue = att.textString ;
                                att.isEmpty = string.IsNullOrEmpty(att.textString);
                            }
                            if (pScanInfo.ReadAttDefinition)
                            {
                                att.definition = acadUtil.AttribDef2AttribObj(attDef);
                            }
                        }
                    }
                    ClearList(attDefs);
                }
                return 1 ;
            }
            catch (System.Exception err)
            {
                gc.DebugErrorLog(err,"LoadAttributeDefinition");
            }
            return 0;
        }

        /// <summary>
        /// Attribute definitions of the reference's block, read through a record opened with
        /// openErased true. The record wrapper is disposed after listing, while the definitions
        /// stay open in tr.
        /// </summary>
        public static List<AttributeDefinition> GetAttributeDefinitions(Transaction tr, BlockReference pRef)
        {
            List<AttributeDefinition> list = new List<AttributeDefinition>();
            if (pRef != null)
            {
                using (BlockTableRecord pDefRec = (BlockTableRecord)tr.GetObject(pRef.BlockTableRecord, OpenMode.ForRead, true))
                {
                    list = GetAttributeDefinitions(tr, pDefRec);
                }
            }
            return list ;
        }


        /// <summary>
        /// Lists the entities of the record whose exact type is AttributeDefinition, opened for
        /// read in trans; an exception returns the entries gathered so far.
        /// </summary>
        public static List<AttributeDefinition> GetAttributeDefinitions(Transaction trans, BlockTableRecord pBlockRec)
        {
            List<AttributeDefinition> list = new List<AttributeDefinition>();
            if (pBlockRec == null)
            {
                return list;
            }

            try
            {
                BlockTableRecordEnumerator blkIter = pBlockRec.GetEnumerator();
                while (blkIter.MoveNext())
                {
                    DBObject pObj = trans.GetObject(blkIter.Current, OpenMode.ForRead, false);
                    if (pObj != null)
                    {
                        if (pObj.GetType() == typeof(AttributeDefinition))
                        {
                            list.Add((AttributeDefinition)pObj);
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetAttributeDefinitions");
            }
            return list ; 
        }

        /// <summary>
        /// First attribute reference whose tag su.Equals strTag, or null; null entries are skipped.
        /// </summary>
        public static AttributeReference FindAttributeReference(List<AttributeReference> listAtt, string strTag)
        {
            try
            {
                foreach (AttributeReference pAtt in listAtt)
                {
                    if (pAtt != null)
                        if (su.Equals(pAtt.Tag,strTag)) return pAtt ;
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetAttributeReference-Tag " + strTag);
            }
            return null;
        }
        
        /// <summary>
        /// All attribute references of the block, opened for read in tr; null ids and non-attribute
        /// objects are skipped. Callers release the list with ClearList.
        /// </summary>
        public static List<AttributeReference> GetAttributeReferences(Transaction tr, BlockReference pBRef)
        {
            List<AttributeReference> attRefs = new List<AttributeReference>();
            if (pBRef == null || pBRef.AttributeCollection == null  || pBRef.Database == null)
            {
                return attRefs;
            }
            try
            {
                foreach (ObjectId id in pBRef.AttributeCollection)
                {
                    if (id.IsNull) continue;
                    AttributeReference pAR = tr.GetObject(id, OpenMode.ForRead, false) as AttributeReference;
                    if (pAR != null) 
                        attRefs.Add(pAR);
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetAttributeReference");
            }
            return attRefs;
        }

        /// <summary>
        /// Sets one dynamic property, found by name regardless of case. A read-only property gives
        /// false. If the property's value text already equals strPropertyValue, the result is true
        /// without a write; otherwise the text is converted through su.String2Value to the type of
        /// the current value. Since that type comes from the current value, a property holding null
        /// cannot be assigned here, and the resulting exception is logged. An eInvalidInput error
        /// shows a warning with the value, the property and its old value.
        /// </summary>
        public static bool SetDynBlockProperty(Transaction trans , BlockReference pBlkRef, string strPropertyName, ref string strPropertyValue)
        {
            if (pBlkRef == null || !IsDynamicBlock(pBlkRef)) return false ;
            string strVal = "";
            try
            {
                using (DynamicBlockReferencePropertyCollection pPropCollecion = pBlkRef.DynamicBlockReferencePropertyCollection)
                {
                    if (pPropCollecion == null)
                    {
                        gc.DebugMsg(" !!! SetDynBlockRefAtt DynamicBlockReferencePropertyCollection=null !!!");
                        return false;
                    }
                    if (pPropCollecion.IsDisposed) return false;
                    foreach (object item in pPropCollecion) 
                    {
                        if (item == null)
                        {
                            gc.DebugMsg("  SetDynBlockRefAtt prop == null ");
                            continue;
                        }
                        var prop = item as DynamicBlockReferenceProperty;
                        if (prop == null)
                        {
                            gc.DebugMsg("  SetDynBlockRefAtt prop == null ");
                            continue;
                        }
                        if (strPropertyName.Equals(prop.PropertyName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (prop.ReadOnly) return false;
                            if (prop.Value == null) strVal = "null";
                            else strVal = prop.Value.ToString();
                            if (strVal.Equals(strPropertyValue) == false)
                            {
                                prop.Value = su.String2Value(strPropertyValue, prop.Value.GetType());
                            }
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (System.Exception err)
            {
                if (err.Message.Contains("eInvalidInput"))
                {
                    su.MessageWarning(string.Format(gc.S("is_invalid_input_for_property_3"), strPropertyValue, strPropertyName, strVal));
                }
                else 
                {
                    gc.DebugErrorLog(err, "SetDynBlockProperty");
                }
            }
            return false;
        }

        /// <summary>
        /// Routes a named property to the code that changes it: layout name, layer, block name,
        /// scale, or otherwise a dynamic block property. Each branch refuses a no-op and writes the
        /// value actually stored back into strValue. On success acad.ExtDwgChanged is called.
        /// dbUtil.ChangedField is informed for layout, block name and scale changes, but not for
        /// layer or dynamic property changes.
        /// </summary>
        public static bool SetProperty(Transaction trans, Entity pEnt, string strTag, ref string strValue)
        {
            if (trans == null || pEnt == null)
                return false ;
            Autodesk.AutoCAD.DatabaseServices.BlockReference pRef = pEnt as Autodesk.AutoCAD.DatabaseServices.BlockReference ;
            string strOldValue = strValue ;
            bool bRet = false;
            bool bCheckXDATA = true ;
            if (su.Equals(acad.FormulaLayout, strTag))
            {
                strOldValue = acadUtil.GetLayoutName(trans,pEnt) ;
                // The Model layout and entities outside any layout cannot be renamed through this
                // tag.
                if (string.IsNullOrEmpty(strOldValue) || strOldValue.Equals(strValue) || su.Equals("Model", strOldValue))
                {
                    return false;
                }
                bRet = acadUtil.RenameLayout(trans, pEnt.Database, strOldValue, strValue);
                strValue = acadUtil.GetLayoutName(trans, pEnt);
            }
            else if (su.Equals(acad.FormulaLayer, strTag))
            {
                strOldValue = pEnt.Layer ;
                if (string.IsNullOrEmpty(strOldValue) || strOldValue.Equals(strValue))
                {
                    return false;
                }
                bRet = SetLayer(pEnt, strValue);
                strValue = pEnt.Layer;
                bCheckXDATA = false;
            }
            else if (su.Equals(acad.FormulaBlockName, strTag))
            {
                strOldValue = GetBlockName(trans, pRef);
                if (strOldValue.Equals(strValue) || pRef == null)
                {
                    return false;
                }
                bRet = SetBlockName(trans, pRef, strValue);
                strValue = GetBlockName(trans, pRef);
            }
            else if (su.Equals(acad.FormulaScale, strTag))
            {
                if (!acad.UpgradeOpen(pEnt)) return false;
                if (pRef != null)
                {
                    // The parsed number goes to SetScale, which refuses 0, and strValue is
                    // replaced by the X factor actually stored.
                    bRet = SetScale(pRef, su.String2Double(strValue));
                    strValue = su.Double2String(pRef.ScaleFactors.X);
                }
            }
            else if (pRef != null)
            {
                bRet = SetDynBlockProperty(trans, pRef, strTag, ref strValue);
                bCheckXDATA = false;
            }
            if (bRet)
            {
                acad.ExtDwgChanged(pEnt.Database);
                if (bCheckXDATA)
                {
                    dbUtil.ChangedField(acad.GetFileName(pEnt.Database),acad.ObjectId2Handle(pEnt.ObjectId),strTag,strOldValue,strValue);
                }
            }
            return bRet ;
        }

        /// <summary>
        /// First attribute definition whose tag su.Equals strTag, or null.
        /// </summary>
        public static AttributeDefinition FindAttributeDefinition(List<AttributeDefinition> listAtt, string strTag)
        {
            try
            {
                foreach (AttributeDefinition pAtt in listAtt)
                {
                    if (pAtt != null)
                        if (su.Equals(pAtt.Tag, strTag)) return pAtt;
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetAttributeDefinition-Tag " + strTag);
            }
            return null;
        }
        
        /// <summary>
        /// Finds the definition by tag, keeps only its ObjectId, disposes the whole list, and
        /// reopens that one definition in tr, so the returned object is not one of the wrappers
        /// ClearList has just disposed.
        /// </summary>
        public static AttributeDefinition GetAttributeDefinition(Transaction tr, BlockReference pBRef, string strTag)
        {
            List<AttributeDefinition> listAtt = GetAttributeDefinitions(tr, pBRef);
            AttributeDefinition pAtt = FindAttributeDefinition(listAtt, strTag);
            ObjectId id = ObjectId.Null;
            if (pAtt != null) id = pAtt.ObjectId;
            ClearList(listAtt);
            if (id.IsNull) return null;

            pAtt = tr.GetObject(id, OpenMode.ForRead, false) as AttributeDefinition;
            return pAtt;
        }

        /// <summary>
        /// Walks the attribute collection and returns the first reference whose tag matches,
        /// disposing the wrappers of non-matching objects on the way. The returned reference stays
        /// open in trans, and the caller disposes it.
        /// </summary>
        public static AttributeReference GetAttributeReference(Transaction trans, BlockReference pBRef, string strTag)
        {
            if (pBRef == null || pBRef.AttributeCollection == null)
            {
                return null; 
            }
            try
            {
                System.Collections.IEnumerator iter = pBRef.AttributeCollection.GetEnumerator();
                while (iter.MoveNext())
                {
                    DBObject pObj = trans.GetObject((ObjectId)iter.Current, OpenMode.ForRead, false);
                    AttributeReference pAR = pObj as AttributeReference;
                    if (pAR != null && su.Equals(strTag,pAR.Tag)) return pAR; 
                    if (pObj != null && pObj.IsDisposed == false) pObj.Dispose();
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetAttributeReference1");
            }
            return null;
        }

        /// <summary>
        /// Describes the drawing behind an xref or overlay definition as a CExtDWG. The xref
        /// database comes from GetXrefDatabase, tried first with true and then with false. When
        /// PathName does not name an existing file, the same file name is tried in the parent
        /// drawing's folder. The object is taken from acad.ExtDwgGet by path; failing that, the
        /// drawing is opened through acad.GetDatabase and looked up by database; failing that, a
        /// new CExtDWG is registered with acad.ExtDwgAdd. Its path, name, parent, status and
        /// auto-open flag are then overwritten.
        /// </summary>
        public static CExtDWG GetXrefDwg(BlockTableRecord blkDef)
        {
            try
            {
                if (blkDef == null || (blkDef.IsFromExternalReference == false && blkDef.IsFromOverlayReference == false)) return null;
                bool bFromXref = false ;
                Database pDbXref = null ;
                try
                {
                    pDbXref = blkDef.GetXrefDatabase(true);
                    gc.DebugMsg("\n  pDbXref1 = " + (pDbXref == null ? "null" : acad.GetFileName(pDbXref)));
                }
                catch (System.Exception err)
                {
                    gc.DebugErrorLog(err, "GetXrefDwg BTR1 ");
                }
                if (pDbXref == null)
                {
                    try
                    {
                        pDbXref = blkDef.GetXrefDatabase(false);
                    }
                    catch (System.Exception err)
                    {
                        gc.DebugErrorLog(err, "GetXrefDwg BTR2 ");
                    }
                    gc.DebugMsg("\n false =>  pDbXref = " + (pDbXref == null ? "null" : acad.GetFileName(pDbXref)));
                }

                if (pDbXref != null) bFromXref = true;

                gc.DebugMsg("\n blkDef.Database = " + (blkDef.Database == null ? "null" : acad.GetFileName(blkDef.Database)) +
                            " blkDef.PathName = " + blkDef.PathName + 
                            " blkDef.Name = " + blkDef.Name +
                            " blkDef.XrefStatus = " + blkDef.XrefStatus + 
                            " blkDef.IsUnloaded = " + blkDef.IsUnloaded);
                string strXrefPath = blkDef.PathName;

                if (!System.IO.File.Exists(strXrefPath) && blkDef.Database != null) // relativne kresly
                {
                    strXrefPath = su.GetDirectoryName(acad.GetFileName(blkDef.Database)) + @"\" + System.IO.Path.GetFileName(blkDef.PathName);
                    gc.DebugMsg("\n => strXrefPath = " + strXrefPath);
                }

                CExtDWG pExt = null;
                pExt = acad.ExtDwgGet(strXrefPath);

                // acad.GetDatabase is tried only when neither the cache nor GetXrefDatabase gave
                // anything; if it also fails, the definition yields null.
                if (pExt == null && pDbXref == null)
                {
                    pDbXref = acad.GetDatabase(strXrefPath, false);
                    gc.DebugMsg("\n false => po GetDatabase  pDbXref = " + (pDbXref == null ? "null /" + strXrefPath + "/" : acad.GetFileName(pDbXref)));
                    if (pDbXref == null) return null;
                    pExt = acad.ExtDwgGet(pDbXref);
                }
                if (pExt == null)
                {
                    gc.DebugMsg("\n XREF OTVORIM 2.X!!!" + strXrefPath);
                    pExt = new CExtDWG(pDbXref);
                    acad.ExtDwgAdd(pExt);
                } else
                {
                    gc.DebugMsg("\n XREF is opened " + strXrefPath);
                    gc.DebugMsg(" pExt.XrefName=" + pExt.XrefName);
                }
                pExt.XrefPath = strXrefPath;  // blkDef.PathName -  na 213x padalo ked to bolo predtym
                pExt.XrefName = blkDef.Name;
                gc.DebugMsg("\n CExtDWG AS XREF " + strXrefPath + " pExt.XrefName=" + pExt.XrefName) ;
                pExt.parentDB = blkDef.Database;
                pExt.XrefStatus = blkDef.XrefStatus;
                pExt.isUnloaded = blkDef.IsUnloaded;
                // isXrefAutoOpened is true when the database came from GetXrefDatabase rather than
                // from the path.
                pExt.isXrefAutoOpened = bFromXref;
                return pExt;
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetXrefDwg BTR");
            }
            return null;
        }

        /// <summary>
        /// Collects a CExtDWG for each model-space block reference whose definition is an xref or
        /// overlay; ordinary blocks give null and are skipped, and an xref inserted twice appears
        /// twice. A null database gives null, not an empty list.
        /// </summary>
        public static List<CExtDWG> GetXrefDwgList(Database db)
        {
            if (db == null) return null;
            List<CExtDWG> extList = new List<CExtDWG>();
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    BlockTable bt = (BlockTable)trans.GetObject(db.BlockTableId, OpenMode.ForRead);
                    foreach (ObjectId id in (BlockTableRecord)trans.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead))
                    {
                        BlockReference pRef = trans.GetObject(id, OpenMode.ForRead) as BlockReference;
                        if (pRef != null)
                        {
                            CExtDWG pExt = GetXrefDwg((BlockTableRecord)trans.GetObject(pRef.BlockTableRecord, OpenMode.ForRead));
                            if (pExt != null) extList.Add(pExt);
                        }
                    }
                    trans.Commit();
                }
                catch (System.Exception err)
                {
                    gc.DebugError(err, "GetXrefDwgList DB");
                }
            }
            return extList;
        }

        /// <summary>
        /// Returns this application's xdata, or all xdata of the object when that application has
        /// none; the caller owns the buffer.
        /// </summary>
        public static ResultBuffer GetXData(Transaction tr, ObjectId objId, string strApp)
        {
            ResultBuffer pResBuf = null;
            try
            {
                DBObject obj = tr.GetObject(objId, OpenMode.ForRead);
                pResBuf = obj.GetXDataForApplication(strApp);
                if (pResBuf == null) pResBuf = obj.XData;
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetXData");
            }
            return pResBuf;
        }

        /// <summary>
        /// Returns the first 1005 handle under strRegap, converted through ObjectHandle2Long, or 0
        /// when there is none. Unlike Xdata2Handle, it ignores code 5 items.
        /// </summary>
        public static long GetXDataHandle(DBObject obj, string strRegap)
        {
            try
            {
                using (ResultBuffer pResBuf = obj.GetXDataForApplication(strRegap))
                {
                    if (pResBuf == null) return 0;
                    long lRet = 0;
                    System.Collections.IEnumerator iter = pResBuf.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        TypedValue tv = (TypedValue)iter.Current;
                        if (tv.TypeCode == 1005)
                        {
                            lRet = acadUtil.ObjectHandle2Long(tv.Value);
                            break;
                        }
                    }
                    pResBuf.Dispose();
                    return lRet;
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err,"GetXDataHandle");
            }
            return 0 ;
        }

        /// <summary>
        /// Same as the DBObject overload but reads through GetXData, so for an object without
        /// strRegap data the 1005 handle is taken from any other application's xdata.
        /// </summary>
        public static long GetXDataHandle(Transaction tr, ObjectId objId, string strRegap)
        {
            ResultBuffer pResBuf = GetXData(tr, objId, strRegap);
            if (pResBuf == null) return 0;

            long lRet = 0;
            System.Collections.IEnumerator iter = pResBuf.GetEnumerator();
            while (iter.MoveNext())
            {
                TypedValue tv = (TypedValue)iter.Current;
                if (tv.TypeCode == 1005)
                {
                    lRet = acadUtil.ObjectHandle2Long(tv.Value);
                    break ;
                }
            }
            pResBuf.Dispose();
            return lRet;
        }

        /// <summary>
        /// Replaces strRegap's xdata on obj with just the application name and a 1005 handle;
        /// MarkCreate uses this to link a marker to its block. The application is registered first.
        /// An exception or a failed upgrade gives false.
        /// </summary>
        public static bool SetXDataHandle(DBObject obj, string strRegap, long lHandle)
        {
            if (obj == null) return false;
            try
            {
                if (!acad.UpgradeOpen(obj)) return false;
                AddRegAppTableRecord(obj.Database, strRegap);
                
                TypedValue tvRegApp = new TypedValue(1001, strRegap);
                TypedValue tv = new TypedValue(1005, new Handle(lHandle));
                ResultBuffer pRes = new ResultBuffer(tvRegApp, tv);
                obj.XData = pRes;
                pRes.Dispose();
                return true;
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "SetXData");
            }
            return false;
        }

        /// <summary>
        /// Saves the thumbnail of each named view in sFile as a PNG file, named after the drawing
        /// and the view, in a hard-coded folder. A failure for one view is logged and the loop goes
        /// on.
        /// </summary>
        public static void ListViews(string sFile)
        {
            su.MessageInfo("test View Thumbnails...");
            try
            {
                using (Transaction trans = acad.GetDatabase(sFile).TransactionManager.StartTransaction())
                {
                    using (ViewTable vt = (ViewTable)trans.GetObject(acad.GetDatabase(sFile).ViewTableId, OpenMode.ForRead))
                    {
                        foreach (ObjectId vTRId in vt)
                        {
                            using (ViewTableRecord vTR = (ViewTableRecord)trans.GetObject(vTRId, OpenMode.ForRead))
                            {
                                try
                                {
                                    if (vTR != null && vTR.Thumbnail != null)
                                    {
                                        string strImg = "c:\\temp\\" + su.GetFileNameWithoutExtension(acad.GetFileName(acad.GetDatabase(sFile))) + "_" + vTR.Name;
                                        vTR.Thumbnail.Save(strImg + ".png", System.Drawing.Imaging.ImageFormat.Png);
                                    }
                                }
                                catch (System.Exception err)
                                {
                                    gc.DebugErrorLog(err, "listViews-ThumbNail");
                                }
                                
                            }
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "listViews");
            }
        }

        /// <summary>
        /// Names of all registered applications in the database. An exception, including one from a
        /// null database, returns the names gathered so far.
        /// </summary>
        public static List<string> GetRegApps(Database db)
        {
            gc.DebugMsg("GetRegApps");
            List<string> pRet = new List<string>();
            try
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    RegAppTable regAppTable = (RegAppTable)trans.GetObject(db.RegAppTableId, OpenMode.ForRead, false);

                    SymbolTableEnumerator iter = regAppTable.GetEnumerator();
                    while (iter.MoveNext())
                    {
                        using (DBObject obj = trans.GetObject(iter.Current, OpenMode.ForRead, false))
                        {
                            SymbolTableRecord record = obj as SymbolTableRecord;
                            if (record != null)
                            {
                                pRet.Add(record.Name);
                            }
                        }
                    }
                }
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "GetRegApps");
            }
            return pRet ;
        }

        /// <summary>
        /// Registers regAppName when it is missing, which AutoCAD requires before xdata for that
        /// name can be stored. The inner transaction commits only when a record was added. When it
        /// runs inside a caller's transaction, that commit lasts only if the outer transaction is
        /// committed too.
        /// </summary>
        private static bool AddRegAppTableRecord(Database db, string regAppName)
        {
            try
            {
                using (Transaction trans = db.TransactionManager.StartTransaction())
                {
                    RegAppTable regAppTable = (RegAppTable)trans.GetObject(db.RegAppTableId, OpenMode.ForRead, false);

                    if (regAppTable.Has(regAppName) == false)
                    {
                        regAppTable.UpgradeOpen();
                        RegAppTableRecord tableRecord = new RegAppTableRecord();
                        tableRecord.Name = regAppName;

                        regAppTable.Add(tableRecord);
                        trans.AddNewlyCreatedDBObject(tableRecord, true);

                        trans.Commit();
                    }
                }
                return true;
            }
            catch (System.Exception err)
            {
                gc.DebugError(err, "AddRegAppTableRecord");
            }
            return false;
        }
    }
}
