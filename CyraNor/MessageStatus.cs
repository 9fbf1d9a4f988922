/*
 * Enumerates message states ToSend, Sent and Received, numbered 0 to 2.
 */
namespace CyraNor
{
    public enum MessageStatus
    {
        ToSend,
        Sent,
        Received
    }
}
