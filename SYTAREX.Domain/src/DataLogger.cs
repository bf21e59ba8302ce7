/*
 * Holds only a nested event enum, where AlmostFull and ValueChanged alias 1 and 2.
 */
namespace SYTAREX.Domain
{
	public class DataLogger
	{
        public enum DataLoggerEvent
        {
            AlmostFullEvent = 1,
            ValueEvent = 2,
            AlmostFull = AlmostFullEvent, ValueChanged = ValueEvent
        } 
    }
}
