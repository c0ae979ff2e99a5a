// Stand-in for MahApps.Metro.Controls.NumericUpDown: a text box with up/down buttons that
// holds a nullable number. Every change of Value raises ValueChanged; a Value below Minimum
// is raised to Minimum.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// Holds the number as a coerced dependency property. Typed text is committed on Enter or when
    /// focus leaves, while the arrow buttons and the Up and Down keys commit first and then step.
    /// Each change redraws the text and raises ValueChanged. MahApps also clamps to a Maximum,
    /// which this stub lacks, so here only Minimum bounds Value.
    /// </summary>
    public class NumericUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double?), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(double.MinValue, OnMinimumChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<double?>), typeof(NumericUpDown));

        private readonly TextBox textBox = new TextBox();

        public NumericUpDown()
        {
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);

            textBox.BorderThickness = new Thickness(0);
            textBox.Background = Brushes.Transparent;
            textBox.VerticalContentAlignment = VerticalAlignment.Center;
            textBox.LostKeyboardFocus += (s, e) => CommitText();
            textBox.PreviewKeyDown += TextBox_PreviewKeyDown;

            RepeatButton up = new RepeatButton { Content = "▲", FontSize = 8, Width = 18 };
            RepeatButton down = new RepeatButton { Content = "▼", FontSize = 8, Width = 18 };
            up.Click += (s, e) => Step(1);
            down.Click += (s, e) => Step(-1);

            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRowSpan(textBox, 2);
            Grid.SetColumn(up, 1);
            Grid.SetColumn(down, 1);
            Grid.SetRow(down, 1);
            grid.Children.Add(textBox);
            grid.Children.Add(up);
            grid.Children.Add(down);
            Content = grid;
        }

        public event RoutedPropertyChangedEventHandler<double?> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public TextAlignment TextAlignment
        {
            get { return textBox.TextAlignment; }
            set { textBox.TextAlignment = value; }
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            double? value = (double?)baseValue;
            double minimum = ((NumericUpDown)d).Minimum;
            return value.HasValue && value.Value < minimum ? minimum : value;
        }

        private static void OnMinimumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumericUpDown control = (NumericUpDown)d;
            control.ShowValue();
            control.RaiseEvent(new RoutedPropertyChangedEventArgs<double?>((double?)e.OldValue, (double?)e.NewValue, ValueChangedEvent));
        }

        private void ShowValue()
        {
            textBox.Text = Value.HasValue ? Value.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
        }

        /// <summary>
        /// Takes the typed number as Value; text that is not a finite number is replaced by the
        /// current Value.
        /// </summary>
        private void CommitText()
        {
            string text = textBox.Text.Trim();
            double parsed;
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed)
                || double.TryParse(text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
            {
                if (double.IsFinite(parsed))
                {
                    Value = parsed;
                }
            }
            ShowValue();
        }

        /// <summary>
        /// Steps by a fixed 1, where MahApps steps by its Interval. An empty Value counts as 0, so
        /// a step up gives 1, or Minimum if that is higher.
        /// </summary>
        private void Step(double delta)
        {
            CommitText();
            Value = (Value ?? 0) + delta;
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                CommitText();
                e.Handled = true;
            }
            else if (e.Key == Key.Up || e.Key == Key.Down)
            {
                Step(e.Key == Key.Up ? 1 : -1);
                e.Handled = true;
            }
        }
    }
}
