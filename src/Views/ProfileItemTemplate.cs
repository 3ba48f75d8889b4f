/*
 * Builds the visual tree for one result row on each call: an image in an auto-width column beside
 * four labels in a star column, inside a white frame. Bindings use property names and resolve
 * against the item set as BindingContext, except the tap command, which binds through the root
 * page. root must be set before LoadDataTemplate runs, because both the converter lookup and that
 * command binding read it.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RalviVan.Views;

/// <summary>
/// Loader of the results' item template: builds one row for the Profile that becomes its
/// BindingContext; tapping the row runs the page's ViewProfileCommand with that profile.
/// </summary>
public class ProfileItemTemplate
{
	/// <summary>
	/// The page whose Resources supply the image converter and whose BindingContext supplies
	/// ViewProfileCommand; it is null until the caller sets it.
	/// </summary>
	public SearchPage root = null!;
	public object[] parentValues = Array.Empty<object>();

	public object LoadDataTemplate()
	{
		var accent = Color.FromArgb("#D32F2F");
		var captionColor = Color.FromArgb("#666666");

		var image = new Image { WidthRequest = 60, HeightRequest = 60, Aspect = Aspect.AspectFill };
		// The indexer throws KeyNotFoundException if the page's dictionary lacks this key.
		image.SetBinding(Image.SourceProperty, new Binding("ImageSource", converter: (IValueConverter)root.Resources["Base64ToImageSourceConverter"]));

		var customerIdLabel = new Label { FontSize = 14, FontAttributes = FontAttributes.Bold, TextColor = accent };
		customerIdLabel.SetBinding(Label.TextProperty, new Binding("CustomerId"));
		var infoLabel = new Label { FontSize = 12, TextColor = Color.FromArgb("#333333") };
		infoLabel.SetBinding(Label.TextProperty, new Binding("DisplayInfo"));
		var qualificationLabel = new Label { FontSize = 12, TextColor = captionColor };
		qualificationLabel.SetBinding(Label.TextProperty, new Binding("DisplayQualification"));
		var occupationLabel = new Label { FontSize = 12, TextColor = captionColor };
		occupationLabel.SetBinding(Label.TextProperty, new Binding("OccupationName"));

		var details = new VerticalStackLayout
		{
			Spacing = 2,
			VerticalOptions = LayoutOptions.Center,
			Children = { customerIdLabel, infoLabel, qualificationLabel, occupationLabel }
		};
		// Column 1 is the star column, so the text takes the width left over after the image.
		Grid.SetColumn(details, 1);

		var rowGrid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star)
			},
			ColumnSpacing = 10
		};
		rowGrid.Children.Add(image);
		rowGrid.Children.Add(details);

		var row = new Frame
		{
			BackgroundColor = Colors.White,
			CornerRadius = 5,
			Padding = new Thickness(8),
			Margin = new Thickness(0, 0, 0, 8),
			HasShadow = false,
			Content = rowGrid
		};
		var viewProfileTap = new TapGestureRecognizer();
		// The source is the page, so this path reaches its view model's command rather than a
		// property of the row's item.
		viewProfileTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewProfileCommand", source: root));
		// The path "." binds to the whole BindingContext rather than to one of its properties.
		viewProfileTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
		row.GestureRecognizers.Add(viewProfileTap);

		return row;
	}
}
