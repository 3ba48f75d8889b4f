/*
 * Defines a search page whose constructor sets a SearchViewModel as BindingContext, plus a
 * BuildLayout method that assembles a filterable, paged profile list in code. That layout stacks a
 * header, a collapsible filter panel, an error line, a pull-to-refresh list and a pager. Every
 * control binds by property path, so values flow only once the view model is the BindingContext.
 */
namespace RalviVan.Views;

using RalviVan.ViewModels;

public partial class SearchPage : ContentPage
{
	public SearchPage(SearchViewModel viewModel)
	{
		InitializeComponent();
		// The page shows the layout built by InitializeComponent; BuildLayout's is not used. Every
		// binding resolves against the view model set here as the page's BindingContext.
		BindingContext = viewModel;
    }

	/// <summary>
	/// Builds a five-row grid in which each control binds by name to a SearchViewModel member;
	/// nameof keeps those paths in step with renames at compile time.
	/// </summary>
	private View BuildLayout()
	{
		var toggleFiltersButton = new Button { Text = "Filters" };
		toggleFiltersButton.SetBinding(Button.CommandProperty, nameof(SearchViewModel.ToggleFiltersCommand));

		var resultCountLabel = new Label { VerticalOptions = LayoutOptions.Center };
		// The path reaches through Profiles to its Count, and the format wraps the number, so 12
		// items read "12 profiles".
		resultCountLabel.SetBinding(Label.TextProperty, new Binding("Profiles.Count", stringFormat: "{0} profiles"));

		var headerBusyIndicator = new ActivityIndicator { VerticalOptions = LayoutOptions.Center };
		// Both busy indicators follow IsBusy; this one sits in the header and stays visible while
		// the filter panel, with its own indicator, is collapsed.
		headerBusyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(SearchViewModel.IsBusy));

		var header = new HorizontalStackLayout
		{
			Spacing = 10,
			Children = { toggleFiltersButton, resultCountLabel, headerBusyIndicator }
		};

		var genderPicker = new Picker { Title = "Gender" };
		genderPicker.SetBinding(Picker.ItemsSourceProperty, nameof(SearchViewModel.GenderOptions));
		// TwoWay lets the user's choice write back to the view model, and a selection set by the
		// view model, such as after ClearFiltersCommand, shows in the picker.
		genderPicker.SetBinding(Picker.SelectedItemProperty, nameof(SearchViewModel.SelectedGenderOption), BindingMode.TwoWay);

		var maritalStatusPicker = new Picker { Title = "Marital status" };
		maritalStatusPicker.SetBinding(Picker.ItemsSourceProperty, nameof(SearchViewModel.MaritalStatusOptions));
		maritalStatusPicker.SetBinding(Picker.SelectedItemProperty, nameof(SearchViewModel.SelectedMaritalStatusOption), BindingMode.TwoWay);

		var minAgeEntry = new Entry { Placeholder = "Min age", Keyboard = Keyboard.Numeric };
		// The value travels as a string; the numeric keyboard only changes the on-screen keys, so
		// pasted or non-numeric text can still reach MinAgeText.
		minAgeEntry.SetBinding(Entry.TextProperty, nameof(SearchViewModel.MinAgeText), BindingMode.TwoWay);

		var maxAgeEntry = new Entry { Placeholder = "Max age", Keyboard = Keyboard.Numeric };
		maxAgeEntry.SetBinding(Entry.TextProperty, nameof(SearchViewModel.MaxAgeText), BindingMode.TwoWay);

		var minQualificationPicker = new Picker { Title = "Min qualification" };
		minQualificationPicker.SetBinding(Picker.ItemsSourceProperty, nameof(SearchViewModel.QualificationOptions));
		minQualificationPicker.SetBinding(Picker.SelectedItemProperty, nameof(SearchViewModel.SelectedMinQualificationOption), BindingMode.TwoWay);

		var maxQualificationPicker = new Picker { Title = "Max qualification" };
		// Both qualification pickers share one option list but hold separate selections; nothing
		// in this layout keeps the minimum at or below the maximum.
		maxQualificationPicker.SetBinding(Picker.ItemsSourceProperty, nameof(SearchViewModel.QualificationOptions));
		maxQualificationPicker.SetBinding(Picker.SelectedItemProperty, nameof(SearchViewModel.SelectedMaxQualificationOption), BindingMode.TwoWay);

		var occupationPicker = new Picker { Title = "Occupation" };
		occupationPicker.SetBinding(Picker.ItemsSourceProperty, nameof(SearchViewModel.OccupationOptions));
		occupationPicker.SetBinding(Picker.SelectedItemProperty, nameof(SearchViewModel.SelectedOccupationOption), BindingMode.TwoWay);

		var clearFiltersButton = new Button { Text = "Clear" };
		clearFiltersButton.SetBinding(Button.CommandProperty, nameof(SearchViewModel.ClearFiltersCommand));

		var searchButton = new Button { Text = "Search" };
		searchButton.SetBinding(Button.CommandProperty, nameof(SearchViewModel.SearchCommand));

		var searchBusyIndicator = new ActivityIndicator();
		searchBusyIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(SearchViewModel.IsBusy));

		var filterPanel = new VerticalStackLayout
		{
			Spacing = 8,
			Children =
			{
				genderPicker,
				maritalStatusPicker,
				new HorizontalStackLayout { Spacing = 8, Children = { minAgeEntry, maxAgeEntry } },
				minQualificationPicker,
				maxQualificationPicker,
				occupationPicker,
				new HorizontalStackLayout { Spacing = 8, Children = { clearFiltersButton, searchButton } },
				searchBusyIndicator
			}
		};
		// The whole panel shows only while IsFiltersExpanded is true; the header's Filters button
		// is bound to ToggleFiltersCommand.
		filterPanel.SetBinding(VisualElement.IsVisibleProperty, nameof(SearchViewModel.IsFiltersExpanded));

		var profilesView = new CollectionView();
		profilesView.SetBinding(ItemsView.ItemsSourceProperty, nameof(SearchViewModel.Profiles), BindingMode.TwoWay);

		var refreshView = new RefreshView { Content = profilesView };
		// A pull gesture sets IsRefreshing to true through this TwoWay binding and runs
		// RefreshCommand; the spinner keeps going until the view model sets IsRefreshing back to
		// false.
		refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(SearchViewModel.IsRefreshing), BindingMode.TwoWay);
		refreshView.SetBinding(RefreshView.CommandProperty, nameof(SearchViewModel.RefreshCommand));

		var errorLabel = new Label { TextColor = Colors.Red };
		errorLabel.SetBinding(Label.TextProperty, nameof(SearchViewModel.ErrorMessage));
		// ErrorMessage appears in two places: in the label in row 2 and as the list's empty view,
		// shown only when the list has no items.
		profilesView.SetBinding(ItemsView.EmptyViewProperty, nameof(SearchViewModel.ErrorMessage));

		var previousButton = new Button { Text = "Previous" };
		previousButton.SetBinding(Button.CommandProperty, nameof(SearchViewModel.PreviousPageCommand));
		// The trigger only dims the button at page 1; whether it can still be pressed depends on
		// PreviousPageCommand's CanExecute.
		previousButton.Triggers.Add(new DataTrigger(typeof(Button))
		{
			Binding = new Binding(nameof(SearchViewModel.CurrentPage)),
			Value = 1,
			Setters = { new Setter { Property = VisualElement.OpacityProperty, Value = 0.5 } }
		});

		var pageLabel = new Label { VerticalOptions = LayoutOptions.Center };
		var currentPageSpan = new Span();
		// Each number needs its own bound span inside the formatted text, so CurrentPage 2 and
		// TotalPages 5 read "Page 2 of 5".
		currentPageSpan.SetBinding(Span.TextProperty, nameof(SearchViewModel.CurrentPage));
		var totalPagesSpan = new Span();
		totalPagesSpan.SetBinding(Span.TextProperty, nameof(SearchViewModel.TotalPages));
		pageLabel.FormattedText = new FormattedString
		{
			Spans = { new Span { Text = "Page " }, currentPageSpan, new Span { Text = " of " }, totalPagesSpan }
		};

		var nextButton = new Button { Text = "Next" };
		nextButton.SetBinding(Button.CommandProperty, nameof(SearchViewModel.NextPageCommand));

		var pager = new HorizontalStackLayout
		{
			Spacing = 10,
			HorizontalOptions = LayoutOptions.Center,
			Children = { previousButton, pageLabel, nextButton }
		};
		// The pager hides while TotalPages equals 0, and reappears as soon as the value changes,
		// since a trigger reverts its setters.
		pager.Triggers.Add(new DataTrigger(typeof(HorizontalStackLayout))
		{
			Binding = new Binding(nameof(SearchViewModel.TotalPages)),
			Value = 0,
			Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
		});

		// Rows hold, in order, the header, filters, error, list and pager; only the list row is
		// Star, so it takes the height left over by the auto-sized rows.
		var root = new Grid
		{
			Padding = 10,
			RowSpacing = 8,
			RowDefinitions =
			{
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Auto),
				new RowDefinition(GridLength.Star),
				new RowDefinition(GridLength.Auto)
			}
		};
		// Add takes the column and then the row; everything sits in column 0, one child per row.
		root.Add(header, 0, 0);
		root.Add(filterPanel, 0, 1);
		root.Add(errorLabel, 0, 2);
		root.Add(refreshView, 0, 3);
		root.Add(pager, 0, 4);

		return root;
	}
}
