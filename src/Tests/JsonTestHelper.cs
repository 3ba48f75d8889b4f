/*
 * Exercises deserialization of a login response into ApiResponse<LoginResponseData> with
 * case-insensitive property matching, either from a fixed sample payload or from JSON the caller
 * passes in. Neither method returns a result or rethrows; a failed parse is caught and discarded,
 * so a call only shows that the code path runs.
 */
using System;
using System.Text.Json;
using RalviVan.Models;

namespace RalviVan.Tests
{
    /// <summary>
    /// Helper class to test JSON deserialization
    /// </summary>
    public class JsonTestHelper
    {
        public static void TestLoginResponse()
        {
            var actualJson = @"{
  ""status"": ""success"",
  ""message"": ""Login successful"",
  ""timestamp"": ""2024-12-20 10:30:00"",
  ""data"": {
    ""user"": {
      ""id"": 1,
      ""username"": ""testuser"",
      ""firstName"": ""John"",
      ""lastName"": ""Doe"",
      ""email"": ""john@example.com"",
      ""contact"": ""9876543210"",
      ""type_id"": 1
    },
    ""token"": ""abc123token456def"",
    ""expiresIn"": 86400
  }
}";

            try
            {
                // PropertyNameCaseInsensitive lets keys such as status and data bind to properties
                // whose names differ only in case; WriteIndented affects only writing and has no
                // effect on this read.
                var options = new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                    PropertyNamingPolicy = null,
                    WriteIndented = true
                };

                JsonSerializer.Deserialize<ApiResponse<LoginResponseData>>(actualJson, options);
            }
            catch (Exception)
            {
            }
        }

        public static void TestActualApiResponse(string actualJson)
        {
            try
            {
                var options = new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                    PropertyNamingPolicy = null,
                    WriteIndented = true
                };

                var response = JsonSerializer.Deserialize<ApiResponse<LoginResponseData>>(actualJson, options);

                if (response != null)
                {
                    // Data is read only after the null check, since Deserialize returns null for a
                    // JSON null literal.
                    _ = response.Data;
                }
            }
            catch (JsonException)
            {
            }
            catch (Exception)
            {
            }
        }
    }
}
