/*
 * Encodes a solenoid type's inrush voltage, inrush time and hold voltage as one byte each, packed
 * into a single unsigned integer.
 */
using SYTAREX.Common;
using SYTAREX.Domain;

namespace SYTAREX.Application
{
    public class SolenoidTypeBL
    {
        #region Public Methods

        public static uint GetSolTypeData(SolenoidType st)
        {
            byte inrushVoltage = 0x00;
            // Below 10 the voltage is stored in tenths (5 gives 50); from 10 upward it counts 0.4
            // steps above 100 (24 gives 135); zero or negative gives 0.
            if (st.InrushVoltage > 0 && st.InrushVoltage < 10)
                inrushVoltage = (byte)(st.InrushVoltage * 10);
            else if (st.InrushVoltage >= 10)
                inrushVoltage = (byte)(100 + (st.InrushVoltage - 10) / 0.4);
            byte inrushTime = (byte)st.InrushTime;

            byte holdVoltage = 0x00;
            if (st.HoldVoltage > 0 && st.HoldVoltage < 10)
                holdVoltage = (byte)(st.HoldVoltage * 10);
            else if (st.HoldVoltage >= 10)
                holdVoltage = (byte)(100 + (st.HoldVoltage - 10) / 0.4);

            // Inrush voltage fills bits 16–23, inrush time 8–15 and hold voltage 0–7.
            return (((uint)inrushVoltage) << 16) + (((uint)inrushTime) << 8) + holdVoltage;
        }

        #endregion Public Methods

        #region Public Enums

        public enum Columns
        {
            None,
            Id,
            Name,
            Description,
            InrushVolt,
            InrushTime,
            HoldVolt
        }

        #endregion Public Enums

    }
}
