/*
 * Feeds chat recipients to a spinner, showing each one by its ToString in the simple spinner row,
 * and maps between list positions and user names.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Recipient = CyraNor.Recipient;

namespace LanraRio
{
    public class ChatRecipientsAdapter : ArrayAdapter<Recipient>
    {
        private Context context;
        private List<Recipient> recipientsList;

        public ChatRecipientsAdapter(Context context, List<Recipient> recipientsList)
            : base(context, Android.Resource.Layout.SimpleSpinnerItem, recipientsList)
        {
            this.context = context;
            this.recipientsList = recipientsList;

            // Only GetView is overridden, so the opened drop-down builds its rows from this layout
            // through ArrayAdapter itself.
            SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
        }

        public Recipient GetRecipient(int position)
        {
            return recipientsList[position];
        }

        /// <summary>
        /// Returns the first case-insensitive match under the current culture, or -1 when none
        /// matches; a recipient whose UserName is null throws.
        /// </summary>
        public int GetRecipientPosition(string username)
        {
            return recipientsList.FindIndex(r => r.UserName.Equals(username, StringComparison.CurrentCultureIgnoreCase));
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Forwards to the private overload, which inflates a new row each time and never uses
            // convertView.
            return GetView(position, parent);
        }

        private View GetView(int position, ViewGroup parent)
        {
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            View view = inflater.Inflate(Android.Resource.Layout.SimpleSpinnerItem, parent, false);
            TextView textView = view.FindViewById<TextView>(Android.Resource.Id.Text1);

            Recipient recipient = GetRecipient(position);

            textView.Text = recipient.ToString();

            return view;
        }
    }
}
