/*
 * One-way WPF binding converter that floors a boxed double to one decimal place for display; the
 * unboxing cast needs a double, and converting back always throws.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace チケットクリエーター
{
  internal class DotConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Rounds down to one decimal place: 12.37 gives 12.3, and -12.37 gives -12.4.
      return Math.Floor((double)value * 10) / 10;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
