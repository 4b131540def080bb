/*
 * Outcomes a heartbeat check can report, with Success as zero.
 */
namespace Common.Enums
{
    public enum Enum_HeartbeatType
    {
        Success, 
        PayMachineError,
        ChnannelError,
    }
}
