// Stand-in for the mXparser library's Expression (org.mariuszgromada.math.mxparser), not served
// here: a small parser and evaluator of calculated-value formulas, with the members CalcValueBL
// calls.
//
// The language: numbers (1, 2.5, 1e-3), names of the given constants and of the built-in constants
// pi and e, parentheses, arithmetic + - * / ^ (power, right-associative), comparisons = == != <>
// < <= > >=, logic & && | || and ~ or ! (not), where non-zero is true and a comparison or a logic
// operator gives 1 or 0, and the functions abs, sqrt, exp, ln, log10, sin, cos, tan, floor, ceil,
// round(x) or round(x, decimals), min(...), max(...) and if(condition, then, else). Names match
// whatever their case, since CalcValueBL checks a formula lower-cased but calculates it as stored.
// An expression that does not parse calculates to NaN.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using org.mariuszgromada.math.mxparser.parsertokens;

namespace org.mariuszgromada.math.mxparser
{
    public class Expression
    {
        private readonly List<Constant> constants = new List<Constant>();
        private string expressionString = string.Empty;
        private string errorMessage;

        public Expression(params PrimitiveElement[] elements) : this(string.Empty, elements)
        {
        }

        public Expression(string expressionString, params PrimitiveElement[] elements)
        {
            setExpressionString(expressionString);
            constants.AddRange(elements.OfType<Constant>());
        }

        public void addConstants(params Constant[] constants)
        {
            this.constants.AddRange(constants);
        }

        public void setExpressionString(string expressionString)
        {
            this.expressionString = expressionString ?? string.Empty;
            errorMessage = null;
        }

        public string getExpressionString()
        {
            return expressionString;
        }

        /// <summary>
        /// The tokens of the text in their order, each with its text as written.
        /// </summary>
        public List<Token> getCopyOfInitialTokens()
        {
            return Tokenize(expressionString);
        }

        /// <summary>
        /// True when the text parses and every name in it is known. Otherwise getErrorMessage
        /// gives one line per fault: a misplaced token as
        /// <c>Encountered "tok" at line L, column C.</c>, an unknown name or a wrong argument
        /// count as <c>... &lt;TOKEN&gt;. ... (tok,index)</c>, index counting the initial tokens.
        /// </summary>
        public bool checkSyntax()
        {
            return Compile() != null;
        }

        public string getErrorMessage()
        {
            return errorMessage;
        }

        public double calculate()
        {
            Func<double> evaluate = Compile();
            return evaluate == null ? double.NaN : evaluate();
        }

        private Func<double> Compile()
        {
            var parser = new Parser(Tokenize(expressionString), expressionString, constants);
            Func<double> evaluate = parser.Parse();
            errorMessage = string.Join("\n", parser.Errors);
            return parser.Errors.Count == 0 ? evaluate : null;
        }

        private static readonly string[] TwoCharOperators = { "==", "!=", "<>", "<=", ">=", "&&", "||" };

        private static List<Token> Tokenize(string text)
        {
            var tokens = new List<Token>();
            int line = 1, column = 1, i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (c == '\n')
                {
                    line++;
                    column = 1;
                    i++;
                    continue;
                }

                if (char.IsWhiteSpace(c))
                {
                    column++;
                    i++;
                    continue;
                }

                int start = i;
                TokenKind kind;
                if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                {
                    kind = TokenKind.Number;
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
                        i++;
                    // An exponent only when digits follow: "2e3" is one number, "2e" is not.
                    if (i < text.Length && (text[i] == 'e' || text[i] == 'E'))
                    {
                        int j = i + 1;
                        if (j < text.Length && (text[j] == '+' || text[j] == '-'))
                            j++;
                        if (j < text.Length && char.IsDigit(text[j]))
                        {
                            i = j;
                            while (i < text.Length && char.IsDigit(text[i]))
                                i++;
                        }
                    }
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    kind = TokenKind.Name;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'))
                        i++;
                }
                else if (i + 1 < text.Length && TwoCharOperators.Contains(text.Substring(i, 2)))
                {
                    kind = TokenKind.Operator;
                    i += 2;
                }
                else
                {
                    kind = c == '(' ? TokenKind.LeftParen
                         : c == ')' ? TokenKind.RightParen
                         : c == ',' ? TokenKind.Comma
                         : "+-*/^=<>&|~!".IndexOf(c) >= 0 ? TokenKind.Operator
                         : TokenKind.Invalid;
                    i++;
                }

                var token = new Token { tokenStr = text.Substring(start, i - start), Kind = kind, Line = line, Column = column };
                if (kind == TokenKind.Number && !double.TryParse(token.tokenStr, NumberStyles.Float, CultureInfo.InvariantCulture, out token.Number))
                {
                    token.Kind = TokenKind.Invalid;
                }

                tokens.Add(token);
                column += i - start;
            }

            return tokens;
        }

        /// <summary>
        /// Recursive descent from the weakest operator (or) to the strongest (power). It builds a
        /// delegate per node; a misplaced token ends the parse, while unknown names are all listed.
        /// </summary>
        private sealed class Parser
        {
            private sealed class SyntaxError : Exception
            {
            }

            /// <summary>
            /// Only pi and e are known as built-in constants in this stub, whereas mXparser defines
            /// many more, so a formula naming another of the library's built-in constants reports
            /// an unknown name here.
            /// </summary>
            private static readonly Dictionary<string, double> BuiltinConstants = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
            {
                { "pi", Math.PI },
                { "e", Math.E },
            };

            /// <summary>
            /// Only these functions exist in this stub. mXparser has many more built-in functions,
            /// so a call to any other of them is reported here as an unknown function, where the
            /// library would calculate it.
            /// </summary>
            private static readonly Dictionary<string, Tuple<int, int, Func<double[], double>>> Functions =
                new Dictionary<string, Tuple<int, int, Func<double[], double>>>(StringComparer.OrdinalIgnoreCase)
                {
                    { "abs", F(1, 1, a => Math.Abs(a[0])) },
                    { "sqrt", F(1, 1, a => Math.Sqrt(a[0])) },
                    { "exp", F(1, 1, a => Math.Exp(a[0])) },
                    { "ln", F(1, 1, a => Math.Log(a[0])) },
                    { "log10", F(1, 1, a => Math.Log10(a[0])) },
                    { "sin", F(1, 1, a => Math.Sin(a[0])) },
                    { "cos", F(1, 1, a => Math.Cos(a[0])) },
                    { "tan", F(1, 1, a => Math.Tan(a[0])) },
                    { "floor", F(1, 1, a => Math.Floor(a[0])) },
                    { "ceil", F(1, 1, a => Math.Ceiling(a[0])) },
                    { "round", F(1, 2, a => Math.Round(a[0], a.Length > 1 ? (int)Math.Max(0, Math.Min(15, a[1])) : 0, MidpointRounding.AwayFromZero)) },
                    { "min", F(1, int.MaxValue, a => a.Min()) },
                    { "max", F(1, int.MaxValue, a => a.Max()) },
                    { "if", F(3, 3, a => Truth(a[0]) ? a[1] : a[2]) },
                };

            private readonly List<Token> tokens;
            private readonly string text;
            private readonly List<Constant> constants;
            private int position;

            public Parser(List<Token> tokens, string text, List<Constant> constants)
            {
                this.tokens = tokens;
                this.text = text;
                this.constants = constants;
            }

            public List<string> Errors { get; } = new List<string>();

            public Func<double> Parse()
            {
                try
                {
                    Func<double> result = Or();
                    if (position < tokens.Count)
                    {
                        Fail();
                    }

                    return result;
                }
                catch (SyntaxError)
                {
                    return null;
                }
            }

            private static Tuple<int, int, Func<double[], double>> F(int min, int max, Func<double[], double> f)
            {
                return Tuple.Create(min, max, f);
            }

            private static bool Truth(double value)
            {
                return value != 0 && !double.IsNaN(value);
            }

            private static Func<double> Bool(Func<bool> f)
            {
                return () => f() ? 1 : 0;
            }

            private Func<double> Or()
            {
                Func<double> left = And();
                while (Accept("|", "||") != null)
                {
                    Func<double> a = left, b = And();
                    left = Bool(() => Truth(a()) || Truth(b()));
                }

                return left;
            }

            private Func<double> And()
            {
                Func<double> left = Comparison();
                while (Accept("&", "&&") != null)
                {
                    Func<double> a = left, b = Comparison();
                    left = Bool(() => Truth(a()) && Truth(b()));
                }

                return left;
            }

            private Func<double> Comparison()
            {
                Func<double> left = Sum();
                string op;
                while ((op = Accept("=", "==", "!=", "<>", "<", "<=", ">", ">=")) != null)
                {
                    Func<double> a = left, b = Sum();
                    switch (op)
                    {
                        case "=":
                        case "==": left = Bool(() => a() == b()); break;
                        case "!=":
                        case "<>": left = Bool(() => a() != b()); break;
                        case "<": left = Bool(() => a() < b()); break;
                        case "<=": left = Bool(() => a() <= b()); break;
                        case ">": left = Bool(() => a() > b()); break;
                        default: left = Bool(() => a() >= b()); break;
                    }
                }

                return left;
            }

            private Func<double> Sum()
            {
                Func<double> left = Product();
                string op;
                while ((op = Accept("+", "-")) != null)
                {
                    Func<double> a = left, b = Product();
                    left = op == "+" ? (Func<double>)(() => a() + b()) : () => a() - b();
                }

                return left;
            }

            private Func<double> Product()
            {
                Func<double> left = Unary();
                string op;
                while ((op = Accept("*", "/")) != null)
                {
                    Func<double> a = left, b = Unary();
                    left = op == "*" ? (Func<double>)(() => a() * b()) : () => a() / b();
                }

                return left;
            }

            private Func<double> Unary()
            {
                // A prefix ! is taken as logical not in this stub. In mXparser, ! is the postfix
                // factorial operator, and ~ is its negation.
                string op = Accept("-", "+", "~", "!");
                if (op == null)
                {
                    return Power();
                }

                Func<double> operand = Unary();
                switch (op)
                {
                    case "-": return () => -operand();
                    case "+": return operand;
                    default: return Bool(() => !Truth(operand()));
                }
            }

            private Func<double> Power()
            {
                Func<double> basis = Primary();
                if (Accept("^") == null)
                {
                    return basis;
                }

                Func<double> exponent = Unary();
                return () => Math.Pow(basis(), exponent());
            }

            private Func<double> Primary()
            {
                Token token = Peek();
                if (token == null)
                {
                    Fail();
                }

                switch (token.Kind)
                {
                    case TokenKind.Number:
                        position++;
                        double number = token.Number;
                        return () => number;
                    case TokenKind.LeftParen:
                        position++;
                        Func<double> inner = Or();
                        Expect(TokenKind.RightParen);
                        return inner;
                    case TokenKind.Name:
                        position++;
                        return Peek()?.Kind == TokenKind.LeftParen ? Call(token) : Name(token);
                    default:
                        Fail();
                        return null;
                }
            }

            private Func<double> Name(Token token)
            {
                string name = token.tokenStr;
                // Given constants match their names whatever the case in this stub, while mXparser
                // matches names case-sensitively, so a formula whose case differs from a
                // constant's name calculates here but not in the library.
                Constant constant = constants.FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
                if (constant != null)
                {
                    double value = constant.Value;
                    return () => value;
                }

                if (BuiltinConstants.TryGetValue(name, out double builtin) && !mXparser.IsRemoved(name))
                {
                    return () => builtin;
                }

                Report(token, "Unknown name", "is no constant");
                return () => double.NaN;
            }

            private Func<double> Call(Token token)
            {
                Expect(TokenKind.LeftParen);
                var arguments = new List<Func<double>>();
                if (Peek()?.Kind != TokenKind.RightParen)
                {
                    arguments.Add(Or());
                    while (Peek()?.Kind == TokenKind.Comma)
                    {
                        position++;
                        arguments.Add(Or());
                    }
                }

                Expect(TokenKind.RightParen);

                string name = token.tokenStr;
                if (!Functions.TryGetValue(name, out var function) || mXparser.IsRemoved(name))
                {
                    Report(token, "Unknown function", "is no function");
                    return () => double.NaN;
                }

                if (arguments.Count < function.Item1 || arguments.Count > function.Item2)
                {
                    Report(token, "Wrong argument count", "takes " + (function.Item1 == function.Item2 ? function.Item1.ToString(CultureInfo.InvariantCulture) : "at least " + function.Item1) + " argument(s)");
                    return () => double.NaN;
                }

                Func<double[], double> f = function.Item3;
                return () => f(arguments.Select(a => a()).ToArray());
            }

            private Token Peek()
            {
                return position < tokens.Count ? tokens[position] : null;
            }

            private string Accept(params string[] operators)
            {
                Token token = Peek();
                if (token == null || token.Kind != TokenKind.Operator || !operators.Contains(token.tokenStr))
                {
                    return null;
                }

                position++;
                return token.tokenStr;
            }

            private void Expect(TokenKind kind)
            {
                if (Peek()?.Kind != kind)
                {
                    Fail();
                }

                position++;
            }

            private void Report(Token token, string what, string detail)
            {
                Errors.Add(string.Format(CultureInfo.InvariantCulture, "{0} <TOKEN>. '{1}' {2} ({1},{3})", what, token.tokenStr, detail, tokens.IndexOf(token)));
            }

            /// <summary>
            /// Stops the parse at the current token, or at the end of the text.
            /// </summary>
            private void Fail()
            {
                Token token = Peek();
                if (token != null)
                {
                    Errors.Add(string.Format(CultureInfo.InvariantCulture, "Encountered \"{0}\" at line {1}, column {2}.", token.tokenStr, token.Line, token.Column));
                }
                else
                {
                    // Points at the last character, so a highlight stays inside the text.
                    string[] lines = text.Split('\n');
                    Errors.Add(string.Format(CultureInfo.InvariantCulture, "Unexpected end of expression at line {0}, column {1}.", lines.Length, Math.Max(1, lines[lines.Length - 1].Length)));
                }

                throw new SyntaxError();
            }
        }
    }
}
