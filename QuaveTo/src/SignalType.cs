/*
 * Signal direction flags for leaves; INOUT is INP and OUT combined.
 */
namespace QuaveTo
{
	public enum SignalType : short
	{
        INP = 0x1,
        OUT = 0x2,
        INOUT = 0x3,
        INTERN = 0x7
	}
}
