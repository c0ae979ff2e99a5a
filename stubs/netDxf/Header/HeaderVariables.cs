// Stands in for netDxf's HeaderVariables: the drawing variables of a document.
namespace netDxf.Header
{
    public class HeaderVariables
    {
        public DxfVersion AcadVer { get; set; } = DxfVersion.AutoCad2004;
    }
}
