// Part of the AutoCAD stand-in: command attribute, the host's exception and the wrapper base of its objects.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Marks a method as a command; the host runs it when its name is typed.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }

    /// <summary>An error of the host. The message is the error status name, e.g. "eFileSharingViolation".</summary>
    public class Exception : System.Exception
    {
        public Exception(string message) : base(message) { }
    }

    /// <summary>
    /// Base of the host's objects. Each object gets a unique pointer value (UnmanagedObject) by
    /// which Create finds it again.
    /// </summary>
    public abstract class DisposableWrapper : IDisposable
    {
        static long s_lastPtr = 0x10000;
        static readonly Dictionary<IntPtr, WeakReference> s_byPtr = new Dictionary<IntPtr, WeakReference>();

        [NonSerialized] IntPtr m_ptr;
        [NonSerialized] bool m_disposed;
        [NonSerialized] bool m_autoDelete = true;

        protected DisposableWrapper()
        {
            lock (s_byPtr)
            {
                m_ptr = new IntPtr(s_lastPtr += 8);
                s_byPtr[m_ptr] = new WeakReference(this);
            }
        }

        public IntPtr UnmanagedObject { get { return m_ptr; } }
        public bool IsDisposed { get { return m_disposed; } }
        public bool AutoDelete { get { return m_autoDelete; } }

        /// <summary>Finds the object behind a pointer that one of the host's objects handed out.</summary>
        public static DisposableWrapper Create(Type type, IntPtr unmanagedPointer, bool autoDelete)
        {
            WeakReference w;
            DisposableWrapper obj = null;
            lock (s_byPtr)
                if (s_byPtr.TryGetValue(unmanagedPointer, out w)) obj = w.Target as DisposableWrapper;
            if (obj == null || !type.IsInstanceOfType(obj)) throw new Exception("eInvalidInput");
            obj.m_autoDelete = autoDelete;
            return obj;
        }

        public void Dispose()
        {
            if (m_disposed || !CanDispose) return;
            m_disposed = true;
            lock (s_byPtr) s_byPtr.Remove(m_ptr);
            OnDisposed();
        }

        /// <summary>False for objects that live on in their drawing: disposing their wrapper leaves them usable.</summary>
        protected virtual bool CanDispose { get { return true; } }
        protected virtual void OnDisposed() { }
    }
}
