/*
 * Contract for a board link that connects and disconnects, reports link state and errors through
 * events, and trades a request byte array for a reply of an expected length.
 */
using System;

namespace LanraRio
{
	public interface IBoardConnector
	{
		event Action Connected;

		event Action ConnectionFailed;

		event Action ConnectionLost;

		event Action Disconnected;

		event Action<string> ErrorOccured;

		void Connect ();

		void Disconnect ();

		byte[] SendAndReceiveData (byte[] data, int expectedAnswerLength, int timeout);

		byte[] SendAndReceiveData (byte[] data, int expectedAnswerLength);

		int DefaultTimeout { get; set; }
	}
}
