/*
 * HTML token kinds, each pinned to a fixed numeric code.
 */
namespace HTMLConverter {
enum HtmlTokenType {
    OpeningTagStart = 0,
    ClosingTagStart = 1,
    TagEnd = 2,
    EmptyTagEnd = 3,
    EqualSign = 4,
    Name = 5,
    Atom = 6,
    Text = 7,
    Comment = 8,
    EOF = 9,
}
}
