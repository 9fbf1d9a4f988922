/*
 * Persists and restores app state through Android shared preferences, and reads a board program
 * image from the app's assets. Each Get method fills fields of the object passed in, falling back
 * to a default when a key is absent. Each Save method writes the same keys through one editor and
 * commits it, so loads and saves mirror each other key by key. Key names come from the objects
 * passed in. AssetManager and SharedPreferences have only setters and must be set before the
 * members that use them are called, and Files returns null until RootFolderPath is assigned.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using CyraNor;

namespace LanraRio
{	
	public class AndroidDataRepository : IDataRepository
	{
		FilesRepository filesRepository;
		AssetManager assetManager;
		ISharedPreferences sharedPreferences;
		
		public IFilesRepository Files {
			get {
				return filesRepository;
			}
		}

		public AssetManager AssetManager {
			set {
				assetManager = value;
			}
		}
		
		public ISharedPreferences SharedPreferences {
			set {
				sharedPreferences = value;
			}
		}
		
		/// <summary>
		/// Each assignment replaces the files repository with a new one rooted at the given path.
		/// </summary>
		public string RootFolderPath {
			set {
				filesRepository = new FilesRepository (value);
			}
		}
		
		public AndroidDataRepository ()
		{
		}
		
		/// <summary>
		/// Copies the whole asset stream into memory and returns its bytes; if the asset cannot be
		/// opened, Open throws and the exception reaches the caller.
		/// </summary>
		public byte[] GetRequiredBoardProgramCode ()
		{
			var fileName = "LanraRioBT.hex";
			using (var stream = assetManager.Open (fileName))
			using (var memoryStream = new MemoryStream ())
			{
				stream.CopyTo (memoryStream);
				return memoryStream.ToArray ();
			}
		}
		
		public void GetAlarmBaseValue (StatusValue statusValue)
		{
			// If the alarm id has no stored float, the value's own DefaultBaseAlarmValue is used.
			statusValue.AlarmBaseValue = sharedPreferences.GetFloat (statusValue.AlarmId, statusValue.DefaultBaseAlarmValue);
		}
		
		public void SaveAlarmBaseValue (StatusValue statusValue)
		{
			// Commit writes the edit to storage synchronously before the method returns.
			var editor = sharedPreferences.Edit ();
			editor.PutFloat (statusValue.AlarmId, statusValue.AlarmBaseValue);
			editor.Commit ();
		}
		
		public void GetBankValueType (ValueBank valueBank)
		{
			// Only a stored key changes the bank; otherwise it keeps the type set by its
			// constructor. A stored -1 marks the bank empty, and any other int becomes its value
			// type.
			if (sharedPreferences.Contains (valueBank.BankId))
			{
				valueBank.SetValueTypeKey (sharedPreferences.GetInt (valueBank.BankId, ValueBank.EmptyValue));
			}
		}
		
		public void SaveBankValueType (ValueBank valueBank)
		{
			var editor = sharedPreferences.Edit ();
			editor.PutInt (valueBank.BankId, valueBank.GetValueTypeKey ());
			editor.Commit ();
		}
		
		public void GetOneAndOnlyBank (ValuesBanksCollection valuesBanksCollection)
		{
			// An absent key yields EmptyOneAndOnlyBankValue, which the collection's setter turns
			// into no selection.
			valuesBanksCollection.OneAndOnlyBankValue = sharedPreferences.GetInt (valuesBanksCollection.OneAndOnlyBankId, valuesBanksCollection.EmptyOneAndOnlyBankValue);
		}
		
		public void SaveOneAndOnlyBank (ValuesBanksCollection valuesBanksCollection)
		{
			var editor = sharedPreferences.Edit ();
			editor.PutInt (valuesBanksCollection.OneAndOnlyBankId, valuesBanksCollection.OneAndOnlyBankValue);
			editor.Commit ();
		}
		
		public void GetConfigurationValues (Configuration configuration)
		{
			// Stored ints are cast straight back to the enums. With nothing stored the defaults
			// are Lambda, kPa, C and Dot, and each calibration coefficient keeps its current
			// value.
			configuration.AfrUnitType = (AfrUnitType)sharedPreferences.GetInt (configuration.AfrUnitTypeId, (int)AfrUnitType.Lambda);
			configuration.PressureUnitType = (PressureUnitType) sharedPreferences.GetInt (configuration.PressureUnitTypeId, (int)PressureUnitType.kPa);
			configuration.TemperatureUnitType = (TemperatureUnitType) sharedPreferences.GetInt (configuration.TemperatureUnitTypeId, (int)TemperatureUnitType.C);
			configuration.DecimalSeparatorType = (DecimalSeparatorType) sharedPreferences.GetInt (configuration.DecimalSeparatorTypeId, (int)DecimalSeparatorType.Dot);
			configuration.LambdaCalibration.A = sharedPreferences.GetFloat (configuration.LambdaCalibrationAId, configuration.LambdaCalibration.A);
			configuration.LambdaCalibration.B = sharedPreferences.GetFloat (configuration.LambdaCalibrationBId, configuration.LambdaCalibration.B);
			// Both toggles count as on when nothing has been stored yet.
			configuration.AutoStartOnlineLocationTurnedOn = sharedPreferences.GetBoolean (configuration.AutoStartOnlineLocationId, true);
			configuration.ChatNotificationsTurnedOn = sharedPreferences.GetBoolean (configuration.ChatNotificationsTurnedOnId, true);
		}
		
		public void SaveConfigurationValues (Configuration configuration)
		{			
			var editor = sharedPreferences.Edit ();
			editor.PutInt (configuration.AfrUnitTypeId, (int)configuration.AfrUnitType);
			editor.PutInt (configuration.PressureUnitTypeId, (int)configuration.PressureUnitType);
			editor.PutInt (configuration.TemperatureUnitTypeId, (int)configuration.TemperatureUnitType);
			editor.PutInt (configuration.DecimalSeparatorTypeId, (int)configuration.DecimalSeparatorType);
			editor.PutFloat (configuration.LambdaCalibrationAId, configuration.LambdaCalibration.A);
			editor.PutFloat (configuration.LambdaCalibrationBId, configuration.LambdaCalibration.B);
			editor.PutBoolean (configuration.AutoStartOnlineLocationId, configuration.AutoStartOnlineLocationTurnedOn);
			editor.PutBoolean (configuration.ChatNotificationsTurnedOnId, configuration.ChatNotificationsTurnedOn);
			editor.Commit ();
		}
		
		public void GetUserRolesAndValidityTimes (UserManager userManager)
		{			
			userManager.User.UserName = sharedPreferences.GetString (userManager.UserNameId, "");
			userManager.User.SavePassword = sharedPreferences.GetBoolean (userManager.SavePasswordId, true);
			
			// An empty stored string means no saved password; any other value is treated as Base64
			// text and decrypted into the user's password.
			var encryptedPassword = sharedPreferences.GetString (userManager.PasswordId, "");
			if (encryptedPassword != "")
			{
				userManager.User.Password = AesAlgorithm.DecryptStringFromBase64String (encryptedPassword);
			} else
			{
				userManager.User.Password = "";
			}
			
			//this is not ordered by role name, but only roles value which should be always correct
			var roles = new List<bool> ();
			foreach (RoleName role in Enum.GetValues (typeof(RoleName)))
			{
				// A role with no stored key counts as not held.
				var hasRole = sharedPreferences.GetBoolean (userManager.GetRoleKey (role), false);
				roles.Add (hasRole);
			}
			userManager.User.Roles = roles.ToArray ();
			
			// A missing time falls back to DateTime.MinValue turned into text, so Parse reads the
			// same ToString format that the save method writes.
			var defaultDateTime = DateTime.MinValue;
			userManager.LastRolesRefreshTime = DateTime.Parse (sharedPreferences.GetString (userManager.LastRolesRefreshTimeId, defaultDateTime.ToString ()));
			userManager.LastRolesValidityCheckTime = DateTime.Parse (sharedPreferences.GetString (userManager.LastRolesValidityCheckTimeId, defaultDateTime.ToString ()));			
		}
		
		public void SaveUserRolesAndValidityTimes (UserManager userManager)
		{				
			var editor = sharedPreferences.Edit ();	
			editor.PutString (userManager.UserNameId, userManager.User.UserName);		
			editor.PutBoolean (userManager.SavePasswordId, userManager.User.SavePassword);
			
			// With SavePassword off an empty string is written, which the loader reads back as no
			// password.
			if (userManager.User.SavePassword)
			{
				editor.PutString (userManager.PasswordId, AesAlgorithm.EncryptStringToBase64String (userManager.User.Password));
			} else
			{
				editor.PutString (userManager.PasswordId, "");
			}
			
			// Position i is cast to RoleName, so each array index must equal that role's numeric
			// enum value, which matches the loader filling the array in enum order.
			for (int i = 0; i < userManager.User.Roles.Length; i++)
			{
				var hasRole = userManager.User.Roles [i];
				var role = (RoleName)i;
				editor.PutBoolean (userManager.GetRoleKey (role), hasRole);
			}
			// Times are stored as ToString text and parsed back with DateTime.Parse on load.
			editor.PutString (userManager.LastRolesRefreshTimeId, userManager.LastRolesRefreshTime.ToString ());
			editor.PutString (userManager.LastRolesValidityCheckTimeId, userManager.LastRolesValidityCheckTime.ToString ());
			
			editor.Commit ();
		}
	}
}
