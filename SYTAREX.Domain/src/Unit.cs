/*
 * Defines a unit-of-measure entity that both Json.NET and the data-contract serializer handle with
 * reference tracking. Its setters raise change notifications only when the new value differs from
 * the stored one. The static Translate pair can replace its display texts from the
 * SytarexDictionary resources by id: the instance overload passes the entity's Id to the id
 * overload and writes back only the texts it finds. Equality goes by a private serialized Guid
 * when one is set. Two nested enums give numeric codes for unit categories and for individual
 * units, grouped into numeric ranges.
 */
using System;
using System.Data.Entity;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using TrackableEntities;
using TrackableEntities.Client;
using SYTAREX.Resources;

namespace SYTAREX.Domain
{
    [JsonObject(IsReference = true)]
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TrackableEntities.Models")]
    [Serializable]
    public class Unit : ModelBase<Unit>, IEquatable<Unit>, ITrackable, IValidatedModel
    {
        [JsonProperty, DataMember]
        private Guid _entityIdentity;

        /// <summary>
        /// Serialized private identity that the IEquatable comparison uses in place of the fallback
        /// equality whenever it is not Guid.Empty.
        /// </summary>
        [JsonProperty, DataMember]
        private Guid EntityIdentifier
        {
            get;
            set;
        }
        /// <summary>
        /// Only this unit's identifier is tested for Guid.Empty, so a unit that has an identifier
        /// never equals one that lacks it. Because this implementation is explicit, the fallback
        /// call on the last line does not bind back to it and so does not recurse.
        /// </summary>
        bool IEquatable<Unit>.Equals(Unit other)
        {
            if (other == null) return false;
            if (EntityIdentifier != Guid.Empty)
                return this.EntityIdentifier == other.EntityIdentifier;
            return this.Equals(other);
        }



        #region Translated
        /// <summary>
        /// A null unit is ignored. Texts missing from the resources leave the current Abbreviation
        /// and Name untouched, so a unit keeps its stored texts in any culture that has no entries.
        /// </summary>
        public static void Translate(Unit unit)
        {
            if (unit == null)return;

            string u, u_F;
            Unit.Translate(unit.Id, out u, out u_F);
            if (u != null) unit.Abbreviation = u;
            if (u_F != null) unit.Name = u_F;
         }

        /// <summary>
        /// Keys are built from the id, so id 41 looks up Unit_Abbr_41 and Unit_Full_41.
        /// ResourceManager.GetString reads for the current UI culture and returns null for a key it
        /// cannot find, which the caller treats as no translation.
        /// </summary>
        public static void Translate(int id, out string abbr, out string full)
        {
            var key = string.Format("Unit_Abbr_{0}", id);
            var key_F = string.Format("Unit_Full_{0}", id);

            abbr = SytarexDictionary.ResourceManager.GetString(key);
            full = SytarexDictionary.ResourceManager.GetString(key_F);
        }
        #endregion

        #region Id
        private int _Id;
		[DataMember]
		public int Id
		{
			get { return _Id; }
			set
			{
				// Assigning the value already held returns early, so no change notification is
				// raised and tracking sees no edit. Every setter below uses the same guard.
				if (object.Equals(value, _Id)) return;
                _Id = value;
				NotifyPropertyChanged();
			}
		}

		public int GetId()
		{
		    return this.Id;
		}
		#endregion

		#region Name
		private string _Name;
		[DataMember]
		public string Name
		{
			get { return _Name; }
			set
			{
				if (object.Equals(value, _Name)) return;
                _Name = value;
				NotifyPropertyChanged();
			}
		}
		#endregion

		#region Abbreviation
		private string _Abbreviation;
		[DataMember]
		public string Abbreviation
		{
			get { return _Abbreviation; }
			set
			{
				if (object.Equals(value, _Abbreviation)) return;
                _Abbreviation = value;
				NotifyPropertyChanged();
			}
		}
		#endregion

		#region Class
		private int _Class;
		[DataMember]
		public int Class
		{
			get { return _Class; }
			set
			{
				if (object.Equals(value, _Class)) return;
                _Class = value;
				NotifyPropertyChanged();
			}
		}
		#endregion

		#region A
		private double _A;
		[DataMember]
		public double A
		{
			get { return _A; }
			set
			{
				// object.Equals on doubles treats NaN as equal to NaN, so assigning NaN over NaN
				// raises no notification, and 0.0 and -0.0 also compare equal and are skipped.
				if (object.Equals(value, _A)) return;
                _A = value;
				NotifyPropertyChanged();
			}
		}
		#endregion

		#region B
		private double _B;
		[DataMember]
		public double B
		{
			get { return _B; }
			set
			{
				if (object.Equals(value, _B)) return;
                _B = value;
				NotifyPropertyChanged();
			}
		}
		#endregion

		#region TimeStamp
		private int _TimeStamp;
		[DataMember]
		public int TimeStamp
		{
			get { return _TimeStamp; }
			set
			{
				if (object.Equals(value, _TimeStamp)) return;
                _TimeStamp = value;
				NotifyPropertyChanged();
			}
		}
		#endregion

		#region Editable
		private bool _Editable;
		[DataMember]
		public bool Editable
		{
			get { return _Editable; }
			set
			{
				if (object.Equals(value, _Editable)) return;
                _Editable = value;
				NotifyPropertyChanged();
			}
		}
		#endregion
        #region Enums

        /// <summary>
        /// Members after Volume count up by one, so VolumePulsesize is 2, Flow is 3 and Time is 17.
        /// </summary>
        public enum UnitTypes : uint
        {
            Volume = 1,
            VolumePulsesize,
            Flow,
            Speed,
            Area,
            Length,
            Pressure,
            Temperature,
            pH,
            ElectricalConductivity,
            NephelometricTurbidity,
            Volt,
            Current,
            ElectricityPower,
            ElectricityEnergy,
            Percent,
            Time,
        }

        /// <summary>
        /// Values are set in ranges per kind, and each member without its own value is one above
        /// the previous: Liter 41 up to inchaccumulated 48, flows from 50, speeds from 100, areas
        /// from 150, lengths from 200, pressures from 250, and so on.
        /// </summary>
        public enum Units : uint
        {
            Liter=41,
            CubicMeter,
            Gallon,
            KiloGallon,
            mmdunam,
            AcreFoot,
            mmaccumulated,
            inchaccumulated,

            /// <summary>
            /// Pulse sizes share the low codes 1 to 21 and are given out of order, so Liter0_25 is
            /// 5 and Liter10 is 7 while Liter0_5 is 1 and Gallon0_25 is 3. A new entry that reuses
            /// one of these codes becomes an alias of the existing name.
            /// </summary>
            Liter0_1 = 4,
            Liter0_25,
            Liter0_5 = 1,
            Liter1 = 6,
            Liter10,
            Liter100,

            CubicMeter1 = 14,
            CubicMeter10,

            Gallon0_1 = 2,
            Gallon0_25,
            Gallon0_5 = 16,
            Gallon1 = 9,
            Gallon10,
            Gallon100,

            KiloGallon1 = 12,
            KiloGallon10,

            mm02 = 17,
            inch001 = 18,
            mm01 = 19,
            mm025 = 20,

            CubicMeter100 = 21,

            LiterPerHour = 50,
            CubicMeterPerHour,
            LiterPerMinute,
            CubicMeterPerMinute,
            GallonPerMinute,
            KiloGallonPerMinute,
            GallonPerHour,
            KiloGallonPerHour,
            LiterPerSecond,
            CubicMeterPerSecond,

            MeterPerSecond = 100,
            MeterPerMinute,
            KilometerPerHour,
            MilePerHour,
            FeetPerMin,
            FeetPerSec,
            YardPerSec,
            YardPerMinute,
            YardPerHour,

            SquareMeter = 150,
            Acre,
            Dunham,
            SquareKilometer,
            Hectare,
            SquareFeet,
            SquareYard,
            mu,

            Meter = 200,
            Inch,
            Milimeter,
            Centimeter,
            Kilometer,
            Feet,
            Yard,
            LiterPerDunam,
            CubePerDunam,
            
            Atmosphere = 250,
            Bars,
            InchWater,
            InchMercury,
            KiloPascals,
            Millibars,
            MillimeterMercury,
            MillimeterWater,
            PoundForcePerSquereInch,
            Pascal,
            Torr,
            Centibars,

            Celsius = 300,
            Fahrenheit,
            Kelvin,

            pH = 350,

            MillisiemensPerCentimeter = 400,
            SiemensPerCentimeter,
            MicroSiemensPerCentimeter,
            EC,
            CF,
            MilliOhmPerCentimeter,
            MilliOhmPerMeter,
            ppmTDS,

            NephelometricTurbidityU = 450,

            Volt = 500,
            MilliVolt,

            Amper = 550,
            MilliAmper,

            Watt = 600,
            KiloWatt,
            /// <summary>
            /// Energy starts its own range, so WattPerHour is 650 and KiloWattPerHour is 651.
            /// </summary>
            WattPerHour = 650,
            KiloWattPerHour,

            Percent = 700,
            Permil,
            
            /// <summary>
            /// PPM starts at 1008, so the next three run to 1011, and KiloGramPerDunam drops back
            /// to 870, giving 870 to 873.
            /// </summary>
            PPM = 1008, 
            MiligramPerLiter,
            GramPerLiter,
            KilogramPerLiter,
            KiloGramPerDunam = 870,
            GramPerSqMeter,
            PoundPerAcres,
            OuncesPerAcres,

            /// <summary>
            /// Units the seeded catalogue has no entry for (cubic feet, megaliters, yards, and the
            /// 10 and 100 kiloliter pulse sizes that VirtualMeterBL tells from the cubic meter ones).
            /// </summary>
            cf3 = 1100,
            /// <summary>
            /// Counting on from cf3 at 1100, these members run up to HundredKiloliter at 1110.
            /// </summary>
            cf3PerSecond,
            cf3PerMinute,
            cf3PerHour,
            MLiter,
            MLiterPerMinute,
            MLiterPerHour,
            YDSgal,
            YDSgalPerMinute,
            TenKiloliter,
            HundredKiloliter
        }
        #endregion
    }
}
