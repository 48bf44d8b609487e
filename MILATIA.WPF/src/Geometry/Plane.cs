namespace MILATIA.WPF.Geometry
{
    /// <summary>
    /// The plane Normal · p + D = 0.
    /// </summary>
    public struct Plane
    {
        public Plane(Vector3 normal, double d)
        {
            Normal = normal;
            D = d;
        }

        public Vector3 Normal { get; set; }

        public double D { get; set; }
    }
}
