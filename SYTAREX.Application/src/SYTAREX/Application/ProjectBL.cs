/*
 * Holds the active Project in static state and derives project-level answers from it: a week
 * number that alternates between 1 and 2, field-unit name prefixes, and password policy handling.
 * A policy is serialized into the project, read back with defaults, checked against a password and
 * raised to minimum floors. The class also does database housekeeping on an open SqlConnection:
 * batched deletion of old event and sensor history, thinning of sensor history older than a
 * cutoff, and collapsing per-day meter and valve accumulation rows into one summary row each. Long
 * operations report through the InformProgress event, whose Id and Progress meanings differ per
 * operation. The project field is static, so SetProject or the one-argument constructor must run
 * before GetWeekNumber, or before GetPasswordPolicy is called without an argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SYTAREX.Domain;
using SYTAREX.Common;
using System.Data.SqlClient;
using System.Data;
using SYTAREX.Service.Interfaces.DataEntities;
using System.Runtime.InteropServices;
using System.Reflection;

namespace SYTAREX.Application
{
    /// <summary>
    /// Contains the business logic for the Project entity
    /// </summary> 
    public class ProjectBL
    {
        /// <summary>
        /// Public static array that starts empty; no member in this class reads or fills it.
        /// </summary>
        public static string[] RuntimeProperties = new string[] { };

        /// <summary>
        /// Shared by every ProjectBL instance and by the static helpers. The one-argument
        /// constructor and SetProject both overwrite it, so the last writer wins for all callers.
        /// </summary>
        private static Project project;
        /// <summary>
        /// Backing store for HasAdvReport. The property adds no logic, so reads and writes go
        /// straight to this static field.
        /// </summary>
        private static bool hasAdvReport = false;
        /// <summary>
        /// Backing store for NewIRRIV, starting at zero; nothing in this class uses the value
        /// beyond the property.
        /// </summary>
        private static int newIRRIV = 0;
        public static bool HasAdvReport
        {
            get 
            {
                return ProjectBL.hasAdvReport; 
            }
            set 
            {
                ProjectBL.hasAdvReport = value;
            }
        }

        public static Int32 NewIRRIV
        {
            get
            {
                return ProjectBL.newIRRIV;
            }
            set
            {
                ProjectBL.newIRRIV = value;
            }
        }

        /// <summary>
        /// Static auto-property with no logic; it stays false until a caller sets it.
        /// </summary>
        public static bool HasWaterDistributionLicense {get; set;}

        /// <summary>
        /// Record Version Property
        /// </summary>
        public static long ProjectTimeStamp { get; set; }


        /// <summary>
        /// Project constructor
        /// </summary>
        /// <param name="project"></param>
        public ProjectBL(Project project)
        {
            // Assigns the static field rather than an instance field. Creating a ProjectBL with a
            // project therefore changes the project seen by every other instance and by
            // GetProject.
            ProjectBL.project = project;
        }

        /// <summary>
        /// Project Business Logic constructor
        /// </summary>
        public ProjectBL()
        {
        }

        /// <summary>
        /// Returns whatever was last stored by SetProject or the one-argument constructor, or null
        /// if neither ran. GetNewNameStart relies on the null case to fall back to the unchanged
        /// name.
        /// </summary>
        public static Project GetProject()
        {
            return project;
        }


        /// <summary>
        /// This method computes the current week number. It basically says, according to the project,
        /// what is the current week number to use when reading readings, making irrigations or fertigations
        /// </summary>
        /// <param name="dt">The date to know the week number</param>
        /// <returns>The week number</returns>
        public byte GetWeekNumber(DateTime dt)
        {
            // The calculation needs the project's reference date and week number, so a missing
            // project is reported instead of returning a guess.
            if (project == null)
            {
                throw new InvalidOperationException("Project is not define");
            }

            DateTime projectDate = project.WeekNumberDate;
            byte projectWeekNumber = project.WeekNumber;
            projectDate = projectDate.Date;
            // DayOfWeek counts Sunday as 0, so subtracting it moves the reference date back to the
            // Sunday that starts its week. dt is moved the same way below, so both ends are week
            // starts.
            DateTime projectStartDate = projectDate.AddDays(-1 * (int)projectDate.DayOfWeek);
            // Only projectDate is cut to midnight; dt keeps its time of day. For a later dt the
            // difference is a whole number of weeks plus less than a day, so the truncating
            // division below ignores the time.
            TimeSpan ts = dt.AddDays(-1 * (int)dt.DayOfWeek) - projectStartDate;
            // Whole weeks between the two Sundays. Example: if dt falls in the week starting
            // fourteen days after the reference Sunday, TotalDays is 14 plus a fraction, giving 2.
            int weeksFromProjectWeekNumber = (int)(ts.TotalDays / 7);
            // The result alternates 1, 2, 1, 2 per week, starting from the project's week number.
            // With WeekNumber 1: 0 weeks gives (0 % 2) + 1 = 1, 1 week gives 2, and 2 weeks gives
            // 1 again. With WeekNumber 2: 0 weeks gives (1 % 2) + 1 = 2, and 1 week gives (2 % 2)
            // + 1 = 1.
            return (byte)((projectWeekNumber + weeksFromProjectWeekNumber - 1) % 2 + 1);
        }

        /// <summary>
        /// This method computes the current week number. It basically says, according to the project,
        /// what is the current week number to use when reading readings, making irrigations or fertigations
        /// </summary>
        /// <returns>The week number</returns>
        public byte GetWeekNumber()
        {
            // Uses today's date at midnight, so the result changes only when the Sunday-based week
            // changes.
            return GetWeekNumber(DateTime.Today);
        }

        /// <summary>
        /// Prefixes a name with a zero-padded field unit number only when the static project uses
        /// the FieldUnit naming convention and a non-zero id is given. In every other case the name
        /// comes back unchanged, including when no project is set.
        /// </summary>
        public static string GetNewNameStart(int? fieldUnitAccessId, string nameStart)
        {
            Project project = ProjectBL.GetProject();
            if (project == null)
                return nameStart;
            if (project.NamingConvention != (int)NamingConvention.FieldUnit)
                return nameStart;

            if (fieldUnitAccessId == null || fieldUnitAccessId.Value == 0)
                return nameStart;

            // PadLeft adds zeros but never shortens: id 7 gives "007", while id 1234 stays "1234".
            nameStart = fieldUnitAccessId.Value.ToString().PadLeft(3, '0') + nameStart;
            // The underscore removal runs over the whole combined string, not only the prefix. For
            // example, id 7 with "V_" becomes "007V_" and then "007V".
            nameStart = nameStart.Replace(@"_", string.Empty);
            return nameStart;

        }

        /// <summary>
        /// Stores the policy as a JSON string in project.PasswordPolicy through
        /// XmlHelper.SerializeToJson; GetPasswordPolicy reverses this with DeserializeFromJson. It
        /// writes to the project passed in, which need not be the static one.
        /// </summary>
        public static void SetPasswordPolicy(Project project, PasswordPolicy passwordPolicy)
        {
            project.PasswordPolicy = XmlHelper.SerializeToJson(passwordPolicy);
        }

        /// <summary>
        /// Same effect as the one-argument constructor without creating an instance. Passing null
        /// makes GetWeekNumber throw and makes GetNewNameStart return names unchanged.
        /// </summary>
        public static void SetProject(Project p)
        {
            project = p;
        }

        /// <summary>
        /// Compared with Project.NamingConvention as ints; only FieldUnit changes naming in
        /// GetNewNameStart.
        /// </summary>
        public enum NamingConvention
        {
            System = 0,
            FieldUnit = 1,
        }

        /// <summary>
        /// Result codes from IsPasswordValid, which sets OK, MinimumLength and the four character
        /// category codes. MinimalPasswordPolicy is not produced anywhere in this class.
        /// </summary>
        public enum PasswordPolicyError
        {
            OK = 0,
            MinimumLength = 1,
            MinimumCapitalLetters = 2,
            MinimumLowerLetters = 3,
            MinimumNumerics = 4,
            MinimumSpecialCharacters = 5,
            MinimalPasswordPolicy = 9,
        }

        /// <summary>
        /// Numbered identifiers for project settings, grouped in ranges with gaps. The unused
        /// values are 3, 4, 13 to 19, 28 to 30, 37 to 40, 45, 48, 49, 58, 59, 67 to 69, 73 and 74,
        /// so the values cannot be treated as contiguous indexes. None of these members is
        /// referenced elsewhere in this class.
        /// </summary>
        public enum Columns
        {
            None = 0,
            ProjectName = 1,
            ProjectDescription = 2,


            TodaySunRise = 5,
            TodaySunSet = 6,
            IsDayLightSaving = 7,
            AutoDaylightSaving = 8,
            GMTOffset = 9,
            UpdateClockDOW = 10,
            UpdateClockHour = 11,


            NamingConvention = 12,

            UseMailSMS = 20,

            UseModemSMS = 21,
            SMSModemPort = 22,
            SMS_SMSC = 23,
            SmsModemModel = 24,
            SmsModemStatus = 25,
            SmsModemLastError = 26,
            SmsModemRss = 27,

            WaterFlowUnit = 31,
            WaterQuantityUnit = 32,
            FertFlowUnit = 33,
            FertQuantityUnit = 34,
            DepthUnit = 35,
            GroundAreaUnit = 36,

            WaterFlowDecimalPlaces = 41,
            WaterVolumeDecimalPlaces = 42,
            FertFlowDecimalPlaces = 43,
            FertVolumeDecimalPlaces = 44,
            GroundAreaDecimalPlaces = 46,
            DepthDecimalPlaces = 47,

            //************SMTP Server*******
            SMTPServerServerAddress = 50,
            SMTPServerServerPort = 51,
            SMTPServerRequireAuthentication = 52,
            SMTPServerLogin = 53,
            SMTPServerPassword = 54,
            SMTPServerUseSLL = 55,
            SMTPServerDisplayName = 56,
            SMTPServerMailAddress = 57,
            //************Receive Mail Server*******
            ReceiveMailServerAddress = 60,
            ReceiveMailServerPort = 61,
            ReceiveMailRequireAuthentication = 62,
            ReceiveMailLogin = 63,
            ReceiveMailPassword = 64,
            ReceiveMailUseSLL = 65,
            ReceiveMailClientType = 66,

            //********** Program Update Time******
            ProgramUpdateTime = 70,
            LastTimeForTodayUpdate = 71,
            IsAutoUpdatePrograms = 72,

            OpenMapDefaults = 75,
            //Map Defaults 
            Latitude = 76,
            Longitude = 77,
            Zoom = 78,


            //********* Manual Open******
            DefaultTimeForManualOpen = 79,
        }

        /// <summary>
        /// Signature for InformProgress handlers; the sender is the ProjectBL instance raising the
        /// event.
        /// </summary>
        public delegate void InformProgressEventHandler(object sender, InformProgressEventArgs e);

        /// <summary>
        /// Raised synchronously from inside the delete and pack loops, so a slow handler slows the
        /// housekeeping itself. Every raise in this class checks for null first, so having no
        /// subscriber is allowed.
        /// </summary>
        public event InformProgressEventHandler InformProgress;

        /// <summary>
        /// Carries one progress report, whose meaning depends on the caller. DeleteEvents and
        /// DeleteSensorsHistory send Id 0 with the running deleted count. PackSensorsHistory sends
        /// Id -1 with the marked count while scanning, then the chunk offset with the total marked
        /// while deleting. PackAccumulationsHistory sends the meter or valve id, with Progress 0
        /// for meters and 1 for valves. Time is always DateTime.MinValue here.
        /// </summary>
        public class InformProgressEventArgs : EventArgs
        {
            public InformProgressEventArgs(int id, int progress, DateTime date)
            {
                this.Id = id;
                this.Progress = progress;
                this.Time = date;
            }

            public int Id { get; set; }

            public int Progress { get; set; }

            public DateTime Time { get; set; }
        }

        #region Database

        /// <summary>
        /// This method does the housekeeping of the events logs
        /// </summary>
        /// <param name="sqlConnection">SQL Connection</param>
        /// <param name="daysToKeepEvents">Days to keep</param>
        /// <param name="errorMessage">Error message</param>
        public void DeleteEvents(SqlConnection sqlConnection, int daysToKeepEvents, out string errorMessage)
        {
            // errorMessage is always left empty; failures surface as exceptions from
            // ExecuteNonQuery.
            errorMessage = string.Empty;
            // The cutoff is midnight today minus the given days. A value of 0 removes everything
            // before today, and 7 keeps today plus the previous seven days.
            DateTime minDate = DateTime.Today.AddDays(-1 * daysToKeepEvents);
            int totalCount = 0;
            // Deletes in batches of 10000 so each statement stays bounded. The loop ends when a
            // batch removes fewer rows, meaning nothing older is left. Example: 25000 old rows
            // give batches of 10000, 10000 and 5000, with progress reports of 10000 and 20000.
            while (true)
            {
                // A new command per batch keeps the parameter list from collecting a second
                // @minDate on the next pass.
                using (SqlCommand cmd = sqlConnection.CreateCommand())
                {
                    cmd.Parameters.AddWithValue(@"minDate", minDate);
                    cmd.CommandText = "DELETE TOP(10000) FROM EventLogs where logtime < @minDate";
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandTimeout = 180;
                    int rows = cmd.ExecuteNonQuery();
                    totalCount += rows;
                    // The break comes before the progress raise. The final short batch, or a run
                    // that finds fewer than 10000 rows in total, therefore raises no progress at
                    // all.
                    if (rows < 10000)
                    {
                        break;
                    }
                }

                if (this.InformProgress != null)
                {
                    this.InformProgress(this, new InformProgressEventArgs(0, totalCount, DateTime.MinValue));
                }
            }
        }

        /// <summary>
        /// Same batched deletion as DeleteEvents, applied to HistoryLoggers on its time column,
        /// with the same cutoff rule, errorMessage handling and progress reports.
        /// </summary>
        public void DeleteSensorsHistory(SqlConnection sqlConnection, int daysToKeepSensors, out string errorMessage)
        {
            errorMessage = string.Empty;
            DateTime minDate = DateTime.Today.AddDays(-1 * daysToKeepSensors);
            int totalCount = 0;
            while (true)
            {
                using (SqlCommand cmd = sqlConnection.CreateCommand())
                {
                    cmd.Parameters.AddWithValue(@"minDate", minDate);
                    cmd.CommandText = "DELETE TOP(10000) FROM HistoryLoggers where time < @minDate";
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandTimeout = 180;
                    int rows = cmd.ExecuteNonQuery();
                    totalCount += rows;
                    // Same break-before-report order as DeleteEvents: only full batches of 10000
                    // are reported.
                    if (rows < 10000)
                    {
                        break;
                    }
                }

                if (this.InformProgress != null)
                {
                    this.InformProgress(this, new InformProgressEventArgs(0, totalCount, DateTime.MinValue));
                }
            }
        }

        /// <summary>
        /// Thins HistoryLoggers rows older than the cutoff in two phases: one ordered scan marks
        /// row ids to remove, then a second phase deletes them in chunks. The scan must finish
        /// first because the open SqlDataReader occupies sqlConnection, and the deletes run on that
        /// same connection. Which rows survive depends on whether the row's entity type has a scale
        /// range map filled below.
        /// </summary>
        public void PackSensorsHistory(SqlConnection sqlConnection, int daysToPackSensors, out string errorMessage)
        {
            errorMessage = string.Empty;

            DateTime minDate = DateTime.Today.AddDays(-1 * daysToPackSensors);
            // Maps entity type to entity id to the scaled (min, max) range. Types present as keys
            // use a change threshold derived from the range; types absent use exact equality.
            Dictionary<IccEntityType, Dictionary<int, Tuple<double, double>>> sensorsScales = new Dictionary<IccEntityType, Dictionary<int, Tuple<double, double>>>();
            sensorsScales.Add(IccEntityType.AnalogInput, new Dictionary<int, Tuple<double, double>>());
            sensorsScales.Add(IccEntityType.MeterDI, new Dictionary<int, Tuple<double, double>>());
            sensorsScales.Add(IccEntityType.SensorDI, new Dictionary<int, Tuple<double, double>>());
            sensorsScales.Add(IccEntityType.VirtualAI, new Dictionary<int, Tuple<double, double>>());
            sensorsScales.Add(IccEntityType.MeasuringDevice, new Dictionary<int, Tuple<double, double>>());
            sensorsScales.Add(IccEntityType.VirtualMeter, new Dictionary<int, Tuple<double, double>>());

            // This and the four following reads fill the range maps from AIs, MeterDIs, SensorDIs,
            // VirtualAIs and VirtualMeters. GetInt32 and GetDouble require those column types and
            // throw on NULL. Dictionary.Add throws if an ID repeats within a table.
            using (SqlCommand cmd = sqlConnection.CreateCommand())
            {
                cmd.CommandText = "SELECT ID, IOSample_ScaledMinimumRange, IOSample_ScaledMaximumRange FROM AIs";
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 180;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int id = reader.GetInt32(0);
                        double min = reader.GetDouble(1);
                        double max = reader.GetDouble(2);
                        sensorsScales[IccEntityType.AnalogInput].Add(id, new Tuple<double, double>(min, max));

                    }
                }
            }

            using (SqlCommand cmd = sqlConnection.CreateCommand())
            {
                cmd.CommandText = "SELECT ID, IOSample_ScaledMinimumRange, IOSample_ScaledMaximumRange FROM MeterDIs";
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 180;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int id = reader.GetInt32(0);
                        double min = reader.GetDouble(1);
                        double max = reader.GetDouble(2);
                        sensorsScales[IccEntityType.MeterDI].Add(id, new Tuple<double, double>(min, max));

                    }
                }
            }

            using (SqlCommand cmd = sqlConnection.CreateCommand())
            {
                cmd.CommandText = "SELECT ID, IOSample_ScaledMinimumRange, IOSample_ScaledMaximumRange FROM SensorDIs";
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 180;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int id = reader.GetInt32(0);
                        double min = reader.GetDouble(1);
                        double max = reader.GetDouble(2);
                        sensorsScales[IccEntityType.SensorDI].Add(id, new Tuple<double, double>(min, max));

                    }
                }
            }

            using (SqlCommand cmd = sqlConnection.CreateCommand())
            {
                cmd.CommandText = "SELECT ID, IOSample_ScaledMinimumRange, IOSample_ScaledMaximumRange FROM VirtualAIs";
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 180;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int id = reader.GetInt32(0);
                        double min = reader.GetDouble(1);
                        double max = reader.GetDouble(2);
                        sensorsScales[IccEntityType.VirtualAI].Add(id, new Tuple<double, double>(min, max));

                    }
                }
            }

            using (SqlCommand cmd = sqlConnection.CreateCommand())
            {
                cmd.CommandText = "SELECT ID, IOSample_ScaledMinimumRange, IOSample_ScaledMaximumRange FROM VirtualMeters";
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 180;
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int id = reader.GetInt32(0);
                        double min = reader.GetDouble(1);
                        double max = reader.GetDouble(2);
                        sensorsScales[IccEntityType.VirtualMeter].Add(id, new Tuple<double, double>(min, max));
                    }
                }
            }

            // totalCount here holds the marked count at the last progress report, not a deleted
            // count.
            int totalCount = 0;
            List<int> r = new List<int>();
            using (SqlCommand cmd = sqlConnection.CreateCommand())
            {
                // Series key of the previous row. Starting at zero means the first row read
                // normally begins a new series.
                int currentEntityType = 0;
                int currentId = 0;
                int currentIndex = 0;
                double lastValue = 0;
                DateTime? lastTime = null;
                // The ordering by type, id, property and time is what makes the scan work. All
                // rows of one series arrive together and in time order, so only the previous
                // series key and the last kept row need to be remembered.
                cmd.CommandText = @"SELECT ID, Time, ElementType, elementId, value, elementProperty FROM HistoryLoggers where time < @time Order by elementType, elementId, elementProperty, time";
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 180;
                cmd.Parameters.AddWithValue(@"time", minDate);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int id = reader.GetInt32(0);
                        DateTime dateTime = reader.GetDateTime(1);
                        short entityType = reader.GetInt16(2);
                        int entityId = reader.GetInt32(3);
                        double value = reader.GetDouble(4);
                        // GetInt16 and GetByte require smallint and tinyint columns; this byte is
                        // the third part of the series key.
                        byte entityIndex = reader.GetByte(5);
                        // The first row of each (type, id, property) series is always kept and
                        // becomes the baseline for both value and day.
                        if (currentEntityType != entityType || currentId != entityId || currentIndex != entityIndex)
                        {
                            currentEntityType = entityType;
                            currentId = entityId;
                            currentIndex = entityIndex;
                            lastValue = value;
                            lastTime = dateTime;

                        }
                        else
                        {
                            // Reports each time at least 10000 more ids have been marked since the
                            // last report. The check sits only on the continuing-series path, so a
                            // long run of new series can delay a report.
                            if ((r.Count - totalCount) >= 10000)
                            {
                                if (this.InformProgress != null)
                                {
                                    this.InformProgress(this, new InformProgressEventArgs(-1, r.Count, DateTime.MinValue));
                                }
                                totalCount = r.Count;

                            }
                            // Cast from the smallint read above; it must match an IccEntityType
                            // value for the lookups below to find a range map.
                            IccEntityType iccEntityType = (IccEntityType)entityType;
                            
                            // The order of tests matters. For a type that has a range map but no
                            // entry for this id, every row except the series' first is marked,
                            // before the day test is reached.
                            if (sensorsScales.ContainsKey(iccEntityType) && !sensorsScales[iccEntityType].ContainsKey(entityId))
                            {
                                r.Add(id);
                            }
                            else if(lastTime.Value.Date != dateTime.Date)
                            {
                                // The first row on a new calendar day is kept and becomes the
                                // baseline, so a series keeps at least one row for each day it has
                                // data.
                                lastTime = dateTime;
                                lastValue = value;
                            }
                            else if (!sensorsScales.ContainsKey(iccEntityType))
                            {
                                // Types without a range map drop a row only when it equals the
                                // baseline exactly. A differing value is kept but does not move
                                // the baseline. Example on one day: A, B, A keeps A and B and
                                // drops the second A.
                                if (value == lastValue)
                                {
                                    r.Add(id);
                                }
                            }
                            else
                            {
                                var range = sensorsScales[iccEntityType][entityId];
                                // The threshold is one thousandth of the scaled span. Example:
                                // range 0 to 100 gives 0.1. From a baseline of 5.00, a 5.05 is
                                // dropped, while a 5.12 is kept and becomes the new baseline.
                                // Comparison is against the last kept value, so a slow drift still
                                // yields a kept row once it adds up to 0.1. A zero span gives a
                                // threshold of 0, which nothing is below, so every row is kept.
                                var increment = Math.Abs(range.Item2 - range.Item1) / 1000;
                                if (Math.Abs(value - lastValue) < increment)
                                {
                                    r.Add(id);
                                }
                                else
                                {
                                    lastTime = dateTime;
                                    lastValue = value;
                                }                                  
                            }
                        }
                    }
                }
            }

            // Deletes the marked ids in chunks of 10000, with the IN list built from integers.
            // Progress gives the offset of the chunk just removed and the total. Example: 25000
            // ids run three statements, at offsets 0, 10000 and 20000. An empty list runs no
            // statement.
            for (int i = 0; i < r.Count; i += 10000)
            {
                using (SqlCommand cmd = sqlConnection.CreateCommand())
                {
                    cmd.CommandText = string.Format("DELETE FROM HistoryLoggers where id IN ({0})", string.Join(@", ", r.Skip(i).Take(10000)));
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandTimeout = 180;
                    cmd.ExecuteNonQuery();
                }
                if (this.InformProgress != null)
                {
                    this.InformProgress(this, new InformProgressEventArgs(i, r.Count, DateTime.MinValue));
                }
            }

        }

        /// <summary>
        /// Collapses each day of meter and valve accumulation history older than the cutoff into
        /// one row. A group's rows are replaced by a single inserted summary and then deleted by
        /// id; a group with only one row is left untouched. The scans hold sqlConnection with an
        /// open reader, so each summary write opens a separate connection from connectionString,
        /// which must reach the same database.
        /// </summary>
        public void PackAccumulationsHistory(SqlConnection sqlConnection, int daysToPackAccumulations, string connectionString, out string errorMessage)
        {
            errorMessage = string.Empty;

            DateTime minDate = DateTime.Today.AddDays(-1 * daysToPackAccumulations);
            bool hasUtc = false;
            bool hasFertType = true;
            // DatabaseVersion decides which columns exist; ExecuteScalar takes the first column of
            // the first Projects row.
            using (SqlCommand cmd = sqlConnection.CreateCommand())
            {
                cmd.CommandText = @"SELECT DatabaseVersion from Projects";
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 180;
                string databaseVersion = cmd.ExecuteScalar() as string;
                Version v = null;
                // Examples: "5.1.0" gives UTC times and fert types. "5.0.2100" gives UTC without
                // fert types. "5.0" has Build -1 and also gets no fert types. "4.9" gets neither.
                // A null or unparsable value leaves the defaults: no UTC conversion, with fert
                // types assumed present.
                if (Version.TryParse(databaseVersion, out v))
                {
                    if (v.Major >= 5)
                    {
                        hasUtc = true;
                        if (v.Minor == 0 && v.Build < 2300)
                        {
                            hasFertType = false;
                        }
                    }
                    else
                    {
                        hasFertType = false;
                    }
                }
            }

            // Holds the ids of the current group only; it is cleared at each group change.
            List<int> r = new List<int>();
            using (SqlCommand cmd = sqlConnection.CreateCommand())
            {
                int currentEntityType = 0;
                int currentEntityId = 0;
                DateTime currentTime = DateTime.MinValue;
                double currentAccumulator = 0;
                double currentEntityDelta = 0;
                int? currentFertType = null;

                // FertType is only selected on schemas that have it, and column 6 is read only
                // under the same flag.
                if (hasFertType)
                    cmd.CommandText = @"SELECT ID, Time, EntityType, EntityId, Accumulator, Delta, FertType FROM HistoryMeterAccumulations where time < @time Order by entityType, entityId, time";
                else
                    cmd.CommandText = @"SELECT ID, Time, EntityType, EntityId, Accumulator, Delta FROM HistoryMeterAccumulations where time < @time Order by entityType, entityId, time";
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 180;
                cmd.Parameters.AddWithValue(@"time", minDate);
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int id = reader.GetInt32(0);
                        DateTime dateTime = reader.GetDateTime(1);
                        // Times go through Utilities.FromUTC before the day is taken, so grouping
                        // follows the converted day. The summary time is converted back with
                        // Utilities.GetUTC when written.
                        if (hasUtc)
                        {
                            dateTime = Utilities.FromUTC(dateTime);
                        }
                        
                        // EntityType is read with GetInt32 here, unlike the smallint ElementType
                        // in HistoryLoggers, so this column must be int.
                        int entityType = reader.GetInt32(2);
                        int entityId = reader.GetInt32(3);
                        double accumulator = reader.GetDouble(4);
                        double delta = reader.GetDouble(5);
                        int? rowFertType = null;
                        if (hasFertType)
                        {
                            rowFertType = reader.GetInt32(6);
                        }
                        // A group is one entity type, entity id and converted calendar day. Rows
                        // arrive ordered by type, id and time, so each group's rows are
                        // contiguous.
                        if (currentEntityType != entityType || currentEntityId != entityId ||
                            dateTime.Date != currentTime.Date)
                        {
                            // The zero checks skip the empty starting state, and they also mean an
                            // entity with id or type 0 is never packed. Count > 1 leaves
                            // single-row days alone, since replacing them would not shrink
                            // anything.
                            if (currentEntityId > 0 && currentEntityType > 0 && r.Count > 1)
                            {
                                using (SqlConnection conn = new SqlConnection(connectionString))
                                {
                                    conn.Open();
                                    // The summary keeps the group's first time, the last row's
                                    // accumulator and fert type, and the sum of all deltas.
                                    // Example: rows (acc 100, delta 5), (108, 8) and (110, 2) on
                                    // one day become one row with accumulator 110 and delta 15,
                                    // and the three originals are deleted.
                                    this.SaveMeterAccumulationRecord(conn, currentEntityType, currentEntityId, currentAccumulator, currentEntityDelta, hasUtc ? Utilities.GetUTC(currentTime) : currentTime, currentFertType);
                                    // The insert runs before the delete on the same short-lived
                                    // connection. The delete list holds only the original ids, so
                                    // the new summary row is not removed.
                                    this.DeleteMeterAccumulationRecords(conn, r);
                                    conn.Close();
                                }
                            }
                            r.Clear();
                            currentEntityType = entityType;
                            currentEntityId = entityId;
                            currentEntityDelta = delta;
                            currentAccumulator = accumulator;
                            currentTime = dateTime;
                            currentFertType = rowFertType;
                            // Raised once per new meter group, with the entity id and Progress 0.
                            if (this.InformProgress != null)
                            {
                                this.InformProgress(this, new InformProgressEventArgs(entityId, 0, DateTime.MinValue));
                            }                                    
                            r.Add(id);
                        }
                        else
                        {
                            // Delta sums over the day, while accumulator and fert type follow the
                            // latest row; the time stays at the group's first row.
                            currentEntityDelta += delta;
                            currentAccumulator = accumulator;
                            currentFertType = rowFertType;
                            r.Add(id);
                        }
                    }
                    // Flushes the final group, which no later group change would trigger.
                    if (currentEntityId > 0 && currentEntityType > 0 && r.Count > 1)
                    {
                        using (SqlConnection conn = new SqlConnection(connectionString))
                        {
                            conn.Open();
                            this.SaveMeterAccumulationRecord(conn, currentEntityType, currentEntityId, currentAccumulator, currentEntityDelta, hasUtc ? Utilities.GetUTC(currentTime) : currentTime, currentFertType);
                            this.DeleteMeterAccumulationRecords(conn, r);
                            conn.Close();
                        }
                    }
                }

                // The valve pass reuses the command object and r. Because currentValveId starts at
                // 0, the first valve row always looks like a group change. That branch clears the
                // leftover meter ids in r without saving, since currentValveId is not above 0.
                int currentValveId = 0;
                currentTime = DateTime.MinValue;
                double currentValveEntityAccVolume = 0;
                double currentValveEntityDeltaVolume = 0;
                double currentValveEntityAccTime = 0;
                double currentValveEntityDeltaTime = 0;
                double currentValveFert1VAcc = 0;
                double currentValveFert1VDelta = 0;
                double currentValveFert1TAcc = 0;
                double currentValveFert1TDelta = 0;
                double currentValveFert2VAcc = 0;
                double currentValveFert2VDelta = 0;
                double currentValveFert2TAcc = 0;
                double currentValveFert2TDelta = 0;
                double currentValveFert3VAcc = 0;
                double currentValveFert3VDelta = 0;
                double currentValveFert3TAcc = 0;
                double currentValveFert3TDelta = 0;
                double currentValveFert4VAcc = 0;
                double currentValveFert4VDelta = 0;
                double currentValveFert4TAcc = 0;
                double currentValveFert4TDelta = 0;

                int? currentValveFertType1 = null;
                int? currentValveFertType2 = null;
                int? currentValveFertType3 = null;
                int? currentValveFertType4 = null;

                if (hasFertType)
                    cmd.CommandText = @"SELECT ID, Time, ValveId, [AccTime] ,[DeltaTime] ,[AccQuantity] ,[DeltaQuantity],[AccFert1Time] ,[DeltaFert1Time] ,[AccFert1Quantity] ,[DeltaFert1Quantity], [AccFert2Time] ,[DeltaFert2Time] ,[AccFert2Quantity] ,[DeltaFert2Quantity], [AccFert3Time] ,[DeltaFert3Time] ,[AccFert3Quantity] ,[DeltaFert3Quantity], [AccFert4Time] ,[DeltaFert4Time] ,[AccFert4Quantity] ,[DeltaFert4Quantity], [Fert1Type] ,[Fert2Type] ,[Fert3Type] ,[Fert4Type] FROM HistoryValveAccumulations where time < @time Order by ValveId, time";
                else
                    cmd.CommandText = @"SELECT ID, Time, ValveId, [AccTime] ,[DeltaTime] ,[AccQuantity] ,[DeltaQuantity],[AccFert1Time] ,[DeltaFert1Time] ,[AccFert1Quantity] ,[DeltaFert1Quantity], [AccFert2Time] ,[DeltaFert2Time] ,[AccFert2Quantity] ,[DeltaFert2Quantity], [AccFert3Time] ,[DeltaFert3Time] ,[AccFert3Quantity] ,[DeltaFert3Quantity], [AccFert4Time] ,[DeltaFert4Time] ,[AccFert4Quantity] ,[DeltaFert4Quantity]  FROM HistoryValveAccumulations where time < @time Order by ValveId, time";
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 180;
                // The command still holds @time from the meter pass; without clearing, a second
                // @time would be added alongside the first.
                cmd.Parameters.Clear();
                cmd.Parameters.AddWithValue(@"time", minDate);
                // Starting the four types at 0 instead of null makes SaveValveAccumulationRecord
                // choose the insert that writes the fert type columns. Without fert types they
                // stay null and the shorter insert is used.
                if (hasFertType)
                {
                    currentValveFertType1 = 0;
                    currentValveFertType2 = 0;
                    currentValveFertType3 = 0;
                    currentValveFertType4 = 0;
                }
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        int id = reader.GetInt32(0);
                        DateTime dateTime = reader.GetDateTime(1);
                        if (hasUtc)
                        {
                            dateTime = Utilities.FromUTC(dateTime);
                        }
                        int valveId = reader.GetInt32(2);
                        // Time values are read with GetInt32 and held as double, so those columns
                        // must be int.
                        double accTime = reader.GetInt32(3);
                        double deltaTime = reader.GetInt32(4);
                        double accVolume = reader.GetDouble(5);
                        double deltaVolume = reader.GetDouble(6);

                        double fert1TAcc = reader.GetInt32(7);
                        double fert1TDelta = reader.GetInt32(8);
                        double fert1VAcc = reader.GetDouble(9);
                        double fert1VDelta = reader.GetDouble(10);

                        double fert2TAcc = reader.GetInt32(11);
                        double fert2TDelta = reader.GetInt32(12);
                        double fert2VAcc = reader.GetDouble(13);
                        double fert2VDelta = reader.GetDouble(14);

                        double fert3TAcc = reader.GetInt32(15);
                        double fert3TDelta = reader.GetInt32(16);
                        double fert3VAcc = reader.GetDouble(17);
                        double fert3VDelta = reader.GetDouble(18);

                        double fert4TAcc = reader.GetInt32(19);
                        double fert4TDelta = reader.GetInt32(20);
                        double fert4VAcc = reader.GetDouble(21);
                        double fert4VDelta = reader.GetDouble(22);

                        // A valve group is one valve id and converted calendar day; rows come
                        // ordered by valve and time, so each group is contiguous.
                        if (currentValveId != valveId || dateTime.Date !=  currentTime.Date)
                        {
                            if (currentValveId > 0 && r.Count > 1)
                            {
                                using (SqlConnection conn = new SqlConnection(connectionString))
                                {
                                    conn.Open();
                                    // Same summary rule as for meters: accumulated values come
                                    // from the group's last row, deltas are summed, and the time
                                    // is the first row's, converted back with GetUTC when UTC is
                                    // in use.
                                    this.SaveValveAccumulationRecord(conn, currentValveId, currentValveEntityAccVolume, 
                                        currentValveEntityDeltaVolume, currentValveEntityAccTime, currentValveEntityDeltaTime, 
                                        currentValveFert1VAcc, currentValveFert1VDelta, currentValveFert1TAcc, currentValveFert1TDelta, 
                                        currentValveFert2VAcc, currentValveFert2VDelta, currentValveFert2TAcc, currentValveFert2TDelta, 
                                        currentValveFert3VAcc, currentValveFert3VDelta, currentValveFert3TAcc, currentValveFert3TDelta, 
                                        currentValveFert4VAcc, currentValveFert4VDelta, currentValveFert4TAcc, currentValveFert4TDelta, 
                                        currentValveFertType1, currentValveFertType2, currentValveFertType3, currentValveFertType4,
                                        hasUtc ? Utilities.GetUTC(currentTime) : currentTime);
                                    this.DeleteValveAccumulationRecords(conn, r);
                                    conn.Close();
                                }
                            }

                            r.Clear();
                            currentValveId = valveId;
                            currentValveEntityAccVolume = accVolume;
                            currentValveEntityDeltaVolume = deltaVolume;
                            currentValveEntityAccTime = accTime;
                            currentValveEntityDeltaTime = deltaTime;
                            currentValveFert1VAcc = fert1VAcc;
                            currentValveFert1VDelta = fert1VDelta;
                            currentValveFert1TAcc = fert1TAcc;
                            currentValveFert1TDelta = fert1TDelta;
                            currentValveFert2VAcc = fert2VAcc;
                            currentValveFert2VDelta = fert2VDelta;
                            currentValveFert2TAcc = fert2TAcc;
                            currentValveFert2TDelta = fert2TDelta;
                            currentValveFert3VAcc = fert3VAcc;
                            currentValveFert3VDelta = fert3VDelta;
                            currentValveFert3TAcc = fert3TAcc;
                            currentValveFert3TDelta = fert3TDelta;
                            currentValveFert4VAcc = fert4VAcc;
                            currentValveFert4VDelta = fert4VDelta;
                            currentValveFert4TAcc = fert4TAcc;
                            currentValveFert4TDelta = fert4TDelta;
                            // A fert type of 0 in a row does not overwrite the stored value, and
                            // the stored values are not reset at a group change. A new group whose
                            // rows all carry 0 therefore writes the last non-zero type seen in
                            // earlier rows, or 0 if there was none.
                            if (hasFertType)
                            {
                                int fertType = reader.GetInt32(23);
                                if (fertType != 0)
                                {
                                    currentValveFertType1 = fertType;
                                }
                                fertType = reader.GetInt32(24);
                                if (fertType != 0)
                                {
                                    currentValveFertType2 = fertType;
                                }
                                fertType = reader.GetInt32(25);
                                if (fertType != 0)
                                {
                                    currentValveFertType3 = fertType;
                                }
                                fertType = reader.GetInt32(26);
                                if (fertType != 0)
                                {
                                    currentValveFertType4 = fertType;
                                }
                            }
                            currentTime = dateTime;
                            if (this.InformProgress != null)
                            {
                                // Raised once per new valve group, with the valve id and Progress
                                // 1.
                                this.InformProgress(this, new InformProgressEventArgs(valveId, 1, DateTime.MinValue));
                            }                                    
                            r.Add(id);
                        }
                        else
                        {
                            // Accumulators track the latest row, while each delta adds to the
                            // running sum. Example: delta volumes of 3, 4 and 5 in one day give a
                            // summary delta of 12.
                            currentValveEntityAccVolume = accVolume;
                            currentValveEntityDeltaVolume = currentValveEntityDeltaVolume + deltaVolume;
                            currentValveEntityAccTime = accTime;
                            currentValveEntityDeltaTime = currentValveEntityDeltaTime + deltaTime;
                            currentValveFert1VAcc = fert1VAcc;
                            currentValveFert1VDelta = currentValveFert1VDelta + fert1VDelta;
                            currentValveFert1TAcc = fert1TAcc;
                            currentValveFert1TDelta = currentValveFert1TDelta + fert1TDelta;
                            currentValveFert2VAcc = fert2VAcc;
                            currentValveFert2VDelta = currentValveFert2VDelta + fert2VDelta;
                            currentValveFert2TAcc = fert2TAcc;
                            currentValveFert2TDelta = currentValveFert2TDelta + fert2TDelta;
                            currentValveFert3VAcc = fert3VAcc;
                            currentValveFert3VDelta = currentValveFert3VDelta + fert3VDelta;
                            currentValveFert3TAcc = fert3TAcc;
                            currentValveFert3TDelta = currentValveFert3TDelta + fert3TDelta;
                            currentValveFert4VAcc = fert4VAcc;
                            currentValveFert4VDelta = currentValveFert4VDelta + fert4VDelta;
                            currentValveFert4TAcc = fert4TAcc;
                            currentValveFert4TDelta = currentValveFert4TDelta + fert4TDelta;
                            if (hasFertType)
                            {
                                int fertType = reader.GetInt32(23);
                                if (fertType != 0)
                                {
                                    currentValveFertType1 = fertType;
                                }
                                fertType = reader.GetInt32(24);
                                if (fertType != 0)
                                {
                                    currentValveFertType2 = fertType;
                                }
                                fertType = reader.GetInt32(25);
                                if (fertType != 0)
                                {
                                    currentValveFertType3 = fertType;
                                }
                                fertType = reader.GetInt32(26);
                                if (fertType != 0)
                                {
                                    currentValveFertType4 = fertType;
                                }
                            }
                            r.Add(id);
                        }
                    }
                    // Flushes the last valve group after the reader runs out of rows.
                    if (currentValveId > 0 && r.Count > 1)
                    {
                        using (SqlConnection conn = new SqlConnection(connectionString))
                        {
                            conn.Open();
                            this.SaveValveAccumulationRecord(conn, currentValveId, currentValveEntityAccVolume,
                                currentValveEntityDeltaVolume, currentValveEntityAccTime, currentValveEntityDeltaTime,
                                currentValveFert1VAcc, currentValveFert1VDelta, currentValveFert1TAcc, currentValveFert1TDelta,
                                currentValveFert2VAcc, currentValveFert2VDelta, currentValveFert2TAcc, currentValveFert2TDelta,
                                currentValveFert3VAcc, currentValveFert3VDelta, currentValveFert3TAcc, currentValveFert3TDelta,
                                currentValveFert4VAcc, currentValveFert4VDelta, currentValveFert4TAcc, currentValveFert4TDelta,
                                currentValveFertType1, currentValveFertType2, currentValveFertType3, currentValveFertType4, 
                                hasUtc ? Utilities.GetUTC(currentTime) : currentTime);
                            this.DeleteValveAccumulationRecords(conn, r);
                            conn.Close();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Deletes the listed ids in one statement built from integers, without chunking. Callers
        /// only pass lists with at least two ids, each holding one day of rows for one valve.
        /// </summary>
        private void DeleteValveAccumulationRecords(SqlConnection sqlConnection, List<int> recordsToDelete)
        {
            using (SqlCommand cmd = sqlConnection.CreateCommand())
            {
                cmd.CommandText = string.Format("DELETE FROM HistoryValveAccumulations where id IN ({0})", string.Join(@", ", recordsToDelete));
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 180;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts one summary valve row with TimeStamp 0. Volume parameters go to the Quantity
        /// columns and time parameters to the Time columns. The fert types are written only when
        /// fert1Type has a value; fert2Type to fert4Type must then have values too, which the
        /// caller ensures by setting all four together.
        /// </summary>
        private void SaveValveAccumulationRecord(SqlConnection sqlConnection, int valveId, 
            double accVolume, double deltaVolume,
            double accTime, double deltaTime,
            double fert1VAcc, double fert1VDelta, double fert1TAcc, double fert1TDelta,
            double fert2VAcc, double fert2VDelta, double fert2TAcc, double fert2TDelta,
            double fert3VAcc, double fert3VDelta, double fert3TAcc, double fert3TDelta,
            double fert4VAcc, double fert4VDelta, double fert4TAcc, double fert4TDelta,
            int? fert1Type, int? fert2Type, int? fert3Type, int? fert4Type, 
            DateTime time)
        {
            using (SqlCommand cmd = sqlConnection.CreateCommand())
            {
                // string.Format gets no arguments here and the text has no braces, so the string
                // is used as written.
                if(fert1Type.HasValue)
                    cmd.CommandText = string.Format(@"INSERT INTO HistoryValveAccumulations (time, ValveId, [AccTime] ,[DeltaTime] ,[AccQuantity] ,[DeltaQuantity]
                    ,[AccFert1Time] ,[DeltaFert1Time] ,[AccFert1Quantity] ,[DeltaFert1Quantity]
                    ,[AccFert2Time] ,[DeltaFert2Time] ,[AccFert2Quantity] ,[DeltaFert2Quantity]
                    ,[AccFert3Time] ,[DeltaFert3Time] ,[AccFert3Quantity] ,[DeltaFert3Quantity]
                    ,[AccFert4Time] ,[DeltaFert4Time] ,[AccFert4Quantity] ,[DeltaFert4Quantity]
                    ,[Fert1Type] ,[Fert2Type] ,[Fert3Type] ,[Fert4Type]
                    , TimeStamp) Values (@time, @valveId, @accTime, @deltaTime, @accVolume, @deltaVolume,@fert1TAcc, @fert1TDelta, @fert1VAcc, @fert1VDelta, @fert2TAcc, @fert2TDelta, @fert2VAcc, @fert2VDelta, @fert3TAcc, @fert3TDelta, @fert3VAcc, @fert3VDelta, @fert4TAcc, @fert4TDelta, @fert4VAcc, @fert4VDelta, @fert1Type, @fert2Type, @fert3Type, @fert4Type, 0)");
                else
                    cmd.CommandText = string.Format(@"INSERT INTO HistoryValveAccumulations (time, ValveId, [AccTime] ,[DeltaTime] ,[AccQuantity] ,[DeltaQuantity]
                    ,[AccFert1Time] ,[DeltaFert1Time] ,[AccFert1Quantity] ,[DeltaFert1Quantity]
                    ,[AccFert2Time] ,[DeltaFert2Time] ,[AccFert2Quantity] ,[DeltaFert2Quantity]
                    ,[AccFert3Time] ,[DeltaFert3Time] ,[AccFert3Quantity] ,[DeltaFert3Quantity]
                    ,[AccFert4Time] ,[DeltaFert4Time] ,[AccFert4Quantity] ,[DeltaFert4Quantity]
                    , TimeStamp) Values (@time, @valveId, @accTime, @deltaTime, @accVolume, @deltaVolume,@fert1TAcc, @fert1TDelta, @fert1VAcc, @fert1VDelta, @fert2TAcc, @fert2TDelta, @fert2VAcc, @fert2VDelta, @fert3TAcc, @fert3TDelta, @fert3VAcc, @fert3VDelta, @fert4TAcc, @fert4TDelta, @fert4VAcc, @fert4VDelta, 0)");
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 180;
                cmd.Parameters.AddWithValue(@"valveId", valveId);
                cmd.Parameters.AddWithValue(@"time", time);
                cmd.Parameters.AddWithValue(@"accTime", accTime);
                cmd.Parameters.AddWithValue(@"deltaTime", deltaTime);
                cmd.Parameters.AddWithValue(@"accVolume", accVolume);
                cmd.Parameters.AddWithValue(@"deltaVolume", deltaVolume);

                cmd.Parameters.AddWithValue(@"fert1TAcc", fert1TAcc);
                cmd.Parameters.AddWithValue(@"fert1TDelta", fert1TDelta);
                cmd.Parameters.AddWithValue(@"fert1VAcc", fert1VAcc);
                cmd.Parameters.AddWithValue(@"fert1VDelta", fert1VDelta);

                cmd.Parameters.AddWithValue(@"fert2TAcc", fert2TAcc);
                cmd.Parameters.AddWithValue(@"fert2TDelta", fert2TDelta);
                cmd.Parameters.AddWithValue(@"fert2VAcc", fert2VAcc);
                cmd.Parameters.AddWithValue(@"fert2VDelta", fert2VDelta);

                cmd.Parameters.AddWithValue(@"fert3TAcc", fert3TAcc);
                cmd.Parameters.AddWithValue(@"fert3TDelta", fert3TDelta);
                cmd.Parameters.AddWithValue(@"fert3VAcc", fert3VAcc);
                cmd.Parameters.AddWithValue(@"fert3VDelta", fert3VDelta);

                cmd.Parameters.AddWithValue(@"fert4TAcc", fert4TAcc);
                cmd.Parameters.AddWithValue(@"fert4TDelta", fert4TDelta);
                cmd.Parameters.AddWithValue(@"fert4VAcc", fert4VAcc);
                cmd.Parameters.AddWithValue(@"fert4VDelta", fert4VDelta);
                // Parameter names must match the @ placeholders above; the four type parameters
                // are added only for the longer statement.
                if (fert1Type.HasValue)
                {
                    cmd.Parameters.AddWithValue(@"fert1Type", fert1Type.Value);
                    cmd.Parameters.AddWithValue(@"fert2Type", fert2Type.Value);
                    cmd.Parameters.AddWithValue(@"fert3Type", fert3Type.Value);
                    cmd.Parameters.AddWithValue(@"fert4Type", fert4Type.Value);
                }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Same single-statement IN delete as the valve version, for HistoryMeterAccumulations
        /// rows.
        /// </summary>
        private void DeleteMeterAccumulationRecords(SqlConnection sqlConnection, List<int> recordsToDelete)
        {
            using (SqlCommand cmd = sqlConnection.CreateCommand())
            {
                cmd.CommandText = string.Format("DELETE FROM HistoryMeterAccumulations where id IN ({0})", string.Join(@", ", recordsToDelete));
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 180;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Inserts one summary meter row with TimeStamp 0. FertType is included only when fertType
        /// has a value, which the caller passes only when the schema has that column.
        /// </summary>
        private void SaveMeterAccumulationRecord(SqlConnection sqlConnection, int entityType, int entityId, double accumulator, double delta, DateTime time, int? fertType)
        {
            using (SqlCommand cmd = sqlConnection.CreateCommand())
            {
                if(fertType.HasValue)
                    cmd.CommandText = string.Format("INSERT INTO HistoryMeterAccumulations (EntityType, EntityId, Accumulator, Delta, Time, FertType, TimeStamp) Values (@entityType, @entityId, @accumulator, @delta, @time, @ferttype, 0)");
                else
                    cmd.CommandText = string.Format("INSERT INTO HistoryMeterAccumulations (EntityType, EntityId, Accumulator, Delta, Time, TimeStamp) Values (@entityType, @entityId, @accumulator, @delta, @time, 0)");
                cmd.CommandType = CommandType.Text;
                cmd.CommandTimeout = 180;
                cmd.Parameters.AddWithValue(@"entityType", entityType);
                cmd.Parameters.AddWithValue(@"entityId", entityId);
                cmd.Parameters.AddWithValue(@"accumulator", accumulator);
                cmd.Parameters.AddWithValue(@"delta", delta);
                cmd.Parameters.AddWithValue(@"time", time);
                if(fertType.HasValue)
                    cmd.Parameters.AddWithValue(@"ferttype", fertType.Value);
                cmd.ExecuteNonQuery();
            }
        }


        /// <summary>
        /// Disables a named index on a dbo table only if the server finds it in sys.indexes.
        /// </summary>
        private void DisableIndex(SqlConnection conn, string tableName, string indexName)
        {
            using (SqlCommand cmd = conn.CreateCommand())
            {
                // QUOTENAME brackets both names before they enter the dynamic ALTER INDEX text;
                // otherwise the names arrive only as parameters. A null name becomes DBNull,
                // OBJECT_ID then yields NULL, the EXISTS test finds nothing, and nothing runs.
                cmd.CommandText = "IF EXISTS(SELECT * FROM sys.indexes WHERE object_id = OBJECT_ID(N'[dbo].' + QUOTENAME(@tableName)) AND name = @indexName) \nEXEC(N'ALTER INDEX ' + QUOTENAME(@indexName) + N' ON [dbo].' + QUOTENAME(@tableName) + N' DISABLE')";
                cmd.Parameters.AddWithValue(@"tableName", (object)tableName ?? DBNull.Value);
                cmd.Parameters.AddWithValue(@"indexName", (object)indexName ?? DBNull.Value);
                cmd.CommandType = System.Data.CommandType.Text;
                // Allows 600 seconds, longer than the 180 used by the other commands in this
                // class.
                cmd.CommandTimeout = 600;
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Same existence check, quoting and null handling as DisableIndex, with Enable as the
        /// final keyword of the statement.
        /// </summary>
        private void EnableIndex(SqlConnection conn, string tableName, string indexName)
        {
            using (SqlCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = "IF EXISTS(SELECT * FROM sys.indexes WHERE object_id = OBJECT_ID(N'[dbo].' + QUOTENAME(@tableName)) AND name = @indexName) \nEXEC(N'ALTER INDEX ' + QUOTENAME(@indexName) + N' ON [dbo].' + QUOTENAME(@tableName) + N' Enable')";
                cmd.Parameters.AddWithValue(@"tableName", (object)tableName ?? DBNull.Value);
                cmd.Parameters.AddWithValue(@"indexName", (object)indexName ?? DBNull.Value);
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandTimeout = 600;
                cmd.ExecuteNonQuery();
            }
        }

        #endregion Database

        /// <summary>
        /// Reads HighPart and LowPart by reflection, so any object exposing two int properties with
        /// those names works. A null argument throws from GetType, and a property value that is not
        /// an int fails the cast.
        /// </summary>
        internal static long ConvertLargeIntegerToInt64(object largeInteger)
        {
            Int32 highPart = (Int32)largeInteger.GetType().InvokeMember("HighPart", BindingFlags.GetProperty, null, largeInteger, null);
            Int32 lowPart = (Int32)largeInteger.GetType().InvokeMember("LowPart", BindingFlags.GetProperty, null, largeInteger, null);
            // Casting the low part to uint stops a negative low half from subtracting. Example:
            // high 1 and low -1 give 4294967296 + 4294967295 = 8589934591.
            return (((long)highPart) << 32) + (uint)lowPart;
        }



        /// <summary>
        /// With no argument it reads the static project's stored string, so SetProject must have
        /// run first. A null deserialization result falls back to a new PasswordPolicy with its
        /// default values.
        /// </summary>
        public static PasswordPolicy GetPasswordPolicy(string passwordPolicySer = null)
        {
            if(passwordPolicySer == null)
                passwordPolicySer = project.PasswordPolicy;
            // Expects the text produced by SerializeToJson in SetPasswordPolicy.
            PasswordPolicy passwordPolicy  = XmlHelper.DeserializeFromJson<PasswordPolicy>(passwordPolicySer);
            if (passwordPolicy == null)
            {
                passwordPolicy = new PasswordPolicy();
            }
            return passwordPolicy;
        }

        /// <summary>
        /// Returns false, with err left at OK, when the policy is null. Returns true with no checks
        /// at all when MinimumLength is 0, so the complexity settings only apply alongside a
        /// minimum length.
        /// </summary>
        public static bool IsPasswordValid(string password, PasswordPolicy passwordPolicy, out PasswordPolicyError err)
        {
            err = PasswordPolicyError.OK;
            bool r = true;
            // Leading and trailing whitespace never counts toward the length or any category.
            password = (password ?? string.Empty).Trim();
            if (passwordPolicy != null && passwordPolicy.MinimumLength != 0)
            {

                // After trimming, an empty or whitespace-only password fails as too short.
                if (string.IsNullOrWhiteSpace(password))
                {
                    err = PasswordPolicyError.MinimumLength;
                    r = false;
                }
                else if (password.Length < passwordPolicy.MinimumLength)
                {
                    err = PasswordPolicyError.MinimumLength;
                    r = false;
                }
                else
                {
                    // validComplexity counts the categories that meet their minimum. Despite its
                    // name, each validX flag is set when its category is configured but falls
                    // short, and only those flags choose the error code.
                    int validComplexity = 0;
                    bool validCapital = false;
                    bool validLower = false;
                    bool validNumeric = false;
                    bool validSpecial = false;
                    if (passwordPolicy.MinimumCapitalLetters > 0)
                    {
                        // Counts ASCII A to Z only; lowercase and digit checks below likewise
                        // count only their ASCII ranges.
                        if (System.Text.RegularExpressions.Regex.Matches(password, "[A-Z]").Count >= Math.Max(1, passwordPolicy.MinimumCapitalLetters))
                        {
                            ++validComplexity;
                        }
                        else
                        {
                            validCapital = true;
                        }
                    }

                    if (passwordPolicy.MinimumLowerLetters > 0)
                    {
                        if (System.Text.RegularExpressions.Regex.Matches(password, "[a-z]").Count >= Math.Max(1, passwordPolicy.MinimumLowerLetters))
                        {
                            ++validComplexity;
                        }
                        else
                        {
                            validLower = true;
                        }
                    }

                    if (passwordPolicy.MinimumNemerics > 0)
                    {
                        if (System.Text.RegularExpressions.Regex.Matches(password, "[0-9]").Count >= passwordPolicy.MinimumNemerics)
                        {
                            ++validComplexity;
                        }
                        else
                        {
                            validNumeric = true;
                        }
                    }

                    if (passwordPolicy.MinimumSpecialCharacters > 0)
                    {
                        // Anything that is not an ASCII letter or digit counts here, including
                        // inner spaces and accented letters.
                        if (System.Text.RegularExpressions.Regex.Matches(password, "[^0-9a-zA-Z]").Count >= passwordPolicy.MinimumSpecialCharacters)
                        {
                            ++validComplexity;
                        }
                        else
                        {
                            validSpecial = true;
                        }
                    }

                    if (passwordPolicy.ComplexityLevel > 0)
                    {
                        // Example with minimum length 8, one of each category and complexity 3.
                        // "Garden2024" meets capital, lower and numeric, 3 of 4, and passes.
                        // "garden2024" meets only 2, so it fails; both special and capital fall
                        // short, and special wins by the order below.
                        if (validComplexity < passwordPolicy.ComplexityLevel)
                        {
                            // Error priority is special, numeric, capital, lower. If the
                            // complexity level exceeds the number of configured categories, r is
                            // false while err can stay OK, because no flag was set.
                            if (validSpecial)
                            {
                                err = PasswordPolicyError.MinimumSpecialCharacters;
                            }
                            else if (validNumeric)
                            {
                                err = PasswordPolicyError.MinimumNumerics;
                            }
                            else if (validCapital)
                            {
                                err = PasswordPolicyError.MinimumCapitalLetters;
                            }
                            else if (validLower)
                            {
                                err = PasswordPolicyError.MinimumLowerLetters;
                            }
                            r = false;
                        }
                    }
                }
            }
            password = password.Trim();
            if(passwordPolicy == null)
            {
                r = false;
            }
            return r;
        }

        /// <summary>
        /// Raises a policy to floor values in place unless CanSetBelowMinimum is set; values that
        /// are already stricter are kept.
        /// </summary>
        public static void FixToMinimalPasswordPolicy(PasswordPolicy passwordPolicy)
        {
            if (passwordPolicy.CanSetBelowMinimum)
                return;
            // Floors are complexity 3, length 8, and at least one of each character category.
            passwordPolicy.ComplexityLevel = Math.Max(3, passwordPolicy.ComplexityLevel);
            passwordPolicy.MinimumLength = Math.Max(8, passwordPolicy.MinimumLength);
            passwordPolicy.MinimumLowerLetters = Math.Max(1, passwordPolicy.MinimumLowerLetters);
            passwordPolicy.MinimumNemerics = Math.Max(1, passwordPolicy.MinimumNemerics);
            passwordPolicy.MinimumSpecialCharacters = Math.Max(1, passwordPolicy.MinimumSpecialCharacters);
            passwordPolicy.MinimumCapitalLetters = Math.Max(1, passwordPolicy.MinimumCapitalLetters);
            // 0 is read as unset and becomes 180, then any larger value is capped. Example: 365
            // becomes 180, 30 stays 30, and 0 becomes 180.
            if (passwordPolicy.MaximumPasswordAge == 0)
            {
                passwordPolicy.MaximumPasswordAge = 180;
            }
            passwordPolicy.MaximumPasswordAge = Math.Min(180, passwordPolicy.MaximumPasswordAge);
            // The minimum age becomes at least 1, and the history count at least 3.
            passwordPolicy.MinimumPasswordAge = Math.Max(1, passwordPolicy.MinimumPasswordAge);
            passwordPolicy.PasswordHistoryCount = Math.Max(3, passwordPolicy.PasswordHistoryCount);
            // Retries are capped at 5, and anything not positive becomes 5. Example: 10 gives 5;
            // -2 stays -2 after the cap and then becomes 5; 3 stays 3.
            passwordPolicy.MaximumRetries = Math.Min(5, passwordPolicy.MaximumRetries);
            if (passwordPolicy.MaximumRetries <= 0)
            {
                passwordPolicy.MaximumRetries = 5;
            }
            // Always switched on whenever the floors are applied.
            passwordPolicy.ShowCaptcha = true;
            // 0 becomes 120, then values above 120 are capped to 120; other values below 120 are
            // kept.
            if (passwordPolicy.LockAfterNotLogin == 0)
            {
                passwordPolicy.LockAfterNotLogin = 120;
            }
            passwordPolicy.LockAfterNotLogin = Math.Min(120,  passwordPolicy.LockAfterNotLogin);

        }

    }
}
