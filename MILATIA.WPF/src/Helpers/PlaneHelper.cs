/*
 * Plane tests for a point: the signed value of the plane equation, and the absolute distance to
 * the plane.
 */
namespace MILATIA.WPF.Helpers
{
    using MILATIA.WPF.Geometry;

    public class PlaneHelper
    {
        /// <summary>
        /// Positive on the normal's side, zero on the plane and negative on the other side; the
        /// size is scaled by the normal's length.
        /// </summary>
        public static double ClassifyPoint(ref Vector3 point, ref Plane plane) => (point.X * plane.Normal.X) + (point.Y * plane.Normal.Y) + (point.Z * plane.Normal.Z) + plane.D;

        /// <summary>
        /// Dividing by the normal's length gives a true distance: normal (0,0,2), D −4 and point
        /// (0,0,5) give 6/2 = 3.
        /// </summary>
        public static double PerpendicularDistance(ref Vector3 point, ref Plane plane) => System.Math.Abs((plane.Normal.X * point.X + plane.Normal.Y * point.Y + plane.Normal.Z * point.Z + plane.D) / System.Math.Sqrt(plane.Normal.X * plane.Normal.X + plane.Normal.Y * plane.Normal.Y + plane.Normal.Z * plane.Normal.Z));
    }
}
