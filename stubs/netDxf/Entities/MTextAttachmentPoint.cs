// Stands in for netDxf's MTextAttachmentPoint: which point of a multiline text box sits at its
// position (values as DXF group 71 numbers them).
namespace netDxf.Entities
{
    public enum MTextAttachmentPoint
    {
        TopLeft = 1,
        TopCenter = 2,
        MiddleLeft = 4,
        MiddleCenter = 5
    }
}
