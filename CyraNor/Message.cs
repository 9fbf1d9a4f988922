/*
 * Models a chat message stamped with its UTC creation time, with a newline-separated text form:
 * Serialize writes sender, recipient, time string, status name and content, and Deserialize splits
 * them back in that order.
 */
using System;
using System.Linq;

namespace CyraNor
{
    public class Message
    {
        private int messageId;
        private String from;
        private String to;
        private String content;
        private MessageStatus status;
        private DateTimeUTC dateTimeUTC;
        private Boolean notificationSent;

        public int MessageId
        {
            get { return messageId; }
            set 
            {
                messageId = value; 
            }
        }

        public String From
        {
            get
            {
                return from;
            }
            set
            {
                from = value; 
            }
        }

        public String To
        {
            get
            { 
                return to; 
            }
            set
            {
                to = value; 
            }
        }

        public String Content
        {
            get { return content; }
            set { content = value; }
        }

        public MessageStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        public DateTimeUTC DateTimeUTC
        {
            get { return dateTimeUTC; }
            set { dateTimeUTC = value; }
        }
        public Boolean NotificationSent
        {
            get { return notificationSent; }
            set { notificationSent = value; }
        }

        /// <summary>
        /// Exposes Status as its integer value for storage; setting it casts the integer without
        /// checking the enum's range.
        /// </summary>
        public int StatusKey
        {
            get { return (int)Status; }
            set { this.Status = (MessageStatus)value; }
        }

        public Message()
        {
            // Every new message is stamped with the current UTC time, which Deserialize later
            // overwrites.
            this.DateTimeUTC = new DateTimeUTC();
            this.DateTimeUTC.SetUTCDateTimeToNow();
        }

        public String Id
        {
            get
            {
                // The ticks come from the parsed UTC time, which has whole-second precision, so
                // this id changes at most once per second for the same sender and recipient.
                return this.From + "-" + this.To + "-" + this.DateTimeUTC.GetUTCDateTime().Ticks.ToString();
            }
        }

        public String Serialize()
        {
            String result = "";
            result += this.From + Environment.NewLine;
            result += this.To + Environment.NewLine;
            result += this.DateTimeUTC.UTCString + Environment.NewLine;
            result += this.Status.ToString() + Environment.NewLine;
            // Content is written last so it may itself contain newlines.
            result += this.Content;
            return result;
        }
        
        public static Message Deserialize(String data)
        {
            Message message = new Message();
            try
            {
                // Parts from index 4 on are rejoined with newlines, so multi-line content survives
                // the round trip.
                String[] lines = data.Split(new String[] { Environment.NewLine }, StringSplitOptions.None);
                message.From = lines[0];
                message.To = lines[1];
                message.DateTimeUTC.UTCString = lines[2];
                message.Status = (MessageStatus)Enum.Parse(typeof(MessageStatus), lines[3]);
                message.Content = String.Join(Environment.NewLine, lines.ToList().GetRange(4, lines.Length - 4).ToArray());
            }
            catch { }
            // If any step throws, for example on fewer than four lines or an unknown status name,
            // the fields assigned before it stay and the rest keep their defaults.
            return message;
        }

        public String DateTimeUTCToString
        {
            get
            {                
                // Converts the stored UTC time to local time and formats it with the current
                // culture.
                return DateTimeUTC.GetLocalDateTime().ToString();
            }
        }
    }
}
