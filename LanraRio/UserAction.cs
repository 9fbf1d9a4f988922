/*
 * Holds the display data and state for one user action, which is a switch or a button. Its
 * subtitle comes from a resource when a resource id is set, and otherwise from plain text.
 */
using CyraNor;

namespace LanraRio
{
	public class UserAction
	{
		public string NameResourceId { get; set; }	// Resource that maps to permanent shown text
		public string SubnameResourceId { get; set; }	// Resource that maps to permanent shown text if it's non blank.  Otherwise displayed text is shown.
		/// <summary>
		/// Returns true only when the id actually differs, so callers can skip a refresh when
		/// nothing changed.
		/// </summary>
		public bool ChangeSubnameResourceId(string subnameResourceId)
		{
			if (SubnameResourceId != subnameResourceId)
			{
				SubnameResourceId = subnameResourceId;
				return true;
			}
			return false;
		}
		string subname;
		public string Subname
		{
			get
			{
				// An empty id falls back to the stored text.
				if (SubnameResourceId != "")
					return CyraNor.Properties.Resources.ResourceManager.GetString(SubnameResourceId);
				return subname;
			}
			set
			{
				subname = value;
			}
		}
		/// <summary>
		/// Compares against the stored text, not the Subname getter, so any resource id is ignored
		/// here.
		/// </summary>
		public bool ChangeSubname(string subname)
		{
			if (this.subname != subname)
			{
				this.subname = subname;
				return true;
			}
			return false;
		}
		public bool Enabled { get; set; }
		public bool Switchable { get; set; }  // Otherwise button
		public bool On { get; set; }
		public UserActionType Type { get; set; }
		public bool IsParent { get; set; }
		public UserActionType ParentType { get; set; }
		public bool RequiresRole { get; set; }
		public RoleName Role { get; set; }
		
		public UserAction()
		{
			Enabled = false;
			IsParent = false;
			ParentType = UserActionType.None;
			RequiresRole = false;
			Switchable = false;
			subname = "";
			SubnameResourceId = "";
		}
	}
}
