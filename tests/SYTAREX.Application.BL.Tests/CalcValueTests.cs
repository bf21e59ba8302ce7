/*
 * Tests the formula engine in CalcValueBL, where formulas refer to variables by one-letter alias
 * and a CalcValueDetails binds each alias to an element and a property. Calculate fetches live
 * values through a callback, and CheckValid reports errors as points of offset and length.
 * CalculateSimulationValue uses each variable's SimulateValue, and GetVariablesPosMap finds where
 * aliases occur in the text.
 */
using System.Collections.Generic;
using System.Windows;
using SYTAREX.Application;
using SYTAREX.Domain;
using Xunit;
using Variable = SYTAREX.Application.CalcValueBL.CalcValueDetails.CalcValueVariable;

// Mono (6.8) now and then crashes when test classes first call into the same assemblies at once: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SYTAREX.Application.BL.Tests
{
    public class CalcValueTests
    {
        /// <summary>
        /// Builds details holding the given variables in the given order.
        /// </summary>
        private static CalcValueBL.CalcValueDetails Details(params Variable[] variables)
        {
            var details = new CalcValueBL.CalcValueDetails();
            details.Variables.AddRange(variables);
            return details;
        }

        [Fact]
        public void CalculateReadsEachVariableLiveAndCountsAMissingValueAsZero()
        {
            // A calculated value as stored: the formula and its variables serialized into Details.
            var cv = new CalcValue
            {
                Expression = "(a + b) * 2 - c",
                Details = CalcValueBL.GetDetails(Details(
                    new Variable { Alias = "a", ElementType = IccEntityType.AnalogInput, ElementId = 3, PropertyId = 0 },
                    new Variable { Alias = "b", ElementType = IccEntityType.MeterDI, ElementId = 8, PropertyId = 1 },
                    new Variable { Alias = "c", ElementType = IccEntityType.SensorDI, ElementId = 9, PropertyId = 0 }))
            };
            var asked = new List<(IccEntityType, int, byte)>();

            // The callback gets each variable's type, element id and property id; returning NaN
            // stands for a value that is not available.
            double result = CalcValueBL.Calculate(cv, (type, id, property) =>
            {
                asked.Add((type, id, property));
                if (type == IccEntityType.AnalogInput) return 1.5;
                if (type == IccEntityType.MeterDI) return 2.5;
                return double.NaN;
            });

            // (1.5 + 2.5) * 2 - 0 = 8, with the NaN for c counted as zero.
            Assert.Equal(8.0, result);
            // Each variable was read once, in the order of Details.Variables.
            Assert.Equal(new[] { (IccEntityType.AnalogInput, 3, (byte)0), (IccEntityType.MeterDI, 8, (byte)1), (IccEntityType.SensorDI, 9, (byte)0) }, asked);
        }

        [Fact]
        public void CheckValidAcceptsAGoodFormulaAndLocatesTheFaultsOfABadOne()
        {
            var details = Details(new Variable { Alias = "a", SimulateValue = 4 }, new Variable { Alias = "b", SimulateValue = 1 });
            string errText;
            List<Point> errors;

            // Aliases match regardless of case, so "A" binds to the variable a.
            Assert.True(CalcValueBL.CheckValid("A*2 + b", details, out errText, out errors));
            Assert.Empty(errors);
            // With a = 4 and b = 1 the simulation gives 4 * 2 + 1 = 9.
            Assert.Equal(9.0, CalcValueBL.CalculateSimulationValue("a*2 + b", details));

            // An unknown name: its offset and length in the lower-cased formula.
            Assert.False(CalcValueBL.CheckValid("a + q", details, out errText, out errors));
            Assert.NotEmpty(errText);
            // In "a + q" the q sits at index 4 and is one character long, hence Point(4, 1).
            Assert.Contains(new Point(4, 1), errors);

            // A misplaced operator.
            Assert.False(CalcValueBL.CheckValid("a + * b", details, out errText, out errors));
            Assert.NotEmpty(errors);
            // The first error points at the * at index 4; only its offset is checked here.
            Assert.Equal(4, errors[0].X);
        }

        [Fact]
        public void VariablePositionsMapEachOneLetterAliasToItsOffset()
        {
            var details = Details(new Variable { Alias = "a" }, new Variable { Alias = "b" });
            Dictionary<int, string> map;

            // In "A + max(b, a)" the aliases are at 0, 8 and 11 and are stored lower-case; the a
            // at 5 belongs to the function name max and is not mapped.
            Assert.True(CalcValueBL.GetVariablesPosMap("A + max(b, a)", details, out map));

            Assert.Equal(new Dictionary<int, string> { { 0, "a" }, { 8, "b" }, { 11, "a" } }, map);
        }
    }
}
