namespace SYTAREX.Common
{
    /// <summary>
    /// Different Sensor Types
    /// </summary>
    public enum SensorTypes
    {
        /// <summary>
        /// The general
        /// </summary>
        General = 0,
        /// <summary>
        /// The temperature
        /// </summary>
        Temperature = 1,
        /// <summary>
        /// The air temperature
        /// </summary>
        AirTemperature = 2,
        /// <summary>
        /// The leaf temperature
        /// </summary>
        LeafTemperature = 3,
        /// <summary>
        /// The soil temperature
        /// </summary>
        SoilTemperature = 4,
        /// <summary>
        /// The humudity
        /// </summary>
        Humidity = 11,
        /// <summary>
        /// The air humudity
        /// </summary>
        AirHumidity = 12,
        /// <summary>
        /// The speed
        /// </summary>
        Speed = 21,
        /// <summary>
        /// The wind speed
        /// </summary>
        WindSpeed = 22,
        /// <summary>
        /// The direction
        /// </summary>
        Direction = 31,
        /// <summary>
        /// The wind direction
        /// </summary>
        WindDirection = 32,
        /// <summary>
        /// The radiation
        /// </summary>
        Radiation = 41,
        /// <summary>
        /// The par photosynthetically active radiation
        /// </summary>
        PAR_PhotosyntheticallyActiveRadiation = 42,
        /// <summary>
        /// The rain
        /// </summary>
        Rain = 51,
        /// <summary>
        /// The et evapotranspiration
        /// </summary>
        ET_evapotranspiration = 52,
        /// <summary>
        /// The tensiometer
        /// </summary>
        Tensiometer = 61,
        /// <summary>
        /// The soil moisture
        /// </summary>
        SoilMoisture = 62,
        /// <summary>
        /// The dialectric permittivity
        /// </summary>
        DialectricPermittivity = 63,
        /// <summary>
        /// The electric conductivity
        /// </summary>
        ElectricConductivity = 64,
        /// <summary>
        /// The dendrometer
        /// </summary>
        Dendrometer = 71,
        /// <summary>
        /// The stem diameter
        /// </summary>
        StemDiameter = 72,
        /// <summary>
        /// The fruit diameter
        /// </summary>
        FruitDiameter = 73,
    }
}
