// Stands in for netDxf's Block: a named set of entities; a document draws into its model space
// block.
using netDxf.Collections;

namespace netDxf.Blocks
{
    public class Block
    {
        public const string DefaultModelSpaceName = "*Model_Space";
        public const string DefaultPaperSpaceName = "*Paper_Space";

        public string Name { get; private set; }
        public EntityCollection Entities { get; } = new EntityCollection();

        public Block(string name)
        {
            Name = name;
        }
    }
}
