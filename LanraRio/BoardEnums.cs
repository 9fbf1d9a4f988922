/*
 * Declares the enumerations shared by the board code: command kinds for the bank and for logs,
 * connection states, log types, and a separate two-valued result type for each board operation.
 */
namespace LanraRio
{
    internal enum BankCommandType
    {
        SetAlarm,
        ChangeValueType,
        ChangeOneAndOnlyDisplay,
        ChangePIDAvailability
    }

    /// <summary>
    /// Disconnected comes first, so it is 0 and is also the value of an unset field of this type.
    /// </summary>
    public enum BoardConnectorState
    {
        Disconnected,
        Connecting,
        Connected
    }

    internal enum BoardLogCommandType
    {
        GetFromBoard,
        Delete
    }

    public enum BoardLogType
    {
        EngineValues250,
        EngineValues500,
        CANMessages250,
        CANMessages500,
        AllCAN250,
        AllCAN500
    }

    /// <summary>
    /// Answers of the board's commands: it answers 0 for success.
    /// </summary>
    internal enum StartLogResult
    {
        Success,
        Failure
    }

    /// <summary>
    /// Like every result enum from here down, Success is 0 and Failure 1 by declaration order. They
    /// are kept as separate types, so one operation's result cannot be passed where another's is
    /// expected.
    /// </summary>
    internal enum StopLogResult
    {
        Success,
        Failure
    }

    internal enum DeleteLogResult
    {
        Success,
        Failure
    }

    internal enum LogTransferInitializeResult
    {
        Success,
        Failure
    }

    internal enum ClearDTCResult
    {
        Success,
        Failure
    }

    internal enum DealerModeResult
    {
        Success,
        Failure
    }

    internal enum KeepClearedDTCResult
    {
        Success,
        Failure
    }

    internal enum ChangeScanSpeedResult
    {
        Success,
        Failure
    }

    internal enum JetNozzleTiltResult
    {
        Success,
        Failure
    }

    internal enum PIDAvailabilityResult
    {
        Success,
        Failure
    }

    internal enum InitializeProgramUpdateTransferResult
    {
        Success,
        Failure
    }

    internal enum ProgramUpdateTransferResult
    {
        Success,
        Failure
    }
}
