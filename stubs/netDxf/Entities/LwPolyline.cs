// Stands in for netDxf's LwPolyline and LwPolylineVertex: a flat polyline of straight segments,
// open or closed (DXF LWPOLYLINE).
using System.Collections.Generic;

namespace netDxf.Entities
{
    public class LwPolylineVertex
    {
        /// <summary>
        /// Vertexes here carry no bulge or widths, unlike netDxf's LwPolylineVertex, so every
        /// segment is written straight.
        /// </summary>
        internal Vector2 Position { get; private set; }

        public LwPolylineVertex(double x, double y)
        {
            Position = new Vector2(x, y);
        }
    }

    public class LwPolyline : EntityObject
    {
        public List<LwPolylineVertex> Vertexes { get; } = new List<LwPolylineVertex>();
        public bool IsClosed { get; set; }

        internal override void Write(DxfWriter writer)
        {
            writer.EntityHead("LWPOLYLINE", this, "AcDbPolyline");
            writer.Value(90, Vertexes.Count);
            writer.Value(70, IsClosed ? 1 : 0);
            foreach (LwPolylineVertex vertex in Vertexes)
            {
                writer.Value(10, vertex.Position.X);
                writer.Value(20, vertex.Position.Y);
            }
        }
    }
}
