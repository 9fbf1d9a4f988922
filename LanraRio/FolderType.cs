/*
 * Enumerates folder kinds: log headers, log data, LanraRioExternal, messages and recipients.
 */
namespace LanraRio
{
    internal enum FolderType
    {
        LogHeader,
        LogData,
        LanraRioExternal,
        Messages,
        Recipients
    }
}
