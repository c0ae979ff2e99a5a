// Stands in for netDxf's DxfDocument: a drawing that entities are added to and that is saved as
// a text DXF file.
using System.IO;
using System.Text;
using netDxf.Blocks;
using netDxf.Entities;
using netDxf.Header;

namespace netDxf
{
    public class DxfDocument
    {
        public HeaderVariables DrawingVariables { get; } = new HeaderVariables();

        /// <summary>The block the entities are drawn into, in the order they were added.</summary>
        internal Block ModelSpace { get; } = new Block(Block.DefaultModelSpaceName);

        /// <summary>Adds the entity to the model space; an entity already there is left in place.</summary>
        public void AddEntity(EntityObject entity)
        {
            if (ModelSpace.Entities.Add(entity)) entity.Owner = this;
        }

        /// <summary>Writes the drawing to the file as UTF-8 text DXF (see DxfWriter).</summary>
        public void Save(string file)
        {
            File.WriteAllText(file, new DxfWriter().Write(this), new UTF8Encoding(false));
        }
    }
}
