/*
 * Contract for per-username Message storage (get, save one or many, delete, mark sent) plus a
 * Recipient list.
 */
using System.Collections.Generic;

namespace CyraNor
{
	public  interface IClientMessagesDatabase
	{
		List<Message> GetMessages(string username);
		void SaveMessage(Message message, string username);
		void DeleteMessage(Message message, string username);
		void MarkAsSent(List<Message> messages, string username);
		void SaveMessages(List<Message> messages, string username);
		List<Recipient> GetRecipients();
		void SaveRecipient(Recipient  recipient);
	}
}
