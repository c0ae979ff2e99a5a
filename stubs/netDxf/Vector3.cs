// Stands in for netDxf's Vector3: a point or direction in space.
namespace netDxf
{
    public struct Vector3
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Vector3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 UnitZ
        {
            get { return new Vector3(0, 0, 1); }
        }
    }
}
