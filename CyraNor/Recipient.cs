/*
 * Holds a chat recipient's user name and online flag. ToString appends a resource marker when the
 * recipient is online. Serialize writes only the user name followed by a newline.
 */
using System;

namespace CyraNor
{
    public class Recipient
    {
        public string UserName { get; set; }
        public bool Online { get; set; }

        public override string ToString()
        {
            return UserName + (Online ? Properties.Resources.ViewChatRecipientOnlineMarker : "");
        }

        public string Serialize()
        {
            string resultString = "";
            resultString += UserName + Environment.NewLine;
            return resultString;
        }

        public static Recipient Deserialize(string data)
        {
            Recipient recipient = new Recipient();
            try
            {
                // Takes the text before the first Environment.NewLine as UserName. Online is never
                // restored, so it stays false. If data is null, the exception is swallowed and a
                // Recipient with a null UserName is returned.
                string[] splittedData = data.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                recipient.UserName = splittedData[0];
            }
            catch
            {
                //if deserialization not succeeded - user can be messed
                //but program does not need to crash
            }
            return recipient;            
        }
    }
}
