// Stands in for netDxf's Leader: a line from the point it marks through its vertexes, with an
// arrowhead at the first vertex and the text at the last. The file gets it drawn out as a
// polyline, two arrowhead strokes and the text.
using System.Collections.Generic;
using netDxf.Tables;

namespace netDxf.Entities
{
    public class Leader : EntityObject
    {
        private readonly string text;
        private readonly List<Vector2> vertexes = new List<Vector2>();
        private readonly DimensionStyle style;

        public Leader(string text, IEnumerable<Vector2> vertexes, DimensionStyle style)
        {
            this.text = text;
            this.vertexes.AddRange(vertexes);
            this.style = style ?? new DimensionStyle("Standard");
        }

        internal override void Write(DxfWriter writer)
        {
            if (vertexes.Count == 0) return;
            LwPolyline line = Part(new LwPolyline());
            foreach (Vector2 v in vertexes) line.Vertexes.Add(new LwPolylineVertex(v.X, v.Y));
            if (vertexes.Count > 1)
            {
                line.Write(writer);
                LinearDimension.Arrowhead(writer, this, new Vector3(vertexes[0].X, vertexes[0].Y, 0),
                    new Vector3(vertexes[1].X, vertexes[1].Y, 0), style.ArrowSize);
            }
            Vector2 last = vertexes[vertexes.Count - 1];
            MText label = Part(new MText(new Vector3(last.X + style.TextOffset, last.Y, 0), style.TextHeight, 0));
            label.AttachmentPoint = MTextAttachmentPoint.MiddleLeft;
            label.Write(text);
            label.Write(writer);
        }
    }
}
