// Stands in for netDxf's MText: multiline text in a box of given width (DXF MTEXT); "\P" in the
// text starts a new line.
using System.Text;
using netDxf.Tables;

namespace netDxf.Entities
{
    public class MText : EntityObject
    {
        private readonly StringBuilder value = new StringBuilder();

        internal Vector3 Position { get; private set; }
        internal double Height { get; private set; }
        internal double RectangleWidth { get; private set; }
        public TextStyle Style { get; private set; }
        public MTextAttachmentPoint AttachmentPoint { get; set; } = MTextAttachmentPoint.TopLeft;

        internal string Value
        {
            get { return value.ToString(); }
        }

        public MText(Vector3 position, double height, double rectangleWidth)
            : this(position, height, rectangleWidth, TextStyle.Default)
        {
        }

        public MText(Vector3 position, double height, double rectangleWidth, TextStyle style)
        {
            Position = position;
            Height = height;
            RectangleWidth = rectangleWidth;
            Style = style ?? TextStyle.Default;
        }

        /// <summary>Appends text to what the entity already holds.</summary>
        public void Write(string text)
        {
            value.Append(text);
        }

        internal override void Write(DxfWriter writer)
        {
            writer.EntityHead("MTEXT", this, "AcDbMText");
            writer.Point(10, Position);
            writer.Value(40, Height);
            writer.Value(41, RectangleWidth);
            writer.Value(71, (int)AttachmentPoint);
            writer.Value(72, 1);
            // Text over 250 characters goes in group 3 pieces before the last piece in group 1.
            string text = DxfWriter.OneLine(Value, "\\P");
            int start = 0;
            while (text.Length - start > 250)
            {
                int length = char.IsHighSurrogate(text[start + 249]) ? 249 : 250;
                writer.Value(3, text.Substring(start, length));
                start += length;
            }
            writer.Value(1, text.Substring(start));
            writer.Value(7, writer.UseStyle(Style));
        }
    }
}
