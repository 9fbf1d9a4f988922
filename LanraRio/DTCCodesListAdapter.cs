/*
 * Shows a list of DTCCode entries as two-line rows, with the code name on top and its localized
 * description below.
 */
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Graphics;

namespace LanraRio
{
	public class DTCCode
	{
		private string name;
		
		public string Name { 
			get {
				return name;
			}
		}
		
		/// <summary>
		/// Looks up the text in the shared resources under the key "ViewDTCCodeDesc" followed by
		/// the name, so each code needs its own resource entry.
		/// </summary>
		public string Description {
			get {
				return CyraNor.Properties.Resources.ResourceManager.GetString (DescriptionResourceId);
			}
		}
		
		private string DescriptionResourceId {
			get {
				return "ViewDTCCodeDesc" + Name;
			}
		}

		public DTCCode (string name)
		{
			this.name = name;
		}
	}
	
	class DTCCodesListAdapter : ArrayAdapter<DTCCode>
	{
		private Context context;
		private List<DTCCode> dtcCodesList;

		public DTCCodesListAdapter (Context context, List<DTCCode> dtcCodesList)
			: base (context, Android.Resource.Layout.SimpleListItem2, dtcCodesList)
		{
			this.context = context;
			this.dtcCodesList = dtcCodesList;
		}

		/// <summary>
		/// Inflates the built-in two-line layout for the row, fills it from the list item at the
		/// same position and sets a black background.
		/// </summary>
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			LayoutInflater inflater = (LayoutInflater)context.GetSystemService (Context.LayoutInflaterService);
			
			View rowView = inflater.Inflate (Android.Resource.Layout.SimpleListItem2, parent, false);
			
			TextView text1 = rowView.FindViewById<TextView> (Android.Resource.Id.Text1);
			TextView text2 = rowView.FindViewById<TextView> (Android.Resource.Id.Text2);
			
			DTCCode dtcCode = dtcCodesList [position];
			
			text1.Text = dtcCode.Name;
			text2.Text = dtcCode.Description;
			
			rowView.SetBackgroundColor (Color.Black);
			
			return rowView;
		}
	}
}
