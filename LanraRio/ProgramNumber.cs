using System;

namespace LanraRio
{
	/// <summary>
	/// The board program's version, Major.Minor, as the board answers it and the user reads it,
	/// e.g. "0.84".
	/// </summary>
	public class ProgramNumber
	{
		public int Major { get; set; }
		public int Minor { get; set; }
		
		public ProgramNumber ()
		{
		}
		
		public ProgramNumber (int major, int minor)
		{
			Major = major;
			Minor = minor;
		}
		
		public bool IsLessThan (ProgramNumber programNumber)
		{
			return Major < programNumber.Major || (Major == programNumber.Major && Minor < programNumber.Minor);
		}
		
		public override string ToString ()
		{
			return String.Format("{0}.{1:00}", Major, Minor);
		}
	}
}
