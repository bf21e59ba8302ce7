using SYTAREX.Domain;

namespace SYTAREX.Application
{
    /// <summary>
    /// Abort bits of a fertilizer operation in its owner status, which is the fertilizer pump's
    /// status word (FertPump.FertPumpStatuses): the flow check aborts an unopened pump, the speed
    /// check an uncontrolled one. That word carries no bit for the maximum pump operation.
    /// </summary>
    public static class FertilizerOperation
    {
        public const int MAX_PUMPOPERATION_EXCEEDED = 0;
        public const int CHECKSPEED_ABORT = (int)FertPump.FertPumpStatuses.UncontrolPump;
        public const int CHECKFLOW_ABORT = (int)FertPump.FertPumpStatuses.UnopenPump;
    }
}
