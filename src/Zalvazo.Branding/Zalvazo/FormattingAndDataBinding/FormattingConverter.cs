using System;
using System.Windows.Data;
using System.Globalization;

using System.Windows;


namespace Zalvazo.FormattingAndDataBinding {
  // Applies a format string to the bound data. The format string must be
  // passed as the converter parameter.
  // Example: Text="{Binding Path=Cost, Converter={StaticResource converter}, 
  //                      ConverterParameter='The cost is {\{0:C}}'}"
  [ValueConversion(typeof(object), typeof(string))]
  public class FormattingConverter : IValueConverter {
    /// <summary>
    /// When no format string is passed, this returns value.ToString() ("" for null). Otherwise the
    /// value is formatted with the binding culture, so "{0:C}" with 3.5 in the en-US culture gives "$3.50".
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
      string stringFormat = parameter as string;
      if (stringFormat != null) {
        return string.Format(culture, stringFormat, value);
      }
      return (value == null) ? string.Empty : value.ToString();
    }

    /// <summary>
    /// Conversion back from the target is not supported, and this always returns null.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
      return null;
    }
  }
}
