/*
 * Parses a firmware text file into packets. A line starting with '@' opens a packet whose address
 * is that whole line, and other lines add whitespace-separated hex bytes to it. Each packet is
 * closed at the next '@' line or at end of file. It is then padded to an even byte count and given
 * a CRC and a length that counts the two CRC bytes. DataLength, the sum of those lengths, serves
 * FirmwareSet as the 100% mark for progress.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ExchangeLibrary;

namespace PM1904Library
{
    public class FirmwareData
    {
        public struct Packet
        {
            public string Address;
            public List<byte> Data;
            public UInt16 Crc;
            public uint Length;
        }

        private readonly List<Packet> _data;
        public uint DataLength { get; private set; }

        public FirmwareData(string fileName)
        {
            _data = new List<Packet>();
            var sr = new StreamReader(fileName);
            var packet = new Packet();
            string line;

            while ((line = sr.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank and one-character lines are ignored.
                if (line.Length < 2) continue;
                if (line[0] == '@')
                {
                    MakePacketInfo(ref packet);
                    packet.Address = line;
                    packet.Data = new List<byte>();
                }
                else MakeDataFromLine(line, ref packet.Data);
            }
            MakePacketInfo(ref packet);
            DataLength = CalculateDataLength();
        }

        private uint CalculateDataLength()
        {
            return _data.Aggregate<Packet, uint>(0, (current, packet) => current + packet.Length);
        }

        public bool IsDataReady()
        {
            // At least two packets are required; a file with one packet or none is rejected by
            // UpdateFirmware.
            return _data.Count > 1;
        }

        public IEnumerable<Packet> GetData()
        {
            return _data;
        }

        /// <summary>
        /// Example: "0A 1b FF" adds 0x0A, 0x1B and 0xFF; a token that is not a hex byte makes
        /// byte.Parse throw.
        /// </summary>
        private void MakeDataFromLine(string line, ref List<byte> data)
        {
            var pattern = @"(?<value>\w*)\s*";
            var regex = new Regex(pattern, RegexOptions.IgnoreCase);
            var matches = regex.Matches(line);
            if (matches.Count == 0)
            {
                return;
            }

            for (var i = 0; i < matches.Count; i++)
            {
                var val = matches[i].Result(@"${value}");
                if (val == string.Empty)
                {
                    continue;
                }
                data.Add(byte.Parse(val, NumberStyles.HexNumber));
            }
        }

        /// <summary>
        /// Example: 3 data bytes get 0xFF appended, so Length is 4 + 2 = 6. Packet is a struct, so
        /// nulling Data afterwards affects only the caller's working copy, and the stored copy
        /// keeps its list.
        /// </summary>
        private void MakePacketInfo(ref Packet packet)
        {
            if (packet.Data == null) return;
            if ((packet.Data.Count / 2 * 2) != packet.Data.Count)
            {
                packet.Data.Add(0xff);
            }
            packet.Crc = Crc(packet.Data);
            packet.Length = (uint)packet.Data.Count + 2;
            _data.Add(packet);
            packet.Data = null;
        }

        /// <summary>
        /// CRC over the padded data: starts at 0xFFFF and processes each byte low bit first. After
        /// each shift that drops a 1 it XORs 33800 (0x8408), and it returns the complement.
        /// </summary>
        private static UInt16 Crc(IEnumerable<byte> data)
        {
            Byte[] mask = { 0x01, 0x00, 0x80, 0x84, 0x14 };
            UInt16 lData = 0xFFFF;

            foreach (var b in data)
            {
                lData ^= b;
                for (var j = 0; j < 8; j++)
                {
                    if ((lData & mask[0]) == 0)
                        lData >>= 1;
                    else
                    {
                        lData >>= 1;
                        lData ^= 33800;
                    }
                } 
            }
            return (UInt16)~lData;
        }
    }
}
