/*
 * Keeps chat messages and recipients in memory, mirrors changes into an optional database while
 * the user manager reports a user available, and raises events so listeners can refresh. Setting
 * UserManager subscribes to its Changed event, which reloads both lists from the database. Setting
 * RemoteDevicesManager subscribes to device updates, which refresh online flags and add new
 * recipients. Each list is guarded by locking the list object itself, and every event is raised
 * after the lock is released. UserManager must be set before ChatEnabled is read or any method
 * that checks CanSave runs, because both dereference it.
 */
namespace CyraNor
{
    using System.Collections.Generic;
    using System;
    using System.Linq;

    public class ClientMessagesManager
    {
        /// <summary>
        /// The int is the number of newly received messages; only Transfer can pass a non-zero
        /// value, while adds, deletes and reloads pass 0.
        /// </summary>
        public event Action<int> MessagesChanged;
        public event Action RecipientsChanged;
        public event Action StatusChanged;
        private List<Message> messagesList;
        private List<Recipient> recipientsList;
        /// <summary>
        /// Write-only from outside; while it is null, messages stay in memory only.
        /// </summary>
        public IClientMessagesDatabase Database { set; private get; }
        public IUserManager UserManager 
        {
            set 
            {
                userManager = value;
                userManager.Changed += UserManager_Changed;
            }
        }
        private IUserManager userManager;

        void UserManager_Changed()
        {
            ReadDataFromDatabase();
            // The reload runs before the status event, so handlers reading ChatEnabled see the
            // refreshed recipient list.
            FireStatusChanged();
        }

        public bool ChatEnabled
        {
            get
            {
                if (userManager.UserAvailable && recipientsList.Count > 0)
                    return true;
                else
                    return false;
            }
        }

        private void FireStatusChanged()
        {
            if (StatusChanged != null)
                StatusChanged();
        }

        public void ReadDataFromDatabase()
        {
            // When no database or no user is available, the lists keep their current contents
            // instead of being cleared.
            if (CanSave)
            {
                // The lists are refilled in place, so every thread keeps locking the same object.
                lock (messagesList)
                {
                    messagesList.Clear();
                    messagesList.AddRange(Database.GetMessages(userManager.User.UserName));
                }
                FireMessagesChanged(0);

                lock (recipientsList)
                {
                    recipientsList.Clear();
                    recipientsList.AddRange(Database.GetRecipients());
                }
                FireRecipientsChanged();
            }
        }

        public RemoteDevicesManager RemoteDevicesManager 
        { 
            set
            {
                value.Updated += HandleRemoteDevicesManagerUpdated;
            }
        }

        private void HandleRemoteDevicesManagerUpdated(List<RemoteDevice> remoteDeviceList)
        {
            // Set when any flag flips or any recipient is added, so RecipientsChanged fires at
            // most once per update and not at all when nothing changed.
            bool changed = false;

            lock (recipientsList)
            {
                foreach(Recipient recipient in recipientsList)
                {
                    // Names are matched case-insensitively under the current culture; a recipient
                    // with no matching device is marked offline.
                    RemoteDevice remoteDevice = remoteDeviceList.FirstOrDefault(d => d.UserName.Equals(recipient.UserName, StringComparison.CurrentCultureIgnoreCase));
                    if (remoteDevice == null)
                    {
                        if (recipient.Online)
                        {
                            recipient.Online = false;
                            changed = true;
                        }
                    }
                    else
                    {
                        if (remoteDevice.Online && !recipient.Online)
                        {
                            recipient.Online = true;
                            changed = true;
                        }
                        else if (!remoteDevice.Online && recipient.Online)
                        {
                            recipient.Online = false;
                            changed = true;
                        }
                    }
                }

                // Devices flagged Myself are skipped, so this pass never adds the local user as a
                // recipient.
                foreach(RemoteDevice remoteDevice in remoteDeviceList.Where(d => !d.Myself))
                {
                    Recipient recipient = recipientsList.FirstOrDefault(r => r.UserName.Equals(remoteDevice.UserName, StringComparison.CurrentCultureIgnoreCase));
                    if (recipient == null)
                    {
                        recipient = new Recipient { UserName = remoteDevice.UserName, Online = remoteDevice.Online };
                        recipientsList.Add(recipient);

                        // Saved whenever a database is set, without the user check that CanSave
                        // applies.
                        if (Database != null)
                            Database.SaveRecipient(recipient);

                        changed = true;
                    }
                }
            }

            if (changed)
                FireRecipientsChanged();
        }

        public ClientMessagesManager()
        {
            messagesList = new List<Message>();
            recipientsList = new List<Recipient>();
        }

        public void AddMessage(Message message)
        {
            lock (messagesList)
            {
                messagesList.Add(message);

                if (CanSave)
                    Database.SaveMessage(message, userManager.User.UserName);
            }

            FireMessagesChanged(0);
        }

        public void DeleteMessage(Message message)
        {
            lock (messagesList)
            {
                messagesList.Remove(message);
                
                if (CanSave)
                    Database.DeleteMessage(message, userManager.User.UserName);
            }

            FireMessagesChanged(0);
        }

        private bool CanSave
        {
            get
            {
                if (Database != null && userManager.UserAvailable)
                    return true;
                else
                    return false;
            }
        }

        public List<Message> GetMessages() 
        {
            List<Message> messages;           

            lock (messagesList)
            {
                // Returns a snapshot sorted by UTC time, oldest first, so callers can iterate it
                // without holding the lock.
                messages = new List<Message>(messagesList.OrderBy(m => m.DateTimeUTC.GetUTCDateTime()));
            }

            return messages;
        }

        public List<Message> GetToSend()
        {
            List<Message> toSend;

            lock (messagesList)
            {
                // FindAll builds a new list, so callers get a snapshot of the messages still
                // waiting to be sent.
                toSend = messagesList.FindAll(m => m.Status == MessageStatus.ToSend);
            }

            return toSend;
        }

        public void Transfer(List<Message> sentByUser, List<Message> sentToUser) 
        {
            // The counts are taken up front and decide which database calls run, whether
            // MessagesChanged fires, and its argument.
            int sentByUserCount = sentByUser.Count;
            int sentToUserCount = sentToUser.Count;

            lock (messagesList)
            {
                // Outgoing messages become Sent, and incoming ones are stamped with the current
                // time before being added, all under one lock.
                MarkAsSent(sentByUser);
                UpdateDate(sentToUser);

                messagesList.AddRange(sentToUser);

                if (CanSave)
                {
                    if (sentByUserCount > 0) Database.MarkAsSent(sentByUser, userManager.User.UserName);
                    if (sentToUserCount > 0) Database.SaveMessages(sentToUser, userManager.User.UserName);
                }
            }

            if (sentByUserCount > 0 || sentToUserCount > 0)
                FireMessagesChanged(sentToUserCount);
        }

        private void FireMessagesChanged(int newMessagesCount)
        {
            if (MessagesChanged != null)
                MessagesChanged(newMessagesCount);
        }

        private void MarkAsSent(List<Message> sentByUser) 
        {
            // Both the stored copy and the passed instance are marked, since they may be different
            // objects with the same Id.
            // A message deleted since it was sent has no stored copy left to mark.
            sentByUser.ForEach(m => {
                Message stored = GetMessage(m.Id);
                if (stored != null)
                    stored.Status = MessageStatus.Sent;
                m.Status = MessageStatus.Sent;
            });
        }

        private void UpdateDate(List<Message> sentToUser) 
        {
            // Replaces whatever date an incoming message carried with the local receive time.
            sentToUser.ForEach(m => m.DateTimeUTC.SetUTCDateTimeToNow());
        }

       	public Message GetMessage(string id) 
        {
            // Returns null when no message has this Id; MarkAsSent calls it while Transfer holds
            // the list lock.
            return messagesList.FirstOrDefault(m => m.Id.Equals(id));
       	}
       	
        public List<Recipient> GetRecipients(string exludeMyUsername) 
        {
            List<Recipient> recipients;

            lock (recipientsList)
            {
                // The caller's own name is excluded case-insensitively; ordering by the Online
                // flag puts offline recipients (false) before online ones, and each group is
                // sorted by name.
                recipients = new List<Recipient>(recipientsList.Where(r => !r.UserName.Equals(exludeMyUsername, StringComparison.CurrentCultureIgnoreCase)).OrderBy(r => r.Online).ThenBy(r => r.UserName));
            }

            return recipients;
        }
   		
        private void FireRecipientsChanged()
        {
            if (RecipientsChanged != null)
                RecipientsChanged();

            // StatusChanged fires as well, because ChatEnabled depends on the recipient count.
            FireStatusChanged();
        }
    }
}
