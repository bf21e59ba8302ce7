/*
 * Turns a condition expression into space-separated postfix with a shunting-yard pass over the
 * shared tokenizer, and turns postfix back into infix with an operand stack. toRPN tracks whether
 * an operand is due next, so a misplaced operand, operator or parenthesis throws at once.
 * PostfixToInfix needs each operator to find enough operands on its stack. Both read tokens
 * lazily, so an illegal character throws only when it is reached.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SYTAREX.Application
{
    /// <summary>
    /// Converts a logic flag's condition expression between infix ("a and (b or not c)") and the
    /// packed postfix form ("a b c not or and"), tokens separated by single spaces. Operands are
    /// runs of letters, digits, '_', '.' and '$'; the operators are not (!), and (&amp;) and or (|),
    /// binding in that order. A malformed expression throws FormatException.
    /// </summary>
    public class RpnExpression
    {
        private readonly string expression;

        public RpnExpression(string expression)
        {
            // Null is stored as empty, so toRPN on null ends in FormatException rather than
            // NullReferenceException.
            this.expression = expression ?? string.Empty;
        }

        public string toRPN()
        {
            var output = new List<string>();
            var operators = new Stack<string>();
            // True at the start and after "(", "not", and or or; false after an operand.
            bool expectOperand = true;
            foreach (string token in Tokenize(expression))
            {
                if (token == "(")
                {
                    if (!expectOperand) throw new FormatException(token);
                    operators.Push(token);
                }
                else if (token == ")")
                {
                    if (expectOperand) throw new FormatException(token);
                    while (operators.Count > 0 && operators.Peek() != "(")
                        output.Add(operators.Pop());
                    // No "(" below means this ")" has no partner.
                    if (operators.Count == 0) throw new FormatException(token);
                    operators.Pop();
                }
                else if (token == "not")
                {
                    if (!expectOperand) throw new FormatException(token);
                    // Pushed without popping anything, leaving an operand still due, so "not not
                    // a" is accepted.
                    operators.Push(token);
                }
                else if (token == "and" || token == "or")
                {
                    if (expectOperand) throw new FormatException(token);
                    // Pops operators of equal or higher precedence, which makes and and or
                    // left-associative and applies pending nots first. "!a & b" gives "a not b
                    // and", and "a or b or c" gives "a b or c or".
                    while (operators.Count > 0 && operators.Peek() != "(" && Precedence(operators.Peek()) >= Precedence(token))
                        output.Add(operators.Pop());
                    operators.Push(token);
                    expectOperand = true;
                }
                else
                {
                    if (!expectOperand) throw new FormatException(token);
                    output.Add(token);
                    expectOperand = false;
                }
            }
            // A trailing operator, as in "a and", leaves an operand still due.
            if (expectOperand) throw new FormatException(expression);
            while (operators.Count > 0)
            {
                string op = operators.Pop();
                // A "(" left on the stack was never closed.
                if (op == "(") throw new FormatException(expression);
                output.Add(op);
            }
            return string.Join(" ", output);
        }

        /// <summary>
        /// The infix form of a packed expression, with parentheses around each inner operation.
        /// </summary>
        public string PostfixToInfix(string postfix)
        {
            var stack = new Stack<string>();
            foreach (string token in Tokenize(postfix ?? string.Empty))
            {
                if (token == "not")
                {
                    if (stack.Count < 1) throw new FormatException(token);
                    // The operand is wrapped only if it holds a space, so "not c" stays bare but
                    // "not (a and b)" gets parentheses.
                    stack.Push("not " + Wrap(stack.Pop()));
                }
                else if (token == "and" || token == "or")
                {
                    if (stack.Count < 2) throw new FormatException(token);
                    // The top of the stack is the right operand. Tracing "a b c not or and" gives
                    // "not c", then "b or (not c)", then "a and (b or (not c))".
                    string right = stack.Pop();
                    string left = stack.Pop();
                    stack.Push(Wrap(left) + " " + token + " " + Wrap(right));
                }
                else if (token == "(" || token == ")")
                {
                    throw new FormatException(token);
                }
                else
                {
                    stack.Push(token);
                }
            }
            // Leftover operands, as in "a b", or no tokens at all leave a count other than one.
            if (stack.Count != 1) throw new FormatException(postfix);
            return stack.Pop();
        }

        private static string Wrap(string operand)
        {
            return operand.IndexOf(' ') < 0 ? operand : "(" + operand + ")";
        }

        private static int Precedence(string op)
        {
            // Anything that is not "not" or "and" ranks as or; "(" is never passed, since the loop
            // in toRPN stops at it.
            return op == "not" ? 3 : op == "and" ? 2 : 1;
        }

        private static IEnumerable<string> Tokenize(string text)
        {
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '(' || c == ')') { yield return c.ToString(); i++; continue; }
                if (c == '!') { yield return "not"; i++; continue; }
                if (c == '&' || c == '|')
                {
                    yield return c == '&' ? "and" : "or";
                    // A doubled symbol counts as one operator, so "&&" and "&" both give and,
                    // while "&&&" gives two and tokens and fails in toRPN.
                    i += (i + 1 < text.Length && text[i + 1] == c) ? 2 : 1;
                    continue;
                }
                var sb = new StringBuilder();
                while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.' || text[i] == '$'))
                    sb.Append(text[i++]);
                // A character that is not whitespace, a parenthesis, an operator symbol or part of
                // an operand throws here, carrying that character.
                if (sb.Length == 0) throw new FormatException(c.ToString());
                // Lowercased, so "AND" is read as the operator and operand names come out
                // lowercase in both directions.
                string word = sb.ToString().ToLowerInvariant();
                yield return word;
            }
        }
    }
}
