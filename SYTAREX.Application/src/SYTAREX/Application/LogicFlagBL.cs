/*
 * Holds the column, filter and property enums and runtime property names for a logic flag. It also
 * converts an expression between the infix text and the postfix form handled by RpnExpression.
 * Both conversions lower-case and trim their input, and turn an exception thrown by the conversion
 * call into a null result.
 */
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces;
using System;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    public class LogicFlagBL
    {
        public enum Columns
        {
            None = 0,
            Name,
            Description,
            AccessId,
            IsBurst,
            RecordHistory,
            /// <summary>
            /// The stability-time columns start at 10 and ConditionDef sits alone at 20; Status and
            /// LastSample follow FullId at 41 and 42.
            /// </summary>
            OnStabilityTime = 10,
            OffStabilityTime,
            RemainingStabilityTime,
            ConditionDef = 20,

            Latitude = 35,
            Longitude = 36,
            Zoom = 37,

            FullId = 40,
            Status = 41,
            LastSample = 42
        }

        public enum FilterId
        {
            On = 1,
            Off = 2
        }

        public enum Properties
        {
            Status
        }

        LogicFlag flag;
        public LogicFlagBL(LogicFlag flag)
        {
            this.flag = flag;
        }

        #region Reports - Preview - Real Time - Log Mgmt.

        /// <summary>
        /// Properties updated by Realtime manager in database.
        /// </summary>
        public static List<string> RealtimeDatabaseProperties = new List<string>
        {
            "Status","LastUpdate","LastSample","RemainingStabilityTime"
        };

        /// <summary>
        /// Runtime properties of Logic flag.
        /// </summary>
        public static string[] RuntimeProperties = new string[]
        {
            "Status","LastUpdate","LastSample","RemainingStabilityTime"
        };

        #endregion

        /// <summary>
        /// Gets the packed expression.       
        /// </summary>
        /// <returns>
        /// Null if the expression is malformed, or cannot be 
        /// converted to a valid expression.
        /// </returns>
        public static string GetPackedExpression(string expression)
        {
            // A null expression is treated as empty, so it is passed to RpnExpression rather than
            // rejected; the caller gets null when toRPN throws.
            if (expression == null)
                expression = String.Empty;

            expression = expression.ToLower().Trim();

            RpnExpression rpn = new RpnExpression(expression);

            try
            {
                return rpn.toRPN();
            }
            catch (Exception)
            {
            }
            return null;
        }

        public static string UnpackExpression(string packedExpression)
        {
            if (packedExpression == null)
                packedExpression = String.Empty;

            packedExpression = packedExpression.ToLower().Trim();

            // The instance is built with a fixed expression, and the packed text is passed to
            // PostfixToInfix instead.
            RpnExpression rpn = new RpnExpression("a");
            try
            {
                return rpn.PostfixToInfix(packedExpression);
            }
            catch (Exception)
            {

            }
            return null;
        }
    }
}
