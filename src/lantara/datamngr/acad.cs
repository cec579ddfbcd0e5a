/*
 * Keeps a bounded, static cache of AutoCAD drawing databases read from disk without opening them
 * as documents, plus helpers for finding and activating open documents, taking document locks,
 * resolving handles to objects and splitting paths that carry an xref name after
 * dm.XREF_NAME_DELIMITER. GetDatabase is the main entry. It tries the active document, then a
 * matching open document, then a cached entry, and only then reads the file into a new Database
 * and registers it through ExtDwgAdd. When the cache reaches ExtDwgMaximum, the oldest entry is
 * saved if changed and disposed first. ExtDwgClear and ExtDwgQuitAll empty the whole cache, and
 * lookups that meet an entry with a null or disposed database clear it too, so one stale entry
 * drops every cached drawing. gc.DmForm.VisibleButExternalDwg is set true on each add and false
 * whenever the list is emptied.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;

using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace lantara.datamngr
{
	/// <summary>
	/// All members are static, so listExtDWG and the maximum are shared by every caller in the
	/// process.
	/// </summary>
	internal class acad
	{
		// 20.1.2020
        private static int m_iMaxExtDWG = 0;
        public static int ExtDwgMaximum
        {
            get 
            {
                // Example: setting 3 or 5 is ignored by the setter, the field stays 0, and the
                // first read stores and returns 20; setting 8 makes the getter return 8.
                if (m_iMaxExtDWG < 5)
                    m_iMaxExtDWG = 20;
                return m_iMaxExtDWG ;
            }
            set 
            {
                if (value > 5)
                    m_iMaxExtDWG = value; 
            }
        }
        
		/// <summary>
		/// Ordered oldest first: index 0 is the entry evicted when ExtDwgAdd(Database) finds the
		/// list full.
		/// </summary>
		private static List<CExtDWG> listExtDWG = new List<CExtDWG>()  ;
		
        /// <summary>
        /// When isXrefAutoOpened is true the database is left undisposed, but the forced collection
        /// still runs; callers pass the flag stored on the CExtDWG entry.
        /// </summary>
        public static void DisposeDb(bool isXrefAutoOpened, Database pDb) {
            if (pDb == null ) {
                gc.DebugMsg("DisposeDb pDb == null ");
                return;
            }
            if (pDb.IsDisposed ) {
                gc.DebugMsg("DisposeDb IsDisposed ");
                return;
            }
            try {
                gc.DebugMsg("DisposeDb " + GetFileName(pDb) + " pDb.IsDisposed=" + pDb.IsDisposed);

                if (!isXrefAutoOpened && !pDb.IsDisposed )
                    pDb.Dispose();
                    
                gc.DebugMsg(" => IsDisposed=" + pDb.IsDisposed);

                // A full garbage collection followed by waiting for finalizers runs on every call
                // that gets past the null and disposed checks, so each call blocks for that time.
                System.GC.Collect(); 
                System.GC.WaitForPendingFinalizers();
            } catch (System.Exception ex) {
                gc.DebugError(ex, "DisposeDB ");
            }
        }
        
		/// <summary>
		/// Returns "" for a null or disposed database. This string is the key used to match cache
		/// entries and open documents by file, so every lookup by name depends on it.
		/// </summary>
		public static string GetFileName(Database pDb) {
			if (pDb == null || pDb.IsDisposed)
				return "";

			try {
                // A Filename with a .dwg extension is returned directly; other names fall through
                // to the search of open documents.
                if (su.Equals(Path.GetExtension(pDb.Filename), ".dwg")) // 19.2.2020 fotak staci .filename pozor aj XREF_NAME_DELIMITER
                    return pDb.Filename;
				
                // nasledujuca metoda vypadne napr. na nepomenovany dokument
				foreach (Document doc in Application.DocumentManager) {
					if (doc == null || doc.Database == null)
						continue;
					// Example: a database whose Filename ends in .dwt and that belongs to an open
					// document yields that document's Name rather than the .dwt path.
					if (doc.Database == pDb || su.Equals(pDb.Filename, doc.Database.Filename) )
						return doc.Name;
				}
                // nasledujuca metoda vypadne pre unnamed
                return pDb.Filename;
			} catch (System.Exception ex) {
				gc.DebugError(ex, "GetFileName");
			}
			return pDb.Filename;
		}

		// docasne = 15.1.2020
		// uvolni databazu len ak to nie je viacej otvoreny dokument
		public static bool Dispose(Database pDb) {
			if (pDb == null || pDb.IsDisposed)
				return false;

			try {
				if (GetOpenedDocument(pDb) != null )
					return false;
				
                CExtDWG pExt = ExtDwgGet(pDb);
                if (pExt != null) {
				    if (pExt.Changed) 
                        return false; // 20.1.2020 aby sa ukladalo pred pouzitim

                    gc.DebugMsg("pExt.Database.Dispose: " + GetFileName(pDb));
                    DisposeDb(pExt.isXrefAutoOpened, pExt.Database);
					// The entry leaves the cache after its database is disposed, so lookups by
					// object or name no longer find it.
					listExtDWG.Remove(pExt);
					if (listExtDWG.Count == 0 && gc.DmForm != null) 
						gc.DmForm.VisibleButExternalDwg = false;
				} else {
					gc.DebugMsg("test - WITH Dispose db: " + GetFileName(pDb));
					pDb.Dispose();
				}

				return true;
			} catch (System.Exception ex) {
				gc.DebugError(ex, "Dispose DB ");
			}
			return false;
		}

        /// <summary>
        /// Appends without a duplicate check and returns the new count, or -1 for null. Duplicate
        /// avoidance is left to ExtDwgAdd(Database).
        /// </summary>
        public static int ExtDwgAdd(CExtDWG pExt) {
            if (pExt == null )
                return -1;

            gc.DebugMsg("ExtDwgAdd " + GetFileName(pExt.Database) + "  IsXref=" + pExt.IsXref );

            listExtDWG.Add(pExt);
            if (gc.DmForm != null)
                gc.DmForm.VisibleButExternalDwg = true;
            return listExtDWG.Count;
        }

        /// <summary>
        /// Returns the existing entry when ExtDwgGet finds one by object or by file name; otherwise
        /// it makes room if needed and wraps pDb in a new CExtDWG. Exceptions are caught, so the
        /// result may be null.
        /// </summary>
        public static CExtDWG ExtDwgAdd(Database pDb) {
            CExtDWG pExt = ExtDwgGet(pDb);

            try {
                if (pExt != null) {
                    gc.DebugMsg("ExtDwgAdd " + GetFileName(pExt.Database) + " pDb=" + GetFileName(pDb));
                } else {
                    // Example with the maximum at 20: a 21st drawing first saves entry 0 if
                    // changed, disposes and removes it, and the new entry lands at index 19.
                    if (ExtDwgMaximum <= listExtDWG.Count) {

                        // chceme zapisat skor nez ho dispose. moze uplynut casove obdobie
                        if (listExtDWG[0].Changed) {
                            // After a successful save, the NoConfirmExternalSaving option is set.
                            // ExtDwgSave and ExtDwgClear read it, so their per-file save prompts
                            // are skipped from then on.
                            if (ExtDwgSave(listExtDWG[0], true))
                                if (!Option.GetLastBool("NoConfirmExternalSaving"))                                            
                                    // OK ked som pustil
                                    Option.SetLast("NoConfirmExternalSaving", true);
                        }

                        gc.DebugMsg("FIRST OUT " + GetFileName(listExtDWG[0].Database));
                        DisposeDb(listExtDWG[0].isXrefAutoOpened, listExtDWG[0].Database);
                        listExtDWG.RemoveAt(0);
                    }

                    pExt = new CExtDWG(pDb);
                    ExtDwgAdd(pExt);
                }
            } catch (System.Exception ex) {
                gc.DebugError(ex, "ExtDwgAdd");
            }

            return pExt;
        }

		/// <summary>
		/// Builds one display string per entry, in cache order, from GetFileName with "*" appended
		/// when the entry is Changed. Example: a changed a.dwg and an unchanged b.dwg give "a.dwg*"
		/// and "b.dwg". An entry with no database empties the whole cache and returns an empty
		/// list.
		/// </summary>
		public static List<string> ExtDwgGetList() {
            List<string> strList =  new List<string>();
			
		    try {
                foreach (CExtDWG pExt in listExtDWG)
				{
                    if (pExt != null && pExt.Database != null)
					{
						if (strList.Contains(GetFileName(pExt.Database)))
							gc.DebugMsg("!!!!!!!!!!!!\n!!! ExtDwgGetList duplicitne otvoreny subor " + GetFileName(pExt.Database));
                        strList.Add(GetFileName(pExt.Database) + (pExt.Changed ? "*" : ""));
					}
					else
					{
						gc.DebugMsg("!!!!!!!!!!!!\n\n!!! ExtDwgGetList pExt.Database == null ");
						ExtDwgClear();
					    strList.Clear() ;
						return strList;
					}
				}
			} catch (System.Exception ex) {
				gc.DebugError(ex, "ExtDwgGetList");
			}
			
		    return strList;
		}

        // 15.1.2020
        public static bool IsExternal(Database pDb) {
			if (pDb == null )
				return false;

			try {
                foreach (CExtDWG pExt in listExtDWG)
                    if (pExt.Database == pDb)
                        return true;

                // subor je externy aj ked sa este neotvoril
                if (ExtDwgGet(GetFileName(pDb)) != null )
                    return true;
			} catch (System.Exception ex) {
				gc.DebugError(ex, "IsExternal");
			}
			return false;
        }
        
        // for block references
        public static CExtDWG ExtDwgGet(Database pDb) {
			if (pDb == null  || pDb.IsDisposed)
				return null;
			
            try {
                foreach (CExtDWG pExt in listExtDWG)
                    if (pExt.Database == pDb)
                        return pExt;
            } catch (System.Exception ex) {
                gc.DebugError(ex, "ExtDwgGet");
                // An exception while scanning throws away the whole cache before returning null.
                ExtDwgClear();
                return null;
            }

            CExtDWG pExtFile = ExtDwgGet(GetFileName(pDb));
            if (pExtFile != null)
                gc.DebugMsg("!!! POZOR ExtDwgGet(db) je pre " + GetFileName(pDb));

            return pExtFile;
        }

        /// <summary>
        /// Compares sFile with GetFileName of each entry in order. Meeting an entry whose database
        /// is null or disposed clears the whole cache and returns null, even if a later entry would
        /// have matched.
        /// </summary>
        public static CExtDWG ExtDwgGet(string sFile) {
            try {
                foreach (CExtDWG pExt in listExtDWG)
                {
                    if (pExt == null || pExt.Database == null || pExt.Database.IsDisposed )                     
                    {                        
                        if (pExt.Database == null )       // najcastejsie pri ESC (prerusenie vyrazy), pri vnoreneom UpdateExpression (pre zoznam bloku)
                            gc.DebugMsg("!!!!!!!!!!!!\n\n!!! ExtDwgGet pExt.Database == null ");
                        else if (pExt.Database.IsDisposed )
                            gc.DebugMsg("\n!!!!!!!!!!!!!! ExtDwgGet pExt.Database.IsDisposed !!!!!!!!!!!!!!!!\n");
                        
                        ExtDwgClear();
                        return null;
                    }

                    if (su.Equals(sFile, GetFileName(pExt.Database)))
                        return pExt;
                }
            } catch (System.Exception ex) {
                gc.DebugError(ex, "ExtDwgGet");
            }

            return null;
		}

        /// <summary>
        /// Returns null when no cache entry matches; it never reads the file.
        /// </summary>
        public static Database ExtDwgDatabaseGet(string sFile) {
			try {
                CExtDWG pExt = ExtDwgGet(sFile);
                if (pExt != null )
                    return pExt.Database;
            } catch (System.Exception ex) {
                gc.DebugError(ex, "ExtDwgDatabaseGet" );
            }
			
			return null;
        }

		/// <summary>
		/// Marking the entry Changed makes eviction and ExtDwgClear save it and makes Dispose
		/// refuse to free it. Returns false for a database that is not cached.
		/// </summary>
		public static bool ExtDwgChanged(Database pDb) {
			CExtDWG pExt = ExtDwgGet(pDb);
			if (pExt != null ) {
				pExt.Changed = true;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns true at once for an empty cache and false, with the cache untouched, when
		/// su.YesNo returns false. Otherwise every entry is disposed without saving, even when
		/// Changed, and the list is emptied.
		/// </summary>
		public static bool ExtDwgQuitAll() { // pri otvoreni noveho
            gc.DebugMsg("ExtDwgQuitAll listExtDWG.Count=" + listExtDWG.Count);
            if (listExtDWG.Count == 0)
				return true;

			if (!su.YesNo(gc.S("Quit_opened_external_drawings")))
				return false;
			
		    try {
				foreach(CExtDWG pExt in listExtDWG )
				{
                    if (pExt.Database == null )
                        continue; // 15.10.2019
                    
                    DisposeDb(pExt.isXrefAutoOpened, pExt.Database);
				}
			} catch (System.Exception ex) {
				gc.DebugError(ex, "ExtDwgQuitAll");
			}
			listExtDWG.Clear();
			if (gc.DmForm != null)
				gc.DmForm.VisibleButExternalDwg = false;
			return true;
		}

		/// <summary>
		/// Counts only entries with a live, undisposed database whose Changed flag is set.
		/// </summary>
		public static int ExtDwgChangedCount() {
            int iChangedCount = 0;
			foreach (CExtDWG pExt in listExtDWG) {
				if (pExt != null && pExt.Database != null && !pExt.Database.IsDisposed && pExt.Changed )
					++iChangedCount;
			}
            return iChangedCount;

		}
        
        /// <summary>
        /// Saves changed entries, disposes all and empties the list; it always returns true.
        /// Example: three changed entries with the option unset give one combined prompt. If
        /// su.YesNo returns false nothing is saved, and bWarning is reset so no per-file prompts
        /// follow. One changed entry keeps bWarning true, so ExtDwgSave asks for that file alone.
        /// With the option set, saving proceeds without prompts.
        /// </summary>
        public static bool ExtDwgClear() {
			if (listExtDWG.Count == 0)
				return true;

			try 
			{
				int iChanged = ExtDwgChangedCount();

				bool bWarning = iChanged > 0 && !Option.GetLastBool("NoConfirmExternalSaving");
                bool bSaveChanges = true ;
                gc.DebugMsg("ExtDwgClear listExtDWG.Count=" + listExtDWG.Count + " iChanged=" + iChanged + " bWarning=" + bWarning);
				if (bWarning && iChanged > 1)
				{
					// vsetko alebo jednotlivo
					bWarning = false;
					if (!su.YesNo(String.Format(gc.S("Changes_will_be_written_to_drawings_1"), iChanged.ToString())))
						bSaveChanges  = false;

				}

				// ExtDwgSave caka na potvrdenie userom len ak bWarning=true a NoConfirmExternalSaving=true
				foreach (CExtDWG pExt in listExtDWG)
				{
                    if (pExt == null || pExt.Database == null )
                        continue ; // 14.10.2019
                    
                    gc.DebugMsg("Ext File = " + GetFileName(pExt.Database) + " Changed=" + pExt.Changed );
					if (bSaveChanges && pExt.Changed)
						ExtDwgSave(pExt, bWarning);
					// Disposal follows for every entry whether or not it was saved or the save
					// failed.
					DisposeDb(pExt.isXrefAutoOpened, pExt.Database);
				}
			} 
			catch (System.Exception ex) 
			{
				gc.DebugError(ex, "ExtDwgClear");
			}

			listExtDWG.Clear();
			if (gc.DmForm != null)
				gc.DmForm.VisibleButExternalDwg = false;

			return true;

		}
		// bWarning musi byt false, inak opat bude pytat
		public static bool ExtDwgSave(CExtDWG pExt, bool bWarning) {
			try {
                if (pExt == null || pExt.Database == null || pExt.Database.IsDisposed)
                    return false;
                
                // 20.2.2020 zmenil som poradie - xref sa save() vola z onEndEdit
                
                if ((!pExt.IsXref || !pExt.isXrefAutoOpened) && pExt.Database != null)
				{
					if (GetOpenedDocument(GetFileName(pExt.Database)) != null)
					{
						gc.DebugMsg("!!!! ExtDwgSave OPENED Document " + GetFileName(pExt.Database));
						su.MessageInfo(String.Format(gc.S("External_document_is_opened_1"), GetFileName(pExt.Database)));
						return false;
					}
					
                    if (bWarning && !Option.GetLastBool("NoConfirmExternalSaving"))
					{
                        if (!su.YesNo(String.Format(gc.S("Save_the_changes_into_external_drawing_1") + 
                                                    "\nDWG version: " + Option.DwgVersion  ,GetFileName(pExt.Database) )))
                            return false;
					}
                    // Keeps the file's existing thumbnail in the saved file.
                    pExt.Database.RetainOriginalThumbnailBitmap = true;
                    try {
					    pExt.Database.SaveAs(GetFileName(pExt.Database), Option.DwgVersion  );
                    }
					catch (System.Exception ex) {
                        string msg;
                        // A sharing failure is told apart only by the word "Sharing" in the
                        // exception message.
                        if (ex.Message.Contains("Sharing"))
                            msg = String.Format(gc.S("File_is_currently_in_use_1"), GetFileName(pExt.Database));
                        else
                            msg = String.Format(gc.S("File_Error_on_writing_2"), GetFileName(pExt.Database), ex.Message);
                        
						msg += gc.S("No_changes_will_be_saved");
						// Answering yes retries with bWarning false, so the retry skips the
						// confirmation. Repeated failures keep prompting while the user keeps
						// agreeing.
						if (su.YesNo(msg))
							return ExtDwgSave(pExt, false);

						return false;
					}
					gc.DebugMsg("ExtDwgSave OK: " + GetFileName(pExt.Database));
					return true;
				}
				su.MessageInfo(String.Format(gc.S("Save_opened_Xref_2"), pExt.XrefPath ,GetFileName(pExt.Database)));
			} catch (System.Exception ex) {
				gc.DebugError(ex, "ExtDwgSave2");
			}
			return false;
		}
		// 18.9.2019 za predpokladu, ze raz zamknuty dokument je dalej zamknuty
		public static DocumentLock GetDocumentLock(Document pDoc) {
			try {

				if (pDoc == null)
					return null;

				DocumentLockMode mode = pDoc.LockMode();
				if (mode == DocumentLockMode.AutoWrite ||
				    mode == (DocumentLockMode.Write | DocumentLockMode.Read) )
					return null;

				switch (mode) {
					case DocumentLockMode.None:
					case DocumentLockMode.NotLocked:
					case DocumentLockMode.ExclusiveWrite:
					    return pDoc.LockDocument();
				}
			} catch {
			}
			return null;

		}
		/// <summary>
		/// Only a database that belongs to an open document can yield a lock; a cached side
		/// database gives null.
		/// </summary>
		public static DocumentLock GetDocumentLock(Database db) {
			if (db == null)
				return null;
			try {
				return GetDocumentLock(GetOpenedDocument(db));
			} catch {
			}
			return null;
		}

		/// <summary>
		/// Read-only lookup: the cached entry is not marked Changed.
		/// </summary>
		public static Database GetDatabase(string sFile) {
			return GetDatabase(sFile, false);
		}

		/// <summary>
		/// Matches sFile against each document's Filename or Name. The found document also becomes
		/// the active one through the CurrentDocument setter. A document that throws during the
		/// check is skipped.
		/// </summary>
		public static Document GetOpenedDocument(string strPath)
		{
			if (String.IsNullOrEmpty(strPath))
				return null;

            try {
                    if (Application.DocumentManager == null)
                        return null;

                    foreach (Document doc in Application.DocumentManager)
					{
                        try {

                        if (doc == null || doc.Database == null)
                        {
                            gc.DebugMsg("doc.Database == null");
                            continue ;
                        }

                        if (su.Equals(strPath, doc.Database.Filename) ||
                            su.Equals(strPath, doc.Name))
                        {
			                CurrentDocument = doc;
                            return doc;
                        }
                         } catch {
                         }
					}
			}
            catch (System.Exception ex)
            {
                    gc.DebugError(ex, "GetOpenedDocument ");
			}
            return null;
		}
        
		/// <summary>
		/// Same matching as GetOpenedDocument(string), but it only reports a match and leaves the
		/// active document as it is.
		/// </summary>
		public static bool IsOpenedDocument(string strPath)
		{
			if (String.IsNullOrEmpty(strPath))
				return false;

            try
            {
                    if (Application.DocumentManager == null)
                        return false;

                    foreach (Document doc in Application.DocumentManager)
					{
                        try {

                            if (doc == null || doc.Database == null)
                            {
                                gc.DebugMsg("doc.Database == null");
                                continue;
                            }

                            if (su.Equals(strPath, doc.Database.Filename) || su.Equals(strPath, doc.Name))
                                return true;
                        } catch {
                        }
					}
			}
            catch (System.Exception ex)
            {
                gc.DebugError(ex, "IsOpenedDocument ");
            }

			return false;
		}

		/// <summary>
		/// Matches by identity or by case-insensitive Filename or Name; unlike the string overload
		/// it does not activate the document.
		/// </summary>
		public static Document GetOpenedDocument(Database pDb) {
			if (pDb == null)
				return null;

			try {
				foreach (Document doc in Application.DocumentManager)
				{
					if (doc == null || doc.Database == null)
						continue;

					if (doc.Database == pDb || doc.Database.Filename.Equals(pDb.Filename, StringComparison.InvariantCultureIgnoreCase) || doc.Name.Equals(pDb.Filename, StringComparison.InvariantCultureIgnoreCase) )
						return doc;
				}
			} catch (System.Exception ex) {
                            gc.DebugError(ex, "GetOpenedDocument ");
			}
			return null;
		}
        
        /// <summary>
        /// Looks for an open document by Name, using the master or xref path from GetValidPath, and
        /// activates it. If none is open and the file exists, the whole external cache is cleared,
        /// with ExtDwgClear's saving, and the file is opened as a document.
        /// </summary>
        public static Document GetDocument(string _sFile) {
			if (String.IsNullOrEmpty(_sFile))
				return null;

			string sFile = GetValidPath(_sFile);
			DocumentCollection acDocuments = Application.DocumentManager;
			try
			{
				Document acDoc = null;
                foreach (Document doc in acDocuments)
				{
					if (doc != null )
                    {
                        if (doc.Name.Equals(sFile, StringComparison.InvariantCultureIgnoreCase))
                        {
                            try
                            {
                                acDoc = doc;
                                // If activation throws, the loop still stops and the matching
                                // document is returned.
                                Application.DocumentManager.MdiActiveDocument = doc;
                                break ;
                            }
                            catch (System.Exception ex)
                            {
                                // pri globalnom editaci FAIL je ok
                                gc.DebugMsg("GetDocument1 on MdiActiveDocument " + ex.Message);
                                break;
                            }
                        }
                    }
				}

				if (acDoc == null )
				{
					if (!su.FileExists(sFile))
						return null;
                    
					ExtDwgClear(); // napr. externa podkreslovaka pri prepinani na inu

                    System.Windows.Forms.Cursor cur = System.Windows.Forms.Cursor.Current;
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    // The second argument false opens the document for writing, not read-only.
                    acDoc = acDocuments.Open(sFile, false );
                    System.Windows.Forms.Cursor.Current = cur;
				}

                return acDoc;
           }
			catch (System.Exception ex)
			{
                gc.DebugError(ex, "GetDocument");
			}

			return null;
		}

		/// <summary>
		/// Returns the name of the format version the file was read from, as text.
		/// </summary>
		public static string GetVersion(Database pDb) {
			return pDb.OriginalFileVersion.ToString();
		}

		/// <summary>
		/// Looks only at open documents; a cached side database yields "".
		/// </summary>
		public static string GetVersion(string sFile) {
			Document doc = GetOpenedDocument(sFile);

			if (doc != null && doc.Database != null)
				return GetVersion(doc.Database);
			return "";
		}

		/// <summary>
		/// The first check compares the raw argument with the active document's name exactly,
		/// before path normalization. The lookup order is open document, cached entry, then reading
		/// from disk. With bForWrite the entry is marked Changed so it is saved later. Returns null
		/// when the file is missing or cannot be read.
		/// </summary>
		public static Database GetDatabase(string _sFile, bool bForWrite)
		{
			if (CurrentFileName == _sFile)
				return CurrentDB;
			
			string sFile = GetValidPath(_sFile);
			Database pDb = null;
			try
			{
				Document doc = GetOpenedDocument(sFile);
				if (doc != null && doc.Database != null)
					return doc.Database;

				pDb = ExtDwgDatabaseGet(sFile);

				if (pDb != null)
				{
					if (bForWrite)
						ExtDwgChanged(pDb);
					return pDb;
				}

				if (!su.FileExists(sFile))
					return null;

				// A file that cannot be written still opens; the warning only says changes will
				// not be stored.
				if (bForWrite && !su.IsFileWriteEnabled(sFile, false))
					su.MessageWarning(String.Format(gc.S("File_is_in_use_No_data_will_be_saved_1"), sFile));

                System.Windows.Forms.Cursor cur = System.Windows.Forms.Cursor.Current;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                gc.DmStatus = sFile + " " + gc.S("file_opening");

                // Creates an empty database with no document attached, ready for ReadDwgFile.
                pDb = new Database(false, true);
                gc.DebugMsg("pred ReadDwgFile pDb.IsDisposed=" + pDb.IsDisposed);

                try
                {
                    // 21.10.2019 Database.ReadDwgFile(String, FileShare, Boolean, String) -  ReadWrite namiesto none
                    pDb.ReadDwgFile(sFile,FileShare.ReadWrite , true, "");

                    gc.DebugMsg(
                        " OriginalFileVersion="  + pDb.OriginalFileVersion
                        + " OriginalFileSavedByVersion=" + pDb.OriginalFileSavedByVersion
                        + " LastSavedAsVersion=" + pDb.LastSavedAsVersion
                        + " LastSavedAsMaintenanceVersion=" + pDb.LastSavedAsMaintenanceVersion
                        + " LastSavedAsMaintenanceVersion=" + pDb.LastSavedAsMaintenanceVersion
                        );
                }
                catch (System.Exception ex)
                {
                    gc.DebugError(ex, "ReadDwgFile");
                    // A failed read disposes the half-built database, so nothing is added to the
                    // cache.
                    if (! pDb.IsDisposed )
                        pDb.Dispose();
                    return null;
                }

                gc.DebugMsg("po ReadDwgFile ");
                gc.DebugMsg(" => " + sFile);

                gc.DmStatus = "";
                System.Windows.Forms.Cursor.Current = cur;
				ExtDwgAdd(pDb);

				if (bForWrite)
					ExtDwgChanged(pDb);
            } catch (System.Exception ex) {
                gc.DebugError(ex, "GetDatabase ");

                // Dispose also removes the entry if ExtDwgAdd had already registered it.
                Dispose(pDb);
                pDb = null;
                return null;
			}

			return pDb;
		}
		/// <summary>
		/// Writes to the active document's command line; any failure, such as no active document,
		/// is ignored.
		/// </summary>
		public static void Message(string strMessage) {
			try {
                Editor pEditor = Application.DocumentManager.MdiActiveDocument.Editor;
				if (pEditor != null)
					pEditor.WriteMessage(strMessage);
			}
			catch {
			}
		}

        
        /// <summary>
        /// The setter ignores null and the already-active document; activation errors are passed to
        /// gc.DebugErrorLog instead of thrown.
        /// </summary>
        public static Document CurrentDocument {
            get { return Application.DocumentManager.MdiActiveDocument; }
            set 
            {
				try {
                    if (Application.DocumentManager.MdiActiveDocument != value && value != null )
                        Application.DocumentManager.MdiActiveDocument = value;
				} catch (System.Exception ex) {
                    gc.DebugErrorLog(ex, "CurrentDocument set");
				}
            }
		}

        /// <summary>
        /// Returns "" when no document is active; GetDatabase compares against this value.
        /// </summary>
        public static string CurrentFileName  {
            get {
                Document doc = CurrentDocument;
                if (doc == null )
                    return "" ;
				return doc.Name ;
            }
        }

        /// <summary>
        /// Errors are shown in a MessageBox and give null.
        /// </summary>
        public static Database CurrentDB {
            get {
				try {
                    Document doc = CurrentDocument;
                    if (doc == null)
                        return null;
                    return doc.Database;
				} catch (System.Exception ex) {
                    MessageBox.Show(ex.Message, "CurrentDB");
                    return null;
				}
            }
        }

        /// <summary>
        /// Returns false for a null document or editor, or when the refresh throws.
        /// </summary>
        public static bool UpdateScreen(Document pDoc) {
			try {
                if (pDoc == null || pDoc.Editor == null)
					return false;
                pDoc.Editor.UpdateScreen();
                return true;
			}
			catch {
			}
            return false;
        }

        /// <summary>
        /// Returns true when the object ends up read-only, whether already so or after the
        /// downgrade; returns false on null or error.
        /// </summary>
        public static bool DowngradeOpen(DBObject pEnt) {
            try {
                if (pEnt == null )
                    return false;

                if (! pEnt.IsWriteEnabled )
                    return true;

                pEnt.DowngradeOpen();
                return ! pEnt.IsWriteEnabled ;
            } catch (System.Exception ex) {
                            gc.DebugMsg("  DowngradeOpen " + ex.Message);
			}

			return false;
        }
        /// <summary>
        /// Mirror of DowngradeOpen: true when the object ends up open for write.
        /// </summary>
        public static bool UpgradeOpen(DBObject pEnt) {
            try {
                if (pEnt == null )
                    return false;

                if (pEnt.IsWriteEnabled )
                    return true;

                pEnt.UpgradeOpen();
                return pEnt.IsWriteEnabled ;
            } catch (System.Exception ex) {
                            gc.DebugMsg("  UpgradeOpen " + ex.Message);
			}

			return false;
        }

        /// <summary>
        /// 0 means no handle here; Handle2ObjectId treats 0 as an empty ObjectId.
        /// </summary>
        public static long Entity2Handle(Entity pEnt) {
            if (pEnt == null)
                return 0;

            return pEnt.Handle.Value;
        }
        public static long ObjectId2Handle(ObjectId objId) {
            if (!objId.IsValid)
                return 0;

            return objId.Handle.Value;
        }

        /// <summary>
        /// A null db falls back to the active document's database. The default, invalid ObjectId is
        /// returned for handle 0, no database or any failure. The false argument makes GetObjectId
        /// return without creating an id for an unknown handle.
        /// </summary>
        public static ObjectId Handle2ObjectId(Database db, long lHandle) {
            ObjectId objId = new ObjectId();
            try {
                if (lHandle == 0)
                    return objId;

                Handle hnd = new Handle(lHandle);
                
                if (db == null)
                    db = acad.CurrentDB;
                
                if (db == null )
                    return objId;
                
                return db.GetObjectId(false, hnd, 0);
			} catch {// fail nastane vzdy v sp.MainForm.SetBlockLayoutClearOLD()
			}
            return objId;
        }

        /// <summary>
        /// An empty name means the active drawing; any other name goes through GetDatabase, which
        /// may read the file from disk and add it to the cache.
        /// </summary>
        public static ObjectId Handle2ObjectId(string dwgName, long lHandle) {
            return Handle2ObjectId(DwgPath2Database(dwgName), lHandle);
        }

        public static BlockReference Handle2BlockReference(Transaction trans, Database db, long lHandle) {
            if (trans == null)
                return null;
			
            // Gives null when the object is not a BlockReference.
            return Handle2Entity(trans, db, lHandle, OpenMode.ForRead) as BlockReference;
        }

		/// <summary>
		/// Returns null for a missing database, transaction or handle, for an invalid id, for a
		/// failed open, or for an object that is not an Entity.
		/// </summary>
		public static Entity Handle2Entity(Transaction trans, Database db, long lHandle, OpenMode openmode)
		{
			if (db == null || lHandle == 0 || trans == null)
				return null;

			try
			{
                ObjectId objId = Handle2ObjectId(db, lHandle);
				if (!objId.IsValid || objId.Database == null)
					return null;
				
                return trans.GetObject(objId, openmode) as Entity;
			}
			catch (System.Exception ex)
			{
                gc.DebugError(ex, "Handle2Entity");
			}
			return null;
		}

        public static Entity ObjectId2Entity(ObjectId objId, Transaction trans)
        {
            // The direct cast throws InvalidCastException when the object is not an Entity; a
            // failed open gives null instead.
            return (Entity)OpenObject(objId, OpenMode.ForRead, trans);
        }

        /// <summary>
        /// Any GetObject failure, including one caused by a null transaction, is caught and gives
        /// null.
        /// </summary>
        public static DBObject OpenObject(ObjectId objId, OpenMode openmode, Transaction trans)
        {
            if (!objId.IsValid || objId.Database == null )
                return null;

            Database db = objId.Database;
            
            DBObject dbObj = null;
            try
            {
                dbObj = trans.GetObject(objId, openmode);
            }
            catch (System.Exception ex)
            {
				gc.DebugError(ex, "ObjectId2Entity");
            }
            return dbObj ;
        }

        /// <summary>
        /// An empty name means the active drawing's database.
        /// </summary>
        public static Database DwgPath2Database(string dwgName) {
            if (String.IsNullOrEmpty(dwgName))
				return CurrentDB ;

			return GetDatabase(dwgName, false);
        }

		/// <summary>
		/// strs[0] is the master path and strs[1] the xref part. With no xref part the master path
		/// is returned. An xref part containing a backslash is taken as a full path. Otherwise the
		/// xref name goes into the master's folder with the master's extension: C:\p\m.dwg with
		/// xref x gives C:\p\x.dwg.
		/// </summary>
		public static string GetValidPathXref(string sFile) {
			string[] strs = su.String2Array(sFile, dm.XREF_NAME_DELIMITER, 2);
			if (String.IsNullOrEmpty(strs[1]))
				return strs[0];
			if (strs[1].Contains("\\"))
				return strs[1];
			return Path.GetDirectoryName(strs[0]) + "\\" + strs[1] + Path.GetExtension(strs[0]);
		}
		/// <summary>
		/// Returns only the master path, dropping any xref part.
		/// </summary>
		public static string GetValidPathMaster(string sFile) {
			return su.String2Array(sFile, dm.XREF_NAME_DELIMITER, 2)[0];
		}
        /// <summary>
        /// True when the delimiter appears anywhere in the string.
        /// </summary>
        public static bool IsXrefPath(string sFile) {
			return sFile.Contains(dm.XREF_NAME_DELIMITER);
		}

		/// <summary>
		/// Returns "" when the path has no xref part.
		/// </summary>
		public static string GetXrefName(string sFile) {
			string[] strs = su.String2Array(sFile, dm.XREF_NAME_DELIMITER, 2);
			if (String.IsNullOrEmpty(strs[1]))
				return "" ;
			return strs[1];
		}

		/// <summary>
		/// Every path lookup in the cache and document searches goes through here, so
		/// xref-qualified paths resolve to the xref file itself.
		/// </summary>
		public static string GetValidPath(string sFile) {
			return GetValidPathXref(sFile);
		}
        #region Block.Attribute Formuly

		/// <summary>
		/// Shared prefix of all nine formula names below, each of which starts with "Block.".
		/// </summary>
		public static string FormulaCategoryBlockStart
		{
			get
			{
                return "Block.";
			}
		}
        
		public static string FormulaXData 
		{
			get
			{
                return "Block.XData";
			}
		}
		public static string FormulaLayout
		{
			get
			{
				return "Block.Layout";
			}
		}
		public static string FormulaBlockName
		{
			get
			{
				return "Block.Name";
			}
		}
		public static string FormulaGroup
		{
			get
			{
				return "Block.Group";
			}
		}
		public static string FormulaLayer
		{
			get
			{
				return "Block.Layer";
			}
		}
		public static string FormulaInsertX
		{
			get
			{
				return "Block.InsertX";
			}
		}
		public static string FormulaInsertY
		{
			get
			{
				return "Block.InsertY";
			}
		}
		public static string FormulaInsertZ
		{
			get
			{
				return "Block.InsertZ";
			}
		}

		public static string FormulaScale
		{
			get
			{
				return "Block.Scale";
			}
		}
        #endregion
    }

}
