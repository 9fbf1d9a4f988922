/*
 * Manages a Bluetooth serial link to the paired device whose name equals DeviceName, and offers a
 * blocking request/response call over it. Connect checks the adapter, finds the paired device and
 * starts a connection thread. Once the socket connects, a listening thread reads replies while
 * SendAndReceiveData writes a request and waits for the answer. Two AutoResetEvents coordinate
 * these threads: sendQueue admits one request at a time, and receiveQueue carries each completed
 * reply from the listener to the waiting sender. State moves from Disconnected to Connecting to
 * Connected, and results are reported through the events.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.Bluetooth;
using Java.IO;
using Java.Util;

namespace LanraRio {
    public class BoardBluetoothConnector : IBoardBluetoothConnector, IBoardConnector {
        private const string BluetoothServiceUUID = "00001101-0000-1000-8000-00805F9B34FB";
        private Action connected;
        private Action connectionFailed;
        private Action connectionLost;
        private Action disconnected;
        private Action bluetoothIsNotAvailable;
        private Action bluetoothIsNotEnabled;
        private Action bluetoothScanForDevice;
        private Action<string> errorOccured;
        private BluetoothAdapter bluetoothAdapter;
        private BoardConnectorState state;
        private BluetoothDevice device;
        private BluetoothSocket socket;
        private Stream connectionInputStream;
        private Stream connectionOutputStream;
        /// <summary>
        /// Written by SendAndReceiveData before each request and read by the listening thread to
        /// decide when a reply is complete.
        /// </summary>
        private int expectedNumberOfBytesToReceive;
        /// <summary>
        /// Holds the last complete reply, set by the listening thread just before it signals
        /// receiveQueue.
        /// </summary>
        private byte[] receivedData;
        private EventWaitHandle sendQueue;
        private EventWaitHandle receiveQueue;

        public event Action Connected {
            add {
                connected += value;
            }
            remove {
                connected -= value;
            }
        }

        public event Action ConnectionFailed {
            add {
                connectionFailed += value;
            }
            remove {
                connectionFailed -= value;
            }
        }

        public event Action ConnectionLost {
            add {
                connectionLost += value;
            }
            remove {
                connectionLost -= value;
            }
        }

        public event Action Disconnected {
            add {
                disconnected += value;
            }
            remove {
                disconnected -= value;
            }
        }

        public event Action BluetoothIsNotAvailable {
            add {
                bluetoothIsNotAvailable += value;
            }
            remove {
                bluetoothIsNotAvailable -= value;
            }
        }

        public event Action BluetoothIsNotEnabled {
            add {
                bluetoothIsNotEnabled += value;
            }
            remove {
                bluetoothIsNotEnabled -= value;
            }
        }

        public event Action BluetoothScanForDevice {
            add {
                bluetoothScanForDevice += value;
            }
            remove {
                bluetoothScanForDevice -= value;
            }
        }

        public event Action<string> ErrorOccured {
            add {
                errorOccured += value;
            }
            remove {
                errorOccured -= value;
            }
        }

        public BluetoothAdapter BluetoothAdapter {
            set {
                bluetoothAdapter = value;
            }
        }

        /// <summary>
        /// Timeout in milliseconds, used by the two-argument SendAndReceiveData for the wait on
        /// receiveQueue.
        /// </summary>
        public int DefaultTimeout {
            get;
            set;
        }

        public string DeviceName {
            get;
            set;
        }

        public BoardBluetoothConnector() {
            state = BoardConnectorState.Disconnected;
            // sendQueue starts signaled so the first request passes at once; receiveQueue stays
            // unsignaled until a reply arrives.
            sendQueue = new AutoResetEvent(true);
            receiveQueue = new AutoResetEvent(false);
        }

        public void Connect() {
            if(state == BoardConnectorState.Connected) {
                return;
            }

            if(bluetoothAdapter == null) {
                if(bluetoothIsNotAvailable != null) {
                    bluetoothIsNotAvailable();
                }
                return;
            }

            if(!bluetoothAdapter.IsEnabled) {
                if(bluetoothIsNotEnabled != null) {
                    bluetoothIsNotEnabled();
                }
                return;
            }

            // Takes the first bonded device whose Name exactly equals DeviceName. Discovery is
            // cancelled whether or not one was found.
            GetDeviceFromPairedDevices();
            CancelDiscovery();
            // With no matching paired device, BluetoothScanForDevice fires and the state is left
            // unchanged.
            if(device == null) {
                if(bluetoothScanForDevice != null) {
                    bluetoothScanForDevice();
                }
            } else {
                ConnectWithDevice();
            }
        }

        private void GetDeviceFromPairedDevices() {
            device = bluetoothAdapter.BondedDevices.FirstOrDefault(d => d.Name == DeviceName);
        }

        public void CancelDiscovery() {
            if(bluetoothAdapter.IsDiscovering) {
                bluetoothAdapter.CancelDiscovery();
            }
        }

        /// <summary>
        /// Synchronized locks on the instance, so this method and ConnectedWithDevice never run at
        /// the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void ConnectWithDevice() {
            CancelDiscovery();
            // A pending attempt is torn down first. The first Disconnect closes its socket and
            // streams and fires Disconnected. The second call then finds the state Disconnected
            // and the socket null and returns early, so Disconnected fires once.
            if(state == BoardConnectorState.Connecting) {
                StopMakeConnectionThread();
                StopListeningThread();
            }
            state = BoardConnectorState.Connecting;
            Thread makeConnectionThread = new Thread(MakeConnectionThread);
            makeConnectionThread.Start();
        }

        private void StopMakeConnectionThread() {
            Disconnect();
        }

        private void StopListeningThread() {
            Disconnect();
        }

        private void MakeConnectionThread() {
            BluetoothSocket tmp = null;
            try {
                Java.Util.UUID.FromString(BluetoothServiceUUID);
                // Calls the Java method createRfcommSocket(int) on the device through JNI with
                // argument 1. The returned local reference is wrapped as a BluetoothSocket that
                // takes ownership of it.
                var createRfcommMethodId = Android.Runtime.JNIEnv.GetMethodID(device.Class.Handle, "createRfcommSocket", "(I)Landroid/bluetooth/BluetoothSocket;");
                var jobject = Android.Runtime.JNIEnv.CallObjectMethod(device.Handle, createRfcommMethodId, new Android.Runtime.JValue(1));
                tmp = Java.Lang.Object.GetObject<BluetoothSocket>(jobject, Android.Runtime.JniHandleOwnership.TransferLocalRef);
            } catch(Java.IO.IOException e) {
                FireErrorOccured(e.Message);
                SetConnectionFailed();
                return;
            }
            // Assigned before the blocking Connect, so a Disconnect made meanwhile can close this
            // socket.
            socket = tmp;
            
            try {
                socket.Connect();
            } catch(Java.IO.IOException e) {
                FireErrorOccured(e.Message);
                SetConnectionFailed();
                try {
                    if(socket != null) {
                        socket.Close();
                        socket.Dispose();
                        socket = null;
                    }
                }catch(Java.IO.IOException ex) {
                	FireErrorOccured(ex.Message);
                }
                return;
            }

            ConnectedWithDevice();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void ConnectedWithDevice() {
            Stream tmpIn = null;
            Stream tmpOut = null;
            try {
                tmpIn = socket.InputStream;
                tmpOut = socket.OutputStream;
            } catch(Java.IO.IOException e) {
            	FireErrorOccured(e.Message);
                SetConnectionFailed();
                return;
            } catch(Exception) {
                SetConnectionFailed();
                return;
            }
            connectionInputStream = tmpIn;
            connectionOutputStream = tmpOut;
            Thread reading = new Thread(ListeningThread);
            reading.Start();
            // Connected fires only after a 1000 ms pause following the start of the reader thread,
            // once both streams are assigned.
            Thread.Sleep(1000);
            SetConnected();
        }

        private void ListeningThread() {
            while(true) {
                byte[] buffer = new byte[1024];
                int bytes;
                int numberOfReceivedBytes = 0;
                try {
                    do {
                        // Example: with 1500 bytes expected, the first Read into the 1024-byte
                        // buffer may return 600. The buffer is then regrown to 1500 with those 600
                        // bytes kept, and the next Read asks for the remaining 900.
                        bytes = connectionInputStream.Read(buffer, numberOfReceivedBytes, buffer.Length - numberOfReceivedBytes);
                        numberOfReceivedBytes += bytes;

                        if(buffer.Length < expectedNumberOfBytesToReceive) {
                            byte[] copy = new byte[numberOfReceivedBytes];
                            Array.Copy(buffer, copy, numberOfReceivedBytes);
                            buffer = new byte[expectedNumberOfBytesToReceive];
                            Array.Copy(copy, buffer, numberOfReceivedBytes);
                        }
                    } while (numberOfReceivedBytes < expectedNumberOfBytesToReceive);
                    byte[] received = new byte[numberOfReceivedBytes];
                    Array.Copy(buffer, received, numberOfReceivedBytes);
                    DataReceived(received);
                } catch(Java.IO.IOException e) {
                    if(state == BoardConnectorState.Connected) {
                        FireErrorOccured(e.Message);
                        SetConnectionLost();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Idempotent: returning early when already Disconnected with the socket released also
        /// keeps the Disconnected event from firing twice.
        /// </summary>
        public void Disconnect() {
            if(state == BoardConnectorState.Disconnected && socket == null) {
                return;
            }

            // The state is set before the streams close, so the listening thread's resulting
            // IOException sees Disconnected and does not report a lost connection.
            state = BoardConnectorState.Disconnected;
            try {
                if(connectionInputStream != null) {
                    try {
                        connectionInputStream.Close();
                        // Both the wrapper stream and the socket's own stream are closed. Any
                        // failure is ignored so that cleanup of the rest continues.
                        socket.InputStream.Close();
                        socket.InputStream.Dispose();
                    } catch {
                    }
                    connectionInputStream = null;
                }
                if(connectionOutputStream != null) {
                    try {
                        connectionOutputStream.Close();
                        socket.OutputStream.Close();
                        socket.OutputStream.Dispose();
                    } catch {
                    }
                    connectionOutputStream = null;
                }
                if(socket != null) {
                    socket.Close();
                    socket.Dispose();
                    socket = null;
                }
            } catch(Java.IO.IOException e) {
                FireErrorOccured(e.Message);
            }
            // Fires even when closing the socket threw, because that IOException is caught above.
            FireDisconnected();
        }

        public byte[] SendAndReceiveData (byte[] data, int expectedAnswerLength) {
            return SendAndReceiveData (data, expectedAnswerLength, DefaultTimeout);
        }

        public byte[] SendAndReceiveData(byte[] dataToSend, int expectedAnswerLength, int responseTimeout) {
            try {
                // Waits until no other request is in progress, which makes callers take turns.
                sendQueue.WaitOne();
                if(state != BoardConnectorState.Connected) {
                    // The finally block still releases sendQueue on this early return.
                    return null;
                }

                try {
                    // Set before the write, so the listener knows the reply length before any
                    // answer bytes arrive.
                    expectedNumberOfBytesToReceive = expectedAnswerLength;
                    connectionOutputStream.Write(dataToSend, 0, dataToSend.Length);
                } catch(Java.IO.IOException e) {
                    FireErrorOccured(e.Message);
                    SetConnectionLost();
                    return null;
                }
                
                // On timeout the link is dropped through Disconnect and null is returned.
                bool received = receiveQueue.WaitOne(responseTimeout);
                if(!received) {
                    Disconnect();
                    return null;
                }
                
                return receivedData;
            } finally {
                sendQueue.Set();
            }
        }

        private void FireErrorOccured(string errorMessage) {
            if(errorOccured != null) {
                errorOccured(errorMessage);
            }
        }

        private void SetConnectionLost() {
            // The state is set before ConnectionLost fires. Because Disconnect's early return also
            // requires a null socket, the cleanup below still runs.
            state = BoardConnectorState.Disconnected;
            if(connectionLost != null) {
                connectionLost();
            }
            // The lost link's streams and socket are released, and Disconnected follows.
            Disconnect();
        }

        private void SetConnectionFailed() {
            state = BoardConnectorState.Disconnected;
            if(connectionFailed != null) {
                connectionFailed();
            }
        }

        private void SetConnected() {
            state = BoardConnectorState.Connected;
            if(connected != null) {
                connected();
            }
        }

        /// <summary>
        /// Hands the reply to the sender blocked in SendAndReceiveData and releases it.
        /// </summary>
        private void DataReceived(byte[] receivedData) {
            this.receivedData = receivedData;
            receiveQueue.Set();
        }

        private void FireDisconnected() {
            if(disconnected != null) {
                disconnected();
            }
        }
    }
}
