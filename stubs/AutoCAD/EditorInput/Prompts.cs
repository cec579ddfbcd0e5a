// Stand-in for AutoCAD's prompt and selection types: what Editor.GetSelection/SelectAll take and return.
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// Only four of AutoCAD's PromptStatus values exist in this stub; Keyword, Modeless and Other
    /// are absent, so code that names them will not compile against it.
    /// </summary>
    public enum PromptStatus
    {
        None = 5000,
        OK = 5100,
        Error = -5001,
        Cancel = -5002
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status)
        {
            Status = status;
        }

        public PromptStatus Status { get; private set; }
    }

    public sealed class PromptSelectionResult : PromptResult
    {
        internal PromptSelectionResult(PromptStatus status, SelectionSet value) : base(status)
        {
            Value = value;
        }

        /// <summary>The selected objects; null unless the status is OK.</summary>
        public SelectionSet Value { get; private set; }
    }

    public sealed class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }
    }

    public sealed class SelectionFilter
    {
        private readonly TypedValue[] m_values;

        public SelectionFilter(TypedValue[] value)
        {
            m_values = value;
        }

        internal TypedValue[] GetFilter()
        {
            return m_values;
        }
    }

    public sealed class SelectionSet
    {
        private readonly List<SelectedObject> m_objects = new List<SelectedObject>();

        internal SelectionSet(IEnumerable<ObjectId> ids)
        {
            foreach (ObjectId id in ids)
                m_objects.Add(new SelectedObject(id));
        }

        public int Count
        {
            get { return m_objects.Count; }
        }

        public SelectedObject this[int index]
        {
            get { return m_objects[index]; }
        }
    }

    public sealed class SelectedObject
    {
        internal SelectedObject(ObjectId id)
        {
            ObjectId = id;
        }

        public ObjectId ObjectId { get; private set; }
    }
}
