/*****************************************************************
 * acadUtil
 * funkcie pre pracu s AutoCAD objektami */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Data;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using dbColors = Autodesk.AutoCAD.Colors;

using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

using acadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace lantara.datamngr
{
    static partial class acadUtil
    {
        #region AcFdUiInvokeFieldDialog
        /// <summary>
        /// Both declarations bind the same AcFdUiInvokeFieldDialog export of AcFdUi.arx, one under
        /// its 32-bit entry name and one under its 64-bit entry name. Callers pick between them
        /// with is64bits, so only the entry that matches the running process is ever loaded.
        /// </summary>
        [DllImport("AcFdUi.arx", CharSet = CharSet.Auto,
        EntryPoint = "?AcFdUiInvokeFieldDialog@@YAHAAPAVAcDbField@@HPAVAcDbDatabase@@PAVCWnd@@@Z")]
        private static extern bool AcFdUiInvokeFieldDialog_32(out IntPtr Field, bool edit, IntPtr database, IntPtr wnd);

        [DllImport("AcFdUi.arx", CharSet = CharSet.Auto,
        EntryPoint = "?AcFdUiInvokeFieldDialog@@YAHAEAPEAVAcDbField@@HPEAVAcDbDatabase@@PEAVCWnd@@@Z")]

        private static extern bool AcFdUiInvokeFieldDialog_64(out IntPtr Field, bool edit, IntPtr database, IntPtr wnd);
        #endregion AcFdUiInvokeFieldDialog

        /// <summary>
        /// Packs the running AutoCAD version into one integer as Major * 10 + Minor. For example,
        /// version 24.1 gives 240 + 1 = 241. The full four-part version is written to the debug log
        /// first.
        /// </summary>
        public static int GetAcadVersion()
        {
            gc.DebugMsg("ACAD=" + acadApp.Version.ToString(4) + " major=" + acadApp.Version.Major.ToString() + " majorRev=" + acadApp.Version.MajorRevision.ToString() + " minor=" + acadApp.Version.Minor.ToString());
            int i = acadApp.Version.Major * 10;
            i = i + acadApp.Version.Minor;
            return i;
        }

        #region is64bits
        public static bool is64bits
        {
            get
            {
                // This is true only when "64" appears after the first character of the PLATFORM
                // system variable. A value that starts with "64" gives index 0 and so counts as
                // 32-bit.
                return (acadApp.GetSystemVariable("PLATFORM")).ToString().IndexOf("64") > 0;
            }
        }
        #endregion is64bits

        /// <summary>
        /// A test command that runs the field dialog in create mode twice in a row, with a message
        /// box between the two runs. If the first run returned a field, it shows that field's code,
        /// reopens the dialog in edit mode on it, and then shows the code of the field that comes
        /// back.
        /// </summary>
        [CommandMethod("showFieldDialog")]
        public static void showFieldDialog()
        {
            // Works against the active document's database. The dialog's parent window is
            // IntPtr.Zero, so no owner window is given.
            Database db = acadApp.DocumentManager.MdiActiveDocument.Database;
            IntPtr ptrField = IntPtr.Zero;

            bool bReturn = false;
            if (is64bits)
            {
                bReturn = AcFdUiInvokeFieldDialog_64(out ptrField, false, db.UnmanagedObject, IntPtr.Zero);
            }
            else
            {
                bReturn = AcFdUiInvokeFieldDialog_32(out ptrField, false, db.UnmanagedObject, IntPtr.Zero);
            }

            su.MessageInfo("test 2 - ci vymaze");


            IntPtr newFieldx = IntPtr.Zero;
            if (is64bits)
            {
                AcFdUiInvokeFieldDialog_64(out newFieldx, false, db.UnmanagedObject, IntPtr.Zero);
            }
            else
            {
                AcFdUiInvokeFieldDialog_32(out newFieldx, false, db.UnmanagedObject, IntPtr.Zero);
            }

            if (bReturn && ptrField != IntPtr.Zero)
            {
                // Wraps the native field pointer in a managed Field. The third argument, false,
                // means the wrapper is not told to delete the native object when it is disposed.
                Field pField = DisposableWrapper.Create(typeof(Field), ptrField, false) as Field;
                if (pField != null)
                {
                    su.MessageInfo("newField.GetFieldCode=" + pField.GetFieldCode());

                    ptrField = pField.UnmanagedObject;


                    if (is64bits)
                    {
                        // The second argument, true, opens the dialog in edit mode on the field
                        // held in ptrField.
                        bReturn = AcFdUiInvokeFieldDialog_64(out ptrField, true, db.UnmanagedObject, IntPtr.Zero);
                    }
                    else
                    {
                        bReturn = AcFdUiInvokeFieldDialog_32(out ptrField, true, db.UnmanagedObject, IntPtr.Zero);
                    }



                    if (bReturn && ptrField != IntPtr.Zero)
                    {
                        // pField is replaced only when the edit dialog succeeds with a non-null
                        // pointer. Otherwise the message below shows the code of the field from
                        // the first dialog.
                        pField = DisposableWrapper.Create(typeof(Field), ptrField, false) as Field;
                    }

                    su.MessageInfo("=> newField.GetFieldCode=" + pField.GetFieldCode());
                }
            }
        }

        /// <summary>
        /// Lets the user edit the field behind one attribute of a block reference, found by drawing
        /// file, entity handle and attribute tag. It returns true only after the field was written
        /// back. The attribute's resulting text is returned through strText, which is cleared to ""
        /// on entry. An empty tag or a zero handle returns false at once.
        /// </summary>
        public static bool EditFieldCode(
        string sFile,
        long lHandle,
        string strTag,
        Form parent,
        ref string strText)
        {
            strText = "";
            DocumentLock acLckDoc = null;

            Document pCurDoc = null;
            Database pDb = null;
            bool bReturn = false;
            try
            {
                if (string.IsNullOrEmpty(strTag) || lHandle == 0) { return false; }
                gc.DebugMsg("EditFieldCode  " + sFile + " H:" + lHandle.ToString());

                // A drawing that is already open is used through its Document. Otherwise the
                // database is loaded from file, and pCurDoc stays null, which later skips the
                // screen update.
                pCurDoc = acad.GetOpenedDocument(sFile);
                if (pCurDoc != null)
                {
                    pDb = pCurDoc.Database;
                }
                else
                {
                    pDb = acad.GetDatabase(sFile, false);
                }
                if (pDb == null)
                {
                    gc.DebugMsg("EditFieldCode pDb == null");
                    return false;
                }


                // The document lock is held across the whole transaction and is released only
                // after the try block ends, so it is also released when an exception is logged.
                acLckDoc = acad.GetDocumentLock(pCurDoc);

                using (Transaction pTrx = pDb.TransactionManager.StartTransaction())
                {

                    using (Entity pEnt = acad.Handle2Entity(pTrx, pDb, lHandle, OpenMode.ForRead))
                    {
                        // Anything that is not a block reference does nothing, but the transaction
                        // is still committed.
                        if (pEnt is BlockReference pBlk)
                        {
                            Field pField = null;
                            Field pFieldNew = null;
                            using (AttributeReference tAtr = GetAttributeReference(pTrx, pBlk, strTag))
                            {
                                if (tAtr != null && tAtr.HasFields)
                                {
                                    // The attribute's own field id is tried first. If that is
                                    // null, the field stored under the "TEXT" key is used instead.
                                    ObjectId tFieldId = tAtr.GetField();
                                    if (tFieldId.IsNull)
                                    {
                                        gc.DebugMsg("GetField(TEXT)");
                                        tFieldId = tAtr.GetField("TEXT");
                                    }
                                    gc.DebugMsg("att " + tAtr.Tag + "=" + tAtr.TextString + " objId=" + tFieldId.OldIdPtr.ToString() + "   GetField(TEXT)=" + tAtr.GetField("TEXT").OldIdPtr.ToString());
                                    if (!tFieldId.IsNull)
                                    {
                                        // The stored field is opened for write and kept in pField.
                                        // The dialog receives pFieldNew, a new Field built from
                                        // the same code, so the stored field is only changed if
                                        // the dialog returns something.
                                        pField = (Autodesk.AutoCAD.DatabaseServices.Field)pTrx.GetObject(tFieldId, OpenMode.ForWrite);
                                        pFieldNew = new Field(pField.GetFieldCode(), true);
                                    }
                                }

                                // bEdit is true only when an existing field code was copied. With
                                // no field, the dialog opens in create mode with a null field.
                                Field pFieldRet = EditField(pDb, pFieldNew, (pFieldNew != null), parent);
                                // The attribute must first be upgraded to write mode. If that
                                // fails, nothing is written and the method returns false.
                                if (pFieldRet != null && acad.UpgradeOpen(tAtr))
                                {
                                    string strD = pFieldRet.GetFieldCode();

                                    gc.DebugMsg(" pFieldNew.GetFieldCode()=" + strD + " pFieldNew.HasFields=" + pFieldRet.HasFields.ToString());

                                    // The pointer comparison only decides which debug message is
                                    // logged. The real branch below depends only on whether a
                                    // stored field existed.
                                    if (pField == null || pFieldRet.UnmanagedObject != pField.UnmanagedObject)
                                    {
                                        gc.DebugMsg("pFieldNew != pField");
                                    }
                                    else
                                    {
                                        gc.DebugMsg("pFieldNew == pField");
                                    }

                                    // With no existing field, SetField puts the new field into
                                    // the database before it is added to the transaction.
                                    // Otherwise only the code is copied into the stored field and
                                    // the temporary copy is disposed.
                                    if (pField == null)
                                    {
                                        gc.DebugMsg("SetField(pFieldNew)");
                                        tAtr.SetField(pFieldRet);
                                        pTrx.AddNewlyCreatedDBObject(pFieldRet, true);
                                        pFieldRet.Evaluate();
                                    }
                                    else
                                    {
                                        pField.SetFieldCode(strD);
                                        pField.Evaluate();
                                        pFieldNew?.Dispose();
                                    }


                                    // The text is read back only after Evaluate, so strText holds
                                    // the evaluated value rather than the raw field code.
                                    strText = CAttrib.GetText(tAtr);

                                    gc.DebugMsg("att " + tAtr.Tag + "=" + tAtr.TextString + " strText=" + strText + "   GetField()=" + tAtr.GetField().OldIdPtr.ToString() + " pField.GetStringValue()=" + pField?.GetStringValue());

                                    bReturn = true;
                                }

                            }

                        }
                        // The transaction is committed whether or not an edit happened.
                        pTrx.Commit();
                    }
                }
            }
            catch (System.Exception e) { gc.DebugError(e, "EditFieldCode"); }

            acLckDoc?.Dispose();

            if (bReturn && pCurDoc != null)
            {
                // The screen is redrawn only for a drawing that is open in the editor.
                // ExtDwgChanged is told about any successful edit, including one made to a
                // database loaded from file.
                acad.UpdateScreen(pCurDoc);
            }
            if (bReturn) { acad.ExtDwgChanged(pDb); }
            return bReturn;
        }

        /// <summary>
        /// Shows the native field dialog for db, owned by the parent form's window when one is
        /// given. bEdit selects edit mode for pField. The method returns the field the dialog hands
        /// back, wrapped without native auto-delete, or null when the call returns false or gives a
        /// null pointer.
        /// </summary>
        public static Field EditField(Database db, Field pField, bool bEdit, Form parent)
        {
            IntPtr ptrField = pField == null ? IntPtr.Zero : pField.UnmanagedObject;
            gc.DebugMsg("EditField  ptrField=" + ptrField.ToString());
            bool bReturn = false;
            if (is64bits)
            {
                bReturn = AcFdUiInvokeFieldDialog_64(out ptrField, bEdit, db.UnmanagedObject, parent == null ? IntPtr.Zero : parent.Handle);
            }
            else
            {
                bReturn = AcFdUiInvokeFieldDialog_32(out ptrField, bEdit, db.UnmanagedObject, parent == null ? IntPtr.Zero : parent.Handle);
            }
            gc.DebugMsg("bReturn=" + bReturn.ToString() + " ptrField=" + ptrField.ToString());
            if (bReturn && ptrField != IntPtr.Zero)
            {
                return DisposableWrapper.Create(typeof(Field), ptrField, false) as Field;
            }

            return null;
        }

        /// <summary>
        /// Creates one block reference from a DataRow inside the caller's transaction and appends
        /// it to the given space. It returns the new ObjectId, or ObjectId.Null when BlockName is
        /// missing from the block table. The row supplies BlockName, PointOrigin_X/Y/Z, and
        /// optionally Rotation, ColorIndex and Layer, plus one value per attribute tag.
        /// </summary>
        public static ObjectId DataRow2BlockReference(DataRow dr, Database db, BlockTable acBlkTbl, BlockTableRecord acCurSpaceBlkTblRec, Transaction trx)
        {
            ObjectId idBlockReference = ObjectId.Null;
            try
            {
                gc.DebugMsg("DataRow2BlockReference 1 ");
                string blkName = dm.GetValue(dr, "BlockName");
                if (!acBlkTbl.Has(blkName))
                {
                    gc.DebugMsg("DataRow2BlockReference " + blkName + " neexistuje v BlockTable");
                    return ObjectId.Null;
                }

                // The name was already checked with Has, so this lookup cannot miss.
                BlockTableRecord acBlkTblRec = acBlkTbl[blkName].GetObject(OpenMode.ForRead) as BlockTableRecord;
                gc.DebugMsg("DataRow2BlockReference 2: " + blkName);
                if (acBlkTblRec.ObjectId == ObjectId.Null) { return ObjectId.Null; }
                Point3d insPt = new Point3d(su.String2Double(dm.GetValue(dr, "PointOrigin_X")), su.String2Double(dm.GetValue(dr, "PointOrigin_Y")), su.String2Double(dm.GetValue(dr, "PointOrigin_Z")));
                gc.DebugMsg("DataRow2BlockReference 3: " + dm.GetValue(dr, "PointOrigin_X"));
                using (BlockReference acBlkRef = new BlockReference(insPt, acBlkTblRec.ObjectId))
                {
                    gc.DebugMsg("DataRow2BlockReference 4 Layer=" + dm.GetValue(dr, "Layer"));
                    // Rotation and ColorIndex are set only when the column value is non-empty.
                    // Otherwise the new reference keeps its defaults.
                    if (dm.GetValue(dr, "Rotation") != "") { acBlkRef.Rotation = su.String2Double(dm.GetValue(dr, "Rotation")); }

                    if (dm.GetValue(dr, "ColorIndex") != "") { acBlkRef.ColorIndex = su.String2Int(dm.GetValue(dr, "ColorIndex")); }

                    // The space record arrives open for read. It is upgraded only long enough to
                    // append the entity and is then downgraded again, so the caller's read-mode
                    // use of the record keeps working.
                    acCurSpaceBlkTblRec.UpgradeOpen();
                    acCurSpaceBlkTblRec.AppendEntity(acBlkRef);
                    acCurSpaceBlkTblRec.DowngradeOpen();

                    trx.AddNewlyCreatedDBObject(acBlkRef, true);

                    // The id is taken right after the entity joins the transaction. An exception
                    // in the later layer or attribute steps is logged, yet this id is still
                    // returned.
                    idBlockReference = acBlkRef.ObjectId;
                    if (dm.GetValue(dr, "Layer") != "")
                    {
                        SetLayer(acBlkRef, dm.GetValue(dr, "Layer"), null);
                    }
                    string strTag;
                    // Walks every entity of the block definition. Only attribute definitions that
                    // are not constant get an AttributeReference on the new insert.
                    foreach (ObjectId idAtt in acBlkTblRec)
                    {
                        AttributeDefinition acAtt = idAtt.GetObject(OpenMode.ForRead) as AttributeDefinition;

                        if (acAtt != null && acAtt.Constant == false)
                        {
                            using (AttributeReference acAttRef = new AttributeReference())
                            {
                                acAttRef.SetAttributeFromBlock(acAtt, acBlkRef.BlockTransform);
                                strTag = "ATT:" + acAttRef.Tag;
                                // The value column is "ATT:" plus the tag. The bare tag is used
                                // only when the prefixed column is absent and the bare one exists.
                                // For example, tag NAME reads column ATT:NAME, or NAME if only
                                // that column exists.
                                if (!dr.Table.Columns.Contains(strTag) && dr.Table.Columns.Contains(acAttRef.Tag))
                                    { strTag = acAttRef.Tag; }
                                acAttRef.TextString = dm.GetValue(dr, strTag);

                                acBlkRef.AttributeCollection.AppendAttribute(acAttRef);
                                trx.AddNewlyCreatedDBObject(acAttRef, true);


                                // strTag is rebuilt because it may have been replaced by the bare
                                // tag above. The per-attribute colour and layer columns always use
                                // the prefixed form, for example ATT:NAME:ColorIndex and
                                // ATT:NAME:Layer.
                                strTag = "ATT:" + acAttRef.Tag;
                                if (dr.Table.Columns.Contains(strTag + ":ColorIndex") && dm.GetValue(dr, strTag + ":ColorIndex") != "")
                                {
                                    gc.DebugMsg("DataRow2BlockReference Att ColorIndex ");
                                    acAttRef.ColorIndex = su.String2Int(dm.GetValue(dr, strTag + ":ColorIndex"));
                                }
                                if (dr.Table.Columns.Contains(strTag + ":Layer") && dm.GetValue(dr, strTag + ":Layer") != "")
                                {
                                    SetLayer(acAttRef, dm.GetValue(dr, strTag + ":Layer"), null);
                                }

                            }
                        }
                    }
                }
                gc.DebugMsg("DataRow2BlockReference 8 ");


                gc.DebugMsg("DataRow2BlockReference 9 ");

            }
            catch (System.Exception e) { gc.DebugError(e, "DataRow2BlockReference"); }

            return idBlockReference;
        }

        /// <summary>
        /// Maps a layout name to the block table record id of its space. An empty name, "Model" or
        /// "ModelSpace" gives model space. A name found in the layout dictionary gives that
        /// layout's record. Any other name, or an error, gives the BlockTableRecord.PaperSpace
        /// entry.
        /// </summary>
        public static ObjectId Layout2BTR(BlockTable acBlkTbl, string sLayout, Database db, Transaction tx)
        {
            ObjectId idBtr = ObjectId.Null;

            if (sLayout == "" || su.Equals(sLayout, "Model") || su.Equals(sLayout, "ModelSpace"))
            {
                return acBlkTbl[BlockTableRecord.ModelSpace];
            }

            try
            {
                // The paper space id is set before the lookup, so a layout name that is not in the
                // dictionary falls back to it.
                idBtr = acBlkTbl[BlockTableRecord.PaperSpace];
                DBDictionary acLyoDict = tx.GetObject(db.LayoutDictionaryId, OpenMode.ForRead) as DBDictionary;
                ObjectId layId;
                if (acLyoDict.Contains(sLayout))
                {
                    layId = acLyoDict.GetAt(sLayout);
                    idBtr = ((Layout)tx.GetObject(layId, OpenMode.ForRead)).BlockTableRecordId;
                }
                gc.DebugMsg("Layout2BTR " + sLayout + " => " + idBtr.ToString());

            }
            catch (System.Exception e) { gc.DebugError(e, "Layout2BTR"); }
            // This check guarantees that a non-null id is returned even when an exception occurred
            // before idBtr was set.
            if (idBtr == ObjectId.Null) { idBtr = acBlkTbl[BlockTableRecord.PaperSpace]; }

            return idBtr;
        }

        /// <summary>
        /// Inserts one block reference per table row into the drawing and layout that the row
        /// names. It returns how many were created across all drawings. An exception stops the
        /// remaining drawings, and the count reached so far is returned.
        /// </summary>
        public static int InsertBlocksFromDataTable(DataTable dt)
        {
            int i = 0;
            try
            {
                // Groups the distinct layouts of each drawing in first-seen order. Each drawing is
                // then opened once, and each of its layouts is resolved once.
                Dictionary<string, List<string>> dictDwgLayouts = new Dictionary<string, List<string>>();
                foreach (DataRow dr in dt.Rows)
                {
                    string strDwg = dm.GetValue(dr, "DWG");
                    string strLayout = dm.GetValue(dr, "Layout");
                    if (!dictDwgLayouts.ContainsKey(strDwg))
                    {
                        List<string> layouts = new List<string>();
                        layouts.Add(strLayout);
                        dictDwgLayouts.Add(strDwg, layouts);
                    }
                    else
                    {
                        List<string> layouts = dictDwgLayouts[strDwg];
                        if (!layouts.Contains(strLayout)) { layouts.Add(strLayout); }
                    }
                }

                DocumentLock acLckDoc = null;
                Document pCurDoc = null;
                Database pDb = null;
                foreach (KeyValuePair<string, List<string>> kvp in dictDwgLayouts)
                {
                    string strDwg = kvp.Key;
                    List<string> layouts = kvp.Value;

                    pCurDoc = acad.GetOpenedDocument(strDwg);
                    if (pCurDoc != null)
                    {
                        pDb = pCurDoc.Database;
                    }
                    else
                    {
                        gc.DebugMsg("InsertBlocksFromDataTable  EXTERNY DWG " + strDwg);
                        // Drawings that are not open are loaded as side databases. If loading
                        // fails, the drawing is skipped and the next one is tried.
                        pDb = acad.GetDatabase(strDwg, true);
                        gc.DebugMsg("InsertBlocksFromDataTable  po acad.GetDatabase ");
                    }

                    if (pDb == null)
                    {
                        gc.DebugMsg("InsertBlocksFromDataTable " + strDwg + "!!!! pDb == null ");
                        continue;
                    }
                    acLckDoc = acad.GetDocumentLock(pCurDoc);

                    gc.DebugMsg("InsertBlocksFromDataTable " + strDwg + " START " + pDb.Filename);
                    // Uses one transaction per drawing. All of that drawing's inserts are
                    // committed together, and then its document lock is released.
                    using (Transaction acTrans = pDb.TransactionManager.StartTransaction())
                    {
                        using (BlockTable acBlkTbl = acTrans.GetObject(pDb.BlockTableId, OpenMode.ForRead) as BlockTable)
                        {
                            foreach (string strLayout in layouts)
                            {
                                ObjectId idBtr = Layout2BTR(acBlkTbl, strLayout, pDb, acTrans);

                                using (BlockTableRecord acCurSpaceBlkTblRec = acTrans.GetObject(idBtr, OpenMode.ForRead) as BlockTableRecord)
                                {
                                    foreach (DataRow drw in dt.Rows)
                                    {
                                        // Every layout pass scans the whole table again and keeps
                                        // only the rows for the current drawing and layout, so
                                        // each row is inserted at most once.
                                        if (dm.GetValue(drw, "DWG") != strDwg || dm.GetValue(drw, "Layout") != strLayout) { continue; }
                                        gc.DebugMsg("DWG " + strDwg + " Layout=" + dm.GetValue(drw, "Layout") + " idLayout=" + idBtr.ToString() + " blockName=" + dm.GetValue(drw, "BlockName"));
                                        if (DataRow2BlockReference(drw, pDb, acBlkTbl, acCurSpaceBlkTblRec, acTrans) != ObjectId.Null) { i = i + 1; }
                                    }
                                }
                            }
                        }
                        gc.DebugMsg("pred Commit ");
                        acTrans.Commit();
                        gc.DebugMsg("po   Commit ");
                    }
                    acLckDoc?.Dispose();
                }
            }
            catch (System.Exception e) { gc.DebugError(e, "InsertBlocksFromDataTable"); }
            return i;
        }

        #region CopyHandleToAttr, Original, ClonedEntity

        /// <summary>
        /// Vrati ID objektu odkial bol klonovany
        /// </summary>
        public static ObjectId CloneGetOriginal(Entity pEnt)
        {
            // A new ObjectId is the null id. It is returned when the entity is null or carries no
            // source handle.
            ObjectId idOrig = new ObjectId();
            if (pEnt == null) { return idOrig; }
            // The source handle is read from the entity's "EAKL_CLONE_OF" XData. A value of 0
            // means the entity is not a clone.
            long ln = Xdata2Handle(pEnt, "EAKL_CLONE_OF");
            if (ln == 0) { return idOrig; }

            // The handle is resolved in the entity's own database, and the first argument asks
            // that no id be created if the handle is absent.
            idOrig = pEnt.Database.GetObjectId(false, new Handle(ln), 0);
            return idOrig;
        }
        #region IsClone
        /// <summary>
        /// Same test as CloneGetOriginal: a non-zero handle in the "EAKL_CLONE_OF" XData marks the
        /// entity as a clone.
        /// </summary>
        public static bool IsClone(Entity pEnt)
        {
            if (pEnt == null) { return false; }
            if (Xdata2Handle(pEnt, "EAKL_CLONE_OF") == 0) { return false; }
            return true;
        }
        #endregion IsClone


        #region XData2String
        /// <summary>
        /// Serializes all of the entity's XData with Resbuf2String. A null entity gives "".
        /// </summary>
        public static string XData2String(Entity ent)
        {
            string str = "";
            if (ent != null)
            {
                using (ResultBuffer rb = ent.XData) { str = Resbuf2String(rb); }
            }
            else { return ""; }
            return str;
        }

        /// <summary>
        /// The selector takes the form APP, APP|CODE or APP|CODE.n. APP alone gives that
        /// application's XData without its leading name entry. CODE picks the values stored under
        /// that type code and joins them with ¤. A suffix .n returns only the n-th match.
        /// </summary>
        public static string XData2String(Entity ent, string _sRegap)
        {
            if (string.IsNullOrEmpty(_sRegap)) { return XData2String(ent); }
            if (ent == null) { return ""; }
            string sReg = _sRegap;
            int i = _sRegap.IndexOf('|');
            string sField = "";
            // The string is split only when '|' appears after the first character. Otherwise the
            // whole selector is taken as the application name.
            if (i > 0)
            {
                sReg = _sRegap.Substring(0, i);
                sField = _sRegap.Substring(i + 1);
            }

            string str = "";

            using (ResultBuffer pXDataResBuf = ent.GetXDataForApplication(sReg))
            {
                str = Resbuf2String(pXDataResBuf);
                // Strips the leading "1001|APP¤" prefix. That prefix is sReg.Length characters
                // plus 6, made up of 5 for "1001|" and 1 for "¤". For example,
                // "1001|MYAPP¤1000|A¤1040|2.5" becomes "1000|A¤1040|2.5".
                if (str.StartsWith("1001|" + sReg + "¤")) { str = str.Substring(sReg.Length + 6); }
            }
            // A CODE part shorter than two characters, including an empty one, returns the whole
            // application string.
            if (sField.Length < 2) { return str; }
            string[] ss = su.String2Array(str, "¤", 1);

            i = sField.IndexOf('.');
            if (i > 0)
            {
                string s = sField;
                sField = s.Substring(0, i);
                // i now holds the wanted occurrence. Without a ".n" suffix, i is the -1 (or 0)
                // that IndexOf gave above, which no match count equals, so every match is joined.
                i = su.String2Int(s.Substring(i + 1));
            }

            str = "";
            int j = 0;
            // For example, entries 1000|A and 1000|B with CODE 1000 give "A¤B". With 1000.2 the
            // result is "B", returned as soon as the second match is seen.
            foreach (string s in ss)
            {
                if (s.StartsWith(sField + "|"))
                {
                    j += 1;
                    if (j == i) { return s.Substring(sField.Length + 1); }
                    if (j > 1) { str += "¤"; }
                    str += s.Substring(sField.Length + 1);
                }
            }
            return str;
        }

        #endregion XData2String

        #region SetXData
        /// <summary>
        /// sValue musi byt vo formate v ¤ oddelene TypeValues separovane |
        /// </summary>
        public static bool SetXData(DBObject obj, string strRegap, string sValue)
        {
            if (obj == null) { return false; }
            try
            {
                if (!acad.UpgradeOpen(obj)) { return false; }
                AddRegAppTableRecord(obj.Database, strRegap);

                string[] ss = su.String2Array(sValue, "¤", 1);
                // The buffer starts with the application-name entry, so sValue itself holds only
                // the data entries, for example "1000|text¤1040|2.5".
                using (ResultBuffer rb = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, strRegap)))
                {
                    string[] s2;
                    int i;

                    object o;
                    DxfCode dx;
                    foreach (string s in ss)
                    {
                        s2 = su.String2Array(s, "|", 2);
                        i = su.String2Int(s2[0]);
                        dx = (DxfCode)i;
                        // The value type is chosen from the DxfCode member name of the code,
                        // tested in order: Handle, then the real-number groups, then Int, then
                        // Bool, with string as the fallback. The first match wins, and a code with
                        // no named member falls through to string.
                        if (dx.ToString().Contains("Handle"))
                        {
                            // Handle values are expected as a decimal long in the text.
                            o = new Handle(su.String2Long(s2[1]));
                        }
                        else if (dx.ToString().Contains("Real") || dx.ToString().Contains("Coord") || dx.ToString().Contains("World")
                            || dx.ToString().Contains("Dist") || dx.ToString().Contains("Scale"))
                        {
                            o = su.String2Double(s2[1]);
                        }
                        else if (dx.ToString().Contains("Int"))
                        {
                            o = su.String2Int(s2[1]);
                        }
                        else if (dx.ToString().Contains("Bool"))
                        {
                            o = su.String2Bool(s2[1]);
                        }
                        else
                        {
                            o = s2[1];
                        }
                        rb.Add(new TypedValue(i, o));
                    }


                    gc.DebugMsg(" XDATA " + sValue + " => " + Resbuf2String(rb));
                    // Assigning XData stores the whole buffer under the application name at its
                    // head.
                    obj.XData = rb;
                }

                return true;
            }
            catch (System.Exception e) { gc.DebugError(e, "SetXData"); }
            return false;
        }


        #endregion SetXData

        /// <summary>
        /// Turns a result buffer into "code|value" pairs joined by ¤, for example
        /// "1001|APP¤1000|X". A buffer with exactly one entry returns just that value without its
        /// code. A null buffer gives "", and an exception returns its message text instead.
        /// </summary>
        public static string Resbuf2String(ResultBuffer xdataResBuf)
        {
            if (xdataResBuf == null) { return ""; }
            string str = "";

            try
            {
                System.Collections.IEnumerator enumerator = xdataResBuf.GetEnumerator();
                TypedValue typedvalue;

                int i = 0;
                string sValue = "";
                while (enumerator.MoveNext())
                {
                    typedvalue = (TypedValue)enumerator.Current;
                    if (str.Length > 0) { str += "¤"; }
                    sValue = (typedvalue.Value).ToString();
                    str += typedvalue.TypeCode.ToString() + "|" + sValue;
                    i++;
                }
                // sValue still holds the last value here, which is the only value when i is 1.
                if (i == 1) { str = sValue; }
            }
            catch (System.Exception e) { return e.Message; }
            return str;
        }
    }
    #endregion CopyHandleToAttr, Original, ClonedEntity
}
