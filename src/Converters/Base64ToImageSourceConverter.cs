/*
 * Turns a bound string into an image source for one-way bindings. A data URI, or a long string
 * without "http", is decoded from base64 into memory. Anything else is treated as a URI. Any
 * failure yields null, so the image shows nothing.
 */
using System.Globalization;

namespace RalviVan.Converters;

public class Base64ToImageSourceConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not string base64String || string.IsNullOrEmpty(base64String))
            return null;

        try
        {
            // Check if it's already a data URI
            if (base64String.StartsWith("data:image"))
            {
                // Takes the text after the first comma as the payload; a data URI without a comma
                // throws here and the catch returns null.
                var base64Data = base64String.Split(',')[1];
                var imageBytes = System.Convert.FromBase64String(base64Data);
                // The decoded bytes are captured once, and each call of the factory gets a fresh
                // stream over them.
                return ImageSource.FromStream(() => new MemoryStream(imageBytes));
            }
            
            // Assume it's raw base64 data
            if (base64String.Length > 100 && !base64String.Contains("http"))
            {
                // Strings of 100 characters or fewer, or containing "http", skip decoding; e.g. a
                // 40-character string goes to the URI branch, where a non-absolute value throws
                // and null is returned.
                var imageBytes = System.Convert.FromBase64String(base64String);
                return ImageSource.FromStream(() => new MemoryStream(imageBytes));
            }
            
            // It's a URL, return as URI
            return ImageSource.FromUri(new Uri(base64String));
        }
        catch (Exception)
        {
            // If conversion fails, return null
            return null;
        }
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
