namespace CyraNor
{
    /// <summary>
    /// IsInRole uses the numeric value as an index into Roles, so the order matters there as well.
    /// </summary>
    public enum RoleName//must be in the same order as in database
    {
        Admin,
        Authorized,
        DownloadLogs,
        OnlineLog,
        ReadDTC,
        ClearDTC,
        KeepClearedDTC,
        ResetWorkingHours,
        CodeKey,
        ReFlashECMTune,
        ReFlashECMOrg,
        ResetThrottle,
        Activations,
        History,
        DealerMode,
        LogCAN,
        OnlineLocation
    }
}
