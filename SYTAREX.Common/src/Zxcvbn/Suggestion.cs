/*
 * Password-strength suggestions numbered implicitly, Default 0 through Empty 11. Inserting a
 * member shifts every later value.
 */
namespace Zxcvbn
{
    /// <summary>
    /// Suggestion enumeration
    /// </summary>
    public enum Suggestion
    {
        Default,
        AddAnotherWordOrTwo,
        UseLongerKeyboardPattern,
        AvoidRepeatedWordsAndChars,
        AvoidSequences,
        AvoidYearsAssociatedYou,
        AvoidDatesYearsAssociatedYou,
        CapsDontHelp,
        AllCapsEasy,
        ReversedWordEasy,
        PredictableSubstitutionsEasy,
        Empty
    }
}
