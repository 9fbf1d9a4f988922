/*
 * Pairs a RoleName with a flag telling whether the user is in that role.
 */
namespace CyraNor
{
    public class UserRole
    {
		public RoleName RoleName { get; set; }
		public bool InRole { get; set; }
    }
}
