/*
 * Backs the sign-in page: Username and Password bind to its entries, and the generated
 * LoginCommand posts them through ApiService. The session is saved to AuthService before
 * navigating, so it is stored by the time the search page opens.
 */
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using RalviVan.Models;
using RalviVan.Services;

namespace RalviVan.ViewModels
{
    public partial class LoginViewModel : BaseViewModel
    {
        private readonly ApiService _apiService;

        [ObservableProperty]
        private string username = string.Empty;

        [ObservableProperty]
        private string password = string.Empty;

        public LoginViewModel(ApiService apiService, AuthService authService) : base(authService)
        {
            _apiService = apiService;
        }

        /// <summary>
        /// Stores the session and opens the search page on success; otherwise shows the server's
        /// message and stays here.
        /// </summary>
        [RelayCommand]
        private async Task Login()
        {
            IsBusy = true;
            // Cleared first, so a message from an earlier failed attempt is not shown during a new
            // one.
            ErrorMessage = string.Empty;

            try
            {
                var response = await _apiService.LoginAsync(new LoginRequest { Username = Username, Password = Password });

                // A null response, a status other than "success" or a missing Data all take the
                // failure branch.
                if (response?.Status == "success" && response.Data != null)
                {
                    _authService.SaveAuthData(response.Data);
                    await Shell.Current.GoToAsync("//SearchPage");
                }
                else
                {
                    // A null response leaves the message empty, so the error label shows nothing.
                    ErrorMessage = response?.Message ?? string.Empty;
                }
            }
            finally
            {
                // Set in finally, so an exception from LoginAsync still ends the busy state; that
                // exception is not caught here.
                IsBusy = false;
            }
        }
    }
}
