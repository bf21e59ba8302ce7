/*
 * Holds sixteen micro model identifiers as integer constants whose values equal their suffixes,
 * ID_1 = 1 to ID_16 = 16; because they are const, their values are compiled into calling code.
 */
namespace Pritatro.Brivenex.TboxCommon.Defines
{
	public sealed class MicroModel
	{
        public const int ID_1 = 1;
		public const int ID_2 = 2;
		public const int ID_3 = 3;
		public const int ID_4 = 4;
		public const int ID_5 = 5;
		public const int ID_6 = 6;
		public const int ID_7 = 7;
		public const int ID_8 = 8;
		public const int ID_9 = 9;
		public const int ID_10 = 10;
		public const int ID_11 = 11;
		public const int ID_12 = 12;
		public const int ID_13 = 13;
		public const int ID_14 = 14;
		public const int ID_15 = 15;
		public const int ID_16 = 16;
	}
}
