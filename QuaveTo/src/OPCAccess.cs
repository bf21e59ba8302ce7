/*
 * Access rights for OPC items; READWRITEABLE equals READABLE combined with WRITEABLE.
 */
namespace QuaveTo
{
	public enum OPCAccess : short
	{
		READABLE = 1,
		WRITEABLE = 2,
		READWRITEABLE = 3
	}
}
