/*
 * Holds the on/off state of online logging. Turning on needs the board connected to the ECU and
 * out of dealer mode, the user in the online log role, and an engine values answer; the first
 * failed check raises Failed with an error id, otherwise the state turns on, Changed is raised and
 * the server connector starts. A server connector failure forces it off. Board, user manager,
 * inquirer and connector are injected through setters and must be set before starting.
 */
using System;
using LanraRio;
using CyraNor;

namespace LanraRio
{
    public class OnlineLogManager
    {
        /// <summary>
        /// These strings are message ids, not display text; Failed passes one of them to its
        /// handlers.
        /// </summary>
        private const string ErrorNoRole = "ViewOnlineLogErrorNoRole";
        private const string ErrorBoardNotConnectedWithEcu = "ViewOnlineLogErrorBoardNotConnectedWithEcu";
        private const string ErrorNoEngineData = "ViewOnlineLogErrorNoEngineData";
        private const string ErrorBoardInDealerMode = "ViewOnlineLogErrorBoardInDealerMode";

        private bool turnedOn;
        private Board board;
        private UserManager userManager;
        private EngineStatusInquirer engineStatusInquirer;
        private ServerConnector serverConnector;

        public event Action Changed;
        public event Action<string> Failed;

        public bool TurnedOn
        {
            get
            {
                return turnedOn;
            }
        }

        public Board Board
        {
            set
            {
                board = value;
            }
        }

        public UserManager UserManager
        {
            set
            {
                userManager = value;
            }
        }

        public EngineStatusInquirer EngineStatusInquirer
        {
            set
            {
                engineStatusInquirer = value;
            }
        }

        public ServerConnector ServerConnector
        {
            set
            {
                serverConnector = value;
                serverConnector.Failed += HandleServerConnectorFailed;
            }
        }

        private void HandleServerConnectorFailed()
        {
            Stop();
        }

        public void Switch()
        {
            Switch(false, false);
        }

        public void Start()
        {
            Switch(true, true);
        }

        public void Stop()
        {
            Switch(true, false);
        }

        /// <summary>
        /// Same switching rules as OnlineLocationInquirer: forceSwitch false toggles, otherwise
        /// forceTurnOn picks the only allowed direction. Turning off just clears the flag and
        /// raises Changed; the connector is not stopped here.
        /// </summary>
        private void Switch(bool forceSwitch, bool forceTurnOn)
        {
            lock (this)
            {
                if (!turnedOn && (!forceSwitch || forceSwitch && forceTurnOn))
                {
                    if (CanTurnOn())
                    {
                        turnedOn = true;
                        FireChanged();
                        serverConnector.Start();
                    }
                }
                else if (turnedOn && (!forceSwitch || forceSwitch && !forceTurnOn))
                {
                    turnedOn = false;
                    FireChanged();
                }
            }
        }

        /// <summary>
        /// Checked in this order, stopping at the first failure: a connected board in dealer mode,
        /// for a user without the role, reports only ErrorBoardInDealerMode.
        /// </summary>
        private bool CanTurnOn()
        {
            if (!board.IsConnectedWithEcu)
            {
                FireFailed(ErrorBoardNotConnectedWithEcu);
                return false;
            }

            if (board.DealerMode)
            {
                FireFailed(ErrorBoardInDealerMode);
                return false;
            }

            if (!userManager.UserIsInRole(RoleName.OnlineLog))
            {
                FireFailed(ErrorNoRole);
                return false;
            }

            // A null answer from the inquirer counts as no engine data.
            if (engineStatusInquirer.GetEngineValuesAnswer() == null)
            {
                FireFailed(ErrorNoEngineData);
                return false;
            }

            return true;
        }

        private void FireChanged()
        {
            if (Changed != null)
            {
                Changed();
            }
        }

        private void FireFailed(string errorMessageId)
        {
            if (Failed != null)
            {
                Failed(errorMessageId);
            }
        }
    }
}
