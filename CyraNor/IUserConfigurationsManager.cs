/*
 * Contract for fetching a UserConfiguration by user name.
 */
namespace CyraNor
{
	public  interface IUserConfigurationsManager
	{
		UserConfiguration  GetUserConfiguration(string userName);
	}
}
