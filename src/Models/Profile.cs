/*
 * Holds one profile from the search response, keeping every server field as a string. Read-only
 * display properties marked JsonIgnore are neither read from nor written to JSON. The numeric
 * helpers give 0 for text that does not parse. ImageSource prefers the base64 data, then a URL
 * built from ImageName, then a fixed default image URL.
 */
using System.Text.Json.Serialization;

namespace RalviVan.Models;

public class Profile
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = string.Empty;
    
    // Helper property to convert string ID to int
    [JsonIgnore]
    public int IdAsInt => int.TryParse(Id, out var result) ? result : 0;
    
    [JsonPropertyName("customer_id")]
    public string CustomerId { get; set; } = string.Empty;
    
    [JsonPropertyName("image_name")]
    public string ImageName { get; set; } = string.Empty;

    [JsonPropertyName("image_base64")]
    public string ImageBase64 { get; set; } = string.Empty;

    [JsonPropertyName("caste_name")]
    public string CasteName { get; set; } = string.Empty;

    [JsonPropertyName("age")]
    public string Age { get; set; } = string.Empty;
    
    // Helper property to convert string age to int
    [JsonIgnore]
    public int AgeAsInt => int.TryParse(Age, out var result) ? result : 0;

    [JsonPropertyName("qualification")]
    public string Qualification { get; set; } = string.Empty;

    [JsonPropertyName("highest_qualification_name")]
    public string HighestQualificationName { get; set; } = string.Empty;

    [JsonPropertyName("occupation_name")]
    public string OccupationName { get; set; } = string.Empty;

    [JsonPropertyName("annual_income")]
    public string AnnualIncome { get; set; } = string.Empty;

    [JsonPropertyName("marital_status_name")]
    public string MaritalStatusName { get; set; } = string.Empty;
    
    // Computed properties for display
    [JsonIgnore]
    public string ImageSource => !string.IsNullOrEmpty(ImageBase64) 
        ? ImageBase64
        : !string.IsNullOrEmpty(ImageName) 
            ? $"https://app.example/uploads/profiles/{ImageName}"
            : "https://app.example/uploads/profiles/default.png";
    
    /// <summary>
    /// With Age "25" and CasteName "X" this gives "25 yrs, X"; empty fields still leave the fixed
    /// text around them.
    /// </summary>
    [JsonIgnore]
    public string DisplayInfo => $"{Age} yrs, {CasteName}";
    
    [JsonIgnore]
    public string DisplayQualification => 
        !string.IsNullOrEmpty(HighestQualificationName) 
            ? HighestQualificationName 
            : Qualification;
    
    /// <summary>
    /// Both names are shown only when both are set and differ, e.g. "B.Tech (Engineering)";
    /// otherwise it falls back to DisplayQualification, which prefers HighestQualificationName.
    /// </summary>
    [JsonIgnore]
    public string FullQualificationDisplay =>
        !string.IsNullOrEmpty(HighestQualificationName) && !string.IsNullOrEmpty(Qualification) && HighestQualificationName != Qualification
            ? $"{HighestQualificationName} ({Qualification})"
            : DisplayQualification;
    
    [JsonIgnore]
    public string FormattedIncome
    {
        get
        {
            // An empty value or the literal "0" is treated as unset.
            if (string.IsNullOrEmpty(AnnualIncome) || AnnualIncome == "0")
                return "Not Specified";
                
            // Try to parse as number and format nicely
            if (int.TryParse(AnnualIncome, out var income))
            {
                // Thresholds are checked from the largest down: 25000000 gives "2.50 Cr", 450000
                // gives "4.50 Lakhs", and smaller amounts get digit grouping. Decimal marks and
                // grouping follow the current culture.
                if (income >= 10000000) // 1 crore
                    return $"{income / 10000000.0:F2} Cr";
                else if (income >= 100000) // 1 lakh
                    return $"{income / 100000.0:F2} Lakhs";
                else
                    return $"?{income:N0}";
            }
            
            // Text such as a range, or a number beyond the int range, fails the parse and is shown
            // unchanged.
            return AnnualIncome; // Return as-is if not a number
        }
    }
}
