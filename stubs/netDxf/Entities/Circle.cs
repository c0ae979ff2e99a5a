// Stands in for netDxf's Circle (DXF CIRCLE).
namespace netDxf.Entities
{
    public class Circle : EntityObject
    {
        internal Vector3 Center { get; private set; }
        internal double Radius { get; private set; }

        public Circle(Vector2 center, double radius)
            : this(new Vector3(center.X, center.Y, 0), radius)
        {
        }

        public Circle(Vector3 center, double radius)
        {
            Center = center;
            // A radius of zero or less is kept here; netDxf's Circle throws for it.
            Radius = radius;
        }

        internal override void Write(DxfWriter writer)
        {
            writer.EntityHead("CIRCLE", this, "AcDbCircle");
            writer.Point(10, Center);
            writer.Value(40, Radius);
        }
    }
}
