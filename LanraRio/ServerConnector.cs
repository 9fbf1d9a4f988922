/*
 * Runs a background loop that exchanges this device's status with the server about every 300 ms
 * while the online log or online location feature is on. Each round builds a RemoteDevice from the
 * board, engine values, last location and queued messages, then sends it. It then refreshes the
 * remote device list and passes the sent and received messages to the messages manager. The loop
 * ends when both features are off or the server returns null; the null case also raises Failed.
 * Setters should be assigned before Start, since each round reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LanraRio.LanraRioServerService;
using CyraNor;
using Message = CyraNor.Message;
using RemoteDevice = LanraRio.LanraRioServerService.RemoteDevice;

namespace LanraRio {
    public class ServerConnector {
        private Action failed;
        private bool turnedOn;
        private Board board;
        private OnlineLocationInquirer onlineLocationInquirer;
        private EngineStatusInquirer engineStatusInquirer;
        private Server server;
        private UserManager userManager;
        private OnlineLogManager onlineLogManager;
        private ClientMessagesManager messagesManager;
        private RemoteDevicesManager remoteDevicesManager;

        public event Action Failed {
            add {
                failed += value;
            }
            remove {
                failed -= value;
            }
        }

        private void FireFailed() {
            if(failed != null) {
                failed();
            }
        }

        public Board Board {
            set {
                board = value;
            }
        }

        public OnlineLocationInquirer OnlineLocationInquirer {
            set {
                onlineLocationInquirer = value;
            }
        }

        public EngineStatusInquirer EngineStatusInquirer {
            set {
                engineStatusInquirer = value;
            }
        }

        public Server Server {
            set {
                server = value;
            }
        }

        public UserManager UserManager {
            set {
                userManager = value;
            }
        }

        public OnlineLogManager OnlineLogManager {
            set {
                onlineLogManager = value;
            }
        }

        public ClientMessagesManager MessagesManager {
            set {
                messagesManager = value;
            }
        }

        public RemoteDevicesManager RemoteDevicesManager {
            set {
                remoteDevicesManager = value;
            }
        }

        public ServerConnector() {
            turnedOn = false;
        }

        /// <summary>
        /// Returns true when at least one of the two features is on. For example, with the log off
        /// and the location on, it still returns true.
        /// </summary>
        private bool ExternalConditionsAllowSend() {
            if(onlineLogManager.TurnedOn || onlineLocationInquirer.TurnedOn) {
                return true;
            }
            return false;
        }

        public void Start() {
            lock(this) {
                // Checked under the lock, so repeated Start calls create at most one send thread
                // while turnedOn is true.
                if(!turnedOn && ExternalConditionsAllowSend()) {
                    turnedOn = true;
                    Thread sendThread = new Thread(SendThread);
                    sendThread.Start();
                }
            }
        }

        private void SendThread() {
            // Read without the lock. In this class only the loop itself clears the flag, at one of
            // the two breaks below.
            while(turnedOn) {
                if(!ExternalConditionsAllowSend()) {
                    lock(this) {
                        turnedOn = false;
                    }
                    break;
                }

                RemoteDevice remoteDevice = CreateRemoteDevice();

                // The outgoing messages just packed into the request are converted with
                // WebServiceConverter for Transfer, alongside the incoming ones.
                var messages = WebServiceConverter.Convert(remoteDevice.Messages.ToList());

                var remoteDevices = server.UpdateDeviceStatusAndGetDevices(userManager.User, remoteDevice);
                // A null reply counts as a failed exchange: Failed fires and the loop stops, so a
                // later Start can begin it again.
                if(remoteDevices == null) {
                    FireFailed();
                    lock(this) {
                        turnedOn = false;
                    }
                    break;
                }

                remoteDevicesManager.UpdateDevices(remoteDevices, userManager.User.UserName);
                // GetMyself may return null; that case is covered by the null check below.
                var myself = remoteDevicesManager.GetMyself();
                var messagesForMe = myself != null ? myself.Messages : null;
                // A device with no messages, or no entry for this device, yields null, which is
                // replaced by an empty list so Transfer always receives one.
                if(messagesForMe == null) {
                    messagesForMe = new List<Message>();
                }
                
                messagesManager.Transfer(messages, messagesForMe);
                Thread.Sleep(300);
            }
        }

        private RemoteDevice CreateRemoteDevice() {
            RemoteDevice remoteDevice = new RemoteDevice {
                UserName = userManager.User.UserName,
                State = new LanraRioServerService.DeviceState {
                    KeepClearedDTCOn = board.KeepClearedDTC,
                },
                OnlineLogTurnedOn = onlineLogManager.TurnedOn,
                OnlineLocationTurnedOn = onlineLocationInquirer.TurnedOn
            };
            // Engine data is attached only when the online log is on, and the location only when
            // online location is on; otherwise those members stay unset.
            if(remoteDevice.OnlineLogTurnedOn) {
                remoteDevice.OnlineLog = new LanraRioServerService.OnlineLog {
                    EcuTypeKey = (int)board.EcuType,
                    DataVersionTypeKey = (int)BoardProgram.EngineLogDataVersionType,
                    Data = engineStatusInquirer.GetEngineValuesAnswer()
                };
            }
            if(remoteDevice.OnlineLocationTurnedOn) {
                remoteDevice.Location = WebServiceConverter.Convert(onlineLocationInquirer.GetLastLocation());
            }
            // Queued outgoing messages from the messages manager are packed into every request,
            // whichever features are on.
            remoteDevice.Messages = WebServiceConverter.Convert(messagesManager.GetToSend()).ToArray();
            
            return remoteDevice;
        }
    }
}
