// Stands in for netDxf's DxfVersion: the AutoCAD release a drawing is saved for.
namespace netDxf.Header
{
    public enum DxfVersion
    {
        AutoCad2004
    }
}
