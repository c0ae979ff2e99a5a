// Stands in for netDxf's Layer: a named drawing layer (an entry of the LAYER table).
namespace netDxf.Tables
{
    public class Layer
    {
        internal string Name { get; private set; }

        public Layer(string name)
        {
            Name = name;
        }

        public static Layer Default
        {
            get { return new Layer("0"); }
        }
    }
}
