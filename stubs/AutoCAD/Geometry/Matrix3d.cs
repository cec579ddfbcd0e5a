// Part of the AutoCAD stand-in: 4x4 transformation matrices, coordinate systems and extents.
using System;

namespace Autodesk.AutoCAD.Geometry
{
    /// <summary>A 4x4 affine transformation (row-major; points are column vectors).</summary>
    public struct Matrix3d
    {
        readonly double[] m;   // null means identity

        Matrix3d(double[] values) { m = values; }
        double E(int r, int c) { return m == null ? (r == c ? 1.0 : 0.0) : m[r * 4 + c]; }

        public static Matrix3d Identity { get { return new Matrix3d(null); } }

        /// <summary>
        /// AutoCAD makes Matrix3d.Displacement public; this stub keeps it internal, so callers
        /// outside this assembly cannot build a translation with it.
        /// </summary>
        internal static Matrix3d Displacement(Vector3d v)
        {
            return new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1 });
        }

        /// <summary>Rotation by angle (radians, counter-clockwise seen from the axis tip) about the axis through center.</summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d a = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            double x = a.X, y = a.Y, z = a.Z;
            var r = new Matrix3d(new double[] {
                t*x*x + c,   t*x*y - s*z, t*x*z + s*y, 0,
                t*x*y + s*z, t*y*y + c,   t*y*z - s*x, 0,
                t*x*z - s*y, t*y*z + s*x, t*z*z + c,   0,
                0, 0, 0, 1 });
            return Displacement(center.GetAsVector()) * r * Displacement(-center.GetAsVector());
        }

        public static Matrix3d Scaling(double factor, Point3d center)
        {
            return Scaling(factor, factor, factor, center);
        }

        internal static Matrix3d Scaling(double sx, double sy, double sz, Point3d center)
        {
            var s = new Matrix3d(new double[] { sx, 0, 0, 0, 0, sy, 0, 0, 0, 0, sz, 0, 0, 0, 0, 1 });
            return Displacement(center.GetAsVector()) * s * Displacement(-center.GetAsVector());
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            var r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < 4; k++) sum += a.E(i, k) * b.E(k, j);
                    r[i * 4 + j] = sum;
                }
            return new Matrix3d(r);
        }

        public Matrix3d Inverse()
        {
            // Gauss-Jordan on [M | I]
            var a = new double[4, 8];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++) { a[i, j] = E(i, j); a[i, j + 4] = i == j ? 1 : 0; }
            for (int col = 0; col < 4; col++)
            {
                int piv = col;
                for (int r = col + 1; r < 4; r++) if (Math.Abs(a[r, col]) > Math.Abs(a[piv, col])) piv = r;
                if (Math.Abs(a[piv, col]) < 1e-300) throw new Autodesk.AutoCAD.Runtime.Exception("eNotInvertible");
                for (int j = 0; j < 8; j++) { double t = a[col, j]; a[col, j] = a[piv, j]; a[piv, j] = t; }
                double d = a[col, col];
                for (int j = 0; j < 8; j++) a[col, j] /= d;
                for (int r = 0; r < 4; r++)
                {
                    if (r == col || a[r, col] == 0) continue;
                    double f = a[r, col];
                    for (int j = 0; j < 8; j++) a[r, j] -= f * a[col, j];
                }
            }
            var res = new double[16];
            for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) res[i * 4 + j] = a[i, j + 4];
            return new Matrix3d(res);
        }

        /// <summary>The coordinate system this matrix maps the world axes to.</summary>
        public CoordinateSystem3d CoordinateSystem3d
        {
            get
            {
                return new CoordinateSystem3d(Apply(Point3d.Origin), Apply(Vector3d.XAxis), Apply(Vector3d.YAxis), Apply(Vector3d.ZAxis));
            }
        }

        internal Point3d Apply(Point3d p)
        {
            return new Point3d(E(0, 0) * p.X + E(0, 1) * p.Y + E(0, 2) * p.Z + E(0, 3),
                               E(1, 0) * p.X + E(1, 1) * p.Y + E(1, 2) * p.Z + E(1, 3),
                               E(2, 0) * p.X + E(2, 1) * p.Y + E(2, 2) * p.Z + E(2, 3));
        }

        internal Vector3d Apply(Vector3d v)
        {
            return new Vector3d(E(0, 0) * v.X + E(0, 1) * v.Y + E(0, 2) * v.Z,
                                E(1, 0) * v.X + E(1, 1) * v.Y + E(1, 2) * v.Z,
                                E(2, 0) * v.X + E(2, 1) * v.Y + E(2, 2) * v.Z);
        }
    }

    public struct CoordinateSystem3d
    {
        public CoordinateSystem3d(Point3d origin, Vector3d xAxis, Vector3d yAxis, Vector3d zAxis)
        {
            Origin = origin; Xaxis = xAxis; Yaxis = yAxis; Zaxis = zAxis;
        }
        public Point3d Origin { get; }
        public Vector3d Xaxis { get; }
        /// <summary>
        /// Yaxis is internal here, unlike AutoCAD's CoordinateSystem3d, where Yaxis is public like
        /// Origin, Xaxis and Zaxis.
        /// </summary>
        internal Vector3d Yaxis { get; }
        public Vector3d Zaxis { get; }
    }

    /// <summary>An axis-aligned box. new Extents3d() is the box of the origin point.</summary>
    public struct Extents3d
    {
        Point3d min, max;
        /// <summary>
        /// This constructor, AddPoint and AddExtents are internal in this stub, while AutoCAD makes
        /// Extents3d's constructor and AddPoint public, so outside code can only read extents it is
        /// given here.
        /// </summary>
        internal Extents3d(Point3d min, Point3d max) { this.min = min; this.max = max; }
        public Point3d MinPoint { get { return min; } }
        public Point3d MaxPoint { get { return max; } }

        internal void AddPoint(Point3d p)
        {
            min = new Point3d(Math.Min(min.X, p.X), Math.Min(min.Y, p.Y), Math.Min(min.Z, p.Z));
            max = new Point3d(Math.Max(max.X, p.X), Math.Max(max.Y, p.Y), Math.Max(max.Z, p.Z));
        }

        internal void AddExtents(Extents3d e) { AddPoint(e.min); AddPoint(e.max); }

        /// <summary>Becomes the box around the eight transformed corners.</summary>
        public void TransformBy(Matrix3d m)
        {
            Point3d a = min, b = max;
            bool first = true;
            for (int i = 0; i < 8; i++)
            {
                Point3d p = m.Apply(new Point3d((i & 1) == 0 ? a.X : b.X, (i & 2) == 0 ? a.Y : b.Y, (i & 4) == 0 ? a.Z : b.Z));
                if (first) { min = max = p; first = false; }
                else AddPoint(p);
            }
        }
    }

    public struct Extents2d
    {
        public Extents2d(double minX, double minY, double maxX, double maxY) { MinPoint = new Point2d(minX, minY); MaxPoint = new Point2d(maxX, maxY); }
        public Point2d MinPoint { get; }
        public Point2d MaxPoint { get; }
    }
}
