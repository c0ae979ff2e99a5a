// Stands in for netDxf's Text: a single line of text (DXF TEXT).
using netDxf.Tables;

namespace netDxf.Entities
{
    public class Text : EntityObject
    {
        /// <summary>
        /// Value, position and height can't be changed after construction here, unlike netDxf's
        /// Text, which has setters.
        /// </summary>
        internal string Value { get; private set; }
        internal Vector3 Position { get; private set; }
        internal double Height { get; private set; }
        internal TextStyle Style { get; private set; }
        public TextAlignment Alignment { get; set; } = TextAlignment.BaselineLeft;

        /// <summary>Rotation in degrees; set by the compound entities that draw text.</summary>
        internal double Rotation { get; set; }

        public Text(string text, Vector2 position, double height)
            : this(text, new Vector3(position.X, position.Y, 0), height)
        {
        }

        public Text(string text, Vector3 position, double height)
            : this(text, position, height, TextStyle.Default)
        {
        }

        public Text(string text, Vector3 position, double height, TextStyle style)
        {
            Value = text;
            Position = position;
            // Any height is kept here, zero or negative too; netDxf's Text throws for a height not
            // above zero.
            Height = height;
            Style = style ?? TextStyle.Default;
        }

        internal override void Write(DxfWriter writer)
        {
            writer.EntityHead("TEXT", this, "AcDbText");
            writer.Point(10, Position);
            writer.Value(40, Height);
            writer.Value(1, DxfWriter.OneLine(Value, " "));
            if (Rotation != 0) writer.Value(50, Rotation);
            writer.Value(7, writer.UseStyle(Style));
            if (Alignment == TextAlignment.MiddleCenter)
            {
                writer.Value(72, 1);
                writer.Point(11, Position);
            }
            writer.Value(100, "AcDbText");
            if (Alignment == TextAlignment.MiddleCenter) writer.Value(73, 2);
        }
    }
}
