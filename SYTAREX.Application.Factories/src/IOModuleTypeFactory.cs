/*
 * Reconciles a caller's list of IOModuleType entities with a fixed catalog of module types written
 * out in code. CreateIOModuleTypes indexes the given list by Id in dicModuleTypes, then calls
 * SetModuleType once per catalog entry. A matching entity is overwritten in place; a missing one
 * is created, marked Added and appended to both the list and the dictionary. The list is held by
 * reference, so the caller's own list ends up holding every catalog type. SetModuleTypeBaseOffsets
 * only touches entries already present, so it must follow the SetModuleType call for the same Id.
 */
using SYTAREX.Domain;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class IOModuleTypeFactory
    {
        /// <summary>
        /// Lookup by module type Id over the same objects held in ioModuleTypes; both helper
        /// methods read it, so CreateIOModuleTypes must fill it before either helper runs.
        /// </summary>
        Dictionary<int, IOModuleType> dicModuleTypes;
        /// <summary>
        /// Same list instance the caller passed in, so entities added by SetModuleType also appear
        /// in the caller's list.
        /// </summary>
        List<IOModuleType> ioModuleTypes;
        /// <summary>
        /// Entities in the input whose Id is not in the catalog below are left untouched, and
        /// nothing is removed. Calling this again with the already-updated list finds every Id and
        /// only rewrites the same values, so no duplicates are created.
        /// </summary>
        public void CreateIOModuleTypes(List<SYTAREX.Domain.IOModuleType> ioModuleTypes)
        {
            this.ioModuleTypes = ioModuleTypes;

            // Need to be kept on local property until removed from EF ObjectStateManager
            dicModuleTypes = new Dictionary<int, IOModuleType>();
            foreach (var ioModuleType in ioModuleTypes)
            {
                // Dictionary.Add throws ArgumentException if two entities in the input share an
                // Id, so the incoming list must have unique Ids.
                dicModuleTypes.Add(ioModuleType.Id, ioModuleType);
            }

            // Id 0 is stored like any other entry, with a name only and every count, voltage and
            // slot type at zero.
            SetModuleType(0, "Unknown Module Type", 0, 0, 0, 0, 0, 0, 0);

            //BRIVENEX-L Gateway
            SetModuleType(65, "4-Analog Outputs (BRIVENEX-L)", 0, 0, 0, 4, 0, 0, 1);
            // Arguments in order are Id, name, DI, DO, AI and AO counts, minimum voltage, maximum
            // voltage, slot type and the concurrent-output flag; for example Id 66 gets 24 DI and
            // 8 DO on slot type 1 with LimitConcurentOutputs set to true.
            SetModuleType(66, "24-DI + 8-DO EE (BRIVENEX-L)", 24, 8, 0, 0, 0, 0, 1, true);
            SetModuleType(67, "8-DO Open Collector (BRIVENEX-L)", 0, 8, 0, 0, 0, 0, 1, true);
            SetModuleType(68, "16-DO Open Collector (BRIVENEX-L)", 0, 16, 0, 0, 0, 0, 1, true);
            SetModuleType(104, "6-Analog Inputs (BRIVENEX-L)", 0, 0, 6, 0, 0, 0, 1);
            SetModuleType(112, "16-DI (BRIVENEX-L)", 16, 0, 0, 0, 0, 0, 1);
            SetModuleType(113, "8-Digital Outputs EE (BRIVENEX-L)", 0, 8, 0, 0, 0, 0, 1, true);
            SetModuleType(114, "8-Digital Outputs ML (BRIVENEX-L)", 0, 8, 0, 0, 0, 0, 1, true);
            SetModuleType(115, "16-DI 110V (BRIVENEX-L)", 16, 0, 0, 0, 0, 0, 1);
            SetModuleType(116, "12-Counters / Digital Inputs (BRIVENEX-L)", 12, 0, 0, 0, 0, 0, 1);
            SetModuleType(117, "IRRINET AC: 2-DI + 14-DO 24V solenoids (Triac)", 2, 14, 0, 0, 0, 0, 1, true);
            // Across the whole catalog only Ids 118 and 24 pass non-zero voltages (2 as minimum,
            // 49 as maximum); every other entry passes 0 for both. This entry uses the
            // nine-argument overload, so its flag is false despite its 8 DO.
            SetModuleType(118, "IRRINET DC: 8-DI + 8-DO Latch solenoids", 8, 8, 0, 0, 2, 49, 1);
            // The single-cable entries (119 here and 32 below) declare 126 DI and 63 DO and keep
            // LimitConcurentOutputs false through the shorter overload.
            SetModuleType(119, "IRRINET: Single Cable", 126, 63, 0, 0, 0, 0, 1);
            SetModuleType(120, "Mixed I/O: 8-DI + 2-AI + 2-DO EE (BRIVENEX-L)", 8, 2, 2, 0, 0, 0, 1, true);
            SetModuleType(124, "Mixed I/O: 8-DI + 2-AI + 2-DO ML (BRIVENEX-L)", 8, 2, 2, 0, 0, 0, 1, true);

            //BRIVENEX-AC Gateway
            SetModuleType(2, "32-DC Digital Inputs 20-56 V", 32, 0, 0, 0, 0, 0, 2);
            // Every entry in this block passes slot type 2, just as every entry in the block above
            // passes 1.
            SetModuleType(3, "32-DI DC Special Voltage Range", 32, 0, 0, 0, 0, 0, 2);
            SetModuleType(8, "16-DI, 2 Counters Dry Contact", 16, 0, 0, 0, 0, 0, 2);
            SetModuleType(9, "16-AC Digital Inputs 20-56 V", 16, 0, 0, 0, 0, 0, 2);
            SetModuleType(10, "32-DC Digital Inputs 10-28 V", 32, 0, 0, 0, 0, 0, 2);
            SetModuleType(13, "16-AC Digital Inputs 10-28 V", 16, 0, 0, 0, 0, 0, 2);
            SetModuleType(14, "60-Digital Inputs Dry Contact", 60, 0, 0, 0, 0, 0, 2);
            SetModuleType(16, "16-Digital Outputs Electrically Energized Relay", 0, 16, 0, 0, 0, 0, 2, true);
            SetModuleType(17, "16-Digital Outputs Magnetically - Latched Relay", 0, 16, 0, 0, 0, 0, 2, true);
            SetModuleType(18, "8-Digital Outputs Electrically Energized Relay", 0, 8, 0, 0, 0, 0, 2, true);
            SetModuleType(20, "32-Digital Outputs Transistor Output", 0, 32, 0, 0, 0, 0, 2, true);
            SetModuleType(24, "IRRINET DC: 4 DI + 16 DC OUT", 4, 16, 0, 0, 2, 49, 2);
            SetModuleType(26, "16-Solid State Outputs + 4-DI", 4, 16, 0, 0, 0, 0, 2, true);
            SetModuleType(32, "Single Cable", 126, 63, 0, 0, 0, 0, 2);
            SetModuleType(33, "8-Analog Inputs", 0, 0, 8, 0, 0, 0, 2);
            SetModuleType(48, "4-Analog Outputs", 0, 0, 0, 4, 0, 0, 2);
            SetModuleType(56, "Mixed I/O: 8-DI + 2-AI + 3-DO ML + 1-DO EE", 8, 4, 2, 0, 0, 0, 2, true);
            SetModuleType(60, "Mixed I/O: 8-DI + 2-AI + 4-DO EE", 8, 4, 2, 0, 0, 0, 2, true);

            // BRIVENEX-M Gateway
            SetModuleType(2033, "Expansion LAN Switch (VA00226/FLN4078A)", 0, 0, 0, 0, 0, 0, 3);
            // This block passes slot type 3, and its Ids fall in bands that match the blank-line
            // groups: 2033 has no points, 2051 to 2061 are DI only, 4098 to 4109 are DO relays,
            // 6145 to 7174 are FET types, 8193 to 8210 are AI, 10241 to 10249 have AO, and 12291
            // and 12292 are mixed.
            SetModuleType(2051, "16 DI Fast 24V IEC Type 2 (V117/FLN3547)", 16, 0, 0, 0, 0, 0, 3);
            SetModuleType(2052, "32 DI Fast 24V IEC Type 2 (V959/FLN3550)", 32, 0, 0, 0, 0, 0, 3);
            SetModuleType(2055, "16 DI Fast 24V (V265/FLN3552)", 16, 0, 0, 0, 0, 0, 3);
            SetModuleType(2056, "32 DI Fast 24V (V379/FLN3548)", 32, 0, 0, 0, 0, 0, 3);
            SetModuleType(2060, "32 DI Fast 48V (V474/FLN3542)", 32, 0, 0, 0, 0, 0, 3);
            SetModuleType(2061, "16 DI 120/230V (V331/FLN4051)", 16, 0, 0, 0, 0, 0, 3);

            SetModuleType(4098, "16 DO EE Relay 2A (V616/FLN3537)", 0, 16, 0, 0, 0, 0, 3, true);
            SetModuleType(4099, "16 DO ML Relay 2A (V516/FLN3539)", 0, 16, 0, 0, 0, 0, 3, true);
            SetModuleType(4102, "8 DO EE Relay 2A (V508/FLN3605)", 0, 8, 0, 0, 0, 0, 3, true);
            SetModuleType(4103, "8 DO ML Relay 2A (V314/FLN3538)", 0, 8, 0, 0, 0, 0, 3, true);
            SetModuleType(4105, "12 DO EE Relay 120/230V (V348/FLN4052)", 0, 12, 0, 0, 0, 0, 3, true);
            SetModuleType(4106, "12 DO ML Relay 120/230V (V332/FLN4053)", 0, 12, 0, 0, 0, 0, 3, true);
            SetModuleType(4107, "12 DO HV EE Relay SBO (FCN6421A - DEBUG ONLY!!!)", 0, 12, 0, 0, 0, 0, 3, true);
            SetModuleType(4109, "8 DO EE Relay 2A SBO 2 Form", 0, 8, 0, 0, 0, 0, 3, true);

            SetModuleType(6145, "16 DI(0)/DO(16)-FET (V480/FLN3553)", 0, 16, 0, 0, 0, 0, 3, true);
            SetModuleType(6146, "32 DI(0)/DO(32)-FET (V481/FLN3554)", 0, 32, 0, 0, 0, 0, 3, true);
            SetModuleType(7169, "32 DI(24)/DO(8)-FET (V481/FLN3554)", 24, 8, 0, 0, 0, 0, 3, true);
            // Worked case: Id 7169 has 24 DI and 8 DO, and its DO base is set to 24, equal to its
            // DI count. The same holds for 7170 (16), 7171 (8) and 7173 (8). The DI, AI and AO
            // bases are set to 0 rather than null. Entries without such a call keep whatever Base_
            // values they already had, because SetModuleType never writes them.
            SetModuleTypeBaseOffsets(7169, 0, 24, 0, 0);
            SetModuleType(7170, "32 DI(16)/DO(16)-FET (V481/FLN3554)", 16, 16, 0, 0, 0, 0, 3, true);
            SetModuleTypeBaseOffsets(7170, 0, 16, 0, 0);
            SetModuleType(7171, "32 DI(8)/DO(24)-FET (V481/FLN3554)", 8, 24, 0, 0, 0, 0, 3, true);
            SetModuleTypeBaseOffsets(7171, 0, 8, 0, 0);
            // Types 7172 and 7174 have no DO points and get no base offset call.
            SetModuleType(7172, "32 DI(32)/DO(0)-FET (V481/FLN3554)", 32, 0, 0, 0, 0, 0, 3);
            SetModuleType(7173, "16 DI(8)/DO(8)-FET (V480/FLN3553)", 8, 8, 0, 0, 0, 0, 3, true);
            SetModuleTypeBaseOffsets(7173, 0, 8, 0, 0);
            SetModuleType(7174, "16 DI(16)/DO(0)-FET (V480/FLN3553)", 16, 0, 0, 0, 0, 0, 3);

            SetModuleType(8193, "8 AI ±20 mA (V318/FLN3566)", 0, 0, 8, 0, 0, 0, 3);
            SetModuleType(8194, "16 AI ±20 mA (V463/FLN3559)", 0, 0, 16, 0, 0, 0, 3);
            SetModuleType(8209, "8 AI ±5V (V741/FLN3560)", 0, 0, 8, 0, 0, 0, 3);
            SetModuleType(8210, "16 AI ±5V (V742/FLN3561)", 0, 0, 16, 0, 0, 0, 3);

            SetModuleType(10241, "4 AO / 8 AI ±20 mA (V562/FLN3816)", 0, 0, 8, 4, 0, 0, 3);
            SetModuleType(10245, "4 AO / 8 AI ±5  V  (V460 /FLN3815)", 0, 0, 8, 4, 0, 0, 3);
            SetModuleType(10249, "4 AO (V118/FLN3817)", 0, 0, 0, 4, 0, 0, 3);

            SetModuleType(12291, "16DI 24V IEC 4DO EE 2A 4AI ±20 mA (V245/FLN3572)", 16, 4, 4, 0, 0, 0, 3, true);
            SetModuleType(12292, "16DI 24V IEC 4DO ML 2A 4AI ±20 mA(V453/FLN3573)", 16, 4, 4, 0, 0, 0, 3, true);

            //IRRInet-P (Cascade)
            SetModuleType(5000, "3DI / 1DO", 3, 1, 0, 0, 0, 0, 9, false);
            // These entries pass false explicitly, which is the same value the nine-argument
            // overload passes; all six use slot type 9.
            SetModuleType(5001, "12DI / 8AI", 12, 0, 8, 0, 0, 0, 9, false);
            SetModuleType(5002, "8DO / 2AO", 0, 8, 0, 2, 0, 0, 9, false);
            SetModuleType(5003, "7DI / 6DO / 4AI / 1AO", 7, 6, 4, 1, 0, 0, 9, false);
            SetModuleType(5004, "8DO / 16DI 5-18V", 16, 8, 0, 0, 0, 0, 9, false);
            SetModuleType(5005, "8DO / 16DI 48V", 16, 8, 0, 0, 0, 0, 9, false);

            //WLMTU
            // DC
            SetModuleType(7937, "7DI 12DO 4AI 1AO DC ", 7, 12, 4, 1, 0, 0, 4);
            // The DC entries use the nine-argument overload, so LimitConcurentOutputs is false,
            // while the AC entries below pass true; all six use slot type 4.
            SetModuleType(7967, "8DI/24DO DC", 8, 24, 0, 0, 0, 0, 4);
            SetModuleType(8191, "4DI/12DO DC", 4, 12, 0, 0, 0, 0, 4);
            // AC
            SetModuleType(12033, "7DI 12DO 4AI 1AO AC ", 7, 12, 4, 1, 0, 0, 4, true);
            SetModuleType(12079, "8DI/24DO AC", 8, 24, 0, 0, 0, 0, 4, true);
            SetModuleType(12287, "4DI/12DO AC", 4, 12, 0, 0, 0, 0, 4, true);

            // Scorpio Slaves
            SetModuleType(1001, "Scorpio 8DO/2DI", 2, 8, 0, 0, 0, 0, 11);
            SetModuleType(1002, "Scorpio 16DO/4DI", 4, 16, 0, 0, 0, 0, 11);
            SetModuleType(1003, "Scorpio 8DO/16DI", 16, 8, 0, 0, 0, 0, 11);
            SetModuleType(1004, "IRRIcom 12DO/4DI", 4, 12, 0, 0, 0, 0, 11);
            SetModuleType(1005, "IRRIcom 24DO/8DI", 8, 24, 0, 0, 0, 0, 11);
            SetModuleType(1006, "IRRIcom 12DO/24DI", 24, 12, 0, 0, 0, 0, 11);
            SetModuleType(1007, "IRRInet M 12DO/4DI", 4, 12, 0, 0, 0, 0, 11);
            SetModuleType(1008, "IRRInet M 24DO/8DI", 8, 24, 0, 0, 0, 0, 11);

            // Output Slaves
            SetModuleType(4001, "1 DO", 0, 1, 0, 0, 0, 0, 13);

            // Irri8Nc
            SetModuleType(2001, "1DI/1DO", 1, 1, 0, 0, 0, 0, 12);
            SetModuleType(2002, "2DI/2DO", 2, 2, 0, 0, 0, 0, 12);
            SetModuleType(2003, "4DI/4DO", 4, 4, 0, 0, 0, 0, 12);
            SetModuleType(2004, "7DI/1DO", 7, 1, 0, 0, 0, 0, 12);
            SetModuleType(2005, "8DI", 8, 0, 0, 0, 0, 0, 12);
            SetModuleType(2006, "8DI/8DO", 8, 8, 0, 0, 0, 0, 12);
            SetModuleType(2007, "5DI/5DO", 5, 5, 0, 0, 0, 0, 12);
            SetModuleType(2008, "6DI/6DO", 6, 6, 0, 0, 0, 0, 12);
            SetModuleType(2009, "11DI/5DO", 11, 5, 0, 0, 0, 0, 12);
            SetModuleType(2010, "12DI/4DO", 12, 4, 0, 0, 0, 0, 12);

            // Drop8Nc
            SetModuleType(6001, "1DI/0DO", 1, 0, 0, 0, 0, 0, 16);
            SetModuleType(6002, "0DI/1DO", 0, 1, 0, 0, 0, 0, 16);
            SetModuleType(6003, "0DI/2DO", 0, 2, 0, 0, 0, 0, 16);
            SetModuleType(6004, "0DI/4DO", 0, 4, 0, 0, 0, 0, 16);
            SetModuleType(6005, "0DI/6DO", 0, 6, 0, 0, 0, 0, 16);
            
            //Italtecnica
            SetModuleType(3001, "250 DI (1)", 250, 0, 0, 0, 0, 0, 14);
            // These entries come in pairs of 250 points of a single kind each, all on slot type
            // 14.
            SetModuleType(3002, "250 DI (2)", 250, 0, 0, 0, 0, 0, 14);
            SetModuleType(3003, "250 DO (1)", 0, 250, 0, 0, 0, 0, 14);
            SetModuleType(3004, "250 DO (2)", 0, 250, 0, 0, 0, 0, 14);
            SetModuleType(3005, "250 AI (1)", 0, 0, 250, 0, 0, 0, 14);
            SetModuleType(3006, "250 AI (2)", 0, 0, 250, 0, 0, 0, 14);
            SetModuleType(3007, "250 AO (1)", 0, 0, 0, 250, 0, 0, 14);
            SetModuleType(3008, "250 AO (2)", 0, 0, 0, 250, 0, 0, 14);

            // The four entries from 1501 to 1504 use slot type 15, unlike the slot type 14 entries
            // just above them.
            SetModuleType(1501, "4DI/12DO DC", 4, 12, 0, 0, 0, 0, 15);
            SetModuleType(1502, "4DI/12DO AC", 4, 12, 0, 0, 0, 0, 15);
            SetModuleType(1503, "8DI/24DO DC", 8, 24, 0, 0, 0, 0, 15);
            SetModuleType(1504, "8DI/24DO AC", 8, 24, 0, 0, 0, 0, 15);
        }

        /// <summary>
        /// Nine-argument form for entries without the concurrent-output limit; it forwards to the
        /// full overload with false.
        /// </summary>
        void SetModuleType(int id, string name, int di, int do_, int ai, int ao, int minVoltage, int maxVoltage, int slotType)
        {
            SetModuleType(id, name, di, do_, ai, ao, minVoltage, maxVoltage, slotType, false);
        }

        /// <summary>
        /// Overwrites all four base offsets of an existing entry, including with null. An Id not
        /// already in dicModuleTypes is ignored without creating an entity.
        /// </summary>
        void SetModuleTypeBaseOffsets(int id, int? diOffset, int? doOffset, int? aiOffset, int? aoOffset)
        {
            IOModuleType ioModuleType;
            if(!dicModuleTypes.TryGetValue(id, out ioModuleType))
            {
                return;
            }
            ioModuleType.Base_DI = diOffset;
            ioModuleType.Base_DO = doOffset;
            ioModuleType.Base_AI = aiOffset;
            ioModuleType.Base_AO = aoOffset;
        }

        /// <summary>
        /// Looks up the Id first, so an existing database row is updated rather than duplicated.
        /// Either way every field below is rewritten, so the catalog's values replace what the
        /// entity held before.
        /// </summary>
        void SetModuleType(int id, string name, int di, int do_, int ai, int ao, int minVoltage, int maxVoltage, int slotType, bool concurrentOutputsLimit)
        {
            IOModuleType ioModuleType;
            if(!dicModuleTypes.TryGetValue(id, out ioModuleType))
            {
                // If not found on Db then create a new module
                ioModuleType = new IOModuleType();
                // Marked Added so the tracker treats it as new; entities found in the dictionary
                // keep their existing tracking state.
                ioModuleType.TrackingState = TrackableEntities.TrackingState.Added;
                ioModuleType.Id = id;

                // Need to be kept on local collection until removed from EF ObjectStateManager
                ioModuleTypes.Add(ioModuleType);
                // Registering the new entity in the dictionary lets a later call for the same Id,
                // such as SetModuleTypeBaseOffsets, find it.
                dicModuleTypes.Add(id, ioModuleType);
            }
            ioModuleType.Name = name;
            ioModuleType.DI = di;
            ioModuleType.DO = do_;
            ioModuleType.AI = ai;
            ioModuleType.AO = ao;
            ioModuleType.MaxVoltage = maxVoltage;
            ioModuleType.MinVoltage = minVoltage;
            ioModuleType.SlotType = slotType;
            // CatalogNum equals to empty as this value not existed in this class
            ioModuleType.CatalogNum = string.Empty;
            // The nine-argument overload passes false here, so only entries that pass true
            // explicitly set this flag.
            ioModuleType.LimitConcurentOutputs = concurrentOutputsLimit;
        }
    }
}
