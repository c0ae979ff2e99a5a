// Stands in for netDxf's Line: a straight segment (DXF LINE).
namespace netDxf.Entities
{
    public class Line : EntityObject
    {
        /// <summary>
        /// Internal with private setters here; netDxf's Line lets callers set both points.
        /// </summary>
        internal Vector3 StartPoint { get; private set; }
        internal Vector3 EndPoint { get; private set; }

        public Line(Vector2 startPoint, Vector2 endPoint)
            : this(new Vector3(startPoint.X, startPoint.Y, 0), new Vector3(endPoint.X, endPoint.Y, 0))
        {
        }

        public Line(Vector3 startPoint, Vector3 endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        internal override void Write(DxfWriter writer)
        {
            writer.EntityHead("LINE", this, "AcDbLine");
            writer.Point(10, StartPoint);
            writer.Point(11, EndPoint);
        }
    }
}
