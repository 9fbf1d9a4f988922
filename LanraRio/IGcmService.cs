/*
 * Registration contract for a push messaging service, with register, unregister, state check and
 * identifier queries.
 */
namespace LanraRio
{
	public interface IGcmService
	{
		string GetRegistrationId ();

		bool IsRegistered ();

		void Register ();

		void Unregister ();

	}
}
