using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace lantara.datamngr
{
    static partial class acadUtil
    {
        /// <summary>
        /// The extents of a text or attribute in its own plane: the box the text would have unrotated.
        /// The rotation is set to 0 only while the host measures the text, and restored after.
        /// </summary>
        public static Extents2d GetExtents(DBText text)
        {
            double dRotation = text.Rotation;
            Extents3d ext;
            try
            {
                text.Rotation = 0.0;
                ext = text.GeometricExtents;
            }
            finally
            {
                text.Rotation = dRotation;
            }
            return new Extents2d(ext.MinPoint.X, ext.MinPoint.Y, ext.MaxPoint.X, ext.MaxPoint.Y);
        }
    }
}
