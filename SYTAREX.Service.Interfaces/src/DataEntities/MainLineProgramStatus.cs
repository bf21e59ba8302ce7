/*
 * Plain status snapshot for a program on a main line: program and group states, remaining and
 * actual water and fertilizer figures, flows and bases. Unlike the other types here, it has no
 * data-contract attributes.
 */
using System;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    public class MainLineProgramStatus
    {
        public int ProgramId { get; set; }
        public int ProgramStatus { get; set; }
        public int GroupStatus { get; set; }
        public double RemainingWater { get; set; }
        public byte IrrigationBase { get; set; }
        public int FertPumpId { get; set; }
        public byte FertBase { get; set; }
        public double RemainingFert { get; set; }
        public DateTime? LastRemainWaterSampleTime { get; set; }
        public double Flow { get; set; }
        public double ActWater { get; set; }
        public double ActFlow { get; set; }
    }
}
