namespace SYTAREX.Service.Interfaces.DataEntities {

    /// <summary>Controller channel types</summary>
    public enum ChannelIOType {
        /// <summary>Digital Input</summary>
        DI = 0,
        /// <summary>Digital Output</summary>
        DO = 1,
        /// <summary>Analog Input</summary>
        AI = 2,
        /// <summary>Analog Output</summary>
        AO = 3,
    }

}
