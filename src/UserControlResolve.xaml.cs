using System.Windows;
using System.Windows.Controls;

using MahApps.Metro.Controls;

namespace RoadApp
{
    /// <summary>
    /// Логика взаимодействия для UserControlResolve.xaml
    /// </summary>
    public partial class UserControlResolve : UserControl
    {
        public VariantTabSheet varaint;
        public MainWindow context;
        HelperLayerGridBuilder helperLayer;
        public int action = 0;

        public UserControlResolve(VariantTabSheet v, MainWindow c)
        {
            varaint = v;
            context = c;
            helperLayer = new HelperLayerGridBuilder(context);
            InitializeComponent();
        }
        
        private void btnAutoSet_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnResolve_Click(object sender, RoutedEventArgs e)
        {
            
        }
        /// <summary>
        /// The handler returns while the control is still loading, so setting IsChecked in XAML
        /// does not trigger a recalculation.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            if (!checkBox.IsLoaded)
                return;

            int index = context.summary.НомерПересчитываемогоВарианта;
            // The variant comes from ВариантыОтмеченные here but from Варианты on uncheck; the
            // same index must refer to the same variant in both lists.
            VariantTabSheet variant = context.summary.ВариантыОтмеченные[index];
            variant.calc.Constr.IsAdditionalLayer = true;
            variant.AdditionalLayer = 1;
            // AdditionalLayer is 1-based and the combo index is 0-based, so layer 1 selects item
            // 0.
            variant.UIcmb_AdditionalLayer.SelectedIndex = variant.AdditionalLayer - 1;
            variant.showAdditionalLayer();
            // The layer goes into the calculation before solve; reversing these steps would solve
            // without the layer.
            context.setAdditionalLayerToVariantCalc(variant, variant.AdditionalLayer, 0.2);

            variant.calc.solve(variant.calc.Constr, context.cv);

            helperLayer.showStatusTab(variant);

        }
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            VariantTabSheet variant = context.summary.Варианты[context.summary.НомерПересчитываемогоВарианта];

            // The layer is removed and the flag cleared before solving, so the result excludes it.
            context.deleteAdditionalLayerFromVariantCalc(variant);
            variant.AdditionalLayer = 0;
            variant.calc.Constr.IsAdditionalLayer = false;
            variant.hideAdditionalLayer();
            variant.calc.solve(variant.calc.Constr, context.cv);

            helperLayer.showStatusTab(variant);
        }

    }
}
