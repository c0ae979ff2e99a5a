// Stands in for netDxf's DimensionStyle: the look of dimensions and leaders (text height, arrow
// size, extension lines, suffix and precision of the measured value).
namespace netDxf.Tables
{
    public class DimensionStyle
    {
        internal string Name { get; private set; }
        public string DimSuffix { get; set; } = "";
        public short LengthPrecision { get; set; } = 4;
        public double TextHeight { get; set; } = 2.5;
        public double ArrowSize { get; set; } = 2.5;
        public double ExtLineExtend { get; set; } = 1.25;
        public double ExtLineOffset { get; set; } = 0.625;
        public double TextOffset { get; set; } = 0.625;

        public DimensionStyle(string name)
        {
            Name = name;
        }
    }
}
