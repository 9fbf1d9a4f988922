/*
 * Extends the board connector contract with Bluetooth notifications for missing or disabled
 * Bluetooth and device scanning.
 */
using System;

namespace LanraRio
{
	public interface IBoardBluetoothConnector : IBoardConnector
	{
		event Action BluetoothIsNotAvailable;

		event Action BluetoothIsNotEnabled;

		event Action BluetoothScanForDevice;
	}
}
