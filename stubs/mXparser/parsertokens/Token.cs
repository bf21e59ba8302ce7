// Stand-in for the mXparser library's Token (org.mariuszgromada.math.mxparser.parsertokens), not
// served here: one lexical token of an expression, as written in its text.
namespace org.mariuszgromada.math.mxparser.parsertokens
{
    public class Token
    {
        /// <summary>
        /// The token's text exactly as it stands in the expression string.
        /// </summary>
        public string tokenStr;

        internal TokenKind Kind;

        /// <summary>
        /// One-based line and column of the token's first character.
        /// </summary>
        internal int Line;

        internal int Column;

        internal double Number;
    }

    internal enum TokenKind
    {
        Number,
        Name,
        Operator,
        LeftParen,
        RightParen,
        Comma,
        Invalid
    }
}
