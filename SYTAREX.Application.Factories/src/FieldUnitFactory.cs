/*
 * Builds field units and their local IO modules. CreateFieldUnit creates a FieldUnit and runs
 * FillDefault, which takes type and profile ids from a DefaultsId when one is given, seeds CRC1
 * with a random value and zeroes the other CRCs. FillModules is called separately: the caller
 * passes the field unit id and type id and gets back one blank IOModuleLocal per rack slot for
 * that type. CopyFromAnother moves link, profile, type and time zone settings between units.
 */
using SYTAREX.Domain;
using System;
using SYTAREX.Resources;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class FieldUnitFactory
    {
        #region Create

		  /// <summary>
        /// Create a new field unit. Properties are set to default values.
        /// </summary>
        public FieldUnit CreateFieldUnit(DefaultsId defaults)
        {
            FieldUnit fu = new FieldUnit();

            // set the default values
            FillDefault(fu,defaults);

            return fu;
        }


        #endregion

        #region Other Methods
        public void CopyFromAnother(FieldUnit source, FieldUnit target)
        {
            target.CommProfileId = source.CommProfileId;
            target.FieldUnitTypeId = source.FieldUnitTypeId;
            target.FUParametersProfileId = source.FUParametersProfileId;
            target.Link = source.Link;
            target.PIULink = source.PIULink;
            target.SampleProfileId = source.SampleProfileId;
            target.TimeZoneId = source.TimeZoneId;
        }

        /// <summary>
        /// The fields of the field unit with their default values
        /// </summary>
        /// <param name="fu"></param>
        /// <param name="defaults"></param>
        public void FillDefault(FieldUnit fu,DefaultsId defaults)
        {
            // there is no default for name, the caller code should set it
            fu.Name = String.Empty;

            if (defaults != null)
            {
                fu.FieldUnitTypeId = defaults.FieldUnitTypeId;
                fu.CommProfileId = defaults.CommProfileId;
                // A null FUParameterProfileId becomes 0 here.
                fu.FUParametersProfileId = defaults.FUParameterProfileId.GetValueOrDefault();
                fu.SampleProfileId = defaults.SampleProfileId;
            }

            // setting the first CRC to a random value, the CRC's will be updated in SL
            Random rand = new Random();
            // Next(Int16.MaxValue) returns 0 to 32766, so the cast to short never overflows.
            fu.CRC1 = (short)rand.Next(Int16.MaxValue);
            fu.CRC2 = 0;
            fu.CRC3 = 0;
            fu.CRC4 = 0;
            fu.CRC5 = 0;
            fu.CRC6 = 0;
            fu.CRC7 = 0;
            fu.CRC8 = 0;
            fu.CRC9 = 0;
            fu.CRC10 = 0;
            fu.TimeZoneId = 0;

            fu.ForceEnterInstallationData = true;
        }

        public List<IOModuleLocal> FillModules(int fieldUnitId, int fieldUnitTypeId)
        {
            List<IOModuleLocal> modules = new List<IOModuleLocal>();
            // modules are specific to Station Type 
            int numModulesPerRack = 0;
            // Types not listed in the switch keep numModulesPerRack at 0, so the inner loop never
            // runs and an empty list is returned.
            int maxRacks = 1; // default for IRR-UNVERSAL type station
            SlotType type = (SlotType)fieldUnitTypeId;
            switch (type)
            {
                case SlotType.ADVANCE_4_SLOT:
                    numModulesPerRack = 3;
                    break;
                case SlotType.CONTROLLER_8_SLOT:
                    numModulesPerRack = 8;
                    break;
                case SlotType.ADVANCE_ADVANCE_2k_4_SLOT:
                    numModulesPerRack = 1;
                    break;
                case SlotType.IRR_1024:
                    numModulesPerRack = 15;
                    maxRacks = 8;
                    break;
                case SlotType.RICI_8_SLOT:
                    numModulesPerRack = 5;
                    break;
            }
            // Racks are numbered from 1 and slots from 0. The total is maxRacks ×
            // numModulesPerRack; for example, IRR_1024 gives 8 × 15 = 120 modules.
            for (byte rackIndex = 1; rackIndex <= maxRacks; rackIndex++)
            {
                for (byte slotIndex = 0; slotIndex < numModulesPerRack; slotIndex++)
                {

                    IOModuleLocal mo = new IOModuleLocal();
                    mo.FieldUnitId = fieldUnitId;
                    mo.RackIndex = rackIndex;
                    mo.SlotIndex = slotIndex;
                    mo.ConcurrentlyOutputs = 0;
                    // InternalNumber runs 1..N across all racks in order. For IRR_1024, rack 2
                    // slot 0 gives (2 - 1) * 15 + 0 + 1 = 16.
                    mo.InternalNumber = ((rackIndex - 1) * numModulesPerRack + slotIndex + 1);
                    mo.IOModuleTypeId = 0;
                    modules.Add(mo);
                }
            }
            return modules;
        }
        #endregion
    }
}
