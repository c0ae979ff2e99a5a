namespace RoadApp
{
    /// <summary>
    /// One bar of the НДС comparison: the variant's name and its value at the chosen point and
    /// parameter. BarLength is the value's size scaled by DiagramNDSViewModel for drawing.
    /// </summary>
    public class NdsComparisonBar
    {
        public string Category { get; set; }
        public double Number { get; set; }
        public string NumberText { get; set; }
        public double BarLength { get; set; }
    }
}
