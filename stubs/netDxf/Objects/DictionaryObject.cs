// Stands in for netDxf's DictionaryObject: a named dictionary of the OBJECTS section; a saved
// document holds its root dictionary.
using System.Collections.Generic;

namespace netDxf.Objects
{
    public class DictionaryObject
    {
        /// <summary>Entry names and the handles of the objects they point to.</summary>
        public Dictionary<string, string> Entries { get; } = new Dictionary<string, string>();
    }
}
