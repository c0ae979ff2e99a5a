using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace RoadApp
{
    /// <summary>
    /// Слой варианта, как его показывает таблица: толщина в сантиметрах и выбранный материал.
    /// </summary>
    [Serializable]
    public class VariantLayerGrid
    {
        public string Название;
        public int Толщина;
        public int idlr;
        public string shortname;
        public string fullname;
        public List<с_material> materials;
        public с_material selectedMateial;
        public int selectedMaterialId;
        public int selectedIndexMaterial;
        public int selectedIndexClassMaterial;

        [NonSerialized]
        public TextBlock UItxtBlockМодульУпругости;
    }
}
