/*
 * Drives a paged profile search: the filter selections and age text become a SearchRequest, which
 * is sent with the stored token, and the returned page replaces the Profiles collection. Refresh
 * and Search reset CurrentPage, and the page commands change it, before each runs the shared
 * LoadProfiles. LoadProfiles is the only method that calls the search API, and it uses IsBusy from
 * the base class to ignore overlapping runs. TotalPages comes from each successful response and
 * bounds NextPage. Authentication is checked before loading and before a profile popup opens.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using RalviVan.Models;
using RalviVan.Services;
using RalviVan.Views;

namespace RalviVan.ViewModels
{
    public partial class SearchViewModel : BaseViewModel
    {
        private readonly ApiService _apiService;

        [ObservableProperty]
        private ObservableCollection<Profile> profiles = new();

        [ObservableProperty]
        private bool isRefreshing;

        /// <summary>
        /// One-based page number sent as Page; PreviousPage never moves it below 1.
        /// </summary>
        [ObservableProperty]
        private int currentPage = 1;

        /// <summary>
        /// Set only from a successful response's pagination and stays 0 until then, so NextPage
        /// does nothing before the first successful load.
        /// </summary>
        [ObservableProperty]
        private int totalPages;

        [ObservableProperty]
        private bool isFiltersExpanded = true;

        [ObservableProperty]
        private GenderOption? selectedGenderOption;

        [ObservableProperty]
        private MaritalStatusOption? selectedMaritalStatusOption;

        /// <summary>
        /// Free text from the age inputs; text that does not parse as an int is sent as no limit,
        /// not as an error.
        /// </summary>
        [ObservableProperty]
        private string minAgeText = string.Empty;

        [ObservableProperty]
        private string maxAgeText = string.Empty;

        [ObservableProperty]
        private QualificationOption? selectedMinQualificationOption;

        [ObservableProperty]
        private QualificationOption? selectedMaxQualificationOption;

        [ObservableProperty]
        private OccupationOption? selectedOccupationOption;

        /// <summary>
        /// Fixed option lists for the pickers; the Id of each chosen option goes into the request,
        /// and a cleared selection is sent as null.
        /// </summary>
        public ObservableCollection<GenderOption> GenderOptions { get; } = new()
        {
            new GenderOption { Id = "1", DisplayName = "Male" },
            new GenderOption { Id = "2", DisplayName = "Female" }
        };

        public ObservableCollection<MaritalStatusOption> MaritalStatusOptions { get; } = new()
        {
            new MaritalStatusOption { Id = "1", DisplayName = "Unmarried" },
            new MaritalStatusOption { Id = "2", DisplayName = "Divorce" },
            new MaritalStatusOption { Id = "3", DisplayName = "Widow With Issue" },
            new MaritalStatusOption { Id = "4", DisplayName = "Widow Without Issue" },
            new MaritalStatusOption { Id = "5", DisplayName = "Divorce With Issue" }
        };

        public ObservableCollection<QualificationOption> QualificationOptions { get; } = new()
        {
            new QualificationOption { Id = 1, DisplayName = "Below Secondary" },
            new QualificationOption { Id = 2, DisplayName = "Secondary" },
            new QualificationOption { Id = 3, DisplayName = "Higher Secondary" },
            new QualificationOption { Id = 4, DisplayName = "Diploma" },
            new QualificationOption { Id = 5, DisplayName = "Graduation" },
            new QualificationOption { Id = 6, DisplayName = "Post Graduation" },
            new QualificationOption { Id = 7, DisplayName = "PHD/Doctorate" }
        };

        public ObservableCollection<OccupationOption> OccupationOptions { get; } = new()
        {
            new OccupationOption { Id = 1, DisplayName = "Job" },
            new OccupationOption { Id = 2, DisplayName = "Business" },
            new OccupationOption { Id = 3, DisplayName = "Homely" }
        };

        public SearchViewModel(ApiService apiService, AuthService authService) : base(authService)
        {
            _apiService = apiService;
        }

        [RelayCommand]
        private void ToggleFilters()
        {
            IsFiltersExpanded = !IsFiltersExpanded;
        }

        /// <summary>
        /// Resets only the filter inputs; it neither resets CurrentPage nor reloads, so the shown
        /// results change on the next Search or Refresh.
        /// </summary>
        [RelayCommand]
        private void ClearFilters()
        {
            SelectedGenderOption = null;
            SelectedMaritalStatusOption = null;
            SelectedMinQualificationOption = null;
            SelectedMaxQualificationOption = null;
            SelectedOccupationOption = null;
            MinAgeText = string.Empty;
            MaxAgeText = string.Empty;
        }

        [RelayCommand]
        private async Task LoadProfiles()
        {
            // Drops overlapping calls; the page commands change no page while a load is in flight.
            if (IsBusy) return;

            // Ensure user is authenticated before proceeding
            if (!await EnsureAuthenticatedAsync())
            {
                // Turns off a pull indicator that Refresh set, since this early return happens
                // before the try and its finally block.
                IsRefreshing = false;
                return;
            }

            IsBusy = true;
            ErrorMessage = string.Empty;

            try
            {
                var token = _authService.GetToken();

                // Double-check token exists
                if (string.IsNullOrEmpty(token))
                {
                    // Redirect to login if no token is available
                    await EnsureAuthenticatedAsync();
                    // Leaves through the finally block, which resets IsBusy and IsRefreshing.
                    return;
                }

                // Unselected pickers give null Ids; age text is checked for blanks and then
                // parsed, so "18" sends 18 and "abc" sends null. Limit is fixed at 10 profiles per
                // page.
                var request = new SearchRequest
                {
                    GenderId = SelectedGenderOption?.Id,
                    MaritalStatusId = SelectedMaritalStatusOption?.Id,
                    MinAge = !string.IsNullOrWhiteSpace(MinAgeText) && int.TryParse(MinAgeText, out var minAgeValue) ? minAgeValue : null,
                    MaxAge = !string.IsNullOrWhiteSpace(MaxAgeText) && int.TryParse(MaxAgeText, out var maxAgeValue) ? maxAgeValue : null,
                    MinQualification = SelectedMinQualificationOption?.Id,
                    MaxQualification = SelectedMaxQualificationOption?.Id,
                    OccupationId = SelectedOccupationOption?.Id,
                    Page = CurrentPage,
                    Limit = 10
                };

                var response = await _apiService.SearchProfilesAsync(request, token);

                // Status must equal "success" exactly; any other status, or a null Data, goes to
                // ErrorMessage and leaves the previous Profiles in place.
                if (response.Status == "success" && response.Data != null)
                {
                    // The list is replaced, not appended to, so the view shows only the current
                    // page.
                    Profiles.Clear();
                    foreach (var profile in response.Data.Profiles)
                    {
                        Profiles.Add(profile);
                    }
                    TotalPages = response.Data.Pagination.TotalPages;
                }
                else
                {
                    // Contains is case-sensitive, so only those exact substrings send the user to
                    // HandleAuthenticationErrorAsync.
                    ErrorMessage = response.Message;
                    // Check if it's an authentication error
                    if (response.Message.Contains("Token expired") || response.Message.Contains("Unauthorized"))
                    {
                        await HandleAuthenticationErrorAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from the request or from handling the response becomes a message
                // and does not propagate out of the command.
                ErrorMessage = "Error loading profiles: " + ex.Message;
            }
            finally
            {
                // Runs on every path after IsBusy was set, including the missing-token return, so
                // later commands are not blocked.
                IsBusy = false;
                IsRefreshing = false;
            }
        }

        [RelayCommand]
        private async Task Refresh()
        {
            // A pull during a load is left to that load, which clears the indicator when it ends.
            if (IsBusy) return;

            // The indicator is set before the load so that LoadProfiles, through its finally block
            // or its auth-failure branch, turns it off; the page resets to 1 so a refresh shows
            // the first page.
            IsRefreshing = true;
            CurrentPage = 1;
            await LoadProfiles();
        }

        [RelayCommand]
        private async Task Search()
        {
            // A new search starts from page 1 whatever page was shown before.
            CurrentPage = 1;
            await LoadProfiles();
        }

        [RelayCommand]
        private async Task NextPage()
        {
            // With CurrentPage 3 and TotalPages 3 nothing happens; with TotalPages 5 it loads page
            // 4.
            if (CurrentPage < TotalPages && !IsBusy)
            {
                CurrentPage++;
                await LoadProfiles();
            }
        }

        [RelayCommand]
        private async Task PreviousPage()
        {
            if (CurrentPage > 1 && !IsBusy)
            {
                CurrentPage--;
                await LoadProfiles();
            }
        }

        /// <summary>
        /// Ends the token on the server, then clears the stored session whatever the server said.
        /// </summary>
        [RelayCommand]
        private async Task Logout()
        {
            // A null token is passed as an empty string so that the server call is still made.
            await _apiService.LogoutAsync(_authService.GetToken() ?? string.Empty);
            _authService.ClearAuthData();
            // The // prefix makes this an absolute Shell route, which replaces the navigation
            // stack instead of pushing onto it.
            await Shell.Current.GoToAsync("//LoginPage");
        }

        [RelayCommand]
        private async Task ViewProfile(Profile profile)
        {
            // Check authentication before viewing profile
            if (!await EnsureAuthenticatedAsync())
                return;

            // The popup gets the tapped Profile object directly and is shown modally, with no
            // further API call here.
            var popup = new ProfileDetailPopup(profile);
            await Shell.Current.Navigation.PushModalAsync(popup);
        }
    }
}
