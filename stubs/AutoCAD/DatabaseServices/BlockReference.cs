// Part of the AutoCAD stand-in: block references (inserts) with attributes and dynamic properties.
#pragma warning disable 0649 // some fields are only set when a drawing file is read
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using AcadException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockReference : Entity
    {
        internal Point3d position;
        internal double rotation;
        internal Scale3d scale = new Scale3d(1.0);
        internal Vector3d normal = Vector3d.ZAxis;
        internal ObjectId blockTableRecord;
        internal List<ObjectId> attributes = new List<ObjectId>();
        internal List<DynamicProperty> dynamicProperties = new List<DynamicProperty>();

        BlockReference() { }

        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            this.position = position;
            this.blockTableRecord = blockTableRecord;
        }

        public Point3d Position { get { return position; } set { position = value; } }
        public double Rotation { get { return rotation; } set { rotation = value; } }
        public Scale3d ScaleFactors { get { return scale; } set { scale = value; } }
        public Vector3d Normal { get { return normal; } set { normal = value.GetNormal(); } }
        public ObjectId BlockTableRecord { get { return blockTableRecord; } }
        public string Name { get { var btr = blockTableRecord.Resolve() as BlockTableRecord; return btr == null ? "" : btr.Name; } }
        public AttributeCollection AttributeCollection { get { return new AttributeCollection(this); } }

        /// <summary>Definition coordinates to world: scale, rotate about the normal, move to Position.</summary>
        public Matrix3d BlockTransform
        {
            get
            {
                var btr = blockTableRecord.Resolve() as BlockTableRecord;
                Point3d origin = btr == null ? Point3d.Origin : btr.origin;
                return Matrix3d.Displacement(position - Point3d.Origin)
                     * Matrix3d.Rotation(rotation, normal, Point3d.Origin)
                     * Matrix3d.Scaling(scale.X, scale.Y, scale.Z, Point3d.Origin)
                     * Matrix3d.Displacement(Point3d.Origin - origin);
            }
        }

        public bool IsDynamicBlock
        {
            get { var btr = blockTableRecord.Resolve() as BlockTableRecord; return btr != null && btr.IsDynamicBlock; }
        }

        /// <summary>
        /// Returns the reference's own block record, where AutoCAD gives the original dynamic
        /// definition even when the reference points at an anonymous copy of it.
        /// </summary>
        public ObjectId DynamicBlockTableRecord { get { return blockTableRecord; } }

        public DynamicBlockReferencePropertyCollection DynamicBlockReferencePropertyCollection
        {
            get { return new DynamicBlockReferencePropertyCollection(this); }
        }

        /// <summary>The definition's geometry (constant attribute definitions included) placed by
        /// BlockTransform, together with the attributes.</summary>
        public override Extents3d GeometricExtents
        {
            get
            {
                bool any = false;
                var ext = new Extents3d();
                var btr = blockTableRecord.Resolve() as BlockTableRecord;
                if (btr != null)
                {
                    Matrix3d m = BlockTransform;
                    foreach (ObjectId id in btr.entities)
                    {
                        var ent = id.Resolve() as Entity;
                        if (ent == null || ent.erased || ent == this || (ent is AttributeDefinition && !((AttributeDefinition)ent).constant)) continue;
                        Extents3d e;
                        try { e = ent.GeometricExtents; } catch (AcadException) { continue; }
                        e.TransformBy(m);
                        if (any) ext.AddExtents(e); else ext = e;
                        any = true;
                    }
                }
                foreach (ObjectId id in attributes)
                {
                    var att = id.Resolve() as AttributeReference;
                    if (att == null || att.erased) continue;
                    Extents3d e = att.GeometricExtents;
                    if (any) ext.AddExtents(e); else ext = e;
                    any = true;
                }
                if (!any) throw new AcadException("eInvalidExtents");
                return ext;
            }
        }

        /// <summary>Moves, turns and scales the reference together with its attributes.</summary>
        public override void TransformBy(Matrix3d transform)
        {
            double c = Math.Cos(rotation), s = Math.Sin(rotation);
            Vector3d dir = new Vector3d(c, s, 0).TransformBy(transform);
            Vector3d up = new Vector3d(-s, c, 0).TransformBy(transform);
            position = position.TransformBy(transform);
            rotation = Math.Atan2(dir.Y, dir.X);
            if (rotation < 0) rotation += 2 * Math.PI;
            Vector3d n = normal.TransformBy(transform);
            scale = new Scale3d(scale.X * dir.Length, scale.Y * up.Length, scale.Z * n.Length);
            normal = n.GetNormal();
            foreach (ObjectId id in attributes)
            {
                var att = id.Resolve() as AttributeReference;
                if (att == null) continue;
                att.Touch();
                att.TransformBy(transform);
            }
        }

        internal override void OnErase()
        {
            foreach (ObjectId id in attributes)
            {
                var att = id.Resolve();
                if (att != null && !att.erased) att.Erase();
            }
        }
    }

    /// <summary>What the drawing stores of one dynamic property of a reference.</summary>
    internal struct DynamicProperty
    {
        public string Name, Description;
        public object Value;
        public bool ReadOnly, Show;
        public short TypeCode;
        public object[] AllowedValues;
    }

    public sealed class DynamicBlockReferenceProperty
    {
        readonly BlockReference owner;
        readonly int index;
        internal DynamicBlockReferenceProperty(BlockReference owner, int index) { this.owner = owner; this.index = index; }

        DynamicProperty P { get { return owner.dynamicProperties[index]; } }

        public string PropertyName { get { return P.Name; } }
        public string Description { get { return P.Description ?? ""; } }
        public bool ReadOnly { get { return P.ReadOnly; } }
        public bool Show { get { return P.Show; } }
        public short PropertyTypeCode { get { return P.TypeCode; } }
        public object[] GetAllowedValues() { return P.AllowedValues == null ? new object[0] : (object[])P.AllowedValues.Clone(); }

        /// <summary>Only a value of the property's list of allowed values (if it has one) is taken.</summary>
        public object Value
        {
            get { return P.Value; }
            set
            {
                DynamicProperty p = P;
                if (p.ReadOnly) throw new AcadException("eNotApplicable");
                if (p.AllowedValues != null && p.AllowedValues.Length > 0 && Array.IndexOf(p.AllowedValues, value) < 0)
                    throw new AcadException("eInvalidInput");
                owner.Touch();
                p.Value = value;
                owner.dynamicProperties[index] = p;
            }
        }
    }

    public sealed class DynamicBlockReferencePropertyCollection : Autodesk.AutoCAD.Runtime.DisposableWrapper, IEnumerable<DynamicBlockReferenceProperty>
    {
        readonly BlockReference owner;
        internal DynamicBlockReferencePropertyCollection(BlockReference owner) { this.owner = owner; }
        /// <summary>
        /// The indexer is internal here and does not check the index; AutoCAD's collection has a
        /// public indexer.
        /// </summary>
        internal DynamicBlockReferenceProperty this[int index] { get { return new DynamicBlockReferenceProperty(owner, index); } }
        public IEnumerator<DynamicBlockReferenceProperty> GetEnumerator()
        {
            for (int i = 0; i < owner.dynamicProperties.Count; i++) yield return this[i];
        }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
