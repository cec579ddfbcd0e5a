// Part of the AutoCAD stand-in: single-line text, attributes and their definitions.
#pragma warning disable 0649 // some fields are only set when a drawing file is read
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using AcadException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum TextHorizontalMode { TextLeft = 0, TextCenter = 1, TextRight = 2, TextAlign = 3, TextMid = 4, TextFit = 5 }

    public enum TextVerticalMode { TextBase = 0, TextBottom = 1, TextVerticalMid = 2, TextTop = 3 }

    /// <summary>The justifications: vertical (Base, Bottom, Middle, Top) x horizontal (Left, Center, Right, Align, Mid, Fit).</summary>
    public enum AttachmentPoint
    {
        BaseLeft, BaseCenter, BaseRight, BaseAlign, BaseMid, BaseFit,
        BottomLeft, BottomCenter, BottomRight, BottomAlign, BottomMid, BottomFit,
        MiddleLeft, MiddleCenter, MiddleRight, MiddleAlign, MiddleMid, MiddleFit,
        TopLeft, TopCenter, TopRight, TopAlign, TopMid, TopFit
    }

    /// <summary>
    /// Single-line text. Its box: each character is Height x WidthFactor wide and Height tall,
    /// standing on the baseline; "Bottom" lies Height/3 below the baseline. Left/Base text is
    /// placed by Position; Align and Fit text runs from Position to AlignmentPoint; every other
    /// justification is placed by AlignmentPoint, and Position follows from it.
    /// </summary>
    public class DBText : Entity
    {
        internal Point3d position, alignmentPoint;
        internal double height = 2.5, rotation, widthFactor = 1.0, oblique, thickness;
        internal string textString = "";
        internal ObjectId textStyle;
        internal TextHorizontalMode horizontalMode;
        internal TextVerticalMode verticalMode;
        internal bool mirroredInX, mirroredInY;
        internal Vector3d normal = Vector3d.ZAxis;

        public DBText() { }

        public string TextString { get { return textString; } set { textString = value ?? ""; } }
        public double Height { get { return height; } set { height = value; } }
        public double Rotation { get { return rotation; } set { rotation = value; } }
        public double WidthFactor { get { return widthFactor; } set { widthFactor = value; } }
        public double Oblique { get { return oblique; } set { oblique = value; } }
        public double Thickness { get { return thickness; } set { thickness = value; } }
        public bool IsMirroredInX { get { return mirroredInX; } set { mirroredInX = value; } }
        public bool IsMirroredInY { get { return mirroredInY; } set { mirroredInY = value; } }
        /// <summary>
        /// In AutoCAD both HorizontalMode and VerticalMode have setters; this stub makes them
        /// read-only, so Justify is the only public way to change the justification here.
        /// </summary>
        public TextHorizontalMode HorizontalMode { get { return horizontalMode; } }
        public TextVerticalMode VerticalMode { get { return verticalMode; } }

        public ObjectId TextStyleId
        {
            get { return textStyle; }
            set
            {
                if (!(value.Resolve() is TextStyleTableRecord)) throw new AcadException("eInvalidInput");
                textStyle = value;
            }
        }

        public string TextStyleName
        {
            get { var s = textStyle.Resolve() as TextStyleTableRecord; return s == null ? "" : s.Name; }
        }

        bool PlacedByPosition { get { return (horizontalMode == TextHorizontalMode.TextLeft && verticalMode == TextVerticalMode.TextBase) || Spans; } }
        bool Spans { get { return horizontalMode == TextHorizontalMode.TextAlign || horizontalMode == TextHorizontalMode.TextFit; } }

        /// <summary>The start of the baseline.</summary>
        public Point3d Position
        {
            get { return PlacedByPosition ? position : alignmentPoint - Along(AnchorOffset()); }
            set { position = value; }
        }

        public Point3d AlignmentPoint { get { return alignmentPoint; } set { alignmentPoint = value; } }

        /// <summary>Setting it keeps the text where it is and moves the alignment point to the new anchor.</summary>
        public AttachmentPoint Justify
        {
            get { return (AttachmentPoint)((int)verticalMode * 6 + (int)horizontalMode); }
            set
            {
                Point3d start = Position;
                double w = Width;
                verticalMode = (TextVerticalMode)((int)value / 6);
                horizontalMode = (TextHorizontalMode)((int)value % 6);
                position = start;
                alignmentPoint = Spans ? start + Along(new Vector3d(w, 0, 0)) : start + Along(AnchorOffset(w));
            }
        }

        double Width
        {
            get { return Spans ? position.DistanceTo(alignmentPoint) : textString.Length * height * widthFactor; }
        }

        Vector3d AnchorOffset() { return AnchorOffset(Width); }

        /// <summary>Where the justification point lies from the baseline start, in the text's own axes.</summary>
        Vector3d AnchorOffset(double w)
        {
            double dx = horizontalMode == TextHorizontalMode.TextCenter || horizontalMode == TextHorizontalMode.TextMid ? w / 2
                      : horizontalMode == TextHorizontalMode.TextRight ? w : 0;
            double dy = verticalMode == TextVerticalMode.TextTop ? height
                      : verticalMode == TextVerticalMode.TextVerticalMid ? height / 2
                      : verticalMode == TextVerticalMode.TextBottom ? -height / 3
                      : horizontalMode == TextHorizontalMode.TextMid ? height / 2 : 0;
            return new Vector3d(dx, dy, 0);
        }

        /// <summary>A vector in the text's axes (x along the baseline) turned into world axes.</summary>
        Vector3d Along(Vector3d v)
        {
            double c = Math.Cos(rotation), s = Math.Sin(rotation);
            return new Vector3d(v.X * c - v.Y * s, v.X * s + v.Y * c, v.Z);
        }

        /// <summary>
        /// AutoCAD measures text extents from the font's actual glyph shapes, but this stub builds
        /// the box only from the character count times Height and WidthFactor, with a fixed Height
        /// above the baseline, so two strings of equal length always get the same box.
        /// </summary>
        public override Extents3d GeometricExtents
        {
            get
            {
                Point3d p0 = Position;
                double w = Width;
                var ext = new Extents3d(p0, p0);
                ext.AddPoint(p0 + Along(new Vector3d(w, 0, 0)));
                ext.AddPoint(p0 + Along(new Vector3d(w, height, 0)));
                ext.AddPoint(p0 + Along(new Vector3d(0, height, 0)));
                return ext;
            }
        }

        public override void TransformBy(Matrix3d transform)
        {
            Vector3d dir = Along(Vector3d.XAxis).TransformBy(transform);
            Vector3d up = Along(Vector3d.YAxis).TransformBy(transform);
            position = position.TransformBy(transform);
            alignmentPoint = alignmentPoint.TransformBy(transform);
            rotation = Math.Atan2(dir.Y, dir.X);
            if (rotation < 0) rotation += 2 * Math.PI;
            if (up.Length > 0) { widthFactor *= dir.Length / up.Length; height *= up.Length; }
            normal = normal.TransformBy(transform).GetNormal();
        }

        internal override void SetDatabaseDefaults()
        {
            base.SetDatabaseDefaults();
            if (!textStyle.IsValid) textStyle = db.TextStyleStandard();
        }

        internal void CopyTextFrom(DBText t)
        {
            position = t.position; alignmentPoint = t.alignmentPoint;
            height = t.height; rotation = t.rotation; widthFactor = t.widthFactor; oblique = t.oblique; thickness = t.thickness;
            textString = t.textString; textStyle = t.textStyle;
            horizontalMode = t.horizontalMode; verticalMode = t.verticalMode;
            mirroredInX = t.mirroredInX; mirroredInY = t.mirroredInY; normal = t.normal;
            layer = t.layer; layerName = t.layerName; color = t.color; visible = t.visible;
        }
    }

    public class AttributeDefinition : DBText
    {
        internal string tag = "", prompt = "";
        internal bool constant, invisible;

        public AttributeDefinition() { }

        public string Tag { get { return tag; } set { tag = (value ?? "").ToUpperInvariant(); } }
        public string Prompt { get { return prompt; } set { prompt = value ?? ""; } }
        public bool Constant { get { return constant; } set { constant = value; } }
        public bool Invisible { get { return invisible; } set { invisible = value; } }
    }

    public class AttributeReference : DBText
    {
        internal string tag = "";
        internal bool invisible, isConstant, isMTextAttribute;

        public AttributeReference() { }

        public string Tag { get { return tag; } set { tag = (value ?? "").ToUpperInvariant(); } }
        public bool Invisible { get { return invisible; } set { invisible = value; } }
        public bool IsConstant { get { return isConstant; } }
        public bool IsMTextAttribute { get { return isMTextAttribute; } }

        /// <summary>The multi-line text of a multi-line attribute (its lines are separated by \P).</summary>
        public MText MTextAttribute { get { return isMTextAttribute ? new MText { Contents = textString } : null; } }

        /// <summary>Takes the definition's text, tag and properties, placed by the block's transform.</summary>
        public void SetAttributeFromBlock(AttributeDefinition attributeDefinition, Matrix3d blockTransform)
        {
            CopyTextFrom(attributeDefinition);
            tag = attributeDefinition.tag;
            invisible = attributeDefinition.invisible;
            isConstant = attributeDefinition.constant;
            TransformBy(blockTransform);
        }
    }

    public class MText : Entity
    {
        string contents = "";
        public MText() { }
        /// <summary>
        /// Contents is internal here, while AutoCAD's MText exposes it as a public read-write
        /// property. The Text property below only turns \P into new lines, whereas AutoCAD's Text
        /// removes all MText formatting codes.
        /// </summary>
        internal string Contents { get { return contents; } set { contents = value ?? ""; } }
        /// <summary>The plain text: paragraph breaks (\P) become new lines.</summary>
        public string Text { get { return contents.Replace("\\P", Environment.NewLine); } }
    }

    /// <summary>The attributes of a block reference.</summary>
    public sealed class AttributeCollection : IEnumerable
    {
        readonly BlockReference owner;
        internal AttributeCollection(BlockReference owner) { this.owner = owner; }

        List<ObjectId> Live
        {
            get { return owner.attributes.FindAll(id => id.IsValid); }
        }

        public int Count { get { return Live.Count; } }
        public IEnumerator GetEnumerator() { return Live.GetEnumerator(); }

        public ObjectId AppendAttribute(AttributeReference attribute)
        {
            if (owner.Database == null) throw new AcadException("eNoDatabase");
            owner.Touch();
            ObjectId id = owner.Database.Add(attribute, owner.ObjectId);
            owner.attributes.Add(id);
            return id;
        }
    }
}
