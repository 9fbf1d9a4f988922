/*
 * Storage contract for board and app settings. Every Get method except GetRequiredBoardProgramCode
 * returns void, takes the object it works on, and has a Save counterpart taking the same type. Log
 * files are reached through Files.
 */
using CyraNor;

namespace LanraRio
{
	public interface IDataRepository
	{
		byte[] GetRequiredBoardProgramCode ();

		void GetAlarmBaseValue (StatusValue statusValue);

		void SaveAlarmBaseValue (StatusValue statusValue);

		void GetBankValueType (ValueBank valueBank);

		void SaveBankValueType (ValueBank valueBank);

		void GetOneAndOnlyBank (ValuesBanksCollection valuesBanksCollection);

		void SaveOneAndOnlyBank (ValuesBanksCollection valuesBanksCollection);

		void GetConfigurationValues (Configuration configuration);

		void SaveConfigurationValues (Configuration configuration);

		IFilesRepository Files { get; }

		void GetUserRolesAndValidityTimes (UserManager userManager);

		void SaveUserRolesAndValidityTimes (UserManager userManager);
	}
}
