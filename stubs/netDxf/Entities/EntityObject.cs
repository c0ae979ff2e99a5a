// Stands in for netDxf's EntityObject: what every drawable entity has (layer, colour, linetype
// scale) and how it is written to a DXF file.
using netDxf.Tables;

namespace netDxf.Entities
{
    public abstract class EntityObject
    {
        public Layer Layer { get; set; } = Layer.Default;
        public AciColor Color { get; set; } = AciColor.ByLayer;
        public double LinetypeScale { get; set; } = 1;

        /// <summary>The document the entity was added to; null until then.</summary>
        internal DxfDocument Owner { get; set; }

        /// <summary>Writes the entity (or, for a compound one, the entities it consists of).</summary>
        internal abstract void Write(DxfWriter writer);

        /// <summary>Gives a part of a compound entity this entity's layer and colour.</summary>
        internal T Part<T>(T part) where T : EntityObject
        {
            part.Layer = Layer;
            part.Color = Color;
            return part;
        }
    }
}
