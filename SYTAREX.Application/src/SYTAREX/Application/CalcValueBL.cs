/*
 * Evaluates calculated values: a CalcValue holds an arithmetic expression and a JSON details
 * string that lists variables, each binding an alias to an element type, element id and property
 * id. Calculate turns each variable into an mXparser constant whose value comes from a
 * caller-supplied callback, then evaluates the expression. CheckValid, GetVariablesPosMap and
 * CalculateSimulationValue work on the same expression but use each variable's SimulateValue, so
 * an expression can be checked and tried while it is edited. Update stores a result on the
 * CalcValue, applying its IOSample hysteresis, and GetValueText and GetDigitalValue read that
 * stored value back for display.
 */
using SYTAREX.Domain;
using org.mariuszgromada.math.mxparser;
using org.mariuszgromada.math.mxparser.parsertokens;
using Expression = org.mariuszgromada.math.mxparser.Expression;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;

namespace SYTAREX.Application
{
    public class CalcValueBL
    {
        /// <summary>
        /// Both lists hold the same nine property names, in the same order.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string> { "CountersResetDate", "LastChangeTime", "LastOnStarted", "NumberOns", "OffStabilityTimeStarted", "OnStabilityTimeStarted", "TotalOnTime", "Value", "Status" };
        public static string[] RuntimeProperties = new[] { "CountersResetDate", "LastChangeTime", "LastOnStarted", "NumberOns", "OffStabilityTimeStarted", "OnStabilityTimeStarted", "TotalOnTime", "Value", "Status" };

        #region CalcValueDetails
        /// <summary>
        /// Persisted as JSON in CalcValue.Details; GetDetails converts in both directions.
        /// </summary>
        [DataContract]
        [Serializable]
        public class CalcValueDetails
        {
            /// <summary>
            /// A constructed instance starts with an empty list, but every reader still checks
            /// Variables for null, so a deserialized instance without the list is also handled.
            /// </summary>
            public CalcValueDetails()
            {
                Variables = new List<CalcValueVariable>();
            }

            [DataMember]
            public List<CalcValueVariable> Variables { get; set; }

            /// <summary>
            /// Alias is the name written in the expression; ElementType, ElementId and PropertyId
            /// are passed to Calculate's callback, and SimulateValue replaces the live value when
            /// checking or simulating.
            /// </summary>
            [DataContract]
            [Serializable]
            public class CalcValueVariable
            {
                [DataMember]
                public string Alias { get; set; }
                [DataMember]
                public IccEntityType ElementType { get; set; }
                [DataMember]
                public int ElementId { get; set; }
                [DataMember]
                public byte PropertyId { get; set; }
                [DataMember]
                public double SimulateValue { get; set; }
            }
        }
        #endregion CalcValueDetails

        public enum Columns
        {
            None = 0,
            Name = 1,
            Description = 2,

            Expression = 4,
            LastChanged = 5,
            Active = 6,
            RecordHistory = 7,
            IsDigital = 8,

            Unit = 10,

            ScaledMinimumRange = 14,
            ScaledMaximumRange = 15,
            NormalMinimumRange = 16,
            NormalMaximumRange = 17,
            ValidMinimumRange = 18,
            ValidMaximumRange = 19,
            DatabaseLogDeadband = 20,

            DecimalPlaces = 25,

            Latitude = 35,
            Longitude = 36,
            Zoom = 37,

            Status = 40,
            Value = 41,

            CalcValueUsersList = 61,
        }

        public enum UserAuthority
        {
            View,
            Operate,
            Edit
        }

        /// <summary>
        /// Value 5 is not used, so On and Off follow AboveMax with a gap.
        /// </summary>
        public enum FilterId
        {
            Active = 1,
            NotActive = 2,
            BelowMin = 3,
            AboveMax = 4,
            On = 6,
            Off = 7
        }

        /// <summary>
        /// View, and any value other than Operate or Edit, maps to the view-only text.
        /// </summary>
        public static string GetUserAuthorization(UserAuthority authority)
        {
            switch (authority)
            {
                case UserAuthority.Operate:
                    return Resources.SytarexDictionary.Operate;
                case UserAuthority.Edit:
                    return Resources.SytarexDictionary.Edit;
                default:
                    return Resources.SytarexDictionary.ViewOnly;
            }
        }

        /// <summary>
        /// Live evaluation: the details are deserialized on every call, so changing Details takes
        /// effect on the next calculation. If details or its list is null, the expression is
        /// evaluated with no constants, and any alias it uses stays undefined for mXparser.
        /// </summary>
        public static double Calculate(CalcValue cv, Func<IccEntityType, int, byte, double> getElementValue)
        {
            CalcValueDetails details = Common.XmlHelper.DeserializeFromJson<CalcValueDetails>(cv.Details);
            // Removes mXparser's built-in "e" token so that a variable aliased "e" is not read as
            // the built-in constant; the removal is a library-wide setting, not one tied to this
            // expression.
            mXparser.removeBuiltinTokens("e");

            List<Constant> listConstants = new List<Constant>();
            if (details != null && details.Variables != null)
            {
                foreach (CalcValueDetails.CalcValueVariable variable in details.Variables)
                {
                    // The callback is called once per variable, in list order, with the element
                    // type, id and property id of that variable.
                    double value = getElementValue.Invoke(variable.ElementType, variable.ElementId, variable.PropertyId);
                    // A NaN from the callback is replaced by 0, so one unreadable input yields a
                    // number instead of making the whole result NaN.
                    if (double.IsNaN(value))
                    {
                        value = 0;
                    }

                    Constant constant = new Constant(variable.Alias, value);
                    listConstants.Add(constant);
                }
            }

            string expression = cv.Expression;

            PrimitiveElement[] args = listConstants.ToArray();
            // The expression string is used as stored, without the lower-casing that CheckValid
            // and GetVariablesPosMap apply.
            return new Expression(expression, args).calculate();
        }

        /// <summary>
        /// A null string gives null without calling the deserializer; the overload below does the
        /// reverse conversion.
        /// </summary>
        public static CalcValueDetails GetDetails(string detailsStr)
        {
            if (detailsStr == null)
            {
                return null;
            }

            return Common.XmlHelper.DeserializeFromJson<CalcValueDetails>(detailsStr);
        }

        public static string GetDetails(CalcValueDetails details)
        {
            return Common.XmlHelper.SerializeToJson(details);
        }

        /// <summary>
        /// Maps the character position of each single-letter token in the lower-cased expression to
        /// that letter, and returns false, with an empty map, for a blank expression. Longer names
        /// and other tokens are stepped over but not recorded.
        /// </summary>
        public static bool GetVariablesPosMap(string expression, CalcValueDetails details, out Dictionary<int, string> map)
        {
            map = new Dictionary<int, string>();

            if (String.IsNullOrWhiteSpace(expression))
            {
                return false;
            }
            mXparser.removeBuiltinTokens("e");
            Expression cv = new Expression(new PrimitiveElement[] { });

            List<Constant> listConstants = new List<Constant>();
            if (details != null && details.Variables != null)
            {
                foreach (CalcValueDetails.CalcValueVariable variable in details.Variables)
                {
                    Constant constant = new Constant(variable.Alias, variable.SimulateValue);
                    listConstants.Add(constant);
                }
            }

            string expressionStr = expression;
            // Lower-casing happens before tokenizing, so the positions in the map refer to the
            // lower-cased text, which has the same length as the input.
            expressionStr = (expressionStr ?? String.Empty).ToLower();
            if (string.IsNullOrEmpty(expressionStr))
                return false;

            cv.addConstants(listConstants.ToArray());
            cv.setExpressionString(expressionStr);

            // The initial tokens come in expression order, which the loop below relies on to
            // search only the text after the previous token.
            var tokens = cv.getCopyOfInitialTokens();
            int totalOffset = 0;
             string restCalc = expressionStr;
            // Each token is searched in the remaining text, and the consumed length is added to
            // totalOffset. For "a+b": "a" is found at 0 and recorded as 0, totalOffset becomes 1;
            // "+" is found at 0, totalOffset becomes 2; "b" is found at 0 and recorded as 2+0=2.
            for (int i = 0; i < tokens.Count; i++)
            {
                string alias = tokens[i].tokenStr;
                int indexOf = restCalc.IndexOf(alias);

                if (alias.Length == 1 && alias[0] >= 'a' && alias[0] <= 'z')
                    map.Add(totalOffset + indexOf, alias);

                indexOf += tokens[i].tokenStr.Length;
                totalOffset += indexOf;
                restCalc = restCalc.Substring(indexOf);
            }

            return true;
        }

        /// <summary>
        /// Returns true when mXparser accepts the syntax, with errText empty and no locations.
        /// Otherwise errText holds the parser message and errLocations receives points whose X is a
        /// character offset into the lower-cased expression and whose Y is the length to mark.
        /// </summary>
        public static bool CheckValid(string expression, CalcValueDetails details, out string errText, out List<Point> errLocations)
        {
            errText = string.Empty;
            errLocations = new List<Point>();

            if (String.IsNullOrWhiteSpace(expression))
            {
                return false;
            }
            mXparser.removeBuiltinTokens("e");
            Expression cv = new Expression(new PrimitiveElement[] { });

            List<Constant> listConstants = new List<Constant>();
            if (details != null && details.Variables != null)
            {
                foreach (CalcValueDetails.CalcValueVariable variable in details.Variables)
                {
                    Constant constant = new Constant(variable.Alias, variable.SimulateValue);
                    listConstants.Add(constant);
                }
            }

            string expressionStr = expression;
            expressionStr = (expressionStr ?? String.Empty).ToLower();
            if (string.IsNullOrEmpty(expressionStr))
                return false;

            cv.addConstants(listConstants.ToArray());
            cv.setExpressionString(expressionStr);

            // Constants are registered before checking, so a known alias passes while an
            // unregistered name does not.
            if (cv.checkSyntax())
                return true;

            errText = cv.getErrorMessage();
            // Without a message there is nothing to parse, so the caller gets a generic text and
            // no locations.
            if (errText == null)
            {
                errText = "Unknown error";
                return false;
            }

            var tokens = cv.getCopyOfInitialTokens();

            // The message is read line by line; a line can contribute a token index, a line and
            // column position, or both.
            var lines = errText.Split('\n');
            string firstLine = string.Empty;

            int line = 0;
            int column = 0;

            List<Token> errorList = new List<Token>();

            foreach (var l in lines)
            {
                // The text between the last "(" and the last ")" is taken, and the number after
                // its comma is used as an index into the initial tokens; for "(abc,3)" that is
                // token 3.
                if (l.Contains("<TOKEN>."))
                {
                    int index = l.IndexOf("<TOKEN>.");
                    int startI = l.LastIndexOf("(");
                    int endI = l.LastIndexOf(")");

                    string t = l.Substring(startI, endI - startI);
                    int tIndex = int.Parse(t.Substring(t.IndexOf(",") + 1));

                    errorList.Add(tokens[tIndex]);
                }


                if (l.Contains("line ") && l.Contains("column "))
                {
                    string str = l.Substring(l.IndexOf("line ") + 5);
                    line = int.Parse(str.Substring(0, str.IndexOf(",")));
                    str = str.Substring(str.IndexOf("column ") + 7);
                    column = int.Parse(str.Substring(0, str.IndexOf(".")));

                    // calc line len
                    string[] ls = cv.getExpressionString().Split('\n');

                    int strLen = 0;
                    for (int i = 0; i < (line - 1); i++)
                    {
                        strLen += (ls[i].Length + 1);
                    }
                    strLen += column;

                    // The mark length defaults to 2; for a line starting with "Encountered" it
                    // becomes the position of the first quote after the first 13 characters.
                    int unexpectedTokenLen = 2;
                    if (l.StartsWith("Encountered"))
                    {
                        str = l.Substring(13);
                        unexpectedTokenLen = str.IndexOf('"');
                    }
                    errLocations.Add(new Point(strLen - 1, unexpectedTokenLen));
                }
            }

            // For each token error, the tokens before it are skipped one by one, the same way as
            // in GetVariablesPosMap, and the token text is then searched from that offset so that
            // an earlier token with the same text is not marked.
            foreach (var token in errorList)
            {
                int index = tokens.IndexOf(token);

                string expressionString = cv.getExpressionString();

                int finalOffset = 0;
                for (int i = 0; i < index; i++)
                {
                    int realIndex = expressionString.IndexOf(tokens[i].tokenStr) + tokens[i].tokenStr.Length;
                    finalOffset += realIndex;
                    expressionString = expressionString.Substring(realIndex);
                }
                finalOffset = cv.getExpressionString().IndexOf(token.tokenStr, finalOffset);
                errLocations.Add(new Point(finalOffset, token.tokenStr.Length));
            }

            return false;
        }

        /// <summary>
        /// Evaluates with each variable's SimulateValue. Unlike the methods above, it neither
        /// removes the built-in "e" token nor lower-cases the expression, and it does not replace
        /// NaN values.
        /// </summary>
        public static double CalculateSimulationValue(string expression, CalcValueDetails details)
        {
            List<Constant> listConstants = new List<Constant>();
            if (details != null && details.Variables != null)
            {
                foreach (CalcValueDetails.CalcValueVariable variable in details.Variables)
                {
                    double value = variable.SimulateValue;
                    Constant constant = new Constant(variable.Alias, value);
                    listConstants.Add(constant);
                }
            }

            string expressionStr = expression;
            PrimitiveElement[] args = listConstants.ToArray();
            return new Expression(expressionStr, args).calculate();
        }

        /// <summary>
        /// A null CalcValue gives an empty string. The unit abbreviation is added only when Unit is
        /// set to a non-zero id that the cache resolves, and two decimals are used unless an
        /// IOSample supplies DecimalPlaces.
        /// </summary>
        public static string GetValueText(CalcValue cv)
        {
            if (cv == null)
                return string.Empty;

            string unit = string.Empty;
            if (cv.Unit != null && cv.Unit != 0)
            {
                var u = CacheData.Cache.GetUnit(cv.Unit.Value);
                if (u != null)
                {
                    unit = u.Abbreviation;
                }
            }
            int decimals = 2;
            if (cv.IOSample != null)
            {
                decimals = cv.IOSample.DecimalPlaces;
            }
            return Common.Utilities.GetFormattedValue(cv.Value, decimals, unit);
        }

        /// <summary>
        /// Rounds to the nearest integer with Math.Round's default to-even rule, so 0.6 gives true,
        /// while 0.5 rounds to 0 and gives false.
        /// </summary>
        public static bool GetDigitalValue(double value)
        {
            return (Math.Round(value) != 0);
        }

        /// <summary>
        /// A null target is ignored, and NaN is stored as 0. Without an IOSample every value is
        /// written.
        /// </summary>
        public static void Update(CalcValue a, double value)
        {
            if (a == null)
                return;

            if (double.IsNaN(value))
            {
                value = 0;
            }

            if (a.IOSample == null)
            {
                a.Value = value;
                return;
            }

            // A change smaller than the hysteresis is ignored: with Value 10 and Hysteresis 0.5,
            // 10.3 leaves 10, while 10.5 is stored. A hysteresis of 0 lets every value through.
            if (Math.Abs(a.Value - value) >= a.IOSample.Hysteresis)
            {
                a.Value = value;
            }
        }
    }
}
