/*
 * Main window: the constructor forces "." as the UI thread's decimal separator, binds a Summary as
 * DataContext, fills the design-feature combo box, registers four screens by id and opens the
 * project start window. Project methods replace summary and its cv together, rebind DataContext,
 * read and write .adp binary files, and restore screens from the flags saved in Summary. Screen
 * handlers lead from common data to the catalog, where DataBase rows are grouped into variants
 * with thicknesses interpolated by SNp, then to the solve screen, which draws one tab per checked
 * variant. Flags on summary decide which later screens and actions are enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MahApps.Metro.Controls;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Documents;
using static RoadApp.Calculation;
using System.Runtime;
using MahApps.Metro.Controls.Dialogs;
using System.Threading;
using Microsoft.Win32;



namespace RoadApp
{
   public partial class MainWindow : MetroWindow
    {
        public bool projectIsOpenedFile = false;
        public string projectOpenedFileName = "";
        /// <summary>
        /// Static, so these display strings are shared by every MainWindow and hold whatever the
        /// solve code wrote last.
        /// </summary>
        public static string D_text;
        public static string P_text;
        public static string Grunt_text;
        /// <summary>
        /// Maps the ids "common", "catalog", "solve" and "nds" to their grids and tabs; the ids are
        /// registered in the constructor.
        /// </summary>
        private CollectionScreens collectionScreens = new CollectionScreens();

        MahApps.Metro.Controls.Dialogs.ProgressDialogController progress;


        public MainWindowProjectIO startWindow;

        /// <summary>
        /// cv is always summary.cv; every place that replaces summary also reassigns cv, and the
        /// solve code depends on that pairing.
        /// </summary>
        public Summary summary = new Summary();
        public CalculationCommonVariable cv;

        /// <summary>
        /// Captured after the culture change, so it holds ".".
        /// </summary>
        private string DecimalSeparator;


        public MainWindow()
        {
            // The culture is cloned before its separator is changed, and it is set before
            // InitializeComponent, so number parsing and formatting on this thread use "." however
            // the system is configured.
            System.Globalization.CultureInfo customCulture = (System.Globalization.CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();
            customCulture.NumberFormat.NumberDecimalSeparator = ".";
            System.Threading.Thread.CurrentThread.CurrentCulture = customCulture;

            // DataContext is set before InitializeComponent, so bindings resolve against this
            // summary from the start.
            this.DataContext = this.summary;
            this.cv = this.summary.cv;

            InitializeComponent();

            this.KeyDown += new System.Windows.Input.KeyEventHandler(Window_KeyDown);


            // One item per entry in КонструктивныеОсобенности: index 0 shows "Нет" and the others
            // show their number, with the tooltip text taken from tab_Konstr_osob at the same
            // index.
            for (int i = 0; i < summary.КонструктивныеОсобенности.Count; i++)
            {
                string a = i == 0 ? "Нет" : string.Format("{0}", i);
                ComboBoxItem cbi = new ComboBoxItem()
                {
                    Content = a,
                    ToolTip = new TextBlock()
                    {
                        Text = CalculationCommonVariable.tab_Konstr_osob[i],
                        Background = (Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#41b1e1"),
                        Foreground = (Brush)new System.Windows.Media.BrushConverter().ConvertFromString("#ffffff"),
                        Padding = new Thickness(5)

                    }
                };
                ComboBox_КонстрОсоб.Items.Add(cbi);
            }
            // Adds the Fluent accent colour from application resources to the colour gallery's
            // recent colours.
            Fluent.ColorGallery.RecentColors.Add(((System.Windows.Media.SolidColorBrush)Application.Current.Resources["Fluent.Ribbon.Brushes.AccentBaseColorBrush"]).Color);
           
            DecimalSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            collectionScreens.addScreen(gridОбщиеДанные, ribTabItemОбщиеДанные, "common");
            collectionScreens.addScreen(gridПодБор, tabItemПодБорКонстр, "catalog");
            collectionScreens.addScreen(gridРасчет, tabItemРасчетКонстр, "solve");
            collectionScreens.addScreen(gridNDS, tabItemNDS, "nds");

            // The start window gets this window so it can call back into the project methods; it
            // is shown topmost over the main window.
            startWindow = new MainWindowProjectIO(this);
            startWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            startWindow.Show();
            startWindow.Topmost = true;
            startWindow.Focus();
        }

        #region basic_function_project_io


        /// <summary>
        /// Resets to an unsaved project with a fresh Summary and cv. DataContext is cleared and
        /// then reassigned, so every binding is evaluated again against the new summary; variant
        /// tabs are emptied and the common screen is shown.
        /// </summary>
        public void projectCreateNew()
        {
            projectIsOpenedFile = false;
            projectOpenedFileName = "";

            summary = new Summary();
            this.cv = summary.cv;
            this.DataContext = null;
            this.DataContext = this.summary;

            tabControlVariant.Items.Clear();
            collectionScreens.showById("common");
        }

        /// <summary>
        /// Reads a Summary from the chosen .adp file, rebinds it and rebuilds screens according to
        /// its saved flags. Catalog tabs come first, then calculation results, which call
        /// prepareSummaryForSolve first to refresh cv and the display strings. NDS tabs come last.
        /// Cancelling the dialog changes nothing, and only a successful open closes the start
        /// window.
        /// </summary>
        public void projectOpenFromFile()
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "Файл конструирования и расчета дорожных одежд ADP (*.adp)|*.adp";
            if (dialog.ShowDialog() == true)
            {
                HelperLayerGridBuilder hHelperLayerGridBuilder = new HelperLayerGridBuilder(this);
                summary = null;
                summary = BinarySerialization.ReadFromBinaryFile<Summary>(dialog.FileName);
                cv = summary.cv;

                this.DataContext = null;
                this.DataContext = summary;

              

                if (summary.CatalogIsActive)
                {
                    hHelperLayerGridBuilder.showTabAfterCatalog();
                }

                if (summary.SolveIsActive && summary.ReportIsActive)
                {
                    prepareSummaryForSolve();
                    // НомерПересчитываемогоВарианта is the solve tab index stored by
                    // tabControlVariantРасчетКонстр_SelectionChanged, so the tab selected when the
                    // file was saved is shown again.
                    hHelperLayerGridBuilder.showTabVariantsAfterCalculation(summary.НомерПересчитываемогоВарианта);
                }

                if (summary.NdsSolveIsCompleted)
                {
                    hHelperLayerGridBuilder.showTabVariantsAfterNds();
                }
                projectIsOpenedFile = true;
                projectOpenedFileName = dialog.FileName;
                startWindow.Close();
            }
        }

        /// <summary>
        /// Writes to the file already known when there is one, and otherwise falls back to Save As.
        /// </summary>
        public void projectSaveToOpenedFile()
        {
            if (projectOpenedFileName != "")
            {
                projectSaveOpenedFile(projectOpenedFileName);
            }else
            {
                projectSaveAsFile();
            }
        }

        public void projectSaveAsFile()
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "Файл конструирования и расчета дорожных одежд ADP (*.adp)|*.adp";
            // Suggests a name built from the region and object names, e.g. "Region - Object.adp".
            saveFileDialog.FileName = summary.RegionName + " - " + summary.ObjectName + ".adp";

            if (saveFileDialog.ShowDialog() == true)
            {
                projectSaveOpenedFile(saveFileDialog.FileName);
            }

        }

        /// <summary>
        /// Serializes summary to the path; any exception is caught and reported in a dialog instead
        /// of being thrown.
        /// </summary>
        public void projectSaveOpenedFile(string fullPathName)
        {
            try
            {
                summary.serialize(fullPathName);
                DialogManager.ShowMessageAsync(this, "Файл успешно сохранен", "Текущий расчет со всеми установленными параметрами успешно сохранен.", MessageDialogStyle.Affirmative);
            }
            catch
            {
                DialogManager.ShowMessageAsync(this, "Произошла ошибка при сохранении файла", "Произошла ошибка при сохранении файла, обратитесь к администратору системы.", MessageDialogStyle.Affirmative);
            }
        }

        private void HandleExitApplication(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        /// <summary>
        /// A Grunt of 0 means no soil was chosen, so the user is sent back to the catalog.
        /// Otherwise the solve tabs are rebuilt from the current checkmarks, unless NDS is active
        /// or the solve screen is already showing, so re-entering that screen does not discard the
        /// tabs.
        /// </summary>
        private void showScreenSolve()
        {


            if (summary.Grunt == 0) // не выбран грунт на подбореКонструкций
            {
                collectionScreens.showById("catalog");
                DialogManager.ShowMessageAsync(this, "Ошибка", "Выберите тип грунта", MessageDialogStyle.Affirmative);
            }
            else {
                
                // проведем повторный подбор конструкций (если сделали изменения!)
                if (!summary.NdsIsActive && collectionScreens.selectedId != "solve")
                {
                    ПерейтиКРасчету();

                }

                collectionScreens.showById("solve");
                summary.SolveIsActive = true;
            }
        }

        #region common_screen_functions

        private void btnShowScreenCommon_Click(object sender, RoutedEventArgs e)
        {
            collectionScreens.showById("common");
        }

        private void ribTabItemОбщиеДанные_RequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            collectionScreens.showById("common");
        }

        /// <summary>
        /// Both names must be non-blank after trimming before the common tab is copied into summary
        /// and the catalog opens.
        /// </summary>
        private void btnПерейти_Click(object sender, RoutedEventArgs e)
        {
            string regionName = txtРайонПроект.Text.Trim();
            string objectName = txtНаимОб.Text.Trim();

            if (regionName == "")
            {
                DialogManager.ShowMessageAsync(this, "Ошибка при заполнении поля", "Поле \"Район проектирования\" обязательно для заполнения!", MessageDialogStyle.Affirmative);
            }
            else if (objectName == "")
            {
                DialogManager.ShowMessageAsync(this, "Ошибка при заполнении поля", "Поле \"Наименование объекта\" обязательно для заполнения!", MessageDialogStyle.Affirmative);
            }
            else
            {
                summary.getDataFromCommonTab(this);
                collectionScreens.showById("catalog");
            }
        }

        #endregion

        #region catalog_screen_functions

        private void btnShowScreenCatalog_Click(object sender, RoutedEventArgs e)
        {
            collectionScreens.showById("catalog");
        }

        private void tabItemПодБорКонстр_RequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            collectionScreens.showById("catalog");
        }

        /// <summary>
        /// The SNp window shares this DataContext, so its edits land in the same summary.
        /// </summary>
        private void btnSnpOpenWindow_Click(object sender, RoutedEventArgs e)
        {
            MainWindowSnp snpWindow = new MainWindowSnp(this);
            snpWindow.DataContext = this.DataContext;
            snpWindow.Show();
        }

        /// <summary>
        /// Needs a non-blank total load count. After selection it clears NdsIsActive and
        /// ReportIsActive, so NDS and the report stay off until a new calculation.
        /// </summary>
        private void btnПодбор_Click(object sender, RoutedEventArgs e)
        {
            string text = txtСуммарноеЧисло.Text;
            if (text.Trim() == "")
            {
                DialogManager.ShowMessageAsync(this, "Ошибка при заполнении поля", "Введите суммарное число приложений нагрузки", MessageDialogStyle.Affirmative);
            }
            else
            {
                summary.getDataFromCatalogTab(this);
                ПодобратьТиповыеКонструкции();
                summary.NdsIsActive = false;
                summary.ReportIsActive = false;
            }
        }

        /// <summary>
        /// Loads catalog rows for the current summary and clears the variant tabs. Rows are grouped
        /// into variants and shown; with no rows a single "Нет вариантов" tab holding an error
        /// control is shown instead.
        /// </summary>
        private void ПодобратьТиповыеКонструкции()
        {
            DataBase dataBase = new DataBase();
            dataBase.getData(summary);

            HelperLayerGridBuilder hHelperLayerGridBuilder = new HelperLayerGridBuilder(this);
            tabControlVariant.Items.Clear();

            if (dataBase.allVariantsLayers.Count != 0)
            {
                prepareVariantsData(dataBase.allVariantsLayers, summary);
                summary.BtnSolveIsActive = true;
                hHelperLayerGridBuilder.showTabAfterCatalog();
                summary.NdsSolveIsCompleted = false;
            }
            else
            {
                TabItem tabItem = new TabItem();
                tabItem.Header = "Нет вариантов";
                tabItem.MinWidth = 100;
                tabItem.Content = new UserControlError();
                tabControlVariant.Items.Add(tabItem);
                tabControlVariant.SelectedIndex = 0;
            }
        }

        public void prepareVariantsData(List<VariantLayer> layers, Summary summary)
        {
            this.summary.Варианты.Clear();

            if (layers.Count != 0)
            {
                int currentId = layers[0].id;
                int variantNumber = 1;
                List<VariantLayerGrid> variantLayers = new List<VariantLayerGrid>();

                for (int i = 0; i < layers.Count; i++)
                {
                    VariantLayer layer = layers[i];
                    int thickness = Convert.ToInt32(Math.Round(layer.h1 + (layer.h2 - layer.h1) / (layer.ndo - layer.@not) * (summary.SNp - layer.@not)));

                    if (layer.id == currentId)
                    {
                        // The first material of each layer is preselected, so every row's
                        // materials list must contain at least one entry.
                        variantLayers.Add(new VariantLayerGrid()
                        {
                            Название = layer.lr,
                            Толщина = thickness,
                            idlr = layer.nl,
                            shortname = layer.shortname,
                            fullname = layer.nm,
                            materials = layer.materials,
                            selectedMateial = layer.materials[0]
                        });
                    }
                    else
                    {
                        // The finished variant takes its name from the previous row, the last row
                        // of its group.
                        this.summary.Варианты.Add(new VariantTabSheet()
                        {
                            Наименование = layers[i - 1].nm,
                            Номер = variantNumber,
                            Слои = variantLayers
                        });

                        variantLayers = new List<VariantLayerGrid>();
                        currentId = layer.id;
                        variantLayers.Add(new VariantLayerGrid()
                        {
                            Название = layer.lr,
                            Толщина = thickness,
                            idlr = layer.nl,
                            shortname = layer.shortname,
                            fullname = layer.nm,
                            materials = layer.materials,
                            selectedMateial = layer.materials[0]
                        });
                        variantNumber++;
                    }
                }

                // The last group has no following id change, so it is added after the loop.
                this.summary.Варианты.Add(new VariantTabSheet()
                {
                    Наименование = layers[layers.Count - 1].nm,
                    Номер = variantNumber,
                    Слои = variantLayers
                });
            }
        }

        /// <summary>
        /// Stores the selected catalog tab index in summary.ВыборВарианта.
        /// </summary>
        private void tabControlVariant_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            summary.ВыборВарианта = ((TabControl)sender).SelectedIndex;
        }

        #endregion



        #region solve_screen_functions

        private void btnShowScreenSolve_Click(object sender, RoutedEventArgs e)
        {
            showScreenSolve();
        }

        private void tabItemРасчетКонстр_RequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            showScreenSolve();
        }

        private void tabItemNDS_RequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            if (summary.NdsSolveIsCompleted)
            {
                collectionScreens.showById("nds");
            }
        }

        /// <summary>
        /// Solves all variants and shows results starting from tab 0. It enables NDS and the report
        /// and clears NdsSolveIsCompleted, because earlier NDS results no longer match the new
        /// calculation.
        /// </summary>
        private void btnВыполнитьРасчет_Click(object sender, RoutedEventArgs e)
        {
            startSolve();
            HelperLayerGridBuilder hHelperLayerGridBuilder = new HelperLayerGridBuilder(this);
            hHelperLayerGridBuilder.showTabVariantsAfterCalculation(0);
            summary.NdsIsActive = true;
            summary.ReportIsActive = true;
            summary.NdsSolveIsCompleted = false;
        }

        private void tabControlVariantРасчетКонстр_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            summary.НомерПересчитываемогоВарианта = ((TabControl)sender).SelectedIndex;
        }

        /// <summary>
        /// Builds one tab per checked variant. The header uses the variant's position in the full
        /// list, so checking variants 1 and 3 gives "Вариант 1" and "Вариант 3". Each layer fills
        /// two grid rows from row 4 onward: row j*2+4 holds its cells and the next row holds a
        /// splitter, e.g. j=2 uses rows 8 and 9.
        /// </summary>
        private void ПерейтиКРасчету()
        {
            tabControlVariantРасчетКонстр.Items.Clear();
            HelperLayerGridBuilder hHelperLayerGridBuilder = new HelperLayerGridBuilder(this);

            if (summary.Варианты.Count != 0)
            {
                for (int i = 0; i < summary.Варианты.Count; i++)
                {
                    VariantTabSheet variant = summary.Варианты[i];
                    if (variant.Галочка)
                    {
                        TabItem tabItem = new TabItem();
                        tabItem.MinWidth = 100;
                        tabItem.Header = string.Format("Вариант {0}", i + 1);

                        UserVariant userVariant = new UserVariant();
                        hHelperLayerGridBuilder.insertRowToGrid(variant.Слои.Count, userVariant.gridТаб.RowDefinitions, true);
                        userVariant.txtInfo.Text = variant.Наименование;

                        for (int j = 0; j < variant.Слои.Count; j++)
                        {
                            VariantLayerGrid layer = variant.Слои[j];
                            int row = j * 2 + 4;

                            TextBlock textId = new TextBlock() { Text = layer.idlr.ToString(), HorizontalAlignment = HorizontalAlignment.Center };
                            Grid.SetRow(textId, row);

                            TextBlock textName = new TextBlock() { Text = layer.Название, TextWrapping = TextWrapping.Wrap, Padding = new Thickness(3, 0, 0, 3) };
                            Grid.SetRow(textName, row);
                            Grid.SetColumn(textName, 2);

                            TextBlock textThickness = new TextBlock() { Text = layer.Толщина.ToString(), HorizontalAlignment = HorizontalAlignment.Center };
                            Grid.SetRow(textThickness, row);
                            Grid.SetColumn(textThickness, 4);

                            // Each layer's image is loaded from the embedded resource
                            // layers/layer_{idlr}.png.
                            string imagePath = string.Format("layers/layer_{0}.png", layer.idlr);
                            Image image = new Image();
                            BitmapImage bitmap = new BitmapImage();
                            bitmap.BeginInit();
                            bitmap.UriSource = new Uri("pack://application:,,,/RoadApp;Component/" + imagePath);
                            bitmap.EndInit();
                            image.Source = bitmap;
                            Grid.SetRow(image, row);
                            Grid.SetColumn(image, 6);

                            TextBlock textShortName = new TextBlock() { Text = layer.shortname, ToolTip = layer.shortname, TextWrapping = TextWrapping.Wrap, Padding = new Thickness(3, 0, 0, 3) };
                            Grid.SetRow(textShortName, row);
                            Grid.SetColumn(textShortName, 8);

                            // The material name is looked up through selectedMaterialId, while the
                            // modulus below comes from selectedMateial.e10.
                            string materialName = layer.materials[layer.selectedMaterialId].nm;
                            TextBlock textMaterial = new TextBlock() { Text = materialName, ToolTip = materialName, TextAlignment = TextAlignment.Left, TextWrapping = TextWrapping.Wrap, Padding = new Thickness(3, 0, 0, 3) };
                            Grid.SetRow(textMaterial, row);
                            Grid.SetColumn(textMaterial, 10);

                            TextBlock textModulus = new TextBlock() { Text = string.Format("{0:f0}", layer.selectedMateial.e10), HorizontalAlignment = HorizontalAlignment.Center };
                            Grid.SetRow(textModulus, row);
                            Grid.SetColumn(textModulus, 12);

                            GridSplitter splitter = new GridSplitter() { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch, ShowsPreview = false, IsEnabled = false, Height = 2 };
                            Grid.SetRow(splitter, row + 1);
                            Grid.SetColumnSpan(splitter, 13);

                            userVariant.gridТаб.Children.Add(textId);
                            userVariant.gridТаб.Children.Add(textName);
                            userVariant.gridТаб.Children.Add(textThickness);
                            userVariant.gridТаб.Children.Add(image);
                            userVariant.gridТаб.Children.Add(textShortName);
                            userVariant.gridТаб.Children.Add(textMaterial);
                            userVariant.gridТаб.Children.Add(textModulus);
                            userVariant.gridТаб.Children.Add(splitter);
                        }

                        // createRowGridGruntLayer is handed a clone instead of the variant held in
                        // summary.Варианты.
                        VariantTabSheet variantClone = variant.Clone();
                        hHelperLayerGridBuilder.createRowGridGruntLayer(variantClone, userVariant.gridТаб3, false, false);

                        // The separators span 2n+5 or 2n+3 rows for n layers, e.g. 11 and 9 for
                        // three layers.
                        Grid.SetRowSpan(userVariant.gdSp1, variant.Слои.Count * 2 + 5);
                        Grid.SetRowSpan(userVariant.gdSp2, variant.Слои.Count * 2 + 5);
                        Grid.SetRowSpan(userVariant.gdSp3, variant.Слои.Count * 2 + 3);
                        Grid.SetRowSpan(userVariant.gdSp4, variant.Слои.Count * 2 + 3);
                        Grid.SetRowSpan(userVariant.gdSp5, variant.Слои.Count * 2 + 3);

                        tabItem.Content = userVariant;
                        tabControlVariantРасчетКонстр.Items.Add(tabItem);
                    }
                }

                // A tab is preselected only when exactly one variant is checked.
                if (summary.ВариантыОтмеченные.Count == 1) tabControlVariantРасчетКонстр.SelectedIndex = 0;
            }
        }
        #endregion

        #region drawing_and_help

        private void btnSaveDrawing_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.Filter = "Файл чертежа DXF (*.dxf)|*.dxf";
            saveFileDialog.FileName = "Сравнение вариантов.dxf";

            if (saveFileDialog.ShowDialog() == true)
            {
                // The DrawingPrepareFile constructor is given summary and the chosen path; the
                // created object is not kept.
                new DrawingPrepareFile(summary, saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// The help file is opened by a path relative to the current working directory.
        /// </summary>
        private void btnСправка_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(null, "./Руководство пользователя.chm");
        }

        /// <summary>
        /// Only F1 opens help; every other key returns at once.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != System.Windows.Input.Key.F1) return;
            System.Windows.Forms.Help.ShowHelp(null, "./Руководство пользователя.chm");
        }

        #endregion

    }
}
