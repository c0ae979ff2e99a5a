// Stands in for netDxf's TextStyle: a named text style with its font (an entry of the STYLE
// table).
namespace netDxf.Tables
{
    public class TextStyle
    {
        internal string Name { get; private set; }
        internal string FontFile { get; private set; }

        public TextStyle(string name, string font)
        {
            Name = name;
            FontFile = font;
        }

        public static TextStyle Default
        {
            get { return new TextStyle("Standard", "arial.ttf"); }
        }
    }
}
