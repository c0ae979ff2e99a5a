// Stands in for netDxf's MTextFormattingOptions: formatting that MText.Write can apply to a piece
// of text. Only what the callers set is kept.
using netDxf.Tables;

namespace netDxf.Entities
{
    public class MTextFormattingOptions
    {
        public enum TextAligment
        {
            Default
        }

        public TextAligment Aligment { get; set; } = TextAligment.Default;

        public MTextFormattingOptions(TextStyle style)
        {
        }
    }
}
