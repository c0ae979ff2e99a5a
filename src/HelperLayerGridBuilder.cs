/*
 * Builds the WPF tab pages that lay out each variant's layers in grid rows, and wires handlers
 * that write user edits back into the variant's calculation object and run its solve again.
 * showTabAfterCatalog fills tabControlVariant for every variant with selectable materials;
 * showTabVariantsAfterCalculation fills tabControlVariantРасчетКонстр for checked variants only,
 * adding an extra-layer row and a grunt row through createRowGridAdditionalLayer and
 * createRowGridGruntLayer; showTabVariantsAfterNds fills tabControlVariantNds. The
 * calculation-page handlers find their variant as
 * ВариантыОтмеченные[НомерПересчитываемогоВарианта] and call calc.solve with context.cv.
 * showStatusTab then redraws the selected tab's header icon and report boxes. Layer controls sit
 * at row i*2+4 with separators at i*2+5, the layout that insertRowToGrid creates.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Documents;

namespace RoadApp
{
    /// <summary>
    /// Each handler reads the current variant from context.summary when its event fires, so the
    /// variant shown can change between builds without the handlers being rewired.
    /// </summary>
    class HelperLayerGridBuilder
    {
        /// <summary>
        /// Window whose summary, cv value and tab controls most methods here read or write; it is
        /// set once by the constructor.
        /// </summary>
        public MainWindow context;
        private Dictionary<string, TextBox> controls = new Dictionary<string, TextBox>();


        /// <summary>
        /// Only stores the window reference; nothing is built until one of the show methods is
        /// called.
        /// </summary>
        public HelperLayerGridBuilder(MainWindow c)
        {
            this.context = c;
        }

        #region Change thickness|thickness add. layer

        /// <summary>
        /// Runs when the extra-layer thickness spinner changes. The spinner shows whole units and H
        /// stores a hundredth of that, so 25 becomes 0.25. If the variant has no calc, Constr or
        /// additionalLayer yet, the edit is dropped: nothing is stored and no solve runs.
        /// </summary>
        void TxtBoxТолщинаAdditionalLayer_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
			NumericUpDown textBox = (NumericUpDown)sender;

			// The variant comes from the checked list at НомерПересчитываемогоВарианта, so that
			// index must point at the variant whose tab holds this spinner.
			VariantTabSheet variant = context.summary.ВариантыОтмеченные[context.summary.НомерПересчитываемогоВарианта];

			if (variant.calc != null && variant.calc.Constr != null && variant.calc.Constr.additionalLayer != null)
            {
				double h = Convert.ToDouble(textBox.Value) / 100;

                // H is stored before solve because solve reads Constr; showStatusTab then
                // refreshes the header icon and the reports from the new result.
                variant.calc.Constr.additionalLayer.H = h;			               
				variant.calc.solve(variant.calc.Constr, context.cv);
                showStatusTab(variant);
            }

        }
        #endregion

        #region Change modulu for additional layer


        /// <summary>
        /// Runs when the extra-layer modulus spinner changes. The single value is written to Es,
        /// Esd and Et alike, and the same null guard as the thickness handler drops the edit when
        /// no additional layer exists.
        /// </summary>
        private void UInumericUpDown_МодульУпругостиДопСлой_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
			NumericUpDown textBox = (NumericUpDown)sender;

			VariantTabSheet variant = context.summary.ВариантыОтмеченные[context.summary.НомерПересчитываемогоВарианта];

			if (variant.calc != null && variant.calc.Constr != null && variant.calc.Constr.additionalLayer != null)
            {
				variant.calc.Constr.additionalLayer.Es = Convert.ToDouble(textBox.Value);
				variant.calc.Constr.additionalLayer.Esd = variant.calc.Constr.additionalLayer.Es;
				variant.calc.Constr.additionalLayer.Et = variant.calc.Constr.additionalLayer.Es;

				variant.calc.solve(variant.calc.Constr, context.cv);
				showStatusTab(variant);
            }
        }

        #endregion
        #region Change thickness

        /// <summary>
        /// Runs when the last catalog layer's thickness spinner changes; only that row gets a
        /// spinner. There is no null guard, so calc, Constr and lastCatalogLayer must exist. The
        /// old H is compared with the new value over 100, so an event that leaves the value
        /// unchanged runs no solve.
        /// </summary>
        void TxtBoxТолщина_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
			NumericUpDown textBox = (NumericUpDown)sender;

			VariantTabSheet v = context.summary.ВариантыОтмеченные[context.summary.НомерПересчитываемогоВарианта];

            double lastH = v.calc.Constr.lastCatalogLayer.H;
			double currentH = Convert.ToDouble(textBox.Value) / 100;

			if (lastH != currentH)
			{
                // Толщина stays in spinner units. currentH * 100 goes back through
                // Convert.ToInt32, which rounds to nearest, so 0.29 * 100 = 28.999… still gives 29
                // and not 28.
                v.Слои.Last().Толщина = Convert.ToInt32(currentH * 100);
                v.calc.Constr.lastCatalogLayer.H = currentH;

                // The flag is raised before solve runs, so the recalculation already sees it.
                v.calc.isRecomped = true;

				v.calc.solve(v.calc.Constr, context.cv);

				showStatusTab(v);
            }
        }

		#endregion

        /// <summary>
        /// Runs when the grunt modulus spinner on the calculation page changes. It writes the value
        /// to Es, Esd and Et of the last entry in Constr.Layers and solves again. Unlike the
        /// extra-layer handlers it has no null guard, so calc, Constr and a non-empty Layers are
        /// preconditions.
        /// </summary>
        void UInumericМодульУпругостиГрунт_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double?> e)
        {
			NumericUpDown textBox = (NumericUpDown)sender;

            VariantTabSheet v = context.summary.ВариантыОтмеченные[context.summary.НомерПересчитываемогоВарианта];

			v.calc.Constr.Layers.Last().Es = Convert.ToDouble(textBox.Value);
			v.calc.Constr.Layers.Last().Esd = v.calc.Constr.Layers.Last().Es;
			v.calc.Constr.Layers.Last().Et = v.calc.Constr.Layers.Last().Es;

			v.calc.solve(v.calc.Constr, context.cv);
			showStatusTab(v);
		}

        /// <summary>
        /// Runs when the extra-layer type combo changes. The combo index is zero-based and
        /// AdditionalLayer is one-based: index 2 gives selectedLayer 3, and E_add_layer[2] is
        /// loaded into the modulus spinner.
        /// </summary>
        private void cmBoxAdditionalLayer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox obj = (ComboBox)sender;

            // The builder sets SelectedIndex before the combo is in a loaded visual tree, and that
            // raises this event. Returning here keeps construction from switching the variant to
            // an extra layer and solving.
            if (!obj.IsLoaded)
                return;

            int selectedLayer = obj.SelectedIndex + 1;

            int idOfTab = context.summary.НомерПересчитываемогоВарианта;

            VariantTabSheet v = context.summary.ВариантыОтмеченные[idOfTab];

            // If the value differs, setting it raises the modulus spinner's ValueChanged handler,
            // which stores the value on the current additionalLayer and solves once before the
            // type switch below.
            v.UInumericUpDown_МодульУпругостиДопСлой.Value = CalculationCommonVariable.E_add_layer[selectedLayer - 1];

            // The construction is marked as having an extra layer before
            // setAdditionalLayerToVariantCalc and solve run.
            v.calc.Constr.IsAdditionalLayer = true;

            v.AdditionalLayer = selectedLayer;

            // The layer of the new type keeps the thickness that its spinner (column 4) shows.
            NumericUpDown thickness = v.userVariant.gridТаб2.Children.OfType<NumericUpDown>().First(n => Grid.GetColumn(n) == 4);
            // The spinner value is divided by 100 as in the thickness handler, so 20 becomes 0.2.
            context.setAdditionalLayerToVariantCalc(v,selectedLayer, Convert.ToDouble(thickness.Value) / 100);
            
            // Solve runs after the layer is set, so the result reflects the new type and
            // thickness.
            v.calc.solve(v.calc.Constr, context.cv);

            showStatusTab(v);
        }
        /// <summary>
        /// Runs when the grunt combo on the catalog page changes. The choice applies to all
        /// variants: summary.Grunt is set, and every variant's combo and modulus text are brought
        /// into line with it.
        /// </summary>
        private void UIcmBoxGrunt_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedGrunt = ((ComboBox)sender).SelectedIndex;

			context.prepareSummaryForSolve();

			context.summary.Grunt = selectedGrunt;

            //Установить в таблицу значение
            double E = context.getEGrunt(context.summary.Варианты[context.summary.ВыборВарианта], selectedGrunt);
            // E is computed once from the variant at ВыборВарианта and shown with f0, so 45.6
            // reads 46; the loop below gives every variant the same text.
            context.summary.Варианты[context.summary.ВыборВарианта].UItxtBlock_МодульУпругостиГрунт.Text = $"{E:f0}";


            for (int i = 0; i < context.summary.Варианты.Count; i++)
            {
                // Setting SelectedIndex on another variant's combo raises this same handler for
                // that combo. The nested run sets the same index everywhere, and combos already at
                // that index raise no further change, so the re-entry ends.
                context.summary.Варианты[i].UIcmBoxGrunt.SelectedIndex = selectedGrunt;

                context.summary.Варианты[i].UItxtBlock_МодульУпругостиГрунт.Text = $"{E:f0}";
            }

			// Solving is enabled only when an entry other than the first (index 0) is chosen.
			context.summary.SolveIsActive = selectedGrunt != 0;
		}

        /// <summary>
        /// Строим строку одного слоя
        /// </summary>
        /// <param name="countRows"></param>
        /// <param name="collection"></param>
        /// <param name="header"></param>
        public void insertRowToGrid(int countRows,RowDefinitionCollection collection,bool header = false)
        {

            // Existing rows are cleared so a rebuild does not stack rows onto an old layout. With
            // header set, four rows come first, at indices 0 to 3: a zero-height row, an auto row,
            // a 50-pixel row and another auto row.
            collection.Clear();

            if (header)
            {
                RowDefinition row1 = new RowDefinition();
                row1.Height = new GridLength(0, GridUnitType.Pixel);
                collection.Add(row1);

                RowDefinition row = new RowDefinition();
                row.Height = GridLength.Auto;
                collection.Add(row);

                RowDefinition row2 = new RowDefinition();
                row2.Height = new GridLength(50, GridUnitType.Pixel);
                collection.Add(row2);

                RowDefinition row3 = new RowDefinition();
                row3.Height = GridLength.Auto;
                collection.Add(row3);
 
            }
            // Each layer then adds a content row with MinHeight 40 and an auto row for its
            // separator. For countRows 2 with header the grid gets 8 rows: layers at 4 and 6 and
            // separators at 5 and 7, matching the i*2+4 and i*2+5 placement the tab builders use.
            // Without header the layer rows start at 0.
            for (int i = 0; i < countRows; i++)
            {
                RowDefinition row = new RowDefinition();
                row.MinHeight = 40;
                collection.Add(row);

                RowDefinition row1 = new RowDefinition();
                row1.Height = GridLength.Auto;
                collection.Add(row1);
            }
                
        }

        /// <summary>
        /// Builds the single extra-layer row in row 0 of the given grid: column 0 holds the number,
        /// 2 the name, 4 the thickness spinner, 6 the picture, 8 the type combo and 10 the modulus
        /// spinner or fixed text.
        /// </summary>
        public void createRowGridAdditionalLayer(VariantTabSheet variant,Grid grid,bool editableEs = true)
        {
            // The grid is left hidden; this method never makes it visible.
            grid.Visibility = Visibility.Hidden;

            // The row is numbered after the catalog layers, so a variant with 3 layers shows 4.
            TextBlock textBlock0 = new TextBlock { Text = $"{(variant.Слои.Count+1)}", HorizontalAlignment = HorizontalAlignment.Center };
            Grid.SetRow(textBlock0, 0);
            Grid.SetColumn(textBlock0, 0);

            TextBlock textBlock1 = new TextBlock { Text = "Дополнительный слой основания",TextWrapping = TextWrapping.Wrap, Padding = new Thickness(3, 0, 0, 3) };
            Grid.SetRow(textBlock1, 0);
            Grid.SetColumn(textBlock1, 2);

            NumericUpDown МодульУпругостиДопСлой = new NumericUpDown();
            TextBlock textBlockNotEditableНаименование = new TextBlock();

            if (editableEs)
            {
                // With AdditionalLayer 0, so no type chosen yet, Math.Max picks entry 0; a value
                // of 3 picks entry 2. An existing additionalLayer's Es takes precedence over the
                // table value.
                double E = CalculationCommonVariable.E_add_layer[Math.Max(0, variant.AdditionalLayer - 1)];

                if (variant.calc != null && variant.calc.Constr != null && variant.calc.Constr.additionalLayer != null)
                    E = variant.calc.Constr.additionalLayer.Es;

                МодульУпругостиДопСлой.Value = E;
                МодульУпругостиДопСлой.Height = 40;
                МодульУпругостиДопСлой.HorizontalAlignment = HorizontalAlignment.Stretch;
                МодульУпругостиДопСлой.VerticalAlignment = VerticalAlignment.Center;
                МодульУпругостиДопСлой.TextAlignment = TextAlignment.Center;
                МодульУпругостиДопСлой.Minimum = 1;
                // Value is set before the handler is attached, so filling in the initial modulus
                // does not trigger a solve.
                МодульУпругостиДопСлой.ValueChanged += UInumericUpDown_МодульУпругостиДопСлой_ValueChanged;
                // Stored on the variant so cmBoxAdditionalLayer_SelectionChanged can load a new
                // type's default modulus into it.
                variant.UInumericUpDown_МодульУпругостиДопСлой = МодульУпругостиДопСлой;
                Grid.SetRow(МодульУпругостиДопСлой, 0);
                Grid.SetColumn(МодульУпругостиДопСлой, 10);
            }
            else {
                // With editableEs false the column shows fixed text instead of a spinner, and the
                // variant's modulus spinner reference is not assigned.
                textBlockNotEditableНаименование.Text = "Определяется\nрасчетом";
                textBlockNotEditableНаименование.TextAlignment = TextAlignment.Center;
                Grid.SetRow(textBlockNotEditableНаименование, 0);
                Grid.SetColumn(textBlockNotEditableНаименование, 10);
            }
         

            // Thickness defaults to 20. Otherwise it shows the stored H times 100, rounded by
            // Convert.ToInt32, so H 0.35 gives 35.
            var thicknessCm = 20;
            if (variant.calc != null && variant.calc.Constr != null && variant.calc.Constr.additionalLayer != null)
                thicknessCm = Convert.ToInt32(variant.calc.Constr.additionalLayer.H * 100);

			NumericUpDown textBox = new NumericUpDown();
            textBox.Value = thicknessCm;
            textBox.Minimum = 1;
            textBox.HorizontalAlignment = HorizontalAlignment.Stretch;
            textBox.TextAlignment = TextAlignment.Center;
            textBox.MinHeight = 40;
            textBox.VerticalAlignment = VerticalAlignment.Center;
            // Attached after Value is set, so the initial thickness does not run a solve.
            textBox.ValueChanged += TxtBoxТолщинаAdditionalLayer_ValueChanged;
            
            Grid.SetRow(textBox, 0);
            // cmBoxAdditionalLayer_SelectionChanged finds this spinner as the NumericUpDown in
            // column 4 of gridТаб2. The modulus spinner sits in column 10, so moving this one
            // breaks that lookup.
            Grid.SetColumn(textBox, 4);

            //pic
            string textImage = $"layers/layer_1.png";
            var pic = new System.Windows.Controls.Image();
            BitmapImage imgsrc = new BitmapImage();
            imgsrc.BeginInit();
            // The pack URI loads the picture from the RoadApp assembly's resources; every
            // extra-layer row uses layer_1.png whatever its type.
            imgsrc.UriSource = new Uri("pack://application:,,,/RoadApp;Component/" + textImage);
            imgsrc.EndInit();
            pic.Source = imgsrc;
            Grid.SetRow(pic, 0);
            Grid.SetColumn(pic, 6);

            //comboBox
            ComboBox comboBox1 = new ComboBox();
            for (int n = 0; n < Globals.ДополнительныйСлой.Length; n++)
            {
                comboBox1.Items.Add(Globals.ДополнительныйСлой[n]);
            }
            // The handler is attached before SelectedIndex is set below, so that assignment does
            // raise it; the IsLoaded check in the handler keeps it from solving.
            comboBox1.SelectionChanged += new SelectionChangedEventHandler(cmBoxAdditionalLayer_SelectionChanged);


            comboBox1.Height = 40;
            // The handler stores SelectedIndex + 1 into AdditionalLayer.
            comboBox1.SelectedIndex = Math.Max(0, variant.AdditionalLayer - 1);
            variant.UIcmb_AdditionalLayer = comboBox1;
            Grid.SetRow(comboBox1, 0);
            Grid.SetColumn(comboBox1, 8);

            // Children are added only after every control is configured. The modulus column gets
            // either the spinner or the fixed text, never both.
            grid.Children.Add(textBlock0);
            grid.Children.Add(textBlock1);
            grid.Children.Add(textBox);
            grid.Children.Add(pic);
            grid.Children.Add(comboBox1);
            if (editableEs)
            {
                grid.Children.Add(МодульУпругостиДопСлой);
            }
            else {
                grid.Children.Add(textBlockNotEditableНаименование);
            }
             
        }

        /// <summary>
        /// Builds the grunt row in row 0 of the given grid. editableCmb chooses between a combo
        /// over Globals.Грунты and a plain text block, and editableEs chooses between a modulus
        /// spinner and read-only text. The catalog page calls it with (true, false) and the
        /// calculation page with (false, true).
        /// </summary>
        public void createRowGridGruntLayer(VariantTabSheet variant, Grid grid, bool editableCmb = false, bool editableEs = false)
        {
            BrushConverter bc = new BrushConverter();
			// One background colour marks the grunt cells in both branches.
			string color = $"#FFF2B5";

			TextBlock textBlock1 = new TextBlock { Text = $"Грунт", TextWrapping = TextWrapping.Wrap, Padding = new Thickness(3, 0, 0, 3) };
            Grid.SetRow(textBlock1, 0);
            Grid.SetColumn(textBlock1, 2);

            grid.Children.Add(textBlock1);
            NumericUpDown МодульУпругостиГрунт = new NumericUpDown();
            TextBlock textBlockНеРедактируемыйМодульУпругостиГрунт = new TextBlock();

            //picture
            string textImage = $"layers/grunt.png";
            var pic = new System.Windows.Controls.Image();
            BitmapImage imgsrc = new BitmapImage();
            imgsrc.BeginInit();
            imgsrc.UriSource = new Uri("pack://application:,,,/RoadApp;Component/" + textImage);
            imgsrc.EndInit();
            pic.Source = imgsrc;
            Grid.SetRow(pic, 0);
            Grid.SetColumn(pic, 6);
            grid.Children.Add(pic);

            //comboBox
            ComboBox comboBox1 = new ComboBox();

            if (editableCmb)
            {
                for (int n = 0; n < Globals.Грунты.Length; n++)
                {
                    comboBox1.Items.Add(Globals.Грунты[n]);
                }
               
                comboBox1.Background = (Brush)bc.ConvertFrom(color);

				// The combo shows summary.Grunt when a summary exists, otherwise the first entry.
				// SelectedIndex is set before the handler is attached, so the initial selection
				// does not run UIcmBoxGrunt_SelectionChanged.
				if (context.summary != null)
				{
					comboBox1.SelectedIndex = context.summary.Grunt;
				}
				else comboBox1.SelectedIndex = 0; 

                comboBox1.SelectionChanged += new SelectionChangedEventHandler(UIcmBoxGrunt_SelectionChanged);
                // Kept on the variant so UIcmBoxGrunt_SelectionChanged can bring every variant's
                // combo to the same grunt.
                variant.UIcmBoxGrunt = comboBox1;
                Grid.SetRow(comboBox1, 0);
                Grid.SetColumn(comboBox1, 8);
                grid.Children.Add(comboBox1);
            }
            else {

                var rectTextBlock = new TextBlock();
                // This branch reads context.summary.Grunt with no null check, so it needs a
                // summary and a Grunt index within Globals.Грунты.
                rectTextBlock.Text = Globals.Грунты[context.summary.Grunt];
                rectTextBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
                rectTextBlock.VerticalAlignment = VerticalAlignment.Center;
                rectTextBlock.TextAlignment = TextAlignment.Left;
                rectTextBlock.Background = (Brush)bc.ConvertFrom(color);
                rectTextBlock.TextWrapping = TextWrapping.Wrap;
                rectTextBlock.Padding = new Thickness(3, 0, 0, 3);


                Grid.SetRow(rectTextBlock, 0);
                Grid.SetColumn(rectTextBlock, 8);
                grid.Children.Add(rectTextBlock);
            }


            // The default modulus comes from getEGrunt, rounded to a whole number. If the
            // calculation already has layers, the last layer's Es replaces it, converted with
            // rounding to nearest. getEGrunt is called before that check, so it also needs
            // context.summary.
            int lastE = Convert.ToInt32(Math.Round(context.getEGrunt(variant, context.summary.Grunt)));

            if (variant.calc != null && variant.calc.Constr != null && variant.calc.Constr.Layers != null)
                lastE = Convert.ToInt32(variant.calc.Constr.Layers.Last().Es);

            if (editableEs)
            {
                // Value is set before ValueChanged is attached, so the initial fill triggers no
                // solve.
                МодульУпругостиГрунт.Value = lastE;
                МодульУпругостиГрунт.Minimum = 1;
                МодульУпругостиГрунт.MinHeight = 40;
                МодульУпругостиГрунт.Padding = new Thickness(0, 12, 0, 0);
                МодульУпругостиГрунт.VerticalAlignment = VerticalAlignment.Center;
                МодульУпругостиГрунт.TextAlignment = TextAlignment.Center;
                МодульУпругостиГрунт.Background = (Brush)bc.ConvertFrom(color);
                МодульУпругостиГрунт.ValueChanged += UInumericМодульУпругостиГрунт_ValueChanged;
                Grid.SetRow(МодульУпругостиГрунт, 0);
                Grid.SetColumn(МодульУпругостиГрунт, 10);

                Grid.SetRow(МодульУпругостиГрунт, 0);
                Grid.SetColumn(МодульУпругостиГрунт, 10);
                grid.Children.Add(МодульУпругостиГрунт);
                variant.UInumericUpDown_МодульУпругости = МодульУпругостиГрунт;
            }
            else {
                textBlockНеРедактируемыйМодульУпругостиГрунт.Text = $"{lastE}";
                МодульУпругостиГрунт.MinHeight = 40;
                textBlockНеРедактируемыйМодульУпругостиГрунт.VerticalAlignment = VerticalAlignment.Center;
                textBlockНеРедактируемыйМодульУпругостиГрунт.TextAlignment = TextAlignment.Center;

                // Stored so UIcmBoxGrunt_SelectionChanged can rewrite the shown modulus when the
                // grunt changes.
                variant.UItxtBlock_МодульУпругостиГрунт = textBlockНеРедактируемыйМодульУпругостиГрунт;

                Grid.SetRow(textBlockНеРедактируемыйМодульУпругостиГрунт, 0);
                Grid.SetColumn(textBlockНеРедактируемыйМодульУпругостиГрунт, 10);
                grid.Children.Add(textBlockНеРедактируемыйМодульУпругостиГрунт);
            }

            // The grid becomes visible only once its children are in place.
            grid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Runs when a grade combo changes; these exist only for layers whose material has matBase
        /// 2. Tag carries the layer's row index. For matBase 2, index 0 sets mat to 2 and index 1
        /// sets mat to 3, and any other case leaves mat alone. The index is always saved as
        /// selectedIndexClassMaterial, so a rebuild restores it.
        /// </summary>
        private void cmBoxMaterialTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectedMtBase = ((ComboBox)sender).SelectedIndex;
            int idOfLrInTab = Convert.ToInt32(((ComboBox)sender).Tag);

            // The variant is the one at ВыборВарианта in Варианты, not the checked list that the
            // calculation handlers use.
            int mtBase = context.summary.Варианты[context.summary.ВыборВарианта].Слои[idOfLrInTab].selectedMateial.matBase;

            if (mtBase == 2 && selectedMtBase == 0)//в щебеночном слое выбралм М1
            {
                context.summary.Варианты[context.summary.ВыборВарианта].Слои[idOfLrInTab].selectedMateial.mat = 2;
            }
            if (mtBase == 2 && selectedMtBase == 1)//в щебеночном слое выбралм М2
            {
                context.summary.Варианты[context.summary.ВыборВарианта].Слои[idOfLrInTab].selectedMateial.mat = 3;
            }

            context.summary.Варианты[context.summary.ВыборВарианта].Слои[idOfLrInTab].selectedIndexClassMaterial = selectedMtBase;


        }

        #region Single selection in checkboxes

        /// <summary>
        /// Handles both Checked and Unchecked. The variant index comes from the hidden TextBox, the
        /// third child of the header StackPanel, which holds Номер. Номер 3 gives index 2 into
        /// Варианты, so Номер must equal the position plus one and the header children must stay in
        /// the order showTabAfterCatalog adds them.
        /// </summary>
        private void галочка_Checked(object sender, RoutedEventArgs e)
        {
            int id = Convert.ToInt32(((TextBox)((StackPanel)((CheckBox)sender).Parent).Children[2]).Text) - 1;

            // IsChecked is a bool?, so an indeterminate (null) state counts as unchecked.
            if (((CheckBox)sender).IsChecked == true)
            {
                context.summary.Варианты[id].Галочка = true;
            }
            else
            {
                context.summary.Варианты[id].Галочка = false;
            }
        }

        #endregion

        /// <summary>
        /// Runs when a layer's material combo changes. The items were added from materials in
        /// order, so SelectedIndex indexes materials directly. Both id fields get the same index,
        /// and the modulus text stored on the layer is refreshed to the new e10.
        /// </summary>
        private void cmBoxМатериалы_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectedMaterial = ((ComboBox)sender).SelectedIndex;
            int idOfLrInTab = Convert.ToInt32(((ComboBox)sender).Tag);

            var variant = context.summary.Варианты[context.summary.ВыборВарианта];

            variant.Слои[idOfLrInTab].selectedMaterialId = selectedMaterial;
            variant.Слои[idOfLrInTab].selectedIndexMaterial = selectedMaterial;
            variant.Слои[idOfLrInTab].selectedMateial = variant.Слои[idOfLrInTab].materials[selectedMaterial];
			variant.Слои[idOfLrInTab].UItxtBlockМодульУпругости.Text = $"{variant.Слои[idOfLrInTab].selectedMateial.e10}";

		}

        /// <summary>
        /// Rebuilds the catalog tabs from scratch for every variant in Варианты, checked or not. An
        /// empty list yields one tab with an error control, selected at index 0.
        /// </summary>
        public void showTabAfterCatalog()
        {
            context.tabControlVariant.Items.Clear();

            if (context.summary.Варианты.Count == 0)
            {
                TabItem tabItem = new TabItem();
                tabItem.Header = $"Нет вариантов";
                tabItem.MinWidth = 100;
                tabItem.Content = new UserControlError();
                context.tabControlVariant.Items.Add(tabItem);
                context.tabControlVariant.SelectedIndex = 0;
            }
            else
            {
                foreach (VariantTabSheet v in context.summary.Варианты)
                {
                    TabItem tabItem = new TabItem();

                    TextBlock text = new TextBlock { Text = $"Вариант {v.Номер}" };

                    CheckBox checkBox1 = new CheckBox();
                    // IsChecked is restored before Checked and Unchecked are attached, so the
                    // saved state does not fire галочка_Checked.
                    checkBox1.IsChecked = v.Галочка;

                    TextBox txtBoxIdhide = new TextBox { Text = $"{v.Номер}", Visibility = Visibility.Hidden };

                    checkBox1.Checked += галочка_Checked;
                    checkBox1.Unchecked += галочка_Checked;

                    // Header children go in the order text, checkbox, hidden TextBox;
                    // галочка_Checked depends on the TextBox being at Children[2].
                    StackPanel sp = new StackPanel { Orientation = Orientation.Horizontal };

                    sp.Children.Add(text);
                    sp.Children.Add(checkBox1);
                    sp.Children.Add(txtBoxIdhide);

                    tabItem.Header = sp;

                    tabItem.MinWidth = 100;

                    UserVariant userControl = new UserVariant();
                    v.userVariant = userControl;

                    // Four header rows plus two rows per layer: each layer's controls go to row
                    // i*2+4 and its separator to i*2+5.
                    insertRowToGrid(v.Слои.Count, userControl.gridТаб.RowDefinitions, true);

                    for (int i = 0; i < v.Слои.Count; i++)
                    {
                        // txtInfo gets the same name on every pass; with no layers it is never
                        // set.
                        userControl.txtInfo.Text = v.Наименование;

                        TextBlock textBlock1 = new TextBlock { Text = $"{v.Слои[i].idlr}", HorizontalAlignment = HorizontalAlignment.Center };
                        Grid.SetRow(textBlock1, i * 2 + 4);
                        TextBlock textBlock2 = new TextBlock { Text = $"{v.Слои[i].Название}", TextWrapping = TextWrapping.Wrap, Padding = new Thickness(3, 0, 0, 3) };
                        Grid.SetRow(textBlock2, i * 2 + 4);
                        Grid.SetColumn(textBlock2, 2);

                        TextBlock textBlock3 = new TextBlock { Text = $"{v.Слои[i].Толщина}", HorizontalAlignment = HorizontalAlignment.Center };
                        Grid.SetRow(textBlock3, i * 2 + 4);
                        Grid.SetColumn(textBlock3, 4);

                        //pic
                        string textImage = $"layers/layer_{v.Слои[i].idlr}.png";
                        var pic = new System.Windows.Controls.Image();
                        BitmapImage imgsrc = new BitmapImage();
                        imgsrc.BeginInit();
                        imgsrc.UriSource = new Uri("pack://application:,,,/RoadApp;Component/" + textImage);
                        imgsrc.EndInit();
                        pic.Source = imgsrc;
                        Grid.SetRow(pic, i * 2 + 4);
                        Grid.SetColumn(pic, 6);



                        //comboBox2
                        TextBlock textBlock4 = new TextBlock { Text = $"{v.Слои[i].shortname}",ToolTip = v.Слои[i].shortname,  TextWrapping = TextWrapping.Wrap, Padding = new Thickness(3, 0, 0, 3) };
                        ComboBox comboBox2 = new ComboBox();
                        // Layers whose selected material has matBase 2 get a two-grade combo in
                        // column 8; all others get the plain shortname text.
                        if (v.Слои[i].selectedMateial.matBase == 2)
                        {
                            comboBox2.Items.Add($"{v.Слои[i].shortname} (Марка I)");
                            comboBox2.Items.Add($"{v.Слои[i].shortname} (Марка II)");
                            // Tag holds the row index that cmBoxMaterialTypes_SelectionChanged
                            // uses to find the layer. SelectedIndex is restored before the handler
                            // is attached.
                            comboBox2.Tag = i;
                            comboBox2.SelectedIndex = v.Слои[i].selectedIndexClassMaterial;
                            comboBox2.SelectionChanged += cmBoxMaterialTypes_SelectionChanged;
                            Grid.SetRow(comboBox2, i * 2 + 4);
                            Grid.SetColumn(comboBox2, 8);

                        }
                        else
                        {
                            Grid.SetRow(textBlock4, i * 2 + 4);
                            Grid.SetColumn(textBlock4, 8);
                        }

                        //материалы
                        ComboBox comboBox1 = new ComboBox();
                        // With materials null the combo stays empty.
                        if (v.Слои[i].materials != null)
                            for (int n = 0; n < v.Слои[i].materials.Count; n++)
                            {

                                ComboBoxItem item = new ComboBoxItem()
                                {
                                    Content = v.Слои[i].materials[n].nm,
                                    ToolTip = new TextBlock
                                    {
                                        Text = v.Слои[i].materials[n].ima,
                                        Background = (Brush)(new BrushConverter().ConvertFromString("#41b1e1")),
                                        Foreground = (Brush)(new BrushConverter().ConvertFromString("#ffffff")),
                                        Padding = new Thickness(5)

                                    },

                                };

                                comboBox1.Items.Add(item);

                            }

                        comboBox1.Tag = i;
                        // Restored before cmBoxМатериалы_SelectionChanged is attached, so a
                        // rebuild does not rewrite the layer's selection.
                        comboBox1.SelectedIndex = v.Слои[i].selectedIndexMaterial;
                        comboBox1.SelectionChanged += cmBoxМатериалы_SelectionChanged;
                        Grid.SetRow(comboBox1, i * 2 + 4);
                        Grid.SetColumn(comboBox1, 10);

                        //Модуль упругости
                        TextBlock textBlockМодульУпругости = new TextBlock { Text = $"{v.Слои[i].selectedMateial.e10:f0}", HorizontalAlignment = HorizontalAlignment.Center };
                        // Kept on the layer so cmBoxМатериалы_SelectionChanged can update this
                        // text.
                        v.Слои[i].UItxtBlockМодульУпругости = textBlockМодульУпругости;
                        Grid.SetRow(textBlockМодульУпругости, i * 2 + 4);
                        Grid.SetColumn(textBlockМодульУпругости, 12);

                        //separator
                        GridSplitter gridSplitter = new GridSplitter { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch, ShowsPreview = false, IsEnabled = false, Height = 2 };
                        Grid.SetRow(gridSplitter, i * 2 + 5);
                        Grid.SetColumnSpan(gridSplitter, 13);

                        userControl.gridТаб.Children.Add(textBlock1);
                        userControl.gridТаб.Children.Add(textBlock2);
                        userControl.gridТаб.Children.Add(textBlock3);
                        userControl.gridТаб.Children.Add(pic);
                        if (v.Слои[i].selectedMateial.matBase == 2)//для щебеночного слоя
                        {
                            userControl.gridТаб.Children.Add(comboBox2);
                        }
                        else
                        {
                            userControl.gridТаб.Children.Add(textBlock4);
                        }
                        userControl.gridТаб.Children.Add(comboBox1);
                        userControl.gridТаб.Children.Add(textBlockМодульУпругости);
                        userControl.gridТаб.Children.Add(gridSplitter);

                    }

                    // The catalog page gets an editable grunt combo and a read-only modulus.
                    createRowGridGruntLayer(v, userControl.gridТаб3, true, false);

                    // The vertical separators span the header and layer rows. gdSp1 and gdSp2 get
                    // Слои.Count*2+5 rows and the other three Count*2+3, so 3 layers give 11 and
                    // 9.
                    Grid.SetRowSpan(userControl.gdSp1, v.Слои.Count * 2 + 5);
                    Grid.SetRowSpan(userControl.gdSp2, v.Слои.Count * 2 + 5);
                    Grid.SetRowSpan(userControl.gdSp3, v.Слои.Count * 2 + 3);
                    Grid.SetRowSpan(userControl.gdSp4, v.Слои.Count * 2 + 3);
                    Grid.SetRowSpan(userControl.gdSp5, v.Слои.Count * 2 + 3);

                    tabItem.Content = userControl;

                    context.tabControlVariant.Items.Add(tabItem);
                }
            }
        }

        /// <summary>
        /// Построение вариантов в первой таблице на надвижке, с учетом результатов расчетов.
        /// </summary>
        public void showTabVariantsAfterCalculation(int indexActiveTab = 0)
        {
            
            // Only checked variants get a tab, so indexActiveTab and the tab positions count
            // checked variants only.
            List<VariantTabSheet> list = context.summary.Варианты;

            context.tabControlVariantРасчетКонстр.Items.Clear();
            if (list.Count != 0)
            {
                // Reset to 0 on each rebuild. The handlers read ВариантыОтмеченные at this index,
                // so it must match the selected tab's variant before they fire.
                context.summary.НомерПересчитываемогоВарианта = 0;
                ComboBox comboBox2 = new ComboBox();
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].Галочка)
                    {
                        TabItem tabItem = new TabItem();


                        tabItem.Header = $"Вариант {i + 1} - не прошел";
                        tabItem.MinWidth = 100;


                        StackPanel sp = new StackPanel { Orientation = Orientation.Horizontal };

                        TextBlock text = new TextBlock();
                        text.Text = $"Вариант {i + 1}  ";

                        // A passing variant shows check.png at 17×11 and a failing one shows
                        // close.png at 11×11.
                        System.Windows.Controls.Image pic = new System.Windows.Controls.Image();
                        pic.Width = 17;
                        if (!list[i].calc.isSuccess)
                            pic.Width = 11;

                        pic.Height = 11;

                        pic.Margin = new Thickness(0);

                        pic.VerticalAlignment = VerticalAlignment.Center;
                        //pic
                        string textImage = $"";
                        if (list[i].calc.isSuccess)
                            textImage = $"layers/check.png";
                        else
                            textImage = $"layers/close.png";//нет 

                        BitmapImage imgsrc = new BitmapImage();
                        imgsrc.BeginInit();
                        imgsrc.UriSource = new Uri("pack://application:,,,/RoadApp;Component/" + textImage, UriKind.RelativeOrAbsolute);
                        imgsrc.EndInit();
                        pic.Source = imgsrc;


                        sp.Children.Add(text);
                        sp.Children.Add(pic);


                        tabItem.Header = sp;

                        StackPanel sp1 = new StackPanel();
                        sp1.Orientation = Orientation.Horizontal;
                        tabItem.Content = sp1;

                        list[i].tabItem = tabItem;

                        UserVariant userControl = new UserVariant();

                        list[i].userVariant = userControl;

                        insertRowToGrid(list[i].Слои.Count, userControl.gridТаб.RowDefinitions, true);

                        userControl.txtInfo.Text = list[i].Наименование;

                        for (int j = 0; j < list[i].Слои.Count; j++)
                        {


                            TextBlock textBlock1 = new TextBlock { Text = $"{list[i].Слои[j].idlr}", HorizontalAlignment = HorizontalAlignment.Center };
                            Grid.SetRow(textBlock1, j * 2 + 4);
                            TextBlock textBlock2 = new TextBlock { Text = $"{list[i].Слои[j].Название}", TextWrapping = TextWrapping.Wrap, Padding = new Thickness(3, 0, 0, 3) };
                            Grid.SetRow(textBlock2, j * 2 + 4);
                            Grid.SetColumn(textBlock2, 2);

                            TextBlock textBlock3 = new TextBlock { };
                            //неизменный слой
                            NumericUpDown numericUpDown3 = new NumericUpDown { };
                            // Only the last layer gets an editable thickness spinner, wired to
                            // TxtBoxТолщина_ValueChanged; earlier layers show fixed text.
                            bool isLastLayer = j == list[i].Слои.Count - 1;
                            if (isLastLayer)
                            {
                                // Value is set before ValueChanged is attached, so building the
                                // row runs no solve.
                                numericUpDown3.Value = list[i].Слои[j].Толщина;
                                numericUpDown3.MinHeight = 40;
                                numericUpDown3.Padding = new Thickness(0, 12, 0, 0);
                                numericUpDown3.VerticalAlignment = VerticalAlignment.Center;
                                numericUpDown3.HorizontalAlignment = HorizontalAlignment.Stretch;
                                numericUpDown3.TextAlignment = TextAlignment.Center;
                                numericUpDown3.Minimum = 1;
                                numericUpDown3.ValueChanged += TxtBoxТолщина_ValueChanged;
                                Grid.SetRow(numericUpDown3, j * 2 + 4);
                                Grid.SetColumn(numericUpDown3, 4);
                            }
                            else
                            {
                                textBlock3.Text = $"{list[i].Слои[j].Толщина}";
                                textBlock3.HorizontalAlignment = HorizontalAlignment.Center;
                                Grid.SetRow(textBlock3, j * 2 + 4);
                                Grid.SetColumn(textBlock3, 4);
                            }


                            //pic
                            string layerTextImage = $"layers/layer_{list[i].Слои[j].idlr}.png";
                            var layerPic = new System.Windows.Controls.Image();
                            BitmapImage layerImgsrc = new BitmapImage();
                            layerImgsrc.BeginInit();
                            layerImgsrc.UriSource = new Uri("pack://application:,,,/RoadApp;Component/" + layerTextImage);
                            layerImgsrc.EndInit();
                            layerPic.Source = layerImgsrc;
                            Grid.SetRow(layerPic, j * 2 + 4);
                            Grid.SetColumn(layerPic, 6);



                            //comboBox2
                            TextBlock textBlock4 = new TextBlock { Text = $"{list[i].Слои[j].shortname}",ToolTip = $"{list[i].Слои[j].shortname}", TextWrapping = TextWrapping.Wrap, Padding = new Thickness(3, 0, 0, 3) };
                            Grid.SetRow(textBlock4, j * 2 + 4);
                            Grid.SetColumn(textBlock4, 8);

                            // Material name and modulus come from materials[selectedMaterialId],
                            // the index that cmBoxМатериалы_SelectionChanged saves on the catalog
                            // page.
                            TextBlock textBlock5 = new TextBlock { Text = $"{list[i].Слои[j].materials[list[i].Слои[j].selectedMaterialId].nm}", ToolTip = $"{list[i].Слои[j].materials[list[i].Слои[j].selectedMaterialId].nm}", TextAlignment = TextAlignment.Left, TextWrapping = TextWrapping.Wrap , Padding = new Thickness(3, 0, 0, 3) };

                            Grid.SetRow(textBlock5, j * 2 + 4);
                            Grid.SetColumn(textBlock5, 10);

                            GridSplitter gridSplitter = new GridSplitter { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch, ShowsPreview = false, IsEnabled = false, Height = 2 };
                            Grid.SetRow(gridSplitter, j * 2 + 5);
                            Grid.SetColumnSpan(gridSplitter, 13);

                            double E = list[i].Слои[j].materials[list[i].Слои[j].selectedMaterialId].e10;

                            TextBlock textBlock6 = new TextBlock();
                            textBlock6.Text = $"{E}";
                            textBlock6.VerticalAlignment = VerticalAlignment.Center;
                            textBlock6.HorizontalAlignment = HorizontalAlignment.Center;
                            textBlock6.TextAlignment = TextAlignment.Center;
                            Grid.SetRow(textBlock6, j * 2 + 4);
                            Grid.SetColumn(textBlock6, 12);

                            userControl.gridТаб.Children.Add(textBlock1);
                            userControl.gridТаб.Children.Add(textBlock2);
                            if (isLastLayer)
                            {
                                userControl.gridТаб.Children.Add(numericUpDown3);
                            }
                            else {
                                userControl.gridТаб.Children.Add(textBlock3);
                            }
                          
                            userControl.gridТаб.Children.Add(layerPic);
                            userControl.gridТаб.Children.Add(textBlock4);
                            userControl.gridТаб.Children.Add(textBlock5);
                            userControl.gridТаб.Children.Add(textBlock6);

                            userControl.gridТаб.Children.Add(gridSplitter);

                        }

                        // The extra-layer row is built with an editable modulus; the grunt row
                        // gets a read-only type and an editable modulus.
                        createRowGridAdditionalLayer(list[i], userControl.gridТаб2,true);
                        createRowGridGruntLayer(list[i], userControl.gridТаб3, false, true);

                        tabItem.Content = userControl;

                        context.tabControlVariantРасчетКонстр.Items.Add(tabItem);

                        Grid.SetRowSpan(userControl.gdSp1, list[i].Слои.Count * 2 + 5);
                        Grid.SetRowSpan(userControl.gdSp2, list[i].Слои.Count * 2 + 5);
                        Grid.SetRowSpan(userControl.gdSp3, list[i].Слои.Count * 2 + 3);
                        Grid.SetRowSpan(userControl.gdSp4, list[i].Слои.Count * 2 + 3);
                        Grid.SetRowSpan(userControl.gdSp5, list[i].Слои.Count * 2 + 3);

                        //Настраиваем умный радиобаттон	
                        UserControlResolve userControlResolve = new UserControlResolve(list[i],context);
                        // Each variant gets its own UserControlResolve in the scenario panel,
                        // which is set to a height of 30.
                        userControl.scenarySolvePanel.Children.Add(userControlResolve);
                        userControl.scenarySolvePanel.Height = 30;

                        // When the construction already has an extra layer, showAdditionalLayer is
                        // called and the resolve control's checkbox is ticked to match.
                        if (list[i].calc.Constr.IsAdditionalLayer)
                        {
                            list[i].showAdditionalLayer();
                            userControlResolve.checkboxAddLayer.IsChecked = true;
                        }

                        userControl.gridTextPanel.Visibility = Visibility.Visible;

                        // Each report box is cleared and then given one paragraph, from
                        // calc.active_report and calc.short_report.
                        userControl.textBoxActiveReport.Document.Blocks.Clear();
                        userControl.textBoxActiveReport.Document.Blocks.Add(new Paragraph(new Run(list[i].calc.active_report)));
                        userControl.textBoxShortReport.Document.Blocks.Clear();
                        userControl.textBoxShortReport.Document.Blocks.Add(new Paragraph(new Run(list[i].calc.short_report)));
                    }

                }

                // A single variant forces index 0 whatever indexActiveTab says.
                context.tabControlVariantРасчетКонстр.SelectedIndex = indexActiveTab;
                if (list.Count == 1)
                    context.tabControlVariantРасчетКонстр.SelectedIndex = 0;

            }
        }

        /// <summary>
        /// Redraws the header of whichever tab is selected in tabControlVariantРасчетКонстр, so
        /// that tab must belong to variant, then replaces both report boxes. Each calculation-page
        /// handler calls it right after solve.
        /// </summary>
        public void showStatusTab(VariantTabSheet variant)
        {

            StackPanel sp = new StackPanel { Orientation = Orientation.Horizontal };

            TextBlock text = new TextBlock();
            text.Text = $"Вариант {variant.Номер}  ";

            System.Windows.Controls.Image pic = new System.Windows.Controls.Image();
            pic.Width = 17;
            if (!variant.calc.isSuccess)
                pic.Width = 11;

            pic.Height = 11;

            pic.Margin = new Thickness(0);

            pic.VerticalAlignment = VerticalAlignment.Center;
            //pic
            string textImage = $"";
            if (variant.calc.isSuccess)
                textImage = $"layers/check.png";
            else
                textImage = $"layers/close.png";//нет 

            BitmapImage imgsrc = new BitmapImage();
            imgsrc.BeginInit();
            imgsrc.UriSource = new Uri("pack://application:,,,/RoadApp;Component/" + textImage, UriKind.RelativeOrAbsolute);
            imgsrc.EndInit();
            pic.Source = imgsrc;


            sp.Children.Add(text);
            sp.Children.Add(pic);

            TabItem tabItem = context.tabControlVariantРасчетКонстр.SelectedItem as TabItem;
            tabItem.MinWidth = 100;
            tabItem.Header = sp;

            variant.userVariant.textBoxActiveReport.Document.Blocks.Clear();
            variant.userVariant.textBoxActiveReport.Document.Blocks.Add(new Paragraph(new Run(variant.calc.active_report)));
            variant.userVariant.textBoxShortReport.Document.Blocks.Clear();
            variant.userVariant.textBoxShortReport.Document.Blocks.Add(new Paragraph(new Run(variant.calc.short_report)));

        }

        /// <summary>
        /// Событие переключения вкладки
        /// </summary>
        void btnCompareNdsVariant(object sender, NdsCellEventArgs e)
        {
            // Selects the last tab, which is the comparison tab whenever showTabVariantsAfterNds
            // added one.
            context.tabControlVariantNds.SelectedIndex = context.tabControlVariantNds.Items.Count - 1;
        }

        /// <summary>
        /// Построение вариантов в первой таблице на надвижке, с учетом результатов расчетов.
        /// </summary>
        public void showTabVariantsAfterNds()
        {
            // Works on the checked list. A variant gets a tab when its calc succeeded, or for any
            // result when isOnlySuccessVariantToSolveNds is false.
            List<VariantTabSheet> list = context.summary.ВариантыОтмеченные;

            context.tabControlVariantNds.Items.Clear();

            if (list.Count != 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].calc.isSuccess)
                    {
                        TabItem tabItem = new TabItem();
                        tabItem.Header = $"Вариант {list[i].Номер}";
                        //Вкладка с расчетом
                        TabTableNDS userControl = new TabTableNDS(context.summary, list[i]);
                        // Each table's compare button switches to the last tab through
                        // btnCompareNdsVariant.
                        userControl.btnCompareNdsVariant_Click += btnCompareNdsVariant;

                        tabItem.Content = userControl;
                        context.tabControlVariantNds.Items.Add(tabItem);
                    }
                    else if (!context.summary.isOnlySuccessVariantToSolveNds)//если не только варианты, прошедие расчет по прочности, выводим все варианты
                    {
                        TabItem tabItem = new TabItem();
                        tabItem.Header = $"Вариант {list[i].Номер}";
                        //Вкладка с расчетом
                        TabTableNDS userControl = new TabTableNDS(context.summary, list[i]);
                        userControl.btnCompareNdsVariant_Click += btnCompareNdsVariant;

                        tabItem.Content = userControl;
                        context.tabControlVariantNds.Items.Add(tabItem);
                    }
                }
                //Вкладка со сравнением
                if (list.Count > 1)
                {
                    TabItem tabItem = new TabItem();
                    tabItem.Header = $"Сравнение вариантов";
                    TabCompareNDS userControl = new TabCompareNDS(context);

                    userControl.DataContext = context.summary;

                    tabItem.Content = userControl;
                    context.tabControlVariantNds.Items.Add(tabItem);

				}
				// Set after any non-empty build, even when no tab was added.
				context.summary.NdsSolveIsCompleted = true;
            }
        }
    }
}
