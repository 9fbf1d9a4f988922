/*
 * Shows chat messages in Android's built-in two-line list row: the first line holds the message
 * text, the second the sender and local time, and the typeface of both lines marks the message
 * status.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Message = CyraNor.Message;
using MessageStatus = CyraNor.MessageStatus;
using Resources = global::CyraNor.Properties.Resources;

namespace LanraRio
{
    public class ChatMessagesAdapter : ArrayAdapter<Message>
    {
        private Context context;
        private List<Message> messagesList;

        public ChatMessagesAdapter(Context context, List<Message> messagesList)
            : base(context, Android.Resource.Layout.TwoLineListItem, messagesList)
        {
            this.context = context;
            this.messagesList = messagesList;
        }

        /// <summary>
        /// Indexes the list passed to the constructor; a position outside it throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Message GetMessage(int position)
        {
            return messagesList[position];
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            // A fresh row is inflated on every call and convertView is not reused, so no typeface
            // or text from an earlier message can carry over.
            View view = inflater.Inflate(Android.Resource.Layout.TwoLineListItem, parent, false);
            TextView content = view.FindViewById<TextView>(Android.Resource.Id.Text1);
            TextView sender = view.FindViewById<TextView>(Android.Resource.Id.Text2);

            Message message = GetMessage(position);

            content.Text = message.Content;
            // The time is converted from UTC to local and shown as year-month-day with 24-hour
            // hours and minutes, after the sender's name and a comma.
            sender.Text = string.Format("{0}, {1}", message.From, message.DateTimeUTC.GetLocalDateTime().ToString("yyyy-MM-dd HH:mm"));

            // Any status other than these three keeps the inflated layout's default typeface and
            // gets no marker.
            if (message.Status == MessageStatus.ToSend)
            {
                content.SetTypeface(null, TypefaceStyle.Italic);
                sender.SetTypeface(null, TypefaceStyle.Italic);
                sender.Text += Resources.ViewChatMessageToSendMarker;
            }
            else if (message.Status == MessageStatus.Sent)
            {
                content.SetTypeface(null, TypefaceStyle.Normal);
                sender.SetTypeface(null, TypefaceStyle.Normal);
            }
            else if (message.Status == MessageStatus.Received)
            {
                content.SetTypeface(null, TypefaceStyle.Bold);
                sender.SetTypeface(null, TypefaceStyle.Bold);
            }

            return view;
        }
    }
}
