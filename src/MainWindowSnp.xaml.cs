/*
 * Collects traffic intensity per vehicle type, then computes the total number of load
 * applications. The constructor copies the 18 values of context.summary.N_1m into pressures. It
 * fills the map combo box from NumbersOfMap and adds row pairs to gridItems. It then creates one
 * TextBox per vehicle type, kept in UI_PressureInputs in the same order as the N_1m indices. Apply
 * reads those boxes back by position into a new array and copies it and the summary fields into
 * context.cv. It then calls Set_Snp and either stores the scaled result or keeps the window open
 * when the result is zero. PreviewTextInput handlers limit what can be typed into numeric boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using RoadApp;

using System.Globalization;


using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;


using System.Timers;
using System.Windows.Threading;

using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.ComponentModel;

using System.Windows.Media.Effects;

namespace RoadApp{
    /// <summary>
    /// One vehicle type. srcImg is a file name under cars/, and an empty string means the type has
    /// no image. value is the intensity copied from N_1m.
    /// </summary>
    public class pressuresCarType
    {
        public string title;
        public string srcImg;
        public int value;
    }

    /// <summary>
    /// A heading title and the vehicle types shown under it in the grid.
    /// </summary>
    public class pressuresCarTypeCategory
    {
        public List<pressuresCarType> items;
        public string title;
    }

    public partial class MainWindowSnp : MetroWindow
    {
        MainWindow context;

        /// <summary>
        /// The order of items across all categories is the link between the input boxes and N_1m
        /// indices, so reordering entries changes which index each box writes.
        /// </summary>
        private List<pressuresCarTypeCategory> pressures;

        // Подготавливаем данные
        protected void prepareDataPressures()
        {
            // The six categories hold 1, 2, 3, 6, 4 and 2 items, which is 18 in total, taking
            // N_1m[0] through N_1m[17] in order. N_1m must therefore have at least 18 elements.
            // The ints are copied, so later changes to N_1m do not reach these items.
            this.pressures = new List<pressuresCarTypeCategory>() {

                new pressuresCarTypeCategory() {
                    title = "Легковые автомобили",
                    items = new List<pressuresCarType>(){

                        new pressuresCarType()
                        {
                            // With srcImg empty, the title is placed in the left stack instead of
                            // an image.
                            title="Легковой автомобиль",
                            srcImg = "",
                            value = context.summary.N_1m[0]
                        }
                    }
                },
                new pressuresCarTypeCategory() {
                    title = "Грузовые автомобили",
                    items = new List<pressuresCarType>(){
                        new pressuresCarType()
                        {
                            // Neither light nor medium trucks have an image, so their titles take
                            // the image's place in the left column.
                            title="Легкие (грузоподъёмность 1-2т)",
                            srcImg = "",
                            value = context.summary.N_1m[1]
                        },
                        new pressuresCarType()
                        {
                            title="Средние (грузоподъёмность 2-5т)",
                            srcImg = "",
                            value = context.summary.N_1m[2]
                        },
                    }
                },

                 new pressuresCarTypeCategory() {
                    title = "Тяжелые (грузоподъёмность 5-8т)",
                    items = new List<pressuresCarType>(){
                        new pressuresCarType()
                        {
                            title="Двухосные грузовые автомобили",
                            srcImg="image04.png",
                            value = context.summary.N_1m[3]
                        },
                        new pressuresCarType()
                        {
                            title="Трехосные грузовые автомобили",
                            srcImg="image05.png",
                            value = context.summary.N_1m[4]
                        },
                        new pressuresCarType()
                        {
                            title="Четырехосные грузовые автомобили",
                            srcImg="image06.png",
                            value = context.summary.N_1m[5]
                        },
                    }
                },

                new pressuresCarTypeCategory() {
                    title = "Автопоезда с полуприцепом",
                    items = new List<pressuresCarType>(){
                        new pressuresCarType()
                        {
                            title="Трехосные седельные автопоезда (двухосный седельный тягач с полуприцепом)",
                            srcImg="image07.png",
                            value = context.summary.N_1m[6]
                        },
                        new pressuresCarType()
                        {
                            title="Четырехосные автопоезда (двухосный грузовой автомобиль с прицепом)",
                            srcImg="image08.png",
                            value = context.summary.N_1m[7]
                        },
                        new pressuresCarType()
                        {
                            title="Пятиосные автопоезда (трехосный грузовой автомобиль с прицепом)",
                            srcImg="image09.png",
                            value = context.summary.N_1m[8]
                        },
                        new pressuresCarType()
                        {
                            title="Пятиосные седельные автопоезда (трехосный седельный тягач с полуприцепом)",
                            srcImg="image010.png",
                            value = context.summary.N_1m[9]
                        },
                           new pressuresCarType()
                        {
                            title="Шестиосные седельные автопоезда",
                            srcImg="image011.png",
                            value = context.summary.N_1m[10]
                        },
                             new pressuresCarType()
                        {
                            title="Автомобили с семью и более осями и другие ",
                            srcImg="image018.png",
                            value = context.summary.N_1m[11]
                        },
                    }
                },

                new pressuresCarTypeCategory() {
                    title = "Автопоезда с прицепом",
                    items = new List<pressuresCarType>(){
                        new pressuresCarType()
                        {
                            title="Четырехосные автопоезда (двухосный грузовой автомобиль с прицепом)",
                            srcImg="image012.png",
                            value = context.summary.N_1m[12]
                        },
                        new pressuresCarType()
                        {
                            title="Пятиосные автопоезда (двухосный грузовой автомобиль с прицепом)",
                            srcImg="image013.png",
                            value = context.summary.N_1m[13]
                        },
                        new pressuresCarType()
                        {
                            title="Пятиосные автопоезда (трехосный грузовой автомобиль с прицепом)",
                            srcImg="image014.png",
                            value = context.summary.N_1m[14]
                        },
                        new pressuresCarType()
                        {
                            title="Шестиосные автопоезда (трехосный грузовой автомобиль с прицепом)",
                            srcImg="image015.png",
                            value = context.summary.N_1m[15]
                        },
                    }
                },

                new pressuresCarTypeCategory() {
                    title = "Автобусы",
                    items = new List<pressuresCarType>(){
                        new pressuresCarType()
                        {
                            title="Микроавтобусы",
                            srcImg="image016.jpg",
                            value = context.summary.N_1m[16]
                        },
                        new pressuresCarType()
                        {
                            title="Автобусы",
                            srcImg="image016.png",
                            value = context.summary.N_1m[17]
                        },
                    }
                }
            };
        }

        /// <summary>
        /// Filled in creation order, so the i-th box always belongs to N_1m[i]. btnApply_Click
        /// depends on this position mapping.
        /// </summary>
        List<TextBox> UI_PressureInputs = new List<TextBox>();

        /// <summary>
        /// The order of steps matters. InitializeComponent must run before any named control is
        /// used, and prepareDataPressures must run before the grid loops, which iterate pressures.
        /// </summary>
        public MainWindowSnp(MainWindow c)
        {
            // Устанавливаем контекст и инициализируем компоненты интерфейса
            context = c;

            InitializeComponent();

            // Bindings in the XAML read and write the summary object directly. The explicit copies
            // in btnApply_Click cover only the controls handled in code.
            this.DataContext = c.summary;

            // Подготавливаем данные
            prepareDataPressures();

            // Автоматически устанавливаем дополнительные поля
            context.summary.Kat_dor = context.ComboBox_Cat.SelectedIndex + 1;
            // The category is SelectedIndex + 1, so the first entry gives category 1. With no
            // selection, SelectedIndex is -1 and the category becomes 0.
            context.cv.Kat_dor = context.summary.Kat_dor;
            context.cv.D_klim_zone = context.summary.D_klim_zone;

            // The recommended service life is read only after cv has received the category and
            // climate zone. It goes into an editable box that Apply later parses into T_sl, so the
            // user can override it.
            int recomendTSL = context.cv.Get_Tsl();
            editBox_RecomendLifetime.Text = recomendTSL.ToString();

            // Заполняем информацию на форме расчета интенсивности

            foreach (NumberOfMap number in context.summary.NumbersOfMap)
            {
                // One item per map entry, added in list order, so the combo box's SelectedIndex
                // can index NumbersOfMap directly in cmBox_NumberOfMap_SelectionChanged.
                ComboBoxItem cmBox_item = new ComboBoxItem()
                {
                    Content = number.title,
                    ToolTip = new TextBlock()
                    {
                        Text = number.comment,
                        Background = (SolidColorBrush)new BrushConverter().ConvertFromString("#41b1e1"),
                        Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString("#ffffff"),
                        Padding = new Thickness(5)
                    }
                };
                cmBox_NumberOfMap.Items.Add(cmBox_item);
            }
            
            int indexGridY = 0;
            // Подготовим столбцы интенсивности
            {
                // По категориям
                for (int i = 0; i < pressures.Count; i++)
                {
                    // Each category and each item get a pair of rows: a 20-pixel spacer and an
                    // Auto row for content. The six categories and 18 items add 48 rows.
                    indexGridY++;

                    RowDefinition rowDefinition1 = new RowDefinition();
                    rowDefinition1.Height = new GridLength(20, GridUnitType.Pixel);
                    gridItems.RowDefinitions.Add(rowDefinition1);

                    RowDefinition rowDefinition2 = new RowDefinition();
                    rowDefinition2.Height = GridLength.Auto;
                    gridItems.RowDefinitions.Add(rowDefinition2);

                    for (int j = 0; j < pressures[i].items.Count; j++)
                    {
                        RowDefinition rowDefinition3 = new RowDefinition();
                        rowDefinition3.Height = new GridLength(20, GridUnitType.Pixel);
                        gridItems.RowDefinitions.Add(rowDefinition3);

                        RowDefinition rowDefinition4 = new RowDefinition();
                        rowDefinition4.Height = GridLength.Auto;
                        gridItems.RowDefinitions.Add(rowDefinition4);
                    }
                }

            }
            // Prepare UI items
            {
                // The counter is restarted so that each element is placed on the Auto row of the
                // pair reserved for it in the loop above, after the four rows of the XAML.
                indexGridY = 0;
                for (int i = 0; i < pressures.Count; i++)
                {
                    indexGridY++;

                    // Category heading, 30 pixels high, on a semi-transparent grey background
                    // spanning all five columns.
                    TextBlock categoryName = new TextBlock()
                    {
                        Text = pressures[i].title,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        Padding = new Thickness(0, 0, 0, 0),
                        TextAlignment = TextAlignment.Center,
                        Height = 30,

                        FontWeight = FontWeights.Bold,
                        Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(100, 160, 160, 160))
                    };
                    // Every element goes on row indexGridY*2+3, which is the Auto row of its pair.
                    // For example, the first heading (indexGridY 1) goes on row 5, its single item
                    // (2) on row 7 and the next heading (3) on row 9. The last item reaches
                    // indexGridY 24 and row 51, the final row added.
                    Grid.SetRow(categoryName, (indexGridY * 2) + 3); Grid.SetColumn(categoryName, 0); Grid.SetColumnSpan(categoryName, 5);

                    gridItems.Children.Add(categoryName);

                    for (int j = 0; j < pressures[i].items.Count; j++)
                    {
                        pressuresCarType item = pressures[i].items[j];

                        indexGridY++;

                        StackPanel stackLeft = new StackPanel()
                        {
                            Orientation = Orientation.Horizontal
                        };

                        // Each item shares the heading counter, so an item's row pair follows
                        // directly after its heading's pair.
                        Grid.SetRow(stackLeft, (indexGridY * 2) + 3); Grid.SetColumn(stackLeft, 0);
                        // Every title in pressures is non-empty, so the left stack spans columns 0
                        // and 1.
                        if (item.title != "")
                            Grid.SetColumnSpan(stackLeft, 2);

                        StackPanel stackRight = new StackPanel()
                        {
                            Orientation = Orientation.Horizontal
                        };
                        Grid.SetRow(stackRight, (indexGridY * 2) + 3); Grid.SetColumn(stackRight, 2); 

                        // stack title
                        if (item.title != "" && item.srcImg != "")
                        {
                            TextBlock textElement = new TextBlock()
                            {
                                Text = item.title,
                                TextWrapping = TextWrapping.Wrap
                            };
                            stackRight.Children.Add(textElement);
                        }
                        // end

                        // Image, left stack
                        if (item.srcImg != "")
                        {
                            // The pack URI loads the picture as a resource compiled into the
                            // RoadApp assembly under the cars folder.
                            string srcProcessed = @"cars/" + item.srcImg;

                            Image img = new Image();
                            BitmapImage _img = new BitmapImage();
                            _img.BeginInit();
                            _img.UriSource = new Uri(@"pack://application:,,,/RoadApp;Component/" + srcProcessed);
                            _img.EndInit();
                            img.Source = _img;
                            img.Margin = new Thickness(15, 0, 0, 3);

                            stackLeft.Children.Add(img);
                        } else
                        {
                            TextBlock textElement = new TextBlock()
                            {
                                Text = item.title,
                                TextWrapping = TextWrapping.Wrap
                            };
                            stackLeft.Children.Add(textElement);
                        }
                        // End of left stack

                        TextBox valueTextBox = new TextBox()
                        {
                            Text =  item.value.ToString(),
                            VerticalAlignment = VerticalAlignment.Stretch,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            HorizontalContentAlignment = HorizontalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center
                        };
                        // Boxes are added in the same nested category/item order as
                        // prepareDataPressures, which keeps the i-th box aligned with N_1m[i].
                        UI_PressureInputs.Add(valueTextBox);
                        valueTextBox.PreviewTextInput += TextBox_IntegerInput;

                        // Column 4 holds the value boxes. Columns 0–1 hold the image or title, and
                        // column 2 holds the title when an image is present.
                        Grid.SetRow(valueTextBox, (indexGridY * 2) + 3); Grid.SetColumn(valueTextBox, 4);

                        gridItems.Children.Add(stackLeft);
                        gridItems.Children.Add(stackRight);
                        gridItems.Children.Add(valueTextBox);
                    }
                    
                }
            }
        }
        /// <summary>
        /// Rebuilds a row collection from scratch. With header set, it first adds four rows of 0
        /// pixels, Auto, 30 pixels and Auto. It then adds countRows pairs, each a default
        /// star-sized row with a 20-pixel minimum followed by an Auto row. For example, countRows 3
        /// with a header gives 4 + 6 = 10 rows.
        /// </summary>
        public void insertRowToGrid(int countRows, RowDefinitionCollection collection, bool header = false)
        {
            collection.Clear();

            if (header)
            {
                RowDefinition rowDefinition0 = new RowDefinition();
                rowDefinition0.Height = new GridLength(0, GridUnitType.Pixel);
                collection.Add(rowDefinition0);

                RowDefinition rowDefinition1 = new RowDefinition();
                rowDefinition1.Height = GridLength.Auto;
                collection.Add(rowDefinition1);

                RowDefinition rowDefinition2 = new RowDefinition();
                rowDefinition2.Height = new GridLength(30, GridUnitType.Pixel);
                collection.Add(rowDefinition2);

                RowDefinition rowDefinition3 = new RowDefinition();
                rowDefinition3.Height = GridLength.Auto;
                collection.Add(rowDefinition3);
            }

            for (int i = 0; i < countRows; i++)
            {
                RowDefinition rowDefinition4 = new RowDefinition();
                rowDefinition4.MinHeight = 20;
                collection.Add(rowDefinition4);

                RowDefinition rowDefinition5 = new RowDefinition();
                rowDefinition5.Height = GridLength.Auto;
                collection.Add(rowDefinition5);
            }
        }
        

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // The text fields are parsed with the current culture. Empty or non-numeric text
            // throws FormatException before anything reaches cv.
            context.summary.Lanes_of_road_selected_index = cmBox_LanesOfRoad.SelectedIndex;
            context.summary.IndexTraffic = Convert.ToDouble(txtBox_IndexTraffic.Text);
            context.summary.Number_of_map_selected_index = cmBox_NumberOfMap.SelectedIndex;
            context.summary.T_sl = Convert.ToInt32(editBox_RecomendLifetime.Text);
            context.summary.T_rdg = Convert.ToInt32(txtBox_CountDays.Text);

            // The array has 18 slots, one per vehicle type. A blank or whitespace-only box becomes
            // 0. Otherwise the text is parsed, so "120" gives 120.
            int[] n_1m = new int[18];

            for (int i = 0; i < UI_PressureInputs.Count; i++) {
                n_1m[i] = UI_PressureInputs[i].Text.Trim() != "" ? Convert.ToInt32(UI_PressureInputs[i].Text) : 0;
            }

            // The same array instance is given to cv below, so summary and cv share it.
            context.summary.N_1m = n_1m;


            //Устанавливаем данные для расчета
            context.cv.Kat_dor = context.summary.Kat_dor;
            context.cv.D_klim_zone = context.summary.D_klim_zone;
            context.cv.Type_dor_od = context.summary.Type_dor_od;
            context.cv.N_1m = n_1m;
            context.cv.T_sl = context.summary.T_sl;
            context.cv.T_rdg = context.summary.T_rdg;
            context.cv.ind_polos = context.summary.IndexLane;
            context.cv.pr_q_int = context.summary.IndexTraffic;
            // The map index comes from summary.NumOfMap, not from the combo-box index stored in
            // summary just above.
            context.cv.ind_Trdg = context.summary.NumOfMap.index;

            //запускаем расчет, забираем результат
            double i_sigma = context.cv.Set_Snp() / 1000000;

            // Set_Snp's result is divided by one million before this check, so 2,500,000 becomes
            // 2.5. Zero results only when Set_Snp returns zero, for example when every box is
            // blank.
            if (i_sigma == 0)
            {
                // The message is not awaited and the window stays open, so the user can fill in
                // the intensities and apply again.
                DialogManager.ShowMessageAsync(this, "Заполните поля интенсивности движения", "Значение суммарного числа приложений нагрузки не может быть нулевым!");
            }
            else
            {
                context.summary.SNp_rasch = i_sigma;
                // Shown with six decimals in the current culture, so 2.5 appears as 2.500000 or
                // 2,500000.
                context.txtСуммарноеЧисло.Text = string.Format("{0:f6}", i_sigma);


                // The window closes only after a non-zero result has been stored.
                this.Close();
            }
        }

        /// <summary>
        /// Only the last character of the typed text is checked, with Char.IsDigit. For example,
        /// "7" is let through, while "-" or a separator is marked handled and dropped.
        /// </summary>
        private void TextBox_IntegerInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            {
                if (Char.IsDigit(e.Text, e.Text.Length - 1))
                {
                    return;
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// Text starting with a digit is always accepted. Any other text is accepted only when it
        /// equals the current culture's decimal separator and the box has no separator yet. With
        /// "," as the separator, typing "," into "12" is allowed, a second "," is rejected, and "."
        /// is always rejected.
        /// </summary>
        private void TextBox_NumericInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            string decimalSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            bool isTextBoxContainDecimalSeparator = false;

            if (Char.IsDigit(e.Text, 0))
            {
                return;
            }
            else if (((TextBox)sender).Text.IndexOf(decimalSeparator) != -1)
            {
                isTextBoxContainDecimalSeparator = true;
            }

            if (isTextBoxContainDecimalSeparator)
            {
                e.Handled = true;
            }
            else
            {
                if (e.Text == decimalSeparator) return;
                e.Handled = true;
            }
        }

        private void cmBox_NumberOfMap_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int number_of_map = ((ComboBox)sender).SelectedIndex;
            int countDays = context.summary.NumbersOfMap[number_of_map].countDays;
            // This box is what Apply parses into T_rdg, so picking a map replaces any number typed
            // there earlier.
            txtBox_CountDays.Text = string.Format("{0}", countDays);
        }
    }
}
