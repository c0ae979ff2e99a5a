// Stands in for netDxf's TextAlignment: where a single-line text sits against its position.
namespace netDxf.Entities
{
    public enum TextAlignment
    {
        BaselineLeft,
        MiddleCenter
    }
}
