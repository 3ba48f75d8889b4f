/*
 * Carries search filters and paging for the search call. Because the service serializes with
 * WhenWritingNull, each null filter is left out of the request body, so only the criteria that are
 * set get sent. Page and Limit default to 1 and 10.
 */
using System.Text.Json.Serialization;

namespace RalviVan.Models;

public class SearchRequest
{
    [JsonPropertyName("gender_id")]
    public string? GenderId { get; set; }
    [JsonPropertyName("marital_status_id")]
    public string? MaritalStatusId { get; set; }
    [JsonPropertyName("min_age")]
    public int? MinAge { get; set; }
    [JsonPropertyName("max_age")]
    public int? MaxAge { get; set; }
    [JsonPropertyName("min_qualification")]
    public int? MinQualification { get; set; }
    [JsonPropertyName("max_qualification")]
    public int? MaxQualification { get; set; }
    [JsonPropertyName("occupation_id")]
    public int? OccupationId { get; set; }
    [JsonPropertyName("page")]
    public int Page { get; set; } = 1;
    [JsonPropertyName("limit")]
    public int Limit { get; set; } = 10;
}
