/*
 * Builds the view model of an analog calculated value from either a CalcValue or its sensor lookup
 * data. The constructors fix identity, location and the last-change time; PrepareAllData then
 * fills FormattedValue. The CalcValue overload also grants operate and edit rights from the
 * value's user list. The lookup overload grants nothing, so on that path only a supervisor can
 * edit or operate.
 */
using System.Threading.Tasks;
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using ElreLio.AppLogic;

namespace ElreLio.Models
{
    /// <summary>
    /// Analog calculated value ElreLio model to be displayed on an ElreLio view; the digital one is
    /// CalcValueDigitalModel.
    /// </summary>
    public class CalcValueAnalogModel : IEntity
    {
        private readonly int utcOffset;
        /// <summary>
        /// Both flags start false and are only ever set to true, by PrepareAllData(CalcValue).
        /// </summary>
        private bool canEdit;
        private bool canOperate;

        public CalcValueAnalogModel(CalcValue cv, int utcOffset)
        {
            this.utcOffset = utcOffset;
            Id = cv.Id;
            Name = cv.Name;
            Desc = cv.Description;
            Longitude = cv.Longitude;
            Latitude = cv.Latitude;
            StatusText = string.Empty;
            LastUpdate = ElreLioUtils.GetSortedDatetime(cv.LastChangeTime, utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(cv.LastChangeTime, utcOffset);
        }

        public CalcValueAnalogModel(SensorLookupData cv, int utcOffset)
        {
            this.utcOffset = utcOffset;
            Id = cv.Id;
            Name = cv.Name;
            Desc = cv.Description;
            Longitude = cv.Longitude;
            Latitude = cv.Latitude;
            StatusText = string.Empty;
            LastUpdate = ElreLioUtils.GetSortedDatetime(cv.LastUpdate, utcOffset);
            LastUpdateStr = SYTAREX.Common.Utilities.GetFormattedDateTime(cv.LastUpdate, utcOffset);
        }

        /// <summary>
        /// User must be set first: the value's own user grants (1 operate, 2 operate and edit)
        /// decide, as for the digital values.
        /// </summary>
        internal async Task PrepareAllData(CalcValue cv)
        {
            if (cv.CalcValueUsers != null && User != null)
            {
                foreach (CalcValueUser cvu in cv.CalcValueUsers)
                {
                    // Only the signed-in user's own entries count. Several entries for the same
                    // user add up, and none removes a right already granted.
                    if (User.User.Id != cvu.UserId)
                        continue;
                    // Authority 1 grants operate only, 2 grants operate and edit, and any other
                    // value grants nothing.
                    if (cvu.Authority == 1 || cvu.Authority == 2)
                        canOperate = true;
                    if (cvu.Authority == 2)
                        canEdit = true;
                }
            }
            FormattedValue = await GetFormattedValue(cv);
        }

        internal async Task PrepareAllData(SensorLookupData cv)
        {
            // Unit 0 means no unit, so the value is formatted without an abbreviation.
            var unit = cv.Unit == 0 ? null : await ElreLioUtils.GetUnit(cv.Unit);
            FormattedValue = SYTAREX.Common.Utilities.GetFormattedValue(cv.Value, cv.DecimalPlaces, unit?.Abbreviation);
        }

        public async Task<string> GetFormattedValue(CalcValue cv)
        {
            // The unit cache is filled before the value text is built.
            await ElreLioUtils.PrepareCacheData();
            return CalcValueBL.GetValueText(cv);
        }

        public int Id { get; set; }
        public int EntityType => (int)IccEntityType.CalcValueAnalog;
        public string Name { get; private set; }
        public string Desc { get; private set; }
        public int AccessId => 0;
        public string StatusText { get; set; }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public UserModel User { get; set; }
        public string FormattedValue { get; private set; }
        public string LastUpdate { get; private set; }
        public string LastUpdateStr { get; private set; }
        public string StatusImage => "ai";
        public string BaseClass => "calcvalueanalog";
        /// <summary>
        /// Supervisors can edit and operate whatever the user list says; with no User both flags
        /// are false.
        /// </summary>
        public bool CanEdit => canEdit || (User?.User?.Supervisor ?? false);
        public bool CanOperate => canOperate || (User?.User?.Supervisor ?? false);
        public bool CanSample => false;
        public bool CanSetLocation => CanEdit;

        public ElementLinkModel GetEntityLink()
        {
            // The link carries FormattedValue where AnalogInputModel's link carries StatusText, so
            // a calculated value's link shows its value.
            return new ElementLinkModel(Id, Name, Desc, FormattedValue, StatusImage, IccEntityType.CalcValueAnalog, Latitude, Longitude);
        }
    }
}
