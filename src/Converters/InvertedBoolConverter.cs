/*
 * Bindings through this converter must be one-way, because ConvertBack throws
 * NotSupportedException.
 */
using System.Globalization;

namespace RalviVan.Converters;

/// <summary>
/// Turns a bool into its opposite.
/// </summary>
public class InvertedBoolConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Null or a non-bool gives false, not true, so an unset source reads as false.
        return value is bool flag && !flag;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
