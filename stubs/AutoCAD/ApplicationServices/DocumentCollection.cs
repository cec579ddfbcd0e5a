// Stand-in for AutoCAD's DocumentCollection: the drawings open in the host, the active one, and the document-creation event.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    public sealed class DocumentCollectionEventArgs : EventArgs
    {
        internal DocumentCollectionEventArgs()
        {
        }
    }

    public sealed class DocumentCollection : IEnumerable
    {
        private readonly List<Document> m_documents = new List<Document>();
        private Document m_active;
        private int m_newCount;

        internal DocumentCollection()
        {
        }

        public event DocumentCollectionEventHandler DocumentCreateStarted;

        /// <summary>The active document; it makes its database the working one.</summary>
        public Document MdiActiveDocument
        {
            get { return m_active; }
            set
            {
                if (value == null || !m_documents.Contains(value))
                    throw new ArgumentException("The document is not open.", "value");
                m_active = value;
                HostApplicationServices.WorkingDatabase = value.Database;
            }
        }

        /// <summary>Reads the drawing file into a new document and makes it the active one.</summary>
        public Document Open(string fileName, bool forReadOnly)
        {
            string path = Path.GetFullPath(fileName);
            OnCreateStarted();
            Database db = new Database(false, true);
            db.ReadDwgFile(path, forReadOnly ? FileShare.Read : FileShare.ReadWrite, false, "");
            return Add(new Document(path, db, forReadOnly));
        }

        /// <summary>A new empty drawing named DrawingN.dwg, made the active one.</summary>
        internal Document New()
        {
            OnCreateStarted();
            m_newCount++;
            return Add(new Document("Drawing" + m_newCount + ".dwg", new Database(true, false), false));
        }

        public IEnumerator GetEnumerator()
        {
            return m_documents.ToArray().GetEnumerator();
        }

        private void OnCreateStarted()
        {
            DocumentCollectionEventHandler handler = DocumentCreateStarted;
            if (handler != null)
                handler(this, new DocumentCollectionEventArgs());
        }

        private Document Add(Document doc)
        {
            m_documents.Add(doc);
            MdiActiveDocument = doc;
            return doc;
        }
    }
}
