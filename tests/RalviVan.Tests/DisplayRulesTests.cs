/*
 * Checks Profile's computed display text and Base64ToImageSourceConverter in isolation, with no
 * server or app running. Each case sets only the inputs that one property reads.
 */
using System.Globalization;
using Microsoft.Maui.Controls;
using RalviVan.Converters;
using RalviVan.Models;
using Xunit;

namespace RalviVan.Tests;

public class DisplayRulesTests
{
    [Theory]
    [InlineData("", "Not Specified")]
    [InlineData("0", "Not Specified")]
    [InlineData("90000", "?90,000")]
    [InlineData("450000", "4.50 Lakhs")]
    [InlineData("25000000", "2.50 Cr")]
    [InlineData("5-7 Lakhs", "5-7 Lakhs")]
    public void FormattedIncome_picks_its_unit_by_size(string income, string expected)
    {
        // Pins number formatting: 450000 / 100000 gives "4.50 Lakhs", and 25000000 / 10000000
        // gives "2.50 Cr". Empty or "0" shows "Not Specified", and non-numeric text such as "5-7
        // Lakhs" passes through as is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal(expected, new Profile { AnnualIncome = income }.FormattedIncome);
    }

    [Theory]
    [InlineData("Graduation", "B.Tech", "Graduation (B.Tech)", "Graduation")]
    [InlineData("Diploma", "Diploma", "Diploma", "Diploma")]
    [InlineData("", "B.Tech", "B.Tech", "B.Tech")]
    [InlineData("Graduation", "", "Graduation", "Graduation")]
    public void Qualification_shows_both_names_only_when_they_differ(string highest, string qualification, string full, string shown)
    {
        // The full form shows "highest (qualification)" only when both are present and differ. The
        // short form shows the highest name, or the qualification when that is empty.
        var profile = new Profile { HighestQualificationName = highest, Qualification = qualification };
        Assert.Equal(full, profile.FullQualificationDisplay);
        Assert.Equal(shown, profile.DisplayQualification);
    }

    [Theory]
    [InlineData("data:image/png;base64,AAAA", "x.jpg", "data:image/png;base64,AAAA")]
    [InlineData("", "x.jpg", "https://app.example/uploads/profiles/x.jpg")]
    [InlineData("", "", "https://app.example/uploads/profiles/default.png")]
    public void ImageSource_prefers_base64_then_the_image_name(string base64, string name, string expected)
    {
        // A base64 value wins. Otherwise the image name is joined under /uploads/profiles/, and
        // default.png is used when the name is empty.
        Assert.Equal(expected, new Profile { ImageBase64 = base64, ImageName = name }.ImageSource);
    }

    [Fact]
    public void Base64ToImageSourceConverter_reads_data_uris_raw_base64_and_urls()
    {
        var converter = new Base64ToImageSourceConverter();
        object? Convert(string? value) => converter.Convert(value, typeof(ImageSource), null, CultureInfo.InvariantCulture);

        Assert.IsType<StreamImageSource>(Convert("data:image/png;base64,iVBORw0KGgo="));
        // Raw base64 without a data: prefix also becomes a stream source.
        Assert.IsType<StreamImageSource>(Convert(System.Convert.ToBase64String(new byte[90])));
        Assert.Equal(new Uri("https://app.example/a.png"), Assert.IsType<UriImageSource>(Convert("https://app.example/a.png")).Uri);
        // Text that fails to decode, and a null value, both convert to null rather than throwing.
        Assert.Null(Convert("data:image/png;base64,not base64!"));
        Assert.Null(Convert(null));
    }
}
