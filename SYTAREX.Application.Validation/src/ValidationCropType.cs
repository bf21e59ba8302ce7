/*
 * Validates a crop type after the shared name and access-id checks. It checks the fixed Kc when
 * that is enabled, the minimum and maximum factor range, and each dated Kc, daily depth and user
 * factor entry. Every failure is recorded through SetErrorValidation under a property key.
 */
using SYTAREX.Domain;
using SYTAREX.Resources;
using System.Threading.Tasks;
using Unit = SYTAREX.Domain.Unit;

namespace SYTAREX.Application.Validation
{
    public class ValidationCropType : ValidationBase
    {
        #region Public Methods

        public async override Task CheckValidity()
        {
            CropType ct = Model as CropType;
            // A model that isn't a CropType is skipped and gets no errors.
            if (null == ct) return;

            await CheckName(ct.Name, true);
            await CheckAccessID(ct.AccessId);

            // The constant Kc is checked against 0 to 3.99 only when UseFixKc is set; otherwise
            // its value is ignored.
            if (ct.UseFixKc)
            {
                if (ct.Kc < 0 || ct.Kc > 3.99)
                {
                    SetErrorValidation("ConstantKc", string.Format(IccDictionary.Messages_ErrorRange, 0, 3.99));
                }
            }
            if (ct.MinimumFactor < 0 || ct.MinimumFactor > 9999)
            {
                SetErrorValidation(nameof(CropType.MinimumFactor), string.Format(IccDictionary.Messages_ErrorRange, 0, 9999));
            }
            // The maximum must be strictly above the minimum. The message gives MinimumFactor + 1
            // as the lower bound, so a minimum of 10 reports a range of 11 to 9999.
            if (ct.MaximumFactor <= ct.MinimumFactor || ct.MaximumFactor > 9999)
            {
                SetErrorValidation(nameof(CropType.MaximumFactor), string.Format(IccDictionary.Messages_ErrorRange, ct.MinimumFactor + 1, 9999));
            }
            if (ct.CropTypeKcs != null)
            {
                foreach (var kc in ct.CropTypeKcs)
                {
                    if (kc.Value < 0 || kc.Value > 3.99)
                    {
                        // Each dated entry puts its short date before the message, so failures on
                        // several dates under the same key can be told apart.
                        SetErrorValidation("Kc", kc.Date.ToShortDateString() + " " + string.Format(IccDictionary.Messages_ErrorRange, 0, 3.99));
                    }
                }
            }
            if (ct.CropTypeDailyDepths != null)
            {
                foreach (var depth in ct.CropTypeDailyDepths)
                {
                    // Depths are checked in centimeters against 30, but the limit in the message
                    // is converted into the project's depth unit. Centimeters are used when no
                    // project is returned. The project is looked up again for each failing entry.
                    if (depth.Depth < 0 || depth.Depth > 30)
                    {
                        Unit.Units unit = Unit.Units.Centimeter;
                        Project project = ProjectBL.GetProject();
                        if (null != project)
                        {
                            unit = (Unit.Units)project.DepthUnit;
                        }
                        double maxDepth = UnitBL.Convert(Unit.Units.Centimeter, unit, 30);
                        SetErrorValidation("DailyDepth", depth.Date.ToShortDateString() + " " + string.Format(IccDictionary.Messages_ErrorRange, 0, maxDepth));
                    }
                }
            }
            if (ct.CropTypeUserFactors != null)
            {
                foreach (var userFactor in ct.CropTypeUserFactors)
                {
                    // User factors must lie within the crop type's own factor range, inclusive at
                    // both ends, even when that range itself failed the checks above.
                    if (userFactor.Value < ct.MinimumFactor || userFactor.Value > ct.MaximumFactor)
                    {
                        SetErrorValidation("UserFactor", userFactor.Date.ToShortDateString() + " " + string.Format(IccDictionary.Messages_ErrorRange, ct.MinimumFactor, ct.MaximumFactor));
                    }
                }
            }
        }

        #endregion Public Methods
    }
}
