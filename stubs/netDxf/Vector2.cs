// Stands in for netDxf's Vector2: a point in the drawing plane.
namespace netDxf
{
    public struct Vector2
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Vector2(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
