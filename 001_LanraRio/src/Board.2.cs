namespace LanraRio
{
    internal enum BankCommandType
    {
        SetAlarm,
        ChangeValueType,
        ChangeOneAndOnlyDisplay,
        ChangePIDAvailability
    }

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

    /// <summary>
    /// The number at the end of each name is kept as part of the name.
    /// </summary>
    public enum BoardLogType
    {
        EngineValues250,
        EngineValues500,
        CANMessages250,
        CANMessages500,
        AllCAN250,
        AllCAN500
    }
}
