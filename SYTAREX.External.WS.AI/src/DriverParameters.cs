using SYTAREX.Application;

namespace SYTAREX.External.WS.AI
{
    /// <summary>
    /// The ET source: an analog input of a field unit (ElementType AnalogInput, FUID and AIID) or an
    /// analog calculated value (ElementType CalcValueAnalog, its id in AIID). The names are kept
    /// for the preview.
    /// </summary>
    public class DriverParameters
    {
        IccEntityType elementType = IccEntityType.AnalogInput;
        public IccEntityType ElementType
        {
            get { return elementType; }
            set { elementType = value; }
        }

        int fuid;
        public int FUID
        {
            get { return fuid; }
            set { fuid = value; }
        }

        int aiid;
        public int AIID
        {
            get { return aiid; }
            set { aiid = value; }
        }

        string fieldUnitName = string.Empty;
        public string FieldUnitName
        {
            get { return fieldUnitName; }
            set { fieldUnitName = value; }
        }

        string aiName = string.Empty;
        public string AIName
        {
            get { return aiName; }
            set { aiName = value; }
        }
    }
}
