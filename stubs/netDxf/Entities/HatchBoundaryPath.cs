// Stands in for netDxf's HatchBoundaryPath: one closed outline of a hatch, made of a closed
// polyline or of lines and circles.
using System;
using System.Collections.Generic;

namespace netDxf.Entities
{
    public class HatchBoundaryPath
    {
        internal List<EntityObject> Entities { get; } = new List<EntityObject>();

        public HatchBoundaryPath(List<EntityObject> edges)
        {
            Entities.AddRange(edges);
        }

        internal void Write(DxfWriter writer)
        {
            if (Entities.Count == 1 && Entities[0] is LwPolyline polyline)
            {
                // external (1) and polyline (2) path
                writer.Value(92, 3);
                writer.Value(72, 0);
                writer.Value(73, 1);
                writer.Value(93, polyline.Vertexes.Count);
                foreach (LwPolylineVertex vertex in polyline.Vertexes)
                {
                    writer.Value(10, vertex.Position.X);
                    writer.Value(20, vertex.Position.Y);
                }
            }
            else
            {
                writer.Value(92, 1);
                writer.Value(93, Entities.Count);
                foreach (EntityObject edge in Entities)
                {
                    if (edge is Line line)
                    {
                        writer.Value(72, 1);
                        writer.Value(10, line.StartPoint.X);
                        writer.Value(20, line.StartPoint.Y);
                        writer.Value(11, line.EndPoint.X);
                        writer.Value(21, line.EndPoint.Y);
                    }
                    else if (edge is Circle circle)
                    {
                        writer.Value(72, 2);
                        writer.Value(10, circle.Center.X);
                        writer.Value(20, circle.Center.Y);
                        writer.Value(40, circle.Radius);
                        writer.Value(50, 0.0);
                        writer.Value(51, 360.0);
                        writer.Value(73, 1);
                    }
                    else
                    {
                        // Only lines and circles are taken here, and only when the path is
                        // written; netDxf's HatchBoundaryPath also accepts arcs, ellipses, splines
                        // and polylines among the edges, and it checks them in its constructor.
                        throw new NotSupportedException("A hatch boundary edge must be a line or a circle: " + edge.GetType().Name);
                    }
                }
            }
            writer.Value(97, 0);
        }
    }
}
