namespace SYTAREX.Application
{
    /// <summary>
    /// Type of a field unit and of the slots its I/O modules sit in. The value is the field unit
    /// type id (FieldUnitType.Id, FieldUnit.FieldUnitTypeId) and the module slot type
    /// (IOModuleType.SlotType), as FieldUnitTypeFactory and IOModuleTypeFactory store them. The
    /// parts of the program name the same models differently, so several names share one value.
    /// </summary>
    public enum SlotType
    {
        uUnknown = 0,

        // IRRInet XL, id 1: BRIVENEX-L gateway modules.
        XL = 1,
        Xlink = 1,
        uExtendedXL = 1,
        CONTROLLER_8_SLOT = 1,

        // IRRInet XM, id 2: the rack unit (rack and slot shown), BRIVENEX-AC gateway modules.
        MX = 2,
        Xmodule = 2,
        Rack = 2,
        SC200 = 2,
        IRR_1024 = 2,

        // IRRInet Ace, id 3: BRIVENEX-M gateway modules.
        XX = 3,
        aceLink = 3,
        uAce = 3,
        ADVANCE_4_SLOT = 3,

        // IRRInet M, id 4: one application slot with the WLMTU modules.
        XM = 4,
        master = 4,
        Application = 4,
        ADVANCE_ADVANCE_2k_4_SLOT = 4,

        // Older units; no field unit type entry has ids 5 to 8.
        u4PlusV = 5,
        u4PlusVM = 6,
        u8PlusV = 7,
        u8PlusVM = 8,

        // IRRInet Edge, id 9: IRRInet-P (Cascade) modules in slots 1 to 5.
        COMBO = 9,
        edgeLink = 9,
        uEdge = 9,
        RICI_8_SLOT = 9,

        // Remote units, set apart from the ids above.
        CDP = 20,
        Portable = 21,
        dataLogger = 22,
        PumpStation = 23,
        PumpStationHQ = 24
    }
}
