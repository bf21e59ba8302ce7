/*
 * Password-strength warnings numbered implicitly, Default 0 through Empty 15. Adding a member
 * anywhere but the end shifts every later value.
 */
namespace Zxcvbn
{
    /// <summary>
    /// Warning enumeration
    /// </summary>
    public enum Warning
    {
        Default,
        StraightRow,
        ShortKeyboardPatterns,
        RepeatsLikeAaaEasy,
        RepeatsLikeAbcSlighterHarder,
        SequenceAbcEasy,
        RecentYearsEasy,
        DatesEasy,
        Top10Passwords,
        Top100Passwords,
        CommonPasswords,
        SimilarCommonPasswords,
        WordEasy,
        NameSurnamesEasy,
        CommonNameSurnamesEasy,
        Empty
    }
}
