/*
 * Checks one calculated value before it is accepted. The name is checked first, and an inactive
 * value stops there. An active value is then tested for an expression, a unit when it is not
 * digital, three min/max ranges, decimal places and GIS data. Each failed test files an error
 * through SetErrorValidation under the name of a ValidationProperty member, so one pass can
 * collect several errors.
 */
using System;
using System.Threading.Tasks;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Common;

namespace SYTAREX.Application.Validation
{
    public class ValidationCalcValue : ValidationBase
    {
        #region Public Methods

        public async override Task CheckValidity()
        {
            var cvList = ValidationList as ValidationCalcValues;
            CalcValue cv = Model as CalcValue;

            await CheckName(cv.Name, true);

            // An inactive value gets only the name check, and every rule below is skipped.
            if (!cv.Active)
                return;

            //if expression is not valid
            if (string.IsNullOrEmpty(cv.Expression) || cv.NotValidExpression)
            {
                // An empty expression and one the model already flags as invalid both file the
                // same message under the Expression key.
                SetErrorValidation(ValidationProperty.Expression.ToString(), string.Format(SytarexDictionary.Messages_ErrorInvalidString));
            }

            //if not digital calcvalue
            if (!cv.IsDigital)
            {
                //unit
                if (!cv.Unit.HasValue)
                {
                    SetErrorValidation(ValidationProperty.Unit.ToString(), SytarexDictionary.Messages_ErrorEmptyValue);
                }
            }

            //scaled range
            if (cv.IOSample.ScaledMinimumRange >= cv.IOSample.ScaledMaximumRange)
            {
                // Each range rule needs min strictly below max, so equal bounds such as 0 and 0
                // fail just as 10 and 5 do.
                SetErrorValidation(ValidationProperty.ScaledRange.ToString(),
                    SytarexDictionary.Messages_ErrorMinMaxRange);
            }

            //normal range
            if (cv.IOSample.NormalMinimumRange >= cv.IOSample.NormalMaximumRange)
            {
                SetErrorValidation(ValidationProperty.NormalRange.ToString(),
                    SytarexDictionary.Messages_ErrorMinMaxRange);
            }

            //valid range
            if (cv.IOSample.ValidMinimumRange >= cv.IOSample.ValidMaximumRange)
            {
                SetErrorValidation(ValidationProperty.ValidRange.ToString(),
                    SytarexDictionary.Messages_ErrorMinMaxRange);
            }

            //if not digital
            if (!cv.IsDigital)
            {
                //decimal places
                if (cv.IOSample.DecimalPlaces < 0 || cv.IOSample.DecimalPlaces > 15)
                {
                    // Decimal places are limited to 0 through 15 inclusive, and only for
                    // non-digital values. For example, 16 files the range message with 0 and 15 as
                    // its bounds.
                    SetErrorValidation(ValidationProperty.DecimalPlaces.ToString(),
                        string.Format(SytarexDictionary.Messages_ErrorRange, 0, 15));
                }
            }

            // GIS data is checked for every active value, digital or not.
            ValidateGISData(cv.Latitude, cv.Longitude, cv.Zoom);

        }

        #endregion

        /// <summary>
        /// The member names, turned into strings with ToString, are the keys that errors are filed
        /// under.
        /// </summary>
        public enum ValidationProperty
        {
            Expression,
            CalcValueUsersList,
            Unit,
            DecimalPlaces,
            ScaledRange,
            NormalRange,
            ValidRange
        }

    }
}
