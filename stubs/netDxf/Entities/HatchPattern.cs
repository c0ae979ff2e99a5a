// Stands in for netDxf's HatchPattern: the fill of a hatch, solid or a set of pattern lines, with
// its scale and angle. Each static property gives a new pattern, so changing one hatch's pattern
// leaves the others alone.
using System.Collections.Generic;

namespace netDxf.Entities
{
    public class HatchPattern
    {
        /// <summary>
        /// One family of parallel pattern lines through the origin, along the pattern angle, at
        /// scale 1: the step to the next line and the dashes (negative: gaps, 0: dots).
        /// </summary>
        internal class PatternLine
        {
            public Vector2 Offset;
            public double[] DashPattern;
        }

        internal string Name { get; private set; }
        public double Scale { get; set; } = 1;
        public double Angle { get; set; }
        internal bool IsSolid { get; private set; }
        internal List<PatternLine> Lines { get; } = new List<PatternLine>();

        private HatchPattern(string name, bool solid)
        {
            Name = name;
            IsSolid = solid;
        }

        public static HatchPattern Solid
        {
            get { return new HatchPattern("SOLID", true); }
        }

        /// <summary>Continuous lines along the angle, 0.125 apart at scale 1.</summary>
        public static HatchPattern Line
        {
            get
            {
                HatchPattern pattern = new HatchPattern("LINE", false);
                pattern.Lines.Add(new PatternLine { Offset = new Vector2(0, 0.125), DashPattern = new double[0] });
                return pattern;
            }
        }

        /// <summary>Dots 0.0625 apart in rows 0.0625 apart, every other row shifted, at scale 1.</summary>
        public static HatchPattern Dots
        {
            get
            {
                HatchPattern pattern = new HatchPattern("DOTS", false);
                pattern.Lines.Add(new PatternLine { Offset = new Vector2(0.03125, 0.0625), DashPattern = new double[] { 0, -0.0625 } });
                return pattern;
            }
        }
    }
}
