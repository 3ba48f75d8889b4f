/*
 * Persists the login result in the platform preferences store under five fixed keys and reads it
 * back. Only the stored token decides whether a user counts as signed in. ClearAuthData removes
 * every key that SaveAuthData writes.
 */
using RalviVan.Models;

namespace RalviVan.Services;

public class AuthService
{
    private const string TokenKey = "auth_token";
    private const string UserIdKey = "user_id";
    private const string UsernameKey = "username";
    private const string FirstNameKey = "first_name";
    private const string LastNameKey = "last_name";

    public void SaveAuthData(LoginResponseData loginData)
    {
        Preferences.Set(TokenKey, loginData.Token);
        Preferences.Set(UserIdKey, loginData.User.Id);
        Preferences.Set(UsernameKey, loginData.User.Username);
        Preferences.Set(FirstNameKey, loginData.User.FirstName);
        Preferences.Set(LastNameKey, loginData.User.LastName);
    }

    public string? GetToken()
    {
        return Preferences.Get(TokenKey, null);
    }

    public User? GetCurrentUser()
    {
        var token = GetToken();
        // Without a token no user is built, even if the other keys still hold values; with one,
        // missing fields come back as empty strings.
        if (string.IsNullOrEmpty(token))
            return null;

        return new User
        {
            Id = Preferences.Get(UserIdKey, string.Empty),
            Username = Preferences.Get(UsernameKey, string.Empty),
            FirstName = Preferences.Get(FirstNameKey, string.Empty),
            LastName = Preferences.Get(LastNameKey, string.Empty)
        };
    }

    public bool IsAuthenticated()
    {
        // Only checks that a non-empty token is stored, not that the server still accepts it.
        return !string.IsNullOrEmpty(GetToken());
    }

    public void ClearAuthData()
    {
        Preferences.Remove(TokenKey);
        Preferences.Remove(UserIdKey);
        Preferences.Remove(UsernameKey);
        Preferences.Remove(FirstNameKey);
        Preferences.Remove(LastNameKey);
    }
}
