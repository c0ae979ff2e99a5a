// Stands in for the entity collections of netDxf: the entities of a block in drawing order, each
// held once.
using System.Collections;
using System.Collections.Generic;
using netDxf.Entities;

namespace netDxf.Collections
{
    public class EntityCollection : IEnumerable<EntityObject>
    {
        private readonly List<EntityObject> items = new List<EntityObject>();

        /// <summary>Adds the entity at the end; false when it is null or already held.</summary>
        public bool Add(EntityObject entity)
        {
            if (entity == null || items.Contains(entity)) return false;
            items.Add(entity);
            return true;
        }

        public IEnumerator<EntityObject> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
