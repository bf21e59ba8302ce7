/*
 * Field unit rack type codes, numbered explicitly from 1.
 */
namespace SYTAREX.Domain
{
	public enum FieldUnitRackTypes
	{
		Ace15 = 1,
		Ace7 = 2,
		IrrinetM = 3,
		IrrinetXL7 = 4
	}
}
