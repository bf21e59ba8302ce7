// Stand-in for the mXparser library (org.mariuszgromada.math.mxparser), not served here: the
// named constants an expression is given, and the switch that takes built-in names away.
using System;
using System.Collections.Generic;

namespace org.mariuszgromada.math.mxparser
{
    /// <summary>
    /// Anything an Expression can be handed besides its text.
    /// </summary>
    public abstract class PrimitiveElement
    {
    }

    /// <summary>
    /// A named number; its name may be used in the expression text.
    /// </summary>
    public class Constant : PrimitiveElement
    {
        public Constant(string constantName, double constantValue)
        {
            Name = constantName;
            Value = constantValue;
        }

        internal string Name { get; }

        internal double Value { get; }
    }

    /// <summary>
    /// Settings shared by every expression of the process.
    /// </summary>
    public static class mXparser
    {
        private static readonly HashSet<string> removed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Built-in constants and functions named here are no longer known to any expression, so
        /// the name is free for a caller's own constant (e.g. a variable called "e").
        /// </summary>
        public static void removeBuiltinTokens(params string[] tokens)
        {
            lock (removed)
            {
                foreach (string token in tokens)
                {
                    removed.Add(token);
                }
            }
        }

        internal static bool IsRemoved(string name)
        {
            lock (removed)
            {
                return removed.Contains(name);
            }
        }
    }
}
