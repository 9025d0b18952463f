/*
 * Lists comparison options for fuzzy string matching, one per similarity or distance measure plus
 * CaseSensitive, with implicit values counting up from 0 to 12.
 */
namespace FuzzyString
{
    public enum FuzzyStringComparisonOptions
    {
        UseHammingDistance,
        UseJaccardDistance,
        UseJaroDistance,
        UseJaroWinklerDistance,
        UseLevenshteinDistance,
        UseLongestCommonSubsequence,
        UseLongestCommonSubstring,
        UseNormalizedLevenshteinDistance,
        UseOverlapCoefficient,
        UseRatcliffObershelpSimilarity,
        UseSorensenDiceDistance,
        UseTanimotoCoefficient,
        CaseSensitive
    }
}
