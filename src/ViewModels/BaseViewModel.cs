using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using RalviVan.Services;

namespace RalviVan.ViewModels
{
    /// <summary>
    /// Busy and error state shared by the pages, and the redirect to the login page when the member
    /// is not signed in or the server rejects the token.
    /// </summary>
    public partial class BaseViewModel : ObservableObject
    {
        protected readonly AuthService _authService;

        [ObservableProperty]
        private bool isBusy;

        [ObservableProperty]
        private string errorMessage = string.Empty;

        public BaseViewModel(AuthService authService)
        {
            _authService = authService;
        }

        protected async Task<bool> EnsureAuthenticatedAsync()
        {
            if (_authService.IsAuthenticated())
                return true;

            await Shell.Current.GoToAsync("//LoginPage");
            return false;
        }

        protected async Task HandleAuthenticationErrorAsync()
        {
            _authService.ClearAuthData();
            await Shell.Current.GoToAsync("//LoginPage");
        }
    }
}
