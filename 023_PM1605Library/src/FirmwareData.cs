/*
 * Loads a firmware image from a text file in which a line starting with '@' opens a packet and the
 * lines after it hold hex byte tokens. A packet is closed when the next '@' line or the end of the
 * file is reached. Closing pads it to an even byte count, computes a CRC-16 and sets a length that
 * counts the two CRC bytes. DataLength sums those lengths once, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace PM1605Library
{
	public class FirmwareData
	{

		public struct Packet
		{
			public string Address;
			public List<byte> Data;
			public ushort Crc;
			public UInt32 Length;
		}

		private readonly List<Packet> _data;
		public UInt32 DataLength { get; private set; }

		public FirmwareData( string fileName )
		{
			_data = new List<Packet>();
			var h = new StreamReader( fileName );
			var p = new Packet();
			string s;
			while((s = h.ReadLine()) != null )
			{
				s = s.Trim();
				if( s.Length < 2 ) 
					continue;
				if( s[0] == '@' )
				{
					// Closes the previous packet; on the first '@' it does nothing, because Data
					// is still null.
					MakePacketInfo( ref p );
					p.Address = s;
					p.Data = new List<byte>();
				}
				else
				{
					MakeDataFromLine( s, ref p.Data );
				}
			}
			MakePacketInfo( ref p );
			DataLength = CalculateDataLength();
		}

		private UInt32 CalculateDataLength()
		{
			return _data.Aggregate( 0U, ( current, packet ) => current + packet.Length );
		}

		public bool IsDataReady()
		{
			return _data.Count > 1;
		}

		public IEnumerable<Packet> GetData()
		{
			return _data;
		}

		private void MakeDataFromLine( string line, ref List<byte> data )
		{
			// Each word is parsed as one hex byte, so "0A FF 3" adds 0x0A, 0xFF and 0x03; a token
			// above FF throws OverflowException.
			var re = new Regex( @"(?<value>\w*)\s*", RegexOptions.IgnoreCase );
			var matches = re.Matches( line );
			if( matches.Count == 0 )
				return;
			for( var i = 0; i < matches.Count; i++ )
			{
				var s = matches[i].Result( "${value}" );
				if( s == string.Empty ) 
					continue;
				data.Add( byte.Parse( s, NumberStyles.HexNumber, CultureInfo.CurrentCulture ) );
			}
		}


		private void MakePacketInfo( ref Packet packet )
		{
			if( packet.Data == null )
				return;
			// Odd counts are padded with 0xFF, so 5 bytes become 6 and the length becomes 8.
			if( packet.Data.Count / 2 * 2 != packet.Data.Count )
				packet.Data.Add( 0xff );
			packet.Crc = Crc( packet.Data );
			packet.Length = (UInt32)packet.Data.Count + 2;
			_data.Add( packet );
			// Packet is a struct, so the list keeps its own copy; clearing Data marks the caller's
			// packet as closed, so a later call does not add it again.
			packet.Data = null;
		}

		private static ushort Crc( IEnumerable<byte> data )
		{
			// Reflected CRC-16 with polynomial 0x8408, start value 0xFFFF and a final complement.
			ushort crc = 0xffff;
			foreach( var b in data )
			{
				crc ^= b;
				for( var j = 0; j < 8; j++ )
				{
					if( ( crc & 1 ) == 0 )
						crc >>= 1;
					else
					{
						crc >>= 1;
						crc ^= 0x8408;
					}
				}
			}
			return (ushort)~crc;
		}
	}
}
