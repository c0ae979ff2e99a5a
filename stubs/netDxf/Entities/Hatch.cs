// Stands in for netDxf's Hatch: an area filled solid or with a pattern inside boundary paths
// (DXF HATCH).
using System;
using System.Collections.Generic;

namespace netDxf.Entities
{
    public class Hatch : EntityObject
    {
        public HatchPattern Pattern { get; set; }
        private readonly List<HatchBoundaryPath> boundaryPaths = new List<HatchBoundaryPath>();

        public Hatch(HatchPattern pattern, IEnumerable<HatchBoundaryPath> paths, bool associative)
        {
            Pattern = pattern;
            boundaryPaths.AddRange(paths);
        }

        /// <summary>
        /// Gives the entities of the boundary paths. When the hatch is in a document they are added
        /// to it too (an entity the document already holds stays where it is). The file keeps the
        /// outlines in the hatch itself, so the hatch is written as not associative.
        /// </summary>
        public List<EntityObject> CreateBoundary(bool associative)
        {
            List<EntityObject> boundary = new List<EntityObject>();
            foreach (HatchBoundaryPath path in boundaryPaths)
            {
                foreach (EntityObject entity in path.Entities)
                {
                    boundary.Add(entity);
                    if (Owner != null) Owner.AddEntity(entity);
                }
            }
            return boundary;
        }

        internal override void Write(DxfWriter writer)
        {
            writer.EntityHead("HATCH", this, "AcDbHatch");
            writer.Point(10, new Vector3(0, 0, 0));
            writer.Point(210, new Vector3(0, 0, 1));
            writer.Value(2, Pattern.Name);
            writer.Value(70, Pattern.IsSolid ? 1 : 0);
            writer.Value(71, 0);
            writer.Value(91, boundaryPaths.Count);
            foreach (HatchBoundaryPath path in boundaryPaths) path.Write(writer);
            writer.Value(75, 0);
            writer.Value(76, 1);
            if (!Pattern.IsSolid)
            {
                writer.Value(52, Pattern.Angle);
                writer.Value(41, Pattern.Scale);
                writer.Value(77, 0);
                writer.Value(78, Pattern.Lines.Count);
                // The file holds the pattern lines already turned by the angle and scaled.
                double radians = Pattern.Angle * Math.PI / 180;
                foreach (HatchPattern.PatternLine line in Pattern.Lines)
                {
                    Vector2 offset = Turn(line.Offset, radians, Pattern.Scale);
                    writer.Value(53, Pattern.Angle);
                    writer.Value(43, 0.0);
                    writer.Value(44, 0.0);
                    writer.Value(45, offset.X);
                    writer.Value(46, offset.Y);
                    writer.Value(79, line.DashPattern.Length);
                    foreach (double dash in line.DashPattern) writer.Value(49, dash * Pattern.Scale);
                }
            }
            writer.Value(98, 0);
        }

        private static Vector2 Turn(Vector2 v, double radians, double scale)
        {
            double cos = Math.Cos(radians), sin = Math.Sin(radians);
            return new Vector2((v.X * cos - v.Y * sin) * scale, (v.X * sin + v.Y * cos) * scale);
        }
    }
}
