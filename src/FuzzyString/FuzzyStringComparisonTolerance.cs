/*
 * Four tolerance levels, Strong through Manual, numbered 0 to 3.
 */
namespace FuzzyString
{
    public enum FuzzyStringComparisonTolerance
    {
        Strong,
        Normal,
        Weak,
        Manual
    }
}
