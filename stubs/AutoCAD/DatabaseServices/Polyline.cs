// Part of the AutoCAD stand-in: curves — the light-weight polyline (straight and arc segments).
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class Curve : Entity
    {
        protected Curve() { }
        public abstract Point3d StartPoint { get; }
        public abstract Point3d EndPoint { get; }
    }

    internal struct Vertex
    {
        public double X, Y, Bulge, StartWidth, EndWidth;
    }

    /// <summary>A polyline in a plane parallel to XY at its elevation. A bulge is tan(1/4 of the arc angle).</summary>
    public class Polyline : Curve
    {
        internal List<Vertex> vertices = new List<Vertex>();
        internal bool closed;
        internal double thickness, elevation;
        internal Vector3d normal = Vector3d.ZAxis;

        public Polyline() { }
        public Polyline(int vertices) { this.vertices.Capacity = vertices; }

        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            vertices.Insert(index, new Vertex { X = pt.X, Y = pt.Y, Bulge = bulge, StartWidth = startWidth, EndWidth = endWidth });
        }

        public double GetStartWidthAt(int index) { return vertices[index].StartWidth; }
        public bool HasBulges { get { return vertices.Exists(v => v.Bulge != 0); } }
        public bool Closed { get { return closed; } set { closed = value; } }
        public double Thickness { get { return thickness; } set { thickness = value; } }
        public Vector3d Normal { get { return normal; } set { normal = value.GetNormal(); } }

        Point3d At(int i) { return new Point3d(vertices[i].X, vertices[i].Y, elevation); }
        public override Point3d StartPoint { get { return At(0); } }
        public override Point3d EndPoint { get { return closed ? At(0) : At(vertices.Count - 1); } }

        int Segments { get { return vertices.Count < 2 ? 0 : closed ? vertices.Count : vertices.Count - 1; } }

        /// <summary>Points along segment i: its ends and, for an arc, points every 1/32 of the arc.</summary>
        IEnumerable<Point3d> SegmentPoints(int i)
        {
            Point3d a = At(i), b = At((i + 1) % vertices.Count);
            double bulge = vertices[i].Bulge;
            yield return a;
            if (bulge != 0)
            {
                double theta = 4 * Math.Atan(bulge);
                Vector3d chord = b - a;
                double c = chord.Length;
                if (c > 0)
                {
                    double r = c / (2 * Math.Sin(theta / 2));
                    Vector3d left = new Vector3d(-chord.Y, chord.X, 0) / c;
                    Point3d mid = a + chord / 2;
                    Point3d center = mid + left * (r * Math.Cos(theta / 2));
                    for (int k = 1; k < 32; k++)
                        yield return a.RotateBy(theta * k / 32, Vector3d.ZAxis, center);
                }
            }
            yield return b;
        }

        /// <summary>
        /// Arc segments enter the box only through the sampled points from SegmentPoints. An arc
        /// whose farthest point falls between two samples can therefore give a box slightly smaller
        /// than the exact extents AutoCAD computes for the arc.
        /// </summary>
        public override Extents3d GeometricExtents
        {
            get
            {
                if (vertices.Count == 0) throw new Autodesk.AutoCAD.Runtime.Exception("eInvalidExtents");
                var ext = new Extents3d(At(0), At(0));
                for (int i = 0; i < Segments; i++)
                    foreach (Point3d p in SegmentPoints(i)) ext.AddPoint(p);
                if (thickness != 0) { ext.AddPoint(ext.MinPoint + normal * thickness); ext.AddPoint(ext.MaxPoint + normal * thickness); }
                return ext;
            }
        }

        public override void TransformBy(Matrix3d transform)
        {
            for (int i = 0; i < vertices.Count; i++)
            {
                Point3d p = At(i).TransformBy(transform);
                Vertex v = vertices[i];
                v.X = p.X; v.Y = p.Y;
                vertices[i] = v;
                if (i == 0) elevation = p.Z;
            }
            normal = normal.TransformBy(transform).GetNormal();
        }
    }
}
