// Stand-in for AutoCAD's Editor: a document's command line on the host console (messages, object selection by handle, the current view).
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Host;
using Autodesk.AutoCAD.Internal;

namespace Autodesk.AutoCAD.EditorInput
{
    public sealed class Editor
    {
        // DXF names of the entity classes the stand-in knows; others use their class name.
        private static readonly Dictionary<string, string> s_dxfNames = new Dictionary<string, string>
        {
            { "BlockReference", "INSERT" }, { "AttributeDefinition", "ATTDEF" }, { "DBText", "TEXT" },
            { "MText", "MTEXT" }, { "Polyline", "LWPOLYLINE" }
        };

        private readonly Document m_document;
        private Point2d m_viewCenter;
        private double m_viewHeight;
        private double m_viewWidth;

        internal Editor(Document document)
        {
            m_document = document;
        }

        public Document Document
        {
            get { return m_document; }
        }

        /// <summary>The UCS is always the world coordinate system here.</summary>
        public Matrix3d CurrentUserCoordinateSystem
        {
            get { return Matrix3d.Identity; }
        }

        public void WriteMessage(string message, params object[] parameter)
        {
            CommandLine.Write(parameter == null || parameter.Length == 0 ? message : string.Format(message, parameter));
        }

        /// <summary>Nothing is drawn, so there is nothing to refresh.</summary>
        public void UpdateScreen()
        {
        }

        /// <summary>Keeps the view's centre and size and prints them.</summary>
        public void SetCurrentView(ViewTableRecord value)
        {
            m_viewCenter = value.CenterPoint;
            m_viewHeight = value.Height;
            m_viewWidth = value.Width;
            CommandLine.WriteLine(string.Format(CultureInfo.InvariantCulture, "View: center {0},{1}  width {2}  height {3}",
                m_viewCenter.X, m_viewCenter.Y, m_viewWidth, m_viewHeight));
        }

        /// <summary>
        /// Asks for objects by handle (hex, several on a line, "(handent "1f")" also accepted) at a
        /// "Select objects:" prompt that repeats until an empty line. Objects the filter rejects
        /// are left out. OK with the selection, Error when nothing was selected, Cancel at the end of input.
        /// </summary>
        public PromptSelectionResult GetSelection(PromptSelectionOptions options, SelectionFilter filter)
        {
            string message = options != null && !string.IsNullOrEmpty(options.MessageForAdding) ? options.MessageForAdding : "Select objects: ";
            List<ObjectId> selected = new List<ObjectId>();
            Database db = m_document.Database;
            while (true)
            {
                string line = CommandLine.Prompt(message);
                if (line == null)
                    return new PromptSelectionResult(PromptStatus.Cancel, null);
                string[] tokens = line.Replace("handent", " ").Split(new[] { ' ', '\t', ',', '(', ')', '"' }, StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0)
                    break;
                int found = 0, filtered = 0;
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    foreach (string token in tokens)
                    {
                        Entity ent = null;
                        long handle;
                        if (long.TryParse(token, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out handle))
                        {
                            try
                            {
                                ent = tr.GetObject(db.GetObjectId(false, new Handle(handle), 0), OpenMode.ForRead) as Entity;
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                        if (ent == null)
                        {
                            CommandLine.WriteLine("*Invalid selection*: " + token);
                            continue;
                        }
                        found++;
                        if (!Matches(ent, filter))
                            filtered++;
                        else if (!selected.Contains(ent.ObjectId))
                            selected.Add(ent.ObjectId);
                    }
                }
                CommandLine.WriteLine(found + " found" + (filtered > 0 ? ", " + filtered + " filtered out" : "") + ", " + selected.Count + " total");
            }
            if (selected.Count == 0)
                return new PromptSelectionResult(PromptStatus.Error, null);
            return new PromptSelectionResult(PromptStatus.OK, new SelectionSet(selected));
        }

        /// <summary>Every entity of the drawing's model space and layouts.</summary>
        public PromptSelectionResult SelectAll()
        {
            List<ObjectId> selected = new List<ObjectId>();
            Database db = m_document.Database;
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                foreach (ObjectId btrId in bt)
                {
                    BlockTableRecord btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead);
                    if (!btr.IsLayout)
                        continue;
                    foreach (ObjectId id in btr)
                        selected.Add(id);
                }
            }
            if (selected.Count == 0)
                return new PromptSelectionResult(PromptStatus.Error, null);
            return new PromptSelectionResult(PromptStatus.OK, new SelectionSet(selected));
        }

        /// <summary>Filters on the DXF name (code 0, wildcards allowed); other codes are not supported.</summary>
        private static bool Matches(Entity ent, SelectionFilter filter)
        {
            if (filter == null)
                return true;
            foreach (TypedValue value in filter.GetFilter())
            {
                if (value.TypeCode != (short)DxfCode.Start)
                    throw new NotSupportedException("Selection filter code " + value.TypeCode);
                string name;
                if (!s_dxfNames.TryGetValue(ent.GetType().Name, out name))
                    name = ent.GetType().Name.ToUpperInvariant();
                if (!Utils.WcMatchEx(name, Convert.ToString(value.Value, CultureInfo.InvariantCulture), true))
                    return false;
            }
            return true;
        }
    }
}
