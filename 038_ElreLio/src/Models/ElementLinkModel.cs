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
            type = IccEntityType.UNKNOWN;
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

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } }
        public string Desc { get { return desc; } }
        public string StatusText { get { return statusText; } }
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public string StatusImage { get { return statusImage; } }
        public string OrderValue { get { return orderValue; } }
        public IccEntityType Type { get { return type; } }
        public int TypeVal { get { return (int)type; } }
        public int? Value { get; set; }

        /// <summary>
        /// Maps the element type to its style class; types not listed give an empty string.
        /// </summary>
        public string BaseClass
        {
            get
            {
                switch (type)
                {
                    case IccEntityType.ANALOG_INPUT: return "analoginput";
                    case IccEntityType.ANALOG_OUTPUT: return "analogoutput";
                    case IccEntityType.CROP_TYPE: return "croptype";
                    case IccEntityType.DIGITAL_INPUT: return "digitalinput";
                    case IccEntityType.DIGITAL_OUTPUT: return "digitaloutput";
                    case IccEntityType.INTERNAL_FLAG: return "internalflag";
                    case IccEntityType.EXTERNAL_FLAG: return "externalflag";
                    case IccEntityType.FERT_FARM: return "fertfarm";
                    case IccEntityType.FERT_PUMP: return "fertpump";
                    case IccEntityType.FILTER_PROGRAM: return "filterprogram";
                    case IccEntityType.IRRIGATION_PROGRAM: return "irrigationprogram";
                    case IccEntityType.LOGIC_FLAG: return "logicflag";
                    case IccEntityType.MAINLINE: return "mainline";
                    case IccEntityType.METER: return "meter";
                    case IccEntityType.NETPROTECT: return "netprotect";
                    case IccEntityType.SENSOR: return "sensor";
                    case IccEntityType.VIRTUAL_ANALOG_INPUT: return "virtualai";
                    case IccEntityType.VIRTUAL_METER: return "virtualmeter";
                    default:
                        return string.Empty;
                }
            }
        }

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
