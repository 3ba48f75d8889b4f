/*
 * Builds the search screen in code, binding filters, results and paging by property name.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using RalviVan.Converters;
using RalviVan.ViewModels;

namespace RalviVan.Views;

public partial class SearchPage : ContentPage
{
	/// <summary>
	/// Converters are looked up in page resources first, then in application resources.
	/// </summary>
	private void InitializeComponent()
	{
		var accent = Color.FromArgb("#D32F2F");
		var captionColor = Color.FromArgb("#666666");
		var mutedColor = Color.FromArgb("#999999");

		Resources = new ResourceDictionary
		{
			{ "Base64ToImageSourceConverter", new Base64ToImageSourceConverter() }
		};

		IValueConverter? FindConverter(string key)
		{
			if (Resources.TryGetValue(key, out var value))
				return value as IValueConverter;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value as IValueConverter;
			return null;
		}

		Title = "Search Profiles";
		var logoutItem = new ToolbarItem { Text = "Logout" };
		logoutItem.SetBinding(MenuItem.CommandProperty, new Binding("LogoutCommand"));
		ToolbarItems.Add(logoutItem);
		BackgroundColor = Color.FromArgb("#FFF5F5");

		var rootGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto)
			}
		};

		// Filter panel
		var filtersPanel = new VerticalStackLayout { Spacing = 0 };
		Grid.SetRow(filtersPanel, 0);

		var filtersHeader = new Frame
		{
			BackgroundColor = accent,
			HasShadow = true,
			CornerRadius = 0,
			Padding = new Thickness(12, 8),
			Margin = new Thickness(0)
		};
		var toggleFiltersTap = new TapGestureRecognizer();
		toggleFiltersTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ToggleFiltersCommand"));
		filtersHeader.GestureRecognizers.Add(toggleFiltersTap);

		var headerGrid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Auto)
			}
		};

		var filtersTitle = new Label
		{
			Text = "Search Filters",
			FontSize = 15,
			FontAttributes = FontAttributes.Bold,
			TextColor = Colors.White,
			VerticalOptions = LayoutOptions.Center
		};
		Grid.SetColumn(filtersTitle, 0);
		headerGrid.Children.Add(filtersTitle);

		var resultCountLabel = new Label
		{
			FontSize = 12,
			TextColor = Colors.White,
			VerticalOptions = LayoutOptions.Center,
			Margin = new Thickness(0, 0, 12, 0),
			Opacity = 0.9
		};
		Grid.SetColumn(resultCountLabel, 1);
		resultCountLabel.SetBinding(Label.TextProperty, new Binding("Profiles.Count", stringFormat: "{0} found"));
		resultCountLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: FindConverter("InvertedBoolConverter")));
		headerGrid.Children.Add(resultCountLabel);

		var expandArrow = new Label
		{
			Text = "v",
			FontSize = 16,
			FontAttributes = FontAttributes.Bold,
			TextColor = Colors.White,
			VerticalOptions = LayoutOptions.Center
		};
		Grid.SetColumn(expandArrow, 2);
		var expandedTrigger = new DataTrigger(typeof(Label))
		{
			Binding = new Binding("IsFiltersExpanded"),
			Value = "True"
		};
		expandedTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 180.0 });
		expandArrow.Triggers.Add(expandedTrigger);
		headerGrid.Children.Add(expandArrow);

		filtersHeader.Content = headerGrid;
		filtersPanel.Children.Add(filtersHeader);

		var filtersBody = new Frame
		{
			BackgroundColor = Colors.White,
			HasShadow = false,
			CornerRadius = 0,
			Padding = new Thickness(12),
			Margin = new Thickness(0)
		};
		filtersBody.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFiltersExpanded"));

		var filtersGrid = new Grid
		{
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto)
			},
			RowSpacing = 10
		};

		// Gender and marital status
		var genderMaritalGrid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star)
			},
			ColumnSpacing = 8
		};
		Grid.SetRow(genderMaritalGrid, 0);

		var genderStack = new VerticalStackLayout { Spacing = 3 };
		Grid.SetColumn(genderStack, 0);
		genderStack.Children.Add(new Label { Text = "Gender", FontSize = 11, TextColor = captionColor });
		var genderPicker = new Picker { Title = "Select", FontSize = 13 };
		genderPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("GenderOptions"));
		genderPicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedGenderOption"));
		genderPicker.ItemDisplayBinding = new Binding("DisplayName");
		genderStack.Children.Add(genderPicker);
		genderMaritalGrid.Children.Add(genderStack);

		var maritalStack = new VerticalStackLayout { Spacing = 3 };
		Grid.SetColumn(maritalStack, 1);
		maritalStack.Children.Add(new Label { Text = "Marital Status", FontSize = 11, TextColor = captionColor });
		var maritalPicker = new Picker { Title = "Select", FontSize = 13 };
		maritalPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("MaritalStatusOptions"));
		maritalPicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedMaritalStatusOption"));
		maritalPicker.ItemDisplayBinding = new Binding("DisplayName");
		maritalStack.Children.Add(maritalPicker);
		genderMaritalGrid.Children.Add(maritalStack);

		filtersGrid.Children.Add(genderMaritalGrid);

		// Age range
		var ageStack = new VerticalStackLayout { Spacing = 3 };
		Grid.SetRow(ageStack, 1);
		ageStack.Children.Add(new Label { Text = "Age Range", FontSize = 11, TextColor = captionColor });

		var ageGrid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star)
			},
			ColumnSpacing = 6
		};

		var minAgeEntry = new Entry { Placeholder = "Min", Keyboard = Keyboard.Numeric, FontSize = 13 };
		Grid.SetColumn(minAgeEntry, 0);
		minAgeEntry.SetBinding(Entry.TextProperty, new Binding("MinAgeText"));
		ageGrid.Children.Add(minAgeEntry);

		var ageSeparator = new Label
		{
			Text = "to",
			VerticalOptions = LayoutOptions.Center,
			TextColor = mutedColor,
			FontSize = 11
		};
		Grid.SetColumn(ageSeparator, 1);
		ageGrid.Children.Add(ageSeparator);

		var maxAgeEntry = new Entry { Placeholder = "Max", Keyboard = Keyboard.Numeric, FontSize = 13 };
		Grid.SetColumn(maxAgeEntry, 2);
		maxAgeEntry.SetBinding(Entry.TextProperty, new Binding("MaxAgeText"));
		ageGrid.Children.Add(maxAgeEntry);

		ageStack.Children.Add(ageGrid);
		filtersGrid.Children.Add(ageStack);

		// Qualification range
		var qualificationGrid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star)
			},
			ColumnSpacing = 8
		};
		Grid.SetRow(qualificationGrid, 2);

		var minQualificationStack = new VerticalStackLayout { Spacing = 3 };
		Grid.SetColumn(minQualificationStack, 0);
		minQualificationStack.Children.Add(new Label { Text = "Min Qualification", FontSize = 11, TextColor = captionColor });
		var minQualificationPicker = new Picker { Title = "Select", FontSize = 13 };
		minQualificationPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("QualificationOptions"));
		minQualificationPicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedMinQualificationOption"));
		minQualificationPicker.ItemDisplayBinding = new Binding("DisplayName");
		minQualificationStack.Children.Add(minQualificationPicker);
		qualificationGrid.Children.Add(minQualificationStack);

		var maxQualificationStack = new VerticalStackLayout { Spacing = 3 };
		Grid.SetColumn(maxQualificationStack, 1);
		maxQualificationStack.Children.Add(new Label { Text = "Max Qualification", FontSize = 11, TextColor = captionColor });
		var maxQualificationPicker = new Picker { Title = "Select", FontSize = 13 };
		maxQualificationPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("QualificationOptions"));
		maxQualificationPicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedMaxQualificationOption"));
		maxQualificationPicker.ItemDisplayBinding = new Binding("DisplayName");
		maxQualificationStack.Children.Add(maxQualificationPicker);
		qualificationGrid.Children.Add(maxQualificationStack);

		filtersGrid.Children.Add(qualificationGrid);

		// Occupation
		var occupationStack = new VerticalStackLayout { Spacing = 3 };
		Grid.SetRow(occupationStack, 3);
		occupationStack.Children.Add(new Label { Text = "Occupation", FontSize = 11, TextColor = captionColor });
		var occupationPicker = new Picker { Title = "Select", FontSize = 13 };
		occupationPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("OccupationOptions"));
		occupationPicker.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedOccupationOption"));
		occupationPicker.ItemDisplayBinding = new Binding("DisplayName");
		occupationStack.Children.Add(occupationPicker);
		filtersGrid.Children.Add(occupationStack);

		// Filter actions
		var actionsGrid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Star)
			},
			ColumnSpacing = 8,
			Margin = new Thickness(0, 4, 0, 0)
		};
		Grid.SetRow(actionsGrid, 4);

		var clearButton = new Button
		{
			Text = "Clear",
			BackgroundColor = Colors.Transparent,
			TextColor = accent,
			BorderColor = accent,
			BorderWidth = 1,
			FontSize = 13,
			CornerRadius = 5,
			HeightRequest = 40
		};
		Grid.SetColumn(clearButton, 0);
		clearButton.SetBinding(Button.CommandProperty, new Binding("ClearFiltersCommand"));
		actionsGrid.Children.Add(clearButton);

		var searchButton = new Button
		{
			Text = "SEARCH",
			BackgroundColor = accent,
			TextColor = Colors.White,
			FontAttributes = FontAttributes.Bold,
			FontSize = 13,
			CornerRadius = 5,
			HeightRequest = 40
		};
		Grid.SetColumn(searchButton, 1);
		searchButton.SetBinding(Button.CommandProperty, new Binding("SearchCommand"));
		searchButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsBusy", converter: FindConverter("InvertedBoolConverter")));
		actionsGrid.Children.Add(searchButton);

		filtersGrid.Children.Add(actionsGrid);
		filtersBody.Content = filtersGrid;
		filtersPanel.Children.Add(filtersBody);
		rootGrid.Children.Add(filtersPanel);

		// Results
		var refreshView = new RefreshView
		{
			RefreshColor = accent,
			Margin = new Thickness(10, 5)
		};
		Grid.SetRow(refreshView, 1);
		refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding("IsRefreshing"));
		refreshView.SetBinding(RefreshView.CommandProperty, new Binding("RefreshCommand"));

		var profilesView = new CollectionView
		{
			SelectionMode = SelectionMode.None,
			BackgroundColor = Colors.Transparent
		};
		profilesView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Profiles"));

		var emptyView = new VerticalStackLayout
		{
			VerticalOptions = LayoutOptions.Center,
			HorizontalOptions = LayoutOptions.Center,
			Spacing = 10,
			Padding = new Thickness(20)
		};
		emptyView.Children.Add(new Label
		{
			Text = "No profiles found",
			FontSize = 18,
			FontAttributes = FontAttributes.Bold,
			TextColor = mutedColor,
			HorizontalOptions = LayoutOptions.Center
		});
		emptyView.Children.Add(new Label
		{
			Text = "Try adjusting your search filters",
			FontSize = 14,
			TextColor = mutedColor,
			HorizontalOptions = LayoutOptions.Center
		});
		profilesView.EmptyView = emptyView;

		var profileTemplate = new DataTemplate();
		var profileTemplateLoader = new ProfileItemTemplate
		{
			root = this,
			parentValues = new object[] { profileTemplate, profilesView, refreshView, rootGrid, this }
		};
		profileTemplate.LoadTemplate = profileTemplateLoader.LoadDataTemplate;
		profilesView.ItemTemplate = profileTemplate;

		var errorFrame = new Frame
		{
			BackgroundColor = Color.FromArgb("#FFEBEE"),
			BorderColor = accent,
			CornerRadius = 5,
			Padding = new Thickness(10),
			Margin = new Thickness(0, 0, 0, 10),
			HasShadow = false
		};
		errorFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("ErrorMessage", converter: FindConverter("StringNotEmptyConverter")));
		var errorLabel = new Label { TextColor = accent, FontSize = 13 };
		errorLabel.SetBinding(Label.TextProperty, new Binding("ErrorMessage"));
		errorFrame.Content = errorLabel;
		profilesView.Header = errorFrame;

		refreshView.Content = profilesView;
		rootGrid.Children.Add(refreshView);

		// Paging
		var pagingFrame = new Frame
		{
			BackgroundColor = Colors.White,
			HasShadow = true,
			Padding = new Thickness(8),
			CornerRadius = 0,
			Margin = new Thickness(0)
		};
		Grid.SetRow(pagingFrame, 2);
		pagingFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("TotalPages", converter: FindConverter("GreaterThanOneConverter")));

		var pagingGrid = new Grid
		{
			ColumnDefinitions =
			{
				new ColumnDefinition(GridLength.Auto),
				new ColumnDefinition(GridLength.Star),
				new ColumnDefinition(GridLength.Auto)
			},
			ColumnSpacing = 10
		};

		var previousButton = new Button
		{
			Text = "< Prev",
			BackgroundColor = accent,
			TextColor = Colors.White,
			FontSize = 12,
			FontAttributes = FontAttributes.Bold,
			CornerRadius = 5,
			WidthRequest = 75,
			HeightRequest = 36
		};
		Grid.SetColumn(previousButton, 0);
		previousButton.SetBinding(Button.CommandProperty, new Binding("PreviousPageCommand"));
		previousButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("CurrentPage", converter: FindConverter("GreaterThanOneConverter")));
		pagingGrid.Children.Add(previousButton);

		var pageLabel = new Label
		{
			HorizontalOptions = LayoutOptions.Center,
			VerticalOptions = LayoutOptions.Center,
			FontSize = 13,
			TextColor = Color.FromArgb("#333333")
		};
		Grid.SetColumn(pageLabel, 1);
		var pageText = new FormattedString();
		pageText.Spans.Add(new Span { Text = "Page " });
		var currentPageSpan = new Span { FontAttributes = FontAttributes.Bold };
		currentPageSpan.SetBinding(Span.TextProperty, new Binding("CurrentPage"));
		pageText.Spans.Add(currentPageSpan);
		pageText.Spans.Add(new Span { Text = " / " });
		var totalPagesSpan = new Span { FontAttributes = FontAttributes.Bold };
		totalPagesSpan.SetBinding(Span.TextProperty, new Binding("TotalPages"));
		pageText.Spans.Add(totalPagesSpan);
		pageLabel.FormattedText = pageText;
		pagingGrid.Children.Add(pageLabel);

		var nextButton = new Button
		{
			Text = "Next >",
			BackgroundColor = accent,
			TextColor = Colors.White,
			FontSize = 12,
			FontAttributes = FontAttributes.Bold,
			CornerRadius = 5,
			WidthRequest = 75,
			HeightRequest = 36
		};
		Grid.SetColumn(nextButton, 2);
		nextButton.SetBinding(Button.CommandProperty, new Binding("NextPageCommand"));
		pagingGrid.Children.Add(nextButton);

		pagingFrame.Content = pagingGrid;
		rootGrid.Children.Add(pagingFrame);

		Content = rootGrid;
	}
}
