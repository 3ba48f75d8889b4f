/*
 * One-way binding converter: anything but an int, null included, gives false, and converting back
 * always throws.
 */
using System.Globalization;

namespace RalviVan.Converters;

/// <summary>
/// True for an int above 1.
/// </summary>
public class GreaterThanOneConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Example: 2 gives true; 1, 0 or a boxed long 5 give false.
        return value is int number && number > 1;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
