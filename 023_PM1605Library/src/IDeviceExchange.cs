/*
 * Declares a transport that finds devices by serial, exchanges byte buffers with a timeout and
 * closes connections.
 */
using System.Collections.Generic;

namespace PM1605Library
{
	public interface IDeviceExchange
	{
		List<string> FindConnected();
		List<string> DeviceSerials { get; }
		void ChangeSerial( string oldSerial, string newSerial );
		void ExchangeData( string serial, byte[] send, out byte[] recv, int timeout = 1000 );
		void Close( string serial = null );

	}
}
