/*
 * Holds one catalog variant: its layers, its tick for calculation and its Calculation, which are
 * saved with the project. It also holds references to the window elements shown for it, which are
 * not saved and are null after loading until they are built again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace RoadApp
{
    /// <summary>
    /// Вариант конструкции из каталога: слои, отметка для расчета и сам расчет. Элементы окна,
    /// которые строит HelperLayerGridBuilder, не сохраняются с проектом.
    /// </summary>
    [Serializable]
    public class VariantTabSheet
    {
        public string Наименование;
        public int Номер;
        public List<VariantLayerGrid> Слои = new List<VariantLayerGrid>();
        public bool Галочка;
        /// <summary>
        /// When calc is null, WordReport prints only the layer table and DiagramNDSViewModel leaves
        /// this variant out.
        /// </summary>
        public Calculation calc;
        /// <summary>Тип дополнительного слоя (с 1), 0 - слоя нет.</summary>
        public int AdditionalLayer;

        /// <summary>
        /// This is null after deserialization, so showAdditionalLayer and hideAdditionalLayer need
        /// it rebuilt first.
        /// </summary>
        [NonSerialized]
        public UserVariant userVariant;
        [NonSerialized]
        public TabItem tabItem;
        [NonSerialized]
        public ComboBox UIcmb_AdditionalLayer;
        [NonSerialized]
        public ComboBox UIcmBoxGrunt;
        [NonSerialized]
        public TextBlock UItxtBlock_МодульУпругостиГрунт;
        [NonSerialized]
        public NumericUpDown UInumericUpDown_МодульУпругости;
        [NonSerialized]
        public NumericUpDown UInumericUpDown_МодульУпругостиДопСлой;

        public VariantTabSheet Clone()
        {
            // The copy is shallow: the clone and the original share the same Слои list, calc and
            // UI elements.
            return (VariantTabSheet)MemberwiseClone();
        }

        public void showAdditionalLayer()
        {
            userVariant.gridТаб2.Visibility = Visibility.Visible;
        }

        public void hideAdditionalLayer()
        {
            // Hidden still keeps the grid's space in the layout, which Collapsed would give up.
            userVariant.gridТаб2.Visibility = Visibility.Hidden;
        }
    }
}
