/*
 * Sends login, profile search and logout calls over one shared HttpClient to a base address taken
 * from an environment variable, with a built-in fallback. Login and search serialize the request
 * with shared options and post it. They turn every outcome, including HTTP error codes, unparsable
 * bodies and thrown exceptions, into an ApiResponse with Status "error", so callers check Status
 * instead of catching. Search and logout take the token from login as a bearer header, and logout
 * reports only success or failure.
 */
using System.Text;
using System.Text.Json;
using RalviVan.Models;

namespace RalviVan.Services;

public class ApiService
{
    private readonly HttpClient _httpClient;
    private readonly JsonSerializerOptions _jsonOptions;
    /// <summary>
    /// Read once per instance; changing the variable later does not affect an existing service.
    /// </summary>
    private readonly string _baseUrl = Environment.GetEnvironmentVariable("RALVIVAN_API_URL") ?? "https://app.example/api";

    public ApiService()
    {
        _httpClient = new HttpClient();
        // Requests running past 30 seconds are cancelled. That cancellation is not an
        // HttpRequestException, so it reaches the general catch and is reported as a connection
        // error.
        _httpClient.Timeout = TimeSpan.FromSeconds(30);
      
        // Reads match names regardless of case. With no naming policy, names come from the
        // JsonPropertyName attributes or from property names as written. Null properties are
        // omitted when writing.
        _jsonOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            PropertyNamingPolicy = null,
            DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull,
            WriteIndented = false
        };
    }

    public async Task<ApiResponse<LoginResponseData>?> LoginAsync(LoginRequest loginRequest)
    {
        try
        {
            var json = JsonSerializer.Serialize(loginRequest, _jsonOptions);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await _httpClient.PostAsync($"{_baseUrl}/auth/login.php", content);
            var responseContent = await response.Content.ReadAsStringAsync();

            // A non-success status is reported with its code and the full body, without trying to
            // parse the body.
            if (!response.IsSuccessStatusCode)
            {
                return new ApiResponse<LoginResponseData>
                {
                    Status = "error",
                    Message = $"Server returned {response.StatusCode}: {responseContent}"
                };
            }

            try
            {
                var result = JsonSerializer.Deserialize<ApiResponse<LoginResponseData>>(responseContent, _jsonOptions);
                // A body of the JSON literal null deserializes to null and is turned into an error
                // response as well.
                if (result == null)
                {
                    return new ApiResponse<LoginResponseData>
                    {
                        Status = "error",
                        Message = "Server response was empty or invalid"
                    };
                }

                return result;
            }
            catch (JsonException)
            {
                // Only the first 100 characters are quoted: a 40-character body appears whole, a
                // 500-character one is cut to 100, and "..." is appended either way.
                return new ApiResponse<LoginResponseData>
                {
                    Status = "error",
                    Message = "Unable to parse server response. Server returned: " +
                              responseContent.Substring(0, Math.Min(100, responseContent.Length)) + "..."
                };
            }
        }
        catch (HttpRequestException)
        {
            // Covers failures to reach the server, such as name resolution or connection errors,
            // before any response arrives.
            return new ApiResponse<LoginResponseData>
            {
                Status = "error",
                Message = "Network error: Unable to connect to server. Please check your internet connection."
            };
        }
        catch (Exception ex)
        {
            return new ApiResponse<LoginResponseData>
            {
                Status = "error",
                Message = $"Connection error: {ex.Message}"
            };
        }
    }

    public async Task<ApiResponse<SearchResponseData>?> SearchProfilesAsync(SearchRequest searchRequest, string token)
    {
        try
        {
            var json = JsonSerializer.Serialize(searchRequest, _jsonOptions);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            var request = new HttpRequestMessage(HttpMethod.Post, $"{_baseUrl}/profiles/search.php")
            {
                Content = content
            };
            // The token goes on this request only, not as a default header on the shared client,
            // so other calls do not carry it.
            request.Headers.Add("Authorization", $"Bearer {token}");

            var response = await _httpClient.SendAsync(request);
            var responseContent = await response.Content.ReadAsStringAsync();

            if (!response.IsSuccessStatusCode)
            {
                return new ApiResponse<SearchResponseData>
                {
                    Status = "error",
                    Message = $"Server returned {response.StatusCode}: {responseContent}"
                };
            }

            try
            {
                // Parsed with the same shared options as login, so property matching ignores case
                // here too.
                var result = JsonSerializer.Deserialize<ApiResponse<SearchResponseData>>(responseContent, _jsonOptions);
                if (result == null)
                {
                    return new ApiResponse<SearchResponseData>
                    {
                        Status = "error",
                        Message = "Server response was empty or invalid"
                    };
                }

                return result;
            }
            catch (JsonException)
            {
                return new ApiResponse<SearchResponseData>
                {
                    Status = "error",
                    Message = "Unable to parse search response. Server returned: " +
                              responseContent.Substring(0, Math.Min(100, responseContent.Length)) + "..."
                };
            }
        }
        catch (HttpRequestException)
        {
            return new ApiResponse<SearchResponseData>
            {
                Status = "error",
                Message = "Network error: Unable to connect to server."
            };
        }
        catch (Exception ex)
        {
            return new ApiResponse<SearchResponseData>
            {
                Status = "error",
                Message = $"Connection error: {ex.Message}"
            };
        }
    }

    public async Task<bool> LogoutAsync(string token)
    {
        try
        {
            // Sends no body; only the bearer token identifies the session to end.
            var request = new HttpRequestMessage(HttpMethod.Post, $"{_baseUrl}/auth/logout.php");
            request.Headers.Add("Authorization", $"Bearer {token}");

            var response = await _httpClient.SendAsync(request);
            // The body is not read: any success status gives true, and any exception at all yields
            // false.
            return response.IsSuccessStatusCode;
        }
        catch
        {
            return false;
        }
    }
}
