/*
 * Sign-in page built in code: its entries, button, spinner and error label bind by name to
 * LoginViewModel's properties and LoginCommand.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using RalviVan.ViewModels;

namespace RalviVan.Views;

/// <summary>
/// The sign-in screen; LoginViewModel stores the session and opens the search page.
/// </summary>
public partial class LoginPage : ContentPage
{
	public LoginPage(LoginViewModel viewModel)
	{
		InitializeComponent();
		BindingContext = viewModel;
	}

	private void InitializeComponent()
	{
		var accent = Color.FromArgb("#D32F2F");

		Title = "Login";
		BackgroundColor = Color.FromArgb("#FFF5F5");

		var usernameEntry = new Entry { Placeholder = "Username", FontSize = 14 };
		usernameEntry.SetBinding(Entry.TextProperty, new Binding("Username"));

		var passwordEntry = new Entry { Placeholder = "Password", IsPassword = true, FontSize = 14 };
		passwordEntry.SetBinding(Entry.TextProperty, new Binding("Password"));

		var loginButton = new Button
		{
			Text = "Login",
			BackgroundColor = accent,
			TextColor = Colors.White,
			FontAttributes = FontAttributes.Bold,
			CornerRadius = 5,
			HeightRequest = 44
		};
		loginButton.SetBinding(Button.CommandProperty, new Binding("LoginCommand"));

		var busyIndicator = new ActivityIndicator { Color = accent };
		busyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsBusy"));

		var errorLabel = new Label { TextColor = accent, FontSize = 13 };
		errorLabel.SetBinding(Label.TextProperty, new Binding("ErrorMessage"));

		Content = new VerticalStackLayout
		{
			Spacing = 12,
			Padding = new Thickness(24),
			VerticalOptions = LayoutOptions.Center,
			Children =
			{
				usernameEntry,
				passwordEntry,
				loginButton,
				busyIndicator,
				errorLabel
			}
		};
	}
}
