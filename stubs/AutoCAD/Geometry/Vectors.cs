// Part of the AutoCAD stand-in: points, vectors and scale factors.
using System;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        readonly double x, y, z;
        public Point3d(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public static Point3d Origin { get { return new Point3d(0, 0, 0); } }
        public double X { get { return x; } }
        public double Y { get { return y; } }
        public double Z { get { return z; } }
        public double this[int i] { get { return i == 0 ? x : i == 1 ? y : i == 2 ? z : throw new IndexOutOfRangeException(); } }

        public double DistanceTo(Point3d p) { return (this - p).Length; }
        public Vector3d GetAsVector() { return new Vector3d(x, y, z); }
        /// <summary>
        /// TransformBy is internal here, unlike AutoCAD, where it is public on both Point3d and
        /// Vector3d.
        /// </summary>
        internal Point3d TransformBy(Matrix3d m) { return m.Apply(this); }
        public Point3d RotateBy(double angle, Vector3d axis, Point3d center) { return Matrix3d.Rotation(angle, axis, center).Apply(this); }

        public static Point3d operator +(Point3d p, Vector3d v) { return new Point3d(p.x + v.X, p.y + v.Y, p.z + v.Z); }
        public static Point3d operator -(Point3d p, Vector3d v) { return new Point3d(p.x - v.X, p.y - v.Y, p.z - v.Z); }
        public static Vector3d operator -(Point3d a, Point3d b) { return new Vector3d(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Point3d operator *(Point3d p, double d) { return new Point3d(p.x * d, p.y * d, p.z * d); }
        /// <summary>
        /// This compares coordinates exactly. AutoCAD's Point3d equality allows the global
        /// tolerance.
        /// </summary>
        public static bool operator ==(Point3d a, Point3d b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Point3d a, Point3d b) { return !(a == b); }
        public override bool Equals(object o) { return o is Point3d && this == (Point3d)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() * 31) ^ (z.GetHashCode() * 17); }
        /// <summary>"(x,y,z)"</summary>
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", x, y, z); }
    }

    public struct Vector3d
    {
        readonly double x, y, z;
        public Vector3d(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        /// <summary>
        /// XAxis, YAxis, ZAxis, DotProduct and GetNormal are internal here, unlike AutoCAD, where
        /// they are public.
        /// </summary>
        internal static Vector3d XAxis { get { return new Vector3d(1, 0, 0); } }
        internal static Vector3d YAxis { get { return new Vector3d(0, 1, 0); } }
        internal static Vector3d ZAxis { get { return new Vector3d(0, 0, 1); } }
        public double X { get { return x; } }
        public double Y { get { return y; } }
        public double Z { get { return z; } }
        public double Length { get { return Math.Sqrt(x * x + y * y + z * z); } }

        internal double DotProduct(Vector3d v) { return x * v.x + y * v.y + z * v.z; }
        internal Vector3d GetNormal() { double l = Length; return l == 0 ? this : this / l; }
        /// <summary>The angle between the two vectors, 0..pi.</summary>
        public double GetAngleTo(Vector3d v)
        {
            double l = Length * v.Length;
            if (l == 0) return 0;
            return Math.Acos(Math.Max(-1, Math.Min(1, DotProduct(v) / l)));
        }
        internal Vector3d TransformBy(Matrix3d m) { return m.Apply(this); }

        public static Vector3d operator -(Vector3d a) { return new Vector3d(-a.x, -a.y, -a.z); }
        public static Vector3d operator *(Vector3d v, double d) { return new Vector3d(v.x * d, v.y * d, v.z * d); }
        public static Vector3d operator *(double d, Vector3d v) { return v * d; }
        public static Vector3d operator /(Vector3d v, double d) { return new Vector3d(v.x / d, v.y / d, v.z / d); }
        public static bool operator ==(Vector3d a, Vector3d b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3d a, Vector3d b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector3d && this == (Vector3d)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() * 31) ^ (z.GetHashCode() * 17); }
    }

    public struct Point2d
    {
        readonly double x, y;
        public Point2d(double x, double y) { this.x = x; this.y = y; }
        public double X { get { return x; } }
        public double Y { get { return y; } }
        public static Point2d operator +(Point2d p, Vector2d v) { return new Point2d(p.x + v.X, p.y + v.Y); }
        public static Vector2d operator -(Point2d a, Point2d b) { return new Vector2d(a.x - b.x, a.y - b.y); }
    }

    public struct Vector2d
    {
        readonly double x, y;
        public Vector2d(double x, double y) { this.x = x; this.y = y; }
        public double X { get { return x; } }
        public double Y { get { return y; } }
        public static Vector2d operator /(Vector2d v, double d) { return new Vector2d(v.x / d, v.y / d); }
    }

    public struct Scale3d
    {
        readonly double x, y, z;
        public Scale3d(double factor) : this(factor, factor, factor) { }
        public Scale3d(double x, double y, double z) { this.x = x; this.y = y; this.z = z; }
        public double X { get { return x; } }
        public double Y { get { return y; } }
        public double Z { get { return z; } }
        public double this[int i] { get { return i == 0 ? x : i == 1 ? y : i == 2 ? z : throw new IndexOutOfRangeException(); } }
    }
}
