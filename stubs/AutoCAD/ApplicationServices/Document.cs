// Stand-in for AutoCAD's Document: one open drawing with its database, editor (command line) and lock state.
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Host;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.ApplicationServices
{
    [Flags]
    public enum DocumentLockMode
    {
        None = 0,
        AutoWrite = 1,
        NotLocked = 2,
        Write = 4,
        ProtectedAutoWrite = 20,
        Read = 32,
        ExclusiveWrite = 64
    }

    public sealed class Document : DisposableWrapper
    {
        private readonly Editor m_editor;
        private DocumentLockMode m_lockMode = DocumentLockMode.NotLocked;
        private readonly Dictionary<Type, object> m_commandObjects = new Dictionary<Type, object>();

        internal Document(string name, Database database, bool readOnly)
        {
            Name = name;
            Database = database;
            IsReadOnly = readOnly;
            m_editor = new Editor(this);
        }

        /// <summary>The drawing's full path, or DrawingN.dwg while it has never been saved.</summary>
        public string Name { get; internal set; }

        public Database Database { get; private set; }

        public Editor Editor
        {
            get { return m_editor; }
        }

        internal bool IsReadOnly { get; private set; }

        public DocumentLockMode LockMode()
        {
            return m_lockMode;
        }

        /// <summary>Locks the document for writing until the returned lock is disposed.</summary>
        public DocumentLock LockDocument()
        {
            return new DocumentLock(this, DocumentLockMode.Write);
        }

        /// <summary>
        /// Shows the string on the console as the command line would echo it: each part ended by a
        /// carriage return or newline is one input line after the Command: prompt.
        /// </summary>
        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            if (activate)
                Core.Application.DocumentManager.MdiActiveDocument = this;
            if (!echoCommand)
                return;
            foreach (string part in command.Split('\r', '\n'))
            {
                if (part.Trim().Length > 0)
                    CommandLine.WriteLine("Command: " + part.TrimEnd());
            }
        }

        internal DocumentLockMode SetLockMode(DocumentLockMode mode)
        {
            DocumentLockMode old = m_lockMode;
            m_lockMode = mode;
            return old;
        }

        /// <summary>The one instance of a command class per document, as instance commands run on it.</summary>
        internal object GetCommandObject(Type type)
        {
            object target;
            if (!m_commandObjects.TryGetValue(type, out target))
            {
                target = Activator.CreateInstance(type, true);
                m_commandObjects.Add(type, target);
            }
            return target;
        }
    }

    public sealed class DocumentLock : IDisposable
    {
        private Document m_document;
        private readonly DocumentLockMode m_previous;

        internal DocumentLock(Document document, DocumentLockMode mode)
        {
            m_document = document;
            m_previous = document.SetLockMode(mode);
        }

        public void Dispose()
        {
            if (m_document == null)
                return;
            m_document.SetLockMode(m_previous);
            m_document = null;
        }
    }
}
