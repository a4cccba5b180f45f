// Stand-in for the IntegerUpDown and ByteUpDown of Extended.Wpf.Toolkit (Xceed), which NuGet does
// not serve here. A text box with up and down buttons; only the members the program calls.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Holds the number shown in the text box. Setting Value or Text raises ValueChanged at once,
    /// and only when the number changes; Minimum and Maximum bound the buttons only.
    /// </summary>
    public abstract class UpDownBase : UserControl
    {
        readonly TextBox textBox = new TextBox();
        long? current;

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(UpDownBase));
        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        protected UpDownBase()
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRowSpan(textBox, 2);
            textBox.VerticalContentAlignment = VerticalAlignment.Center;
            textBox.TextChanged += (s, e) => { e.Handled = true; Parse(); };
            grid.Children.Add(textBox);
            grid.Children.Add(Button("▲", 0, 1));
            grid.Children.Add(Button("▼", 1, -1));
            Content = grid;
        }

        RepeatButton Button(string mark, int row, int step)
        {
            var button = new RepeatButton { Content = mark, FontSize = 6, Padding = new Thickness(2, 0, 2, 0), Focusable = false };
            Grid.SetRow(button, row);
            Grid.SetColumn(button, 1);
            button.Click += (s, e) =>
            {
                e.Handled = true;
                long next = (current ?? 0) + step;
                if (next < Low) next = Low;
                if (next > High) next = High;
                Current = next;
            };
            return button;
        }

        protected abstract long Low { get; }
        protected abstract long High { get; }
        protected abstract long TypeMin { get; }
        protected abstract long TypeMax { get; }
        protected abstract object Box(long? value);

        public string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        protected long? Current
        {
            get { return current; }
            set { if (value != current) textBox.Text = value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : ""; }
        }

        void Parse()
        {
            long n;
            long? value = null;
            if (long.TryParse(textBox.Text, NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite,
                CultureInfo.InvariantCulture, out n) && n >= TypeMin && n <= TypeMax)
            {
                value = n;
            }
            if (value == current) return;
            long? old = current;
            current = value;
            RaiseEvent(new RoutedPropertyChangedEventArgs<object>(Box(old), Box(value), ValueChangedEvent));
        }
    }

    public class IntegerUpDown : UpDownBase
    {
        /// <summary>
        /// Value, Minimum and Maximum are plain properties here, so a XAML binding can't target
        /// them, unlike Extended.Wpf.Toolkit, where they are dependency properties.
        /// </summary>
        public int Minimum { get; set; } = int.MinValue;
        public int Maximum { get; set; } = int.MaxValue;

        public int? Value
        {
            get { return (int?)Current; }
            set { Current = value; }
        }

        protected override long Low { get { return Minimum; } }
        protected override long High { get { return Maximum; } }
        protected override long TypeMin { get { return int.MinValue; } }
        protected override long TypeMax { get { return int.MaxValue; } }
        protected override object Box(long? value) { return (int?)value; }
    }

    public class ByteUpDown : UpDownBase
    {
        public byte Minimum { get; set; } = byte.MinValue;
        public byte Maximum { get; set; } = byte.MaxValue;

        public byte? Value
        {
            get { return (byte?)Current; }
            set { Current = value; }
        }

        protected override long Low { get { return Minimum; } }
        protected override long High { get { return Maximum; } }
        protected override long TypeMin { get { return byte.MinValue; } }
        protected override long TypeMax { get { return byte.MaxValue; } }
        protected override object Box(long? value) { return (byte?)value; }
    }
}
