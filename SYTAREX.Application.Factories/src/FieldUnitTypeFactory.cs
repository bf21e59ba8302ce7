/*
 * Brings a list of field unit type entities into line with five built-in models, keyed by Id 1, 2,
 * 3, 4 and 9. CreateFieldUnitTypes scans the list once and hands each entity with a known Id to
 * the matching fill method, then remembers it. That method overwrites the entity's name,
 * description, Id, every range pair, slot type and image with fixed values. Models not found in
 * the list are then created with TrackingState Added, filled the same way and appended. Each fill
 * sets Id to the value its switch case matches, so running the method again on its own output
 * finds all five and adds nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SYTAREX.Domain;
using SYTAREX.Resources;

namespace SYTAREX.Application.Factories
{
    /// <summary>
    /// The MEF Export attribute lets a composition container supply this factory by its concrete
    /// type; the class holds no fields, so one instance can serve any number of calls.
    /// </summary>
    [Export]
    public class FieldUnitTypeFactory
    {
        /// <summary>
        /// Updates fuTypes in place and returns nothing. Entities with other Ids are left untouched
        /// and keep their position. Known ones are rewritten, not merged, so limits edited on an
        /// existing entity are lost. A null list throws at the foreach. An empty list ends with
        /// five new entities in the order XL, XM, Ace, M, Edge (Ids 1, 2, 3, 4, 9). Example: Ids
        /// {2, 7} in gives Ids {2, 7, 1, 3, 4, 9} out, with 2 refilled and 7 unchanged.
        /// </summary>
        public void CreateFieldUnitTypes(List<FieldUnitType> fuTypes)
        {
            // One slot per built-in model; a slot still null after the loop marks a model the list
            // lacks. If two entities share a known Id, both are filled and the slot keeps the
            // later one, so no duplicate is added but neither is removed.
            FieldUnitType xL = null;
            FieldUnitType xM = null;
            FieldUnitType ace = null;
            FieldUnitType m = null;
            FieldUnitType edge = null;
            foreach (FieldUnitType fuType in fuTypes)
            {
                // Ids 5 to 8 and any other value match no case and there is no default branch, so
                // such entities pass through unchanged.
                switch (fuType.Id)
                {
                    case 1:
                        xL = fuType;
                        this.FillDefaultXL(xL);
                        break;
                    case 2:
                        xM = fuType;
                        FillDefaultXM(xM);
                        break;
                    case 3:
                        ace = fuType;
                        FillDefaultAce(ace);
                        break;
                    case 4:
                        m = fuType;
                        FillDefaultM(m);
                        break;
                    case 9:
                        edge = fuType;
                        FillDefaultEdge(edge);
                        break;
                }
            }
            // Additions wait until the loop has ended because adding to a List<T> while a foreach
            // enumerates it throws InvalidOperationException. The five checks run in this order,
            // which fixes the order of the appended entities.
            if (xL == null)
            {
                // Only newly created entities are marked Added here; entities found in the list
                // get no TrackingState assignment from this method or the fill methods.
                xL = new FieldUnitType() { TrackingState = TrackableEntities.TrackingState.Added };
                // The constructed entity's Id is not set by this code, so the fill supplies Id 1,
                // which lets the next call find it through case 1.
                this.FillDefaultXL(xL);
                fuTypes.Add(xL);
            }
            if (xM == null)
            {
                xM = new FieldUnitType() { TrackingState = TrackableEntities.TrackingState.Added };
                FillDefaultXM(xM);
                fuTypes.Add(xM);
            }
            if (ace == null)
            {
                ace = new FieldUnitType() { TrackingState = TrackableEntities.TrackingState.Added };
                FillDefaultAce(ace);
                fuTypes.Add(ace);
            }
            if (m == null)
            {
                m = new FieldUnitType() { TrackingState = TrackableEntities.TrackingState.Added };
                FillDefaultM(m);
                fuTypes.Add(m);
            }
            if (edge == null)
            {
                edge = new FieldUnitType() { TrackingState = TrackableEntities.TrackingState.Added };
                FillDefaultEdge(edge);
                fuTypes.Add(edge);
            }
        }
        /// <summary>
        /// Writes the IRRInet M defaults over every listed property of the given entity. Its limits
        /// are the smallest of the five models. For example, GroupRange_Max and ProgramRange_Max
        /// are 199 against 399 elsewhere, SlaveRange_Max is 99 against 249, LineRange_Max and
        /// LogicalConditionRange_Max are 125 against 250, and the fert farm, fert pump and filter
        /// program maxima are 50 against 100.
        /// </summary>
        private void FillDefaultM(FieldUnitType IRRInetM)
        {
            IRRInetM.Name = "IRRInet M";
            IRRInetM.Description = "IRRInet M Master";
            // Id 4 must match case 4 in CreateFieldUnitTypes; if the two differ, no entity is ever
            // found for case 4 and each call appends another M entity.
            IRRInetM.Id = 4;
            // The address, AI, AO, area and crop ranges are the same in all five models: 2 to
            // 32767, 1 to 100, 1 to 100, 0 to 36 and 0 to 36.
            IRRInetM.AddressRange_Min = 2;
            IRRInetM.AddressRange_Max = 32767;
            IRRInetM.AIRange_Min = 1;
            IRRInetM.AIRange_Max = 100;
            IRRInetM.AORange_Min = 1;
            IRRInetM.AORange_Max = 100;
            IRRInetM.AreaRange_Min = 0;
            IRRInetM.AreaRange_Max = 36;
            IRRInetM.CropRange_Min = 0;
            IRRInetM.CropRange_Max = 36;
            IRRInetM.ExternalConditionRange_Min = 1;
            IRRInetM.ExternalConditionRange_Max = 250;
            IRRInetM.InternalConditionRange_Min = 1;
            IRRInetM.InternalConditionRange_Max = 250;
            IRRInetM.LogicalConditionRange_Min = 1;
            IRRInetM.LogicalConditionRange_Max = 125;
            IRRInetM.FertFarmRange_Min = 1;
            IRRInetM.FertFarmRange_Max = 50;
            IRRInetM.FertPumpRange_Min = 1;
            IRRInetM.FertPumpRange_Max = 50;
            IRRInetM.FertValveRange_Min = 1;
            IRRInetM.FertValveRange_Max = 400;
            IRRInetM.FilterProgramRange_Min = 1;
            IRRInetM.FilterProgramRange_Max = 50;
            IRRInetM.FilterValveRange_Min = 1;
            IRRInetM.FilterValveRange_Max = 100;
            IRRInetM.GroupRange_Min = 1;
            IRRInetM.GroupRange_Max = 199;
            // Impact numbering starts at 2 in every model, like the address and slave ranges,
            // while most other ranges start at 1.
            IRRInetM.ImpactRange_Min = 2;
            IRRInetM.ImpactRange_Max = 100;
            IRRInetM.InputRange_Min = 1;
            IRRInetM.InputRange_Max = 250;
            IRRInetM.LineRange_Min = 1;
            IRRInetM.LineRange_Max = 125;
            IRRInetM.MeterRange_Min = 1;
            IRRInetM.MeterRange_Max = 250;
            IRRInetM.OutputRange_Min = 1;
            IRRInetM.OutputRange_Max = 250;
            IRRInetM.ProgramRange_Min = 1;
            IRRInetM.ProgramRange_Max = 199;
            IRRInetM.ProgramValveRange_Min = 1;
            IRRInetM.ProgramValveRange_Max = 2000;
            IRRInetM.ProgramFertRange_Min = 1;
            IRRInetM.ProgramFertRange_Max = 400;
            IRRInetM.ReportMeterRange_Min = 1;
            IRRInetM.ReportMeterRange_Max = 250;
            IRRInetM.SlaveRange_Min = 2;
            IRRInetM.SlaveRange_Max = 99;
            // Slot expansion is 0 to 0 in every model. M is the only model whose slot range starts
            // at 0, giving 0 to 1 against 1 to 8 or 1 to 5 in the others.
            IRRInetM.SlotExpansionRange_Min = 0;
            IRRInetM.SlotExpansionRange_Max = 0;
            IRRInetM.SlotRange_Min = 0;
            IRRInetM.SlotRange_Max = 1;
            IRRInetM.VirtualAIInOutRange_Min = 1;
            IRRInetM.VirtualAIInOutRange_Max = 50;
            IRRInetM.VirtualAIRange_Min = 1;
            IRRInetM.VirtualAIRange_Max = 6;
            IRRInetM.VirtualCounterInOutRange_Min = 1;
            IRRInetM.VirtualCounterInOutRange_Max = 500;
            IRRInetM.VirtualCounterRange_Min = 1;
            // VirtualCounterRange_Max is 25 here and 50 in the other four models.
            IRRInetM.VirtualCounterRange_Max = 25;
            IRRInetM.SrcDecRange_Min = 1;
            IRRInetM.SrcDecRange_Max = 250;
            IRRInetM.SrcDecAdapterRange_Min = 1;
            IRRInetM.SrcDecAdapterRange_Max = 1;
            // In each of the five fill methods SlotType equals the Id: 4 here, and 3, 9, 2 and 1
            // in the others.
            IRRInetM.SlotType = 4;
            // An empty array replaces any image the entity held, on existing entities as well as
            // new ones.
            IRRInetM.Image = new Byte[] {  };
        }
        /// <summary>
        /// Sets the IRRInet Ace defaults. Ace shares every limit with Edge except SlotRange_Max (8
        /// against 5). It differs from XL and XM only in SrcDecRange_Max (500 against 250) and
        /// SrcDecAdapterRange_Max (2 against 1).
        /// </summary>
        private void FillDefaultAce(FieldUnitType IRRInetAce)
        {
            IRRInetAce.Name = "IRRInet Ace";
            IRRInetAce.Description = "IRRInet Ace Master";
            // Id 3 must stay equal to case 3 of the switch in CreateFieldUnitTypes, or repeated
            // calls append duplicate Ace entities.
            IRRInetAce.Id = 3;
            IRRInetAce.AddressRange_Min = 2;
            IRRInetAce.AddressRange_Max = 32767;
            IRRInetAce.AIRange_Min = 1;
            IRRInetAce.AIRange_Max = 100;
            IRRInetAce.AORange_Min = 1;
            IRRInetAce.AORange_Max = 100;
            IRRInetAce.AreaRange_Min = 0;
            IRRInetAce.AreaRange_Max = 36;
            IRRInetAce.CropRange_Min = 0;
            IRRInetAce.CropRange_Max = 36;
            IRRInetAce.ExternalConditionRange_Min = 1;
            IRRInetAce.ExternalConditionRange_Max = 500;
            IRRInetAce.InternalConditionRange_Min = 1;
            IRRInetAce.InternalConditionRange_Max = 250;
            IRRInetAce.LogicalConditionRange_Min = 1;
            IRRInetAce.LogicalConditionRange_Max = 250;
            IRRInetAce.FertFarmRange_Min = 1;
            IRRInetAce.FertFarmRange_Max = 100;
            IRRInetAce.FertPumpRange_Min = 1;
            IRRInetAce.FertPumpRange_Max = 100;
            IRRInetAce.FertValveRange_Min = 1;
            IRRInetAce.FertValveRange_Max = 400;
            IRRInetAce.FilterProgramRange_Min = 1;
            IRRInetAce.FilterProgramRange_Max = 100;
            IRRInetAce.FilterValveRange_Min = 1;
            IRRInetAce.FilterValveRange_Max = 200;
            IRRInetAce.GroupRange_Min = 1;
            IRRInetAce.GroupRange_Max = 399;
            IRRInetAce.ImpactRange_Min = 2;
            IRRInetAce.ImpactRange_Max = 200;
            IRRInetAce.InputRange_Min = 1;
            IRRInetAce.InputRange_Max = 500;
            IRRInetAce.LineRange_Min = 1;
            IRRInetAce.LineRange_Max = 250;
            IRRInetAce.MeterRange_Min = 1;
            IRRInetAce.MeterRange_Max = 500;
            IRRInetAce.OutputRange_Min = 1;
            IRRInetAce.OutputRange_Max = 500;
            IRRInetAce.ProgramRange_Min = 1;
            IRRInetAce.ProgramRange_Max = 399;
            IRRInetAce.ProgramValveRange_Min = 1;
            IRRInetAce.ProgramValveRange_Max = 2000;
            IRRInetAce.ProgramFertRange_Min = 1;
            IRRInetAce.ProgramFertRange_Max = 400;
            IRRInetAce.ReportMeterRange_Min = 1;
            IRRInetAce.ReportMeterRange_Max = 500;
            IRRInetAce.SlaveRange_Min = 2;
            IRRInetAce.SlaveRange_Max = 249;
            IRRInetAce.SlotExpansionRange_Min = 0;
            IRRInetAce.SlotExpansionRange_Max = 0;
            // Ace allows slots 1 to 8, the same as XL and XM.
            IRRInetAce.SlotRange_Min = 1;
            IRRInetAce.SlotRange_Max = 8;
            IRRInetAce.VirtualAIInOutRange_Min = 1;
            IRRInetAce.VirtualAIInOutRange_Max = 50;
            IRRInetAce.VirtualAIRange_Min = 1;
            IRRInetAce.VirtualAIRange_Max = 6;
            IRRInetAce.VirtualCounterInOutRange_Min = 1;
            IRRInetAce.VirtualCounterInOutRange_Max = 500;
            IRRInetAce.VirtualCounterRange_Min = 1;
            IRRInetAce.VirtualCounterRange_Max = 50;
            IRRInetAce.SrcDecRange_Min = 1;
            // Ace and Edge are the only models with SrcDec up to 500 and up to 2 adapters.
            IRRInetAce.SrcDecRange_Max = 500;
            IRRInetAce.SrcDecAdapterRange_Min = 1;
            IRRInetAce.SrcDecAdapterRange_Max = 2;
            IRRInetAce.SlotType = 3;
            IRRInetAce.Image = new Byte[] {  };
        }
        /// <summary>
        /// Sets the IRRInet Edge defaults: the Ace limits with a smaller slot range, under Id 9 and
        /// SlotType 9, the only model outside Ids 1 to 4.
        /// </summary>
        private void FillDefaultEdge(FieldUnitType IRRInetEdge)
        {
            IRRInetEdge.Name = "IRRInet Edge";
            IRRInetEdge.Description = "IRRInet Edge Master";
            // Id 9 matches case 9 in CreateFieldUnitTypes; Ids 5 to 8 belong to no model in this
            // factory.
            IRRInetEdge.Id = 9;
            IRRInetEdge.AddressRange_Min = 2;
            IRRInetEdge.AddressRange_Max = 32767;
            IRRInetEdge.AIRange_Min = 1;
            IRRInetEdge.AIRange_Max = 100;
            IRRInetEdge.AORange_Min = 1;
            IRRInetEdge.AORange_Max = 100;
            IRRInetEdge.AreaRange_Min = 0;
            IRRInetEdge.AreaRange_Max = 36;
            IRRInetEdge.CropRange_Min = 0;
            IRRInetEdge.CropRange_Max = 36;
            IRRInetEdge.ExternalConditionRange_Min = 1;
            IRRInetEdge.ExternalConditionRange_Max = 500;
            IRRInetEdge.InternalConditionRange_Min = 1;
            IRRInetEdge.InternalConditionRange_Max = 250;
            IRRInetEdge.LogicalConditionRange_Min = 1;
            IRRInetEdge.LogicalConditionRange_Max = 250;
            IRRInetEdge.FertFarmRange_Min = 1;
            IRRInetEdge.FertFarmRange_Max = 100;
            IRRInetEdge.FertPumpRange_Min = 1;
            IRRInetEdge.FertPumpRange_Max = 100;
            IRRInetEdge.FertValveRange_Min = 1;
            IRRInetEdge.FertValveRange_Max = 400;
            IRRInetEdge.FilterProgramRange_Min = 1;
            IRRInetEdge.FilterProgramRange_Max = 100;
            IRRInetEdge.FilterValveRange_Min = 1;
            IRRInetEdge.FilterValveRange_Max = 200;
            IRRInetEdge.GroupRange_Min = 1;
            IRRInetEdge.GroupRange_Max = 399;
            IRRInetEdge.ImpactRange_Min = 2;
            IRRInetEdge.ImpactRange_Max = 200;
            IRRInetEdge.InputRange_Min = 1;
            IRRInetEdge.InputRange_Max = 500;
            IRRInetEdge.LineRange_Min = 1;
            IRRInetEdge.LineRange_Max = 250;
            IRRInetEdge.MeterRange_Min = 1;
            IRRInetEdge.MeterRange_Max = 500;
            IRRInetEdge.OutputRange_Min = 1;
            IRRInetEdge.OutputRange_Max = 500;
            IRRInetEdge.ProgramRange_Min = 1;
            IRRInetEdge.ProgramRange_Max = 399;
            IRRInetEdge.ProgramValveRange_Min = 1;
            IRRInetEdge.ProgramValveRange_Max = 2000;
            IRRInetEdge.ProgramFertRange_Min = 1;
            IRRInetEdge.ProgramFertRange_Max = 400;
            IRRInetEdge.ReportMeterRange_Min = 1;
            IRRInetEdge.ReportMeterRange_Max = 500;
            IRRInetEdge.SlaveRange_Min = 2;
            IRRInetEdge.SlaveRange_Max = 249;
            IRRInetEdge.SlotExpansionRange_Min = 0;
            IRRInetEdge.SlotExpansionRange_Max = 0;
            IRRInetEdge.SlotRange_Min = 1;
            // A SlotRange_Max of 5 is the one limit where Edge differs from Ace.
            IRRInetEdge.SlotRange_Max = 5;
            IRRInetEdge.VirtualAIInOutRange_Min = 1;
            IRRInetEdge.VirtualAIInOutRange_Max = 50;
            IRRInetEdge.VirtualAIRange_Min = 1;
            IRRInetEdge.VirtualAIRange_Max = 6;
            IRRInetEdge.VirtualCounterInOutRange_Min = 1;
            IRRInetEdge.VirtualCounterInOutRange_Max = 500;
            IRRInetEdge.VirtualCounterRange_Min = 1;
            IRRInetEdge.VirtualCounterRange_Max = 50;
            IRRInetEdge.SrcDecRange_Min = 1;
            IRRInetEdge.SrcDecRange_Max = 500;
            IRRInetEdge.SrcDecAdapterRange_Min = 1;
            IRRInetEdge.SrcDecAdapterRange_Max = 2;
            IRRInetEdge.SlotType = 9;
            IRRInetEdge.Image = new Byte[] { };
        }
        /// <summary>
        /// Sets the IRRInet XM defaults. Apart from Name, Description, Id and SlotType, every value
        /// equals FillDefaultXL, so a limit changed in one of the two methods does not follow into
        /// the other.
        /// </summary>
        private void FillDefaultXM(FieldUnitType IRRInetXM)
        {
            IRRInetXM.Name = "IRRInet XM";
            IRRInetXM.Description = "IRRInet XM Master";
            // Id 2 must stay equal to case 2 of the switch, or each call appends another XM
            // entity.
            IRRInetXM.Id = 2;
            IRRInetXM.AddressRange_Min = 2;
            IRRInetXM.AddressRange_Max = 32767;
            IRRInetXM.AIRange_Min = 1;
            IRRInetXM.AIRange_Max = 100;
            IRRInetXM.AORange_Min = 1;
            IRRInetXM.AORange_Max = 100;
            IRRInetXM.AreaRange_Min = 0;
            IRRInetXM.AreaRange_Max = 36;
            IRRInetXM.CropRange_Min = 0;
            IRRInetXM.CropRange_Max = 36;
            IRRInetXM.ExternalConditionRange_Min = 1;
            IRRInetXM.ExternalConditionRange_Max = 500;
            IRRInetXM.InternalConditionRange_Min = 1;
            IRRInetXM.InternalConditionRange_Max = 250;
            IRRInetXM.LogicalConditionRange_Min = 1;
            IRRInetXM.LogicalConditionRange_Max = 250;
            IRRInetXM.FertFarmRange_Min = 1;
            IRRInetXM.FertFarmRange_Max = 100;
            IRRInetXM.FertPumpRange_Min = 1;
            IRRInetXM.FertPumpRange_Max = 100;
            IRRInetXM.FertValveRange_Min = 1;
            IRRInetXM.FertValveRange_Max = 400;
            IRRInetXM.FilterProgramRange_Min = 1;
            IRRInetXM.FilterProgramRange_Max = 100;
            IRRInetXM.FilterValveRange_Min = 1;
            IRRInetXM.FilterValveRange_Max = 200;
            IRRInetXM.GroupRange_Min = 1;
            IRRInetXM.GroupRange_Max = 399;
            IRRInetXM.ImpactRange_Min = 2;
            IRRInetXM.ImpactRange_Max = 200;
            IRRInetXM.InputRange_Min = 1;
            IRRInetXM.InputRange_Max = 500;
            IRRInetXM.LineRange_Min = 1;
            IRRInetXM.LineRange_Max = 250;
            IRRInetXM.MeterRange_Min = 1;
            IRRInetXM.MeterRange_Max = 500;
            IRRInetXM.OutputRange_Min = 1;
            IRRInetXM.OutputRange_Max = 500;
            IRRInetXM.ProgramRange_Min = 1;
            IRRInetXM.ProgramRange_Max = 399;
            IRRInetXM.ProgramValveRange_Min = 1;
            IRRInetXM.ProgramValveRange_Max = 2000;
            IRRInetXM.ProgramFertRange_Min = 1;
            IRRInetXM.ProgramFertRange_Max = 400;
            IRRInetXM.ReportMeterRange_Min = 1;
            IRRInetXM.ReportMeterRange_Max = 500;
            IRRInetXM.SlaveRange_Min = 2;
            IRRInetXM.SlaveRange_Max = 249;
            IRRInetXM.SlotExpansionRange_Min = 0;
            IRRInetXM.SlotExpansionRange_Max = 0;
            IRRInetXM.SlotRange_Min = 1;
            IRRInetXM.SlotRange_Max = 8;
            IRRInetXM.VirtualAIInOutRange_Min = 1;
            IRRInetXM.VirtualAIInOutRange_Max = 50;
            IRRInetXM.VirtualAIRange_Min = 1;
            IRRInetXM.VirtualAIRange_Max = 6;
            IRRInetXM.VirtualCounterInOutRange_Min = 1;
            IRRInetXM.VirtualCounterInOutRange_Max = 500;
            IRRInetXM.VirtualCounterRange_Min = 1;
            IRRInetXM.VirtualCounterRange_Max = 50;
            IRRInetXM.SrcDecRange_Min = 1;
            // SrcDec up to 250 with a single adapter matches XL and M, while Ace and Edge allow
            // 500 and 2.
            IRRInetXM.SrcDecRange_Max = 250;
            IRRInetXM.SrcDecAdapterRange_Min = 1;
            IRRInetXM.SrcDecAdapterRange_Max = 1;
            IRRInetXM.SlotType = 2;
            IRRInetXM.Image = new Byte[] { };
        }

        /// <summary>
        /// Sets the IRRInet XL defaults, Id 1 and SlotType 1. When a list lacks all five models,
        /// this is the first one appended.
        /// </summary>
        private void FillDefaultXL(FieldUnitType IRRInetXL)
        {
            IRRInetXL.Name = "IRRInet XL";
            IRRInetXL.Description = "IRRInet XL Master";
            // Id 1 must stay equal to case 1 of the switch, or each call appends another XL
            // entity.
            IRRInetXL.Id = 1;
            IRRInetXL.AddressRange_Min = 2;
            IRRInetXL.AddressRange_Max = 32767;
            IRRInetXL.AIRange_Min = 1;
            IRRInetXL.AIRange_Max = 100;
            IRRInetXL.AORange_Min = 1;
            IRRInetXL.AORange_Max = 100;
            IRRInetXL.AreaRange_Min = 0;
            IRRInetXL.AreaRange_Max = 36;
            IRRInetXL.CropRange_Min = 0;
            IRRInetXL.CropRange_Max = 36;
            IRRInetXL.ExternalConditionRange_Min = 1;
            IRRInetXL.ExternalConditionRange_Max = 500;
            IRRInetXL.InternalConditionRange_Min = 1;
            IRRInetXL.InternalConditionRange_Max = 250;
            IRRInetXL.LogicalConditionRange_Min = 1;
            IRRInetXL.LogicalConditionRange_Max = 250;
            IRRInetXL.FertFarmRange_Min = 1;
            IRRInetXL.FertFarmRange_Max = 100;
            IRRInetXL.FertPumpRange_Min = 1;
            IRRInetXL.FertPumpRange_Max = 100;
            IRRInetXL.FertValveRange_Min = 1;
            IRRInetXL.FertValveRange_Max = 400;
            IRRInetXL.FilterProgramRange_Min = 1;
            IRRInetXL.FilterProgramRange_Max = 100;
            IRRInetXL.FilterValveRange_Min = 1;
            IRRInetXL.FilterValveRange_Max = 200;
            IRRInetXL.GroupRange_Min = 1;
            IRRInetXL.GroupRange_Max = 399;
            IRRInetXL.ImpactRange_Min = 2;
            IRRInetXL.ImpactRange_Max = 200;
            IRRInetXL.InputRange_Min = 1;
            IRRInetXL.InputRange_Max = 500;
            IRRInetXL.LineRange_Min = 1;
            IRRInetXL.LineRange_Max = 250;
            IRRInetXL.MeterRange_Min = 1;
            IRRInetXL.MeterRange_Max = 500;
            IRRInetXL.OutputRange_Min = 1;
            IRRInetXL.OutputRange_Max = 500;
            IRRInetXL.ProgramRange_Min = 1;
            IRRInetXL.ProgramRange_Max = 399;
            IRRInetXL.ProgramValveRange_Min = 1;
            IRRInetXL.ProgramValveRange_Max = 2000;
            IRRInetXL.ProgramFertRange_Min = 1;
            IRRInetXL.ProgramFertRange_Max = 400;
            IRRInetXL.ReportMeterRange_Min = 1;
            IRRInetXL.ReportMeterRange_Max = 500;
            IRRInetXL.SlaveRange_Min = 2;
            IRRInetXL.SlaveRange_Max = 249;
            IRRInetXL.SlotExpansionRange_Min = 0;
            IRRInetXL.SlotExpansionRange_Max = 0;
            IRRInetXL.SlotRange_Min = 1;
            IRRInetXL.SlotRange_Max = 8;
            IRRInetXL.VirtualAIInOutRange_Min = 1;
            IRRInetXL.VirtualAIInOutRange_Max = 50;
            IRRInetXL.VirtualAIRange_Min = 1;
            IRRInetXL.VirtualAIRange_Max = 6;
            IRRInetXL.VirtualCounterInOutRange_Min = 1;
            IRRInetXL.VirtualCounterInOutRange_Max = 500;
            IRRInetXL.VirtualCounterRange_Min = 1;
            IRRInetXL.VirtualCounterRange_Max = 50;
            IRRInetXL.SrcDecRange_Min = 1;
            IRRInetXL.SrcDecRange_Max = 250;
            IRRInetXL.SrcDecAdapterRange_Min = 1;
            IRRInetXL.SrcDecAdapterRange_Max = 1;
            IRRInetXL.SlotType = 1;
            IRRInetXL.Image = new Byte[] { };
        }
    }
}
