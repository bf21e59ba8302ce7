/*
 * Holds a fixed snapshot of one element's id, labels, status text, icon name, entity type and map
 * coordinates, filled only through its constructors. The two full constructors differ only in
 * whether an ordering string is stored. After construction, only Id, the coordinates and Value can
 * change. BaseClass works out a style-class name from the stored type each time it is read, so it
 * always matches the type given at construction.
 */
using SYTAREX.Application;

namespace ElreLio.Models
{
    /// <summary>
    /// A lightweight link to any element: id, labels, icon, type and map position, used for lists
    /// and maps.
    /// </summary>
    public class ElementLinkModel
    {

        /// <summary>
        /// The empty link has type UNKNOWN, so BaseClass returns an empty string for it.
        /// </summary>
        public ElementLinkModel()
        {
            this.name = string.Empty;
            this.desc = string.Empty;
            this.id = 0;
            this.statusText = string.Empty;
            this.Longitude = null;
            this.Latitude = null;
            this.statusImage = string.Empty;
            // IccEntityType.None matches no case in BaseClass, so an empty link gives an empty
            // style class, and TypeVal gives None's numeric value.
            type = IccEntityType.None;
        }

        /// <summary>
        /// Leaves OrderValue null; use the other overload when the link must sort by a custom
        /// value.
        /// </summary>
        public ElementLinkModel(int id, string name, string description, string statusText, string statusImage, IccEntityType type, double? latitude, double? longitude, int? value = null)
        {
            this.name = name;
            this.desc = description;
            this.id = id;
            this.statusText = statusText;
            this.statusImage = statusImage;
            this.type = type;
            Longitude = longitude;
            Latitude = latitude;
            Value = value;
        }

        /// <summary>
        /// Same as the overload above, but it also stores orderValue. Since OrderValue has no
        /// setter, this overload is the only way it gets a value.
        /// </summary>
        public ElementLinkModel(int id, string name, string description, string statusText, string statusImage, IccEntityType type, string orderValue, double? latitude, double? longitude, int? value = null)
        {
            this.name = name;
            this.desc = description;
            this.id = id;
            this.statusText = statusText;
            this.statusImage = statusImage;
            this.type = type;
            this.orderValue = orderValue;
            Longitude = longitude;
            Latitude = latitude;
            Value = value;
        }

        #region Properties

        /// <summary>
        /// Id, Longitude, Latitude and Value can be changed after construction. The text fields,
        /// icon, order value and type are fixed once the object is built.
        /// </summary>
        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } }
        public string Desc { get { return desc; } }
        public string StatusText { get { return statusText; } }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public string StatusImage { get { return statusImage; } }
        public string OrderValue { get { return orderValue; } }
        public IccEntityType Type { get { return type; } }
        /// <summary>
        /// Exposes the enum's underlying integer for callers that need the type as a number rather
        /// than as an enum.
        /// </summary>
        public int TypeVal { get { return (int)type; } }
        public int? Value { get; set; }

        /// <summary>
        /// Maps the element type to its style class; types not listed give an empty string.
        /// </summary>
        public string BaseClass
        {
            get
            {
                // The class is computed from the stored type on each read, so it cannot drift away
                // from Type.
                switch (type)
                {
                    case IccEntityType.AnalogInput: return "analoginput";
                    case IccEntityType.AnalogOutput: return "analogoutput";
                    case IccEntityType.CropType: return "croptype";
                    case IccEntityType.DigitalInput: return "digitalinput";
                    case IccEntityType.DigitalOutput: return "digitaloutput";
                    // Some class names differ from their enum members: DummyFlag maps to
                    // "internalflag", MeterDI to "meter" and SensorDI to "sensor".
                    case IccEntityType.DummyFlag: return "internalflag";
                    case IccEntityType.ExternalFlag: return "externalflag";
                    case IccEntityType.FertFarm: return "fertfarm";
                    case IccEntityType.FertPump: return "fertpump";
                    case IccEntityType.FilterProgram: return "filterprogram";
                    case IccEntityType.IrrigationProgram: return "irrigationprogram";
                    case IccEntityType.LogicFlag: return "logicflag";
                    case IccEntityType.MainLine: return "mainline";
                    case IccEntityType.MeterDI: return "meter";
                    case IccEntityType.NetProtect: return "netprotect";
                    case IccEntityType.SensorDI: return "sensor";
                    case IccEntityType.VirtualAI: return "virtualai";
                    case IccEntityType.VirtualMeter: return "virtualmeter";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Backing fields for the read-only properties. Only the constructors write them, apart
        /// from id, which the Id setter also writes.
        /// </summary>
        private int id;
        private string name;
        private string desc;
        private string statusText;
        private string statusImage;
        private string orderValue;
        private IccEntityType type;
        #endregion
    }

}
