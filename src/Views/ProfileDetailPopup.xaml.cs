/*
 * Builds the detail view in code, binding labels to Profile properties by name. The image binding
 * passes ImageSource through a converter held in this page's own resources.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using RalviVan.Converters;
using RalviVan.Models;

namespace RalviVan.Views;

/// <summary>
/// One profile's details, pushed modally over the search page; Close pops it.
/// </summary>
public partial class ProfileDetailPopup : ContentPage
{
	public ProfileDetailPopup(Profile profile)
	{
		InitializeComponent();
		BindingContext = profile;
	}

	private void InitializeComponent()
	{
		var accent = Color.FromArgb("#D32F2F");
		var captionColor = Color.FromArgb("#666666");

		Resources = new ResourceDictionary
		{
			{ "Base64ToImageSourceConverter", new Base64ToImageSourceConverter() }
		};

		Title = "Profile Details";
		BackgroundColor = Color.FromArgb("#FFF5F5");

		var image = new Image { HeightRequest = 200, Aspect = Aspect.AspectFit };
		image.SetBinding(Image.SourceProperty, new Binding("ImageSource", converter: (IValueConverter)Resources["Base64ToImageSourceConverter"]));

		var customerIdLabel = new Label
		{
			FontSize = 18,
			FontAttributes = FontAttributes.Bold,
			TextColor = accent,
			HorizontalOptions = LayoutOptions.Center
		};
		customerIdLabel.SetBinding(Label.TextProperty, new Binding("CustomerId"));

		var details = new VerticalStackLayout { Spacing = 8, Padding = new Thickness(20) };
		details.Children.Add(image);
		details.Children.Add(customerIdLabel);

		void AddField(string caption, string path)
		{
			details.Children.Add(new Label { Text = caption, FontSize = 11, TextColor = captionColor });
			var value = new Label { FontSize = 14, TextColor = Color.FromArgb("#333333") };
			value.SetBinding(Label.TextProperty, new Binding(path));
			details.Children.Add(value);
		}

		AddField("Age / Caste", "DisplayInfo");
		AddField("Qualification", "FullQualificationDisplay");
		AddField("Occupation", "OccupationName");
		AddField("Annual Income", "FormattedIncome");
		AddField("Marital Status", "MaritalStatusName");

		var closeButton = new Button
		{
			Text = "Close",
			BackgroundColor = accent,
			TextColor = Colors.White,
			FontAttributes = FontAttributes.Bold,
			CornerRadius = 5,
			Margin = new Thickness(0, 10, 0, 0)
		};
		closeButton.Command = new Command(async () => await Navigation.PopModalAsync());
		details.Children.Add(closeButton);

		Content = new ScrollView { Content = details };
	}
}
