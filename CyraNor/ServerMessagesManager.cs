namespace CyraNor
{
    using System.Collections.Generic;
    using System;
    using System.Linq;

    /// <summary>
    /// Server side of the chat: keeps the messages that devices send until the device of their
    /// recipient asks for them. Used by several request threads at once, so the list is locked.
    /// </summary>
    public class ServerMessagesManager
    {
        private List<Message> messagesList;

        public ServerMessagesManager()
        {
            messagesList = new List<Message>();
        }

        /// <summary>
        /// Keeps the messages sent by the user's device and hands over, once, the messages waiting
        /// for that user, marked Received. A device with no messages may send null.
        /// </summary>
        public List<Message> Transfer(string userName, List<Message> messagesFromDevice)
        {
            List<Message> messagesForUser;

            lock (messagesList)
            {
                if (messagesFromDevice != null)
                    messagesList.AddRange(messagesFromDevice);

                messagesForUser = messagesList.FindAll(m => m.To.Equals(userName, StringComparison.CurrentCultureIgnoreCase));
                messagesList.RemoveAll(m => messagesForUser.Contains(m));
            }

            messagesForUser.ForEach(m => m.Status = MessageStatus.Received);

            return messagesForUser;
        }
    }
}
