/*
 * Builds one UserAction per enum value, places each under a section parent by its position in the
 * enum, and marks the parents. Lists are filtered by parent and refreshed from the board,
 * configuration and online services each time they are taken. A tap index goes through the role
 * check, either locally or on the server, before it becomes Run, SelectChild or NoRoleToRun. The
 * model setters subscribe to each model's change events, so any change raises Changed.
 */
using System;
using System.Collections.Generic;
using CyraNor;

namespace LanraRio
{
	/// <summary>
	/// Holds the user actions, one for each UserActionType, with the section parents and their
	/// children, and runs an action only when the user has the role that it requires.
	/// </summary>
	public class UserActionsCollection
	{
		/// <summary>
		/// Unlike the activity's events, these have no default handler, which is why each Fire
		/// method checks for null.
		/// </summary>
		public event Action Changed;
		public event Action<UserAction> Run;
		/// <summary>
		/// The bool reports whether the server made the refusal, as opposed to the local check.
		/// </summary>
		public event Action<UserAction, bool> NoRoleToRun;
		public event Action<UserAction> SelectChild;

		#region String Resources Id

		/// <summary>
		/// An action's name key is this prefix plus the enum name. For example, DealerMode becomes
		/// "ViewUserActionNameDealerMode".
		/// </summary>
		private const string NamePrefix = "ViewUserActionName";
		private const string SwitchableOn = "ViewUserActionSwitchableOn";
		private const string SwitchableOff = "ViewUserActionSwitchableOff";

		#endregion

		private List<UserAction> userActions;

		private UserManager userManager;

		public UserManager UserManager
		{
			set { userManager = value; }
		}

		/// <summary>
		/// Reading the board's state needs the Board setter to have run before a list containing
		/// its actions is taken.
		/// </summary>
		private Board board;

		public Board Board
		{
			set
			{
				board = value;
				// Each of these board changes alters the On state shown for an action, so each one
				// raises Changed.
				board.ScanSpeedChanged += FireChanged;
				board.DealerModeChanged += FireChanged;
				board.KeepClearedDTCChanged += FireChanged;
			}
		}

		private Configuration configuration;

		/// <summary>
		/// Every unit, separator, calibration and setting change is saved, and each save raises
		/// Changed.
		/// </summary>
		public Configuration Configuration
		{
			set
			{
				configuration = value;
				configuration.Changed += FireChanged;
			}
		}

		private OnlineLocationInquirer onlineLocationInquirer;

		public OnlineLocationInquirer OnlineLocationInquirer
		{
			set
			{
				onlineLocationInquirer = value;
				onlineLocationInquirer.Changed += FireChanged;
			}
		}

		private OnlineLogManager onlineLogManager;

		public OnlineLogManager OnlineLogManager
		{
			set
			{
				onlineLogManager = value;
				onlineLogManager.Changed += FireChanged;
			}
		}

		/// <summary>
		/// An action whose type (or whose parent's type) is also a RoleName requires that role.
		/// </summary>
		public UserActionsCollection()
		{
			userActions = new List<UserAction>();
			foreach (UserActionType type in Enum.GetValues(typeof(UserActionType)))
			{
				// None marks the top level in ParentType, so it is not an action itself.
				if (type == UserActionType.None)
					continue;

				var parentType = GetParentType(type);
				RoleName role;
				// A child checks its parent's name. For example, ActivateFuelPump checks
				// "Activations" against RoleName. When parsing fails, role keeps its default and
				// RequiresRole is false.
				var requiresRole = Enum.TryParse((parentType == UserActionType.None ? type : parentType).ToString(), out role);
				userActions.Add(new UserAction
				{
					NameResourceId = NamePrefix + type,
					Enabled = true,
					Type = type,
					ParentType = parentType,
					RequiresRole = requiresRole,
					Role = role,
				});
			}

			// Runs only once every action exists, because parenthood is found by searching the
			// whole list.
			foreach (var userAction in userActions)
				userAction.IsParent = userActions.Exists(a => a.ParentType == userAction.Type);
		}

		/// <summary>
		/// The enum lists each section's children together: Activations, LogCAN and Configuration.
		/// </summary>
		private static UserActionType GetParentType(UserActionType type)
		{
			// Each range relies on the children sitting between these two members in the enum's
			// declaration order.
			if (type >= UserActionType.ActivateFuelPump && type <= UserActionType.ActivateInjector3)
				return UserActionType.Activations;
			if (type >= UserActionType.LogCANMessages && type <= UserActionType.LogAllCAN500)
				return UserActionType.LogCAN;
			if (type >= UserActionType.DecimalSeparator && type <= UserActionType.LambdaCalibration)
				return UserActionType.Configuration;
			return UserActionType.None;
		}

		public List<UserAction> GetUserActionsList()
		{
			return GetUserActions(UserActionType.None);
		}

		public List<UserAction> GetChildrenUserActionsList(UserAction parentUserAction)
		{
			return GetUserActions(parentUserAction.Type);
		}

		/// <summary>
		/// States and subnames are read from the model objects each time a list is taken.
		/// </summary>
		private List<UserAction> GetUserActions(UserActionType parentType)
		{
			// FindAll keeps the constructor's order, so an index into the result matches the
			// view's row position.
			var list = userActions.FindAll(a => a.ParentType == parentType);
			list.ForEach(SetState);
			return list;
		}

		private void SetState(UserAction userAction)
		{
			switch (userAction.Type)
			{
				case UserActionType.OnlineLocation:
					// A switchable action gets its On state plus an on or off subname key.
					SetOn(userAction, onlineLocationInquirer.TurnedOn);
					break;
				case UserActionType.OnlineLog:
					SetOn(userAction, onlineLogManager.TurnedOn);
					break;
				case UserActionType.KeepClearedDTC:
					SetOn(userAction, board.KeepClearedDTC);
					break;
				case UserActionType.DealerMode:
					SetOn(userAction, board.DealerMode);
					break;
				case UserActionType.ScanSpeed:
					SetOn(userAction, board.FastScanSpeed);
					break;
				case UserActionType.AutoStartOnlineLocation:
					SetOn(userAction, configuration.AutoStartOnlineLocationTurnedOn);
					break;
				case UserActionType.ChatNotifications:
					SetOn(userAction, configuration.ChatNotificationsTurnedOn);
					break;
				case UserActionType.DecimalSeparator:
					// These settings show their current choice's name key as the subname.
					userAction.SubnameResourceId = configuration.DecimalSeparator.NameResourceId;
					break;
				case UserActionType.AfrUnit:
					userAction.SubnameResourceId = configuration.AfrUnit.NameResourceId;
					break;
				case UserActionType.PressureUnit:
					userAction.SubnameResourceId = configuration.PressureUnit.NameResourceId;
					break;
				case UserActionType.TemperatureUnit:
					userAction.SubnameResourceId = configuration.TemperatureUnit.NameResourceId;
					break;
				case UserActionType.LambdaCalibration:
					// The lambda calibration has no fixed name, so the formatted value is set
					// directly as the subname.
					userAction.Subname = configuration.LambdaCalibration.GetValueFormatted(configuration);
					break;
			}
		}

		private void SetOn(UserAction userAction, bool on)
		{
			userAction.Switchable = true;
			userAction.On = on;
			userAction.SubnameResourceId = on ? SwitchableOn : SwitchableOff;
		}

		public void RunAction(int index)
		{
			// The index is a position in the top-level list, the same one the activity shows.
			RunAction(GetUserActionsList()[index]);
		}

		public void RunAction(int parentIndex, int childIndex)
		{
			// Rebuilds both lists, so both indexes refer to their current order.
			RunAction(GetChildrenUserActionsList(GetUserActionsList()[parentIndex])[childIndex]);
		}

		/// <summary>
		/// A role known locally runs the action at once. Otherwise the server is asked, and the
		/// callback, on the server thread, decides.
		/// </summary>
		private void RunAction(UserAction userAction)
		{
			// When no role is needed or the user already has it locally, the callback runs at once
			// with inRole true and verifiedWithServer false. Only a missing local role goes to the
			// server.
			if (!userAction.RequiresRole || userManager.UserIsInRole(userAction.Role))
				RunVerifyRoleWithServerCallback(userAction, true, false);
			else
				userManager.VerifyRoleWithServer(userAction.Role,
					(inRole, verifiedWithServer) => RunVerifyRoleWithServerCallback(userAction, inRole, verifiedWithServer));
		}

		private void RunVerifyRoleWithServerCallback(UserAction userAction, bool inRole, bool verifiedWithServer)
		{
			// A refusal wins first. An allowed parent opens its children, and only an allowed leaf
			// runs.
			if (!inRole)
				FireNoRoleToRun(userAction, verifiedWithServer);
			else if (userAction.IsParent)
				FireSelectChild(userAction);
			else
				FireRun(userAction);
		}

		private void FireChanged()
		{
			if (Changed != null)
			{
				Changed();
			}
		}

		private void FireRun(UserAction userAction)
		{
			if (Run != null)
			{
				Run(userAction);
			}
		}

		private void FireNoRoleToRun(UserAction userAction, bool verifiedWithServer)
		{
			if (NoRoleToRun != null)
			{
				NoRoleToRun(userAction, verifiedWithServer);
			}
		}

		private void FireSelectChild(UserAction userAction)
		{
			if (SelectChild != null)
			{
				SelectChild(userAction);
			}
		}
	}
}
