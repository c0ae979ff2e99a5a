// Stands in for netDxf's LinearDimension: the distance between the ends of a reference line
// measured along a direction. The file gets it drawn out: the dimension line with arrowheads,
// two extension lines and the text.
using System;
using System.Globalization;
using netDxf.Tables;

namespace netDxf.Entities
{
    public class LinearDimension : EntityObject
    {
        private readonly Vector3 firstPoint;
        private readonly Vector3 secondPoint;
        /// <summary>
        /// Distance of the dimension line from the first reference point, towards the left of
        /// the measuring direction (a negative one goes to the right).
        /// </summary>
        private readonly double offset;
        /// <summary>Measuring direction in degrees.</summary>
        private readonly double rotation;
        private readonly DimensionStyle style;
        /// <summary>Text shown instead of the measured value; "&lt;&gt;" in it stands for the value.</summary>
        public string UserText { get; set; }

        public LinearDimension(Line referenceLine, double offset, double rotation, Vector3 normal, DimensionStyle style)
        {
            firstPoint = referenceLine.StartPoint;
            secondPoint = referenceLine.EndPoint;
            this.offset = offset;
            this.rotation = rotation;
            this.style = style ?? new DimensionStyle("Standard");
        }

        private double Measurement
        {
            get
            {
                double r = rotation * Math.PI / 180;
                return Math.Abs((secondPoint.X - firstPoint.X) * Math.Cos(r) + (secondPoint.Y - firstPoint.Y) * Math.Sin(r));
            }
        }

        internal override void Write(DxfWriter writer)
        {
            double r = rotation * Math.PI / 180;
            double dx = Math.Cos(r), dy = Math.Sin(r);
            double nx = -dy, ny = dx;
            double side = offset < 0 ? -1 : 1;
            Vector3 p1 = firstPoint, p2 = secondPoint;
            // ends of the dimension line: the reference points carried onto it
            double along = (p2.X - p1.X) * dx + (p2.Y - p1.Y) * dy;
            Vector3 q1 = new Vector3(p1.X + nx * offset, p1.Y + ny * offset, 0);
            Vector3 q2 = new Vector3(q1.X + dx * along, q1.Y + dy * along, 0);

            Part(new Line(q1, q2)).Write(writer);
            ExtensionLine(writer, p1, q1);
            ExtensionLine(writer, p2, q2);
            Arrowhead(writer, q1, q2);
            Arrowhead(writer, q2, q1);

            string value = Measurement.ToString("F" + style.LengthPrecision, CultureInfo.InvariantCulture) + style.DimSuffix;
            string text = string.IsNullOrEmpty(UserText) ? value : UserText.Replace("<>", value);
            double shift = side * (style.TextOffset + style.TextHeight / 2);
            Vector3 middle = new Vector3((q1.X + q2.X) / 2 + nx * shift, (q1.Y + q2.Y) / 2 + ny * shift, 0);
            Text label = Part(new Text(text, middle, style.TextHeight));
            label.Alignment = TextAlignment.MiddleCenter;
            label.Rotation = rotation;
            label.Write(writer);
        }

        private void ExtensionLine(DxfWriter writer, Vector3 from, Vector3 to)
        {
            double length = Math.Sqrt((to.X - from.X) * (to.X - from.X) + (to.Y - from.Y) * (to.Y - from.Y));
            if (length <= style.ExtLineOffset) return;
            double ux = (to.X - from.X) / length, uy = (to.Y - from.Y) / length;
            Part(new Line(new Vector3(from.X + ux * style.ExtLineOffset, from.Y + uy * style.ExtLineOffset, 0),
                new Vector3(to.X + ux * style.ExtLineExtend, to.Y + uy * style.ExtLineExtend, 0))).Write(writer);
        }

        /// <summary>An open arrowhead at tip, its two strokes pointing back towards the other end.</summary>
        internal static void Arrowhead(DxfWriter writer, EntityObject owner, Vector3 tip, Vector3 towards, double size)
        {
            double length = Math.Sqrt((towards.X - tip.X) * (towards.X - tip.X) + (towards.Y - tip.Y) * (towards.Y - tip.Y));
            if (length == 0 || size <= 0) return;
            double a = Math.Atan2(towards.Y - tip.Y, towards.X - tip.X);
            foreach (double turn in new[] { -Math.PI / 12, Math.PI / 12 })
            {
                Vector3 end = new Vector3(tip.X + size * Math.Cos(a + turn), tip.Y + size * Math.Sin(a + turn), 0);
                owner.Part(new Line(tip, end)).Write(writer);
            }
        }

        private void Arrowhead(DxfWriter writer, Vector3 tip, Vector3 towards)
        {
            Arrowhead(writer, this, tip, towards, style.ArrowSize);
        }
    }
}
