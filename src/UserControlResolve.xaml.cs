/*
 * Resolve panel for the variant that is being recalculated. Each handler takes the variant at
 * summary.НомерПересчитываемогоВарианта from the checked variants, changes or solves its
 * calculation, and then refreshes the status tab through HelperLayerGridBuilder. The checkbox pair
 * adds or removes the extra layer before solving again.
 */
using System;
using System.Linq;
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
        public VariantTabSheet variant;
        public MainWindow context;
        HelperLayerGridBuilder helperLayer;
        public int action = 0;

        public UserControlResolve(VariantTabSheet v, MainWindow c)
        {
            variant = v;
            context = c;
            helperLayer = new HelperLayerGridBuilder(context);
            InitializeComponent();
        }
        
        /// <summary>
        /// Raises the layer just above the subgrade (the extra layer where there is one, else the
        /// last catalog layer) until every check passes, and shows the new thickness in its spinner.
        /// </summary>
        private void btnAutoSet_Click(object sender, RoutedEventArgs e)
        {
            // Looked up again on each click from the summary rather than taken from the field, so
            // the current recalculated variant is used.
            VariantTabSheet variant = context.summary.ВариантыОтмеченные[context.summary.НомерПересчитываемогоВарианта];
            variant.calc.recomp_h(variant.calc.Constr, context.cv, 0);

            // The new height is scaled by 100 and rounded to an integer, with halves rounded to
            // even. For example, H_new 0.18 gives a thickness of 18.
            int thickness = Convert.ToInt32(variant.calc.H_new * 100);
            Grid grid = variant.userVariant.gridТаб2;
            // When there is an extra layer, only the spinners in gridТаб2 are updated and no
            // catalog layer's Толщина changes.
            if (!variant.calc.Constr.IsAdditionalLayer)
            {
                variant.Слои.Last().Толщина = thickness;
                grid = variant.userVariant.gridТаб;
            }
            // Every NumericUpDown in column 4 of the chosen grid gets the value.
            foreach (NumericUpDown spinner in grid.Children.OfType<NumericUpDown>().Where(n => Grid.GetColumn(n) == 4))
            {
                spinner.Value = thickness;
            }

            helperLayer.showStatusTab(variant);
        }

        private void btnResolve_Click(object sender, RoutedEventArgs e)
        {
            VariantTabSheet variant = context.summary.ВариантыОтмеченные[context.summary.НомерПересчитываемогоВарианта];
            variant.calc.solve(variant.calc.Constr, context.cv);
            helperLayer.showStatusTab(variant);
        }
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            // Skips the Checked event that fires while the control is still loading, so an initial
            // checked state does not add a layer or trigger a solve.
            if (!checkBox.IsLoaded)
                return;

            int index = context.summary.НомерПересчитываемогоВарианта;
            VariantTabSheet variant = context.summary.ВариантыОтмеченные[index];
            variant.calc.Constr.IsAdditionalLayer = true;
            variant.AdditionalLayer = 1;
            // The combo box is zero-based, so extra layer 1 maps to index 0.
            variant.UIcmb_AdditionalLayer.SelectedIndex = variant.AdditionalLayer - 1;
            variant.showAdditionalLayer();
            // The layer is added to the calculation with a value of 0.2 after it has been shown,
            // and the variant is solved only once that is done.
            context.setAdditionalLayerToVariantCalc(variant, variant.AdditionalLayer, 0.2);

            variant.calc.solve(variant.calc.Constr, context.cv);

            helperLayer.showStatusTab(variant);

        }
        /// <summary>
        /// Runs the reverse order of CheckBox_Checked: the layer is taken out of the calculation
        /// before the flag is cleared and the layer hidden, and then the variant is solved again.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            VariantTabSheet variant = context.summary.ВариантыОтмеченные[context.summary.НомерПересчитываемогоВарианта];

            context.deleteAdditionalLayerFromVariantCalc(variant);
            variant.AdditionalLayer = 0;
            variant.calc.Constr.IsAdditionalLayer = false;
            variant.hideAdditionalLayer();
            variant.calc.solve(variant.calc.Constr, context.cv);

            helperLayer.showStatusTab(variant);
        }

    }
}
