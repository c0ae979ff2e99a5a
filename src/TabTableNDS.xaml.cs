/*
 * Builds the NDS result table in code: a row of named cells per point and a button for each of
 * eight parameters. The button text comes from the variant's calculated result texts. Clicking a
 * button writes its point and parameter indices into the shared summary. Buttons whose text is not
 * "-" also raise btnCompareNdsVariant_Click, so the host can switch to the comparison view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

using MahApps.Metro.Controls;


namespace RoadApp
{
    /// <summary>
    /// Interaction logic for TabTableNDS.xaml
    /// </summary>
    public partial class TabTableNDS : MetroContentControl
    {
        public Summary summary;
        /// <summary>
        /// Raised with empty event args; the clicked cell is already in summary.NdsPointIndex and
        /// summary.NdsParameterIndex by then.
        /// </summary>
        public event EventHandler<NdsCellEventArgs> btnCompareNdsVariant_Click;

        public TabTableNDS(Summary s, VariantTabSheet variant)
        {
            this.summary = s;

            InitializeComponent();

            string[] colName = new string[] { "M0", "M1", "M2", "M3", "M4", "M5", "M6" };

            // Adds one pair of rows per point name plus one more pair: a content row at least 40
            // high and an auto-height row for the separator line.
            for (int i = 0; i <= colName.Length; i++)
            {
                var row1 = new RowDefinition();
                row1.MinHeight = 40;
                this.gridParameters.RowDefinitions.Add(row1);
                var row2 = new RowDefinition();
                row2.Height = GridLength.Auto;
                this.gridParameters.RowDefinitions.Add(row2);
            }

            for (int i = 0; i < colName.Length; i++)
            {
                var b = new TextBlock
                {
                    Text = colName[i],
                    
                    TextWrapping = TextWrapping.Wrap,
                    Padding = new Thickness(3, 0, 0, 3),
                    TextAlignment = TextAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Center,
                };
                // Data starts at grid row 4, with point i's cells on row i*2+4 and its separator
                // on row i*2+5. For example, M2 lands on row 8 with its line on row 9.
                Grid.SetRow(b, i * 2 + 4);
                Grid.SetColumn(b, 0);
                this.gridParameters.Children.Add(b);
                // Eight parameter columns are read from Nds_result_text[i, j], so that array must
                // have at least 7 by 8 entries.
                for (int j = 0; j < 8; j++)
                {
                    string content = variant.calc.Nds_result_text[i, j];
                    Button k = new Button
                    {
                        Content = content,
                        Padding = new Thickness(3, 0, 0, 3),
                        HorizontalContentAlignment = HorizontalAlignment.Center, 
                        HorizontalAlignment = HorizontalAlignment.Stretch, 
                        VerticalAlignment = VerticalAlignment.Center,
                        BorderThickness = new Thickness(0),
                        Background = Brushes.White
                    };
                    // The point and parameter indices ride on the button's Tag, where Btn_Click
                    // reads them back.
                    var position = new PositionButton { indexParameter = j, indexPoint = i };
                    k.SetValue(TagProperty, position);
                    // Btn_Click is attached before the compare handler, so the summary indices are
                    // set before the comparison event is raised.
                    k.Click += Btn_Click;
                    if (content != "-")
                    {
                        k.ToolTip = "Нажмите для перехода к сравнению";
                        k.Click += (o, args) => { btnCompareNdsVariant_Click(this, new NdsCellEventArgs()); };
                    }
                    

                    Grid.SetRow(k, i * 2 + 4);
                    // Buttons go into even columns 2 through 16, and the separators span all 17
                    // columns.
                    Grid.SetColumn(k, j * 2 + 2);
                    this.gridParameters.Children.Add(k);
                }
                var sp = new GridSplitter
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    ShowsPreview = false,
                    IsEnabled = false,
                    Height = 2,
                };
                Grid.SetRow(sp, i * 2 + 5);
                Grid.SetColumnSpan(sp, 17);
                this.gridParameters.Children.Add(sp);
            }

            var sp1 = new GridSplitter
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                ShowsPreview = false,
                IsEnabled = false,
                Height = 2,
            };
            // A closing line goes after the last point: with 7 names it sits on row 19.
            Grid.SetRow(sp1, (colName.Length) * 2 + 5);
            Grid.SetColumnSpan(sp1, 17);
            this.gridParameters.Children.Add(sp1);
        }

        /// <summary>
        /// The cast assumes the sender is one of the buttons built above, each carrying a
        /// PositionButton tag.
        /// </summary>
        void Btn_Click(object sender, RoutedEventArgs e)
        {
            Button b = (Button)sender;
            var position = (PositionButton)b.Tag;

            summary.NdsParameterIndex = position.indexParameter;
            summary.NdsPointIndex = position.indexPoint;
        }

        private class PositionButton
        {
            public int indexParameter { get; set; } = 0;
            public int indexPoint { get; set; } = 0;
        }
    }
}
