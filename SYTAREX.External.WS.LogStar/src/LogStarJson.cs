/*
 * Holds a record-oriented payload: a root object with a header and a list of records, where each
 * record carries up to 99 loosely typed value slots plus a date-time string. Callers read a slot
 * by its number through GetField, which picks the matching property and hands it to GetValue for
 * conversion to a nullable double. Conversion happens only at read time, so a slot keeps whatever
 * was assigned to it, whether a number, a string or something else. Missing, unconvertible or
 * out-of-range slots all come back as null rather than throwing. The records share no state, and
 * the only order needed is that properties are populated before they are read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SYTAREX.External.WS.LogStar
{
    /// <summary>
    /// One record of the payload; every value slot is typed object, so no conversion or validation
    /// happens when values are assigned, only when GetField reads them.
    /// </summary>
    public class Datum
    {
        /// <summary>
        /// Slots k1 to k99 are numbered from one; GetField(n) reads kn, so a new slot past k99
        /// needs both a property here and a matching case in GetField.
        /// </summary>
        public object k1 { get; set; }
        public object k2 { get; set; }
        public object k3 { get; set; }
        public object k4 { get; set; }
        public object k5 { get; set; }
        public object k6 { get; set; }
        public object k7 { get; set; }
        public object k8 { get; set; }
        public object k9 { get; set; }
        public object k10 { get; set; }
        public object k11 { get; set; }
        public object k12 { get; set; }
        public object k13 { get; set; }
        public object k14 { get; set; }
        public object k15 { get; set; }
        public object k16 { get; set; }
        public object k17 { get; set; }
        public object k18 { get; set; }
        public object k19 { get; set; }
        public object k20 { get; set; }
        public object k21 { get; set; }
        public object k22 { get; set; }
        public object k23 { get; set; }
        public object k24 { get; set; }
        public object k25 { get; set; }
        public object k26 { get; set; }
        public object k27 { get; set; }
        public object k28 { get; set; }
        public object k29 { get; set; }
        public object k30 { get; set; }
        public object k31 { get; set; }
        public object k32 { get; set; }
        public object k33 { get; set; }
        public object k34 { get; set; }
        public object k35 { get; set; }
        public object k36 { get; set; }
        public object k37 { get; set; }
        public object k38 { get; set; }
        public object k39 { get; set; }
        public object k40 { get; set; }
        public object k41 { get; set; }
        public object k42 { get; set; }
        public object k43 { get; set; }
        public object k44 { get; set; }
        public object k45 { get; set; }
        public object k46 { get; set; }
        public object k47 { get; set; }
        public object k48 { get; set; }
        public object k49 { get; set; }
        public object k50 { get; set; }
        public object k51 { get; set; }
        public object k52 { get; set; }
        public object k53 { get; set; }
        public object k54 { get; set; }
        public object k55 { get; set; }
        public object k56 { get; set; }
        public object k57 { get; set; }
        public object k58 { get; set; }
        public object k59 { get; set; }
        public object k60 { get; set; }
        public object k61 { get; set; }
        public object k62 { get; set; }
        public object k63 { get; set; }
        public object k64 { get; set; }
        public object k65 { get; set; }
        public object k66 { get; set; }
        public object k67 { get; set; }
        public object k68 { get; set; }
        public object k69 { get; set; }
        public object k70 { get; set; }
        public object k71 { get; set; }
        public object k72 { get; set; }
        public object k73 { get; set; }
        public object k74 { get; set; }
        public object k75 { get; set; }
        public object k76 { get; set; }
        public object k77 { get; set; }
        public object k78 { get; set; }
        public object k79 { get; set; }
        public object k80 { get; set; }
        public object k81 { get; set; }
        public object k82 { get; set; }
        public object k83 { get; set; }
        public object k84 { get; set; }
        public object k85 { get; set; }
        public object k86 { get; set; }
        public object k87 { get; set; }
        public object k88 { get; set; }
        public object k89 { get; set; }
        public object k90 { get; set; }
        public object k91 { get; set; }
        public object k92 { get; set; }
        public object k93 { get; set; }
        public object k94 { get; set; }
        public object k95 { get; set; }
        public object k96 { get; set; }
        public object k97 { get; set; }
        public object k98 { get; set; }
        public object k99 { get; set; }
        /// <summary>
        /// Kept as raw text: nothing in this class parses or converts it, and GetField never reads
        /// it.
        /// </summary>
        public string dateTime { get; set; }
        
        /// <summary>
        /// Converts one slot value to a double, turning every failure into null so a bad slot never
        /// stops the caller from reading the rest of a record.
        /// </summary>
        private double? GetValue(object v)
        {
            if (v == null)
                return default(double?);

            // Any conversion exception is swallowed: an empty or non-numeric string such as "abc"
            // gives a format error, and a value that does not implement IConvertible gives a cast
            // error; both end as null. A boolean true still converts, giving 1.0.
            try
            {
                // String conversion uses the invariant culture, so "12.5" converts the same way
                // regardless of the machine's regional settings.
                return Convert.ToDouble(v, CultureInfo.InvariantCulture);
            }
            catch { }

            // Reached only when the conversion threw, so a slot that held something unconvertible
            // looks the same to the caller as an empty one.
            return default(double?);
        }

        /// <summary>
        /// The index is one-based and valid from 1 to 99; 0, negatives and 100 or more fall through
        /// to the default case and give null. A caller therefore cannot tell an out-of-range index
        /// from an empty or unconvertible slot.
        /// </summary>
        public double? GetField(int index)
        {
            switch (index)
            {
                // Worked example: with k5 set to the string "3.25", GetField(5) returns 3.25; with
                // k5 set to the integer 7 it returns 7.0; with k5 unset it returns null.
                case 1: return GetValue(this.k1);
                case 2: return GetValue(this.k2);
                case 3: return GetValue(this.k3);
                case 4: return GetValue(this.k4);
                case 5: return GetValue(this.k5);
                case 6: return GetValue(this.k6);
                case 7: return GetValue(this.k7);
                case 8: return GetValue(this.k8);
                case 9: return GetValue(this.k9);
                case 10: return GetValue(this.k10);

                case 11: return GetValue(this.k11);
                case 12: return GetValue(this.k12);
                case 13: return GetValue(this.k13);
                case 14: return GetValue(this.k14);
                case 15: return GetValue(this.k15);
                case 16: return GetValue(this.k16);
                case 17: return GetValue(this.k17);
                case 18: return GetValue(this.k18);
                case 19: return GetValue(this.k19);
                case 20: return GetValue(this.k20);

                case 21: return GetValue(this.k21);
                case 22: return GetValue(this.k22);
                case 23: return GetValue(this.k23);
                case 24: return GetValue(this.k24);
                case 25: return GetValue(this.k25);
                case 26: return GetValue(this.k26);
                case 27: return GetValue(this.k27);
                case 28: return GetValue(this.k28);
                case 29: return GetValue(this.k29);
                case 30: return GetValue(this.k30);

                case 31: return GetValue(this.k31);
                case 32: return GetValue(this.k32);
                case 33: return GetValue(this.k33);
                case 34: return GetValue(this.k34);
                case 35: return GetValue(this.k35);
                case 36: return GetValue(this.k36);
                case 37: return GetValue(this.k37);
                case 38: return GetValue(this.k38);
                case 39: return GetValue(this.k39);
                case 40: return GetValue(this.k40);

                case 41: return GetValue(this.k41);
                case 42: return GetValue(this.k42);
                case 43: return GetValue(this.k43);
                case 44: return GetValue(this.k44);
                case 45: return GetValue(this.k45);
                case 46: return GetValue(this.k46);
                case 47: return GetValue(this.k47);
                case 48: return GetValue(this.k48);
                case 49: return GetValue(this.k49);
                case 50: return GetValue(this.k50);

                case 51: return GetValue(this.k51);
                case 52: return GetValue(this.k52);
                case 53: return GetValue(this.k53);
                case 54: return GetValue(this.k54);
                case 55: return GetValue(this.k55);
                case 56: return GetValue(this.k56);
                case 57: return GetValue(this.k57);
                case 58: return GetValue(this.k58);
                case 59: return GetValue(this.k59);
                case 60: return GetValue(this.k60);

                case 61: return GetValue(this.k61);
                case 62: return GetValue(this.k62);
                case 63: return GetValue(this.k63);
                case 64: return GetValue(this.k64);
                case 65: return GetValue(this.k65);
                case 66: return GetValue(this.k66);
                case 67: return GetValue(this.k67);
                case 68: return GetValue(this.k68);
                case 69: return GetValue(this.k69);
                case 70: return GetValue(this.k70);

                case 71: return GetValue(this.k71);
                case 72: return GetValue(this.k72);
                case 73: return GetValue(this.k73);
                case 74: return GetValue(this.k74);
                case 75: return GetValue(this.k75);
                case 76: return GetValue(this.k76);
                case 77: return GetValue(this.k77);
                case 78: return GetValue(this.k78);
                case 79: return GetValue(this.k79);
                case 80: return GetValue(this.k80);

                case 81: return GetValue(this.k81);
                case 82: return GetValue(this.k82);
                case 83: return GetValue(this.k83);
                case 84: return GetValue(this.k84);
                case 85: return GetValue(this.k85);
                case 86: return GetValue(this.k86);
                case 87: return GetValue(this.k87);
                case 88: return GetValue(this.k88);
                case 89: return GetValue(this.k89);
                case 90: return GetValue(this.k90);

                case 91: return GetValue(this.k91);
                case 92: return GetValue(this.k92);
                case 93: return GetValue(this.k93);
                case 94: return GetValue(this.k94);
                case 95: return GetValue(this.k95);
                case 96: return GetValue(this.k96);
                case 97: return GetValue(this.k97);
                case 98: return GetValue(this.k98);
                case 99: return GetValue(this.k99);
                // Out-of-range indexes give null rather than throwing, matching how GetValue
                // reports empty or unconvertible slots.
                default: return default(double?);
            }
        }
    }

    /// <summary>
    /// Top-level container: one header for the whole payload and a list of records read slot by
    /// slot through GetField.
    /// </summary>
    public class LogStarRoot
    {
        /// <summary>
        /// Stored as assigned; nothing in this class reads or checks it.
        /// </summary>
        public Header header { get; set; }
        /// <summary>
        /// No initializer, so this stays null until assigned; code that loops over the records must
        /// handle both a null list and an empty one.
        /// </summary>
        public List<Datum> data { get; set; }
    }
}
