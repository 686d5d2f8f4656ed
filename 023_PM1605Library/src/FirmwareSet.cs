/*
 * Streams one firmware packet to a device as blk commands of at most 16 bytes each, written as hex
 * text, and checks each reply while updating a percentage through a ref argument. The running byte
 * count is static, so it carries across packets and instances until a new FirmwareSet resets it.
 */
using System.Collections.Generic;
using CmdDevice;
using System;
using DeviceExceptions;

namespace PM1605Library
{
    internal class FirmwareSet : DataRequest
    {
        private static int _gSended;

        public FirmwareSet(IDeviceExchange exchange, string serial)
            : base(exchange, serial)
        {
            _gSended = 0;
        }

        /// <summary>
        /// Example: a 40-byte packet goes out as blocks of 16, 16 and 8 bytes, and only the third
        /// is marked last. With length 1000, 200 bytes sent earlier and cntNext 16, progress is 100
        /// - 784/1000*100 = 21.6, truncated to 21.
        /// </summary>
        public void Send(FirmwareData.Packet packet, UInt32 length, ref int progress)
        {
            const int base16 = 16;
            var cnt16 = 0;
            var cntNext = 0;
            var values = "";
            var first = true;
            var packLength = (UInt32)packet.Data.Count;
            foreach (var d in packet.Data)
            {
                if (values.Length > 0)
                    values += " ";
                values += d.ToString("X2");
                cntNext = cntNext + 1;
                if (cntNext >= packLength || ++cnt16 >= base16)
                {
                    SendBlock(packet.Address, packet.Length, packet.Crc, values, cntNext >= packLength, ref first);
                    cnt16 = 0;
                    values = "";
                    progress = (int)(100 - (length - (_gSended + cntNext)) / (double)length * 100);
                }
            }
            _gSended += cntNext;
        }

        /// <summary>
        /// Only a packet's first block is prefixed with the address and the length as eight hex
        /// digits. The last block gets the two CRC bytes in BitConverter's host byte order, then
        /// pack_end, and a 5000 ms timeout instead of 1000 ms.
        /// </summary>
        private void SendBlock(string packAddress, UInt32 packLength, UInt16 crc, string values, bool last, ref bool first)
        {
            var dataRequest = "blk={";

            if (first) dataRequest += (packAddress + " " + packLength.ToString("X8") + " ");
            first = false;

            dataRequest += values;

            // дописываем CRC
            if (last)
            {
                for (var iCrc8 = 0; iCrc8 < 2; iCrc8++)
                    dataRequest += (" " + BitConverter.GetBytes(crc)[iCrc8].ToString("X2"));
            }
            dataRequest += "}";
            if (last)
                dataRequest += " pack_end";

            var cmd = new DeviceCmd(Serial, dataRequest);

            // When the only connected device is listed under another serial, it is rekeyed to
            // Serial so the exchange below can find it.
            if (!Exchange.DeviceSerials.Contains(Serial) && Exchange.DeviceSerials.Count == 1)
                Exchange.ChangeSerial(Exchange.DeviceSerials[0], Serial);

            byte[] outData;
            var to = last ? 5000 : 1000;
            Exchange.ExchangeData(Serial, cmd.BinaryData, out outData, to);

            var devCmd = new DeviceCmd(Serial, outData);
            if (!devCmd.IsParsed)
                throw new DeviceResponseException();

            devCmd.MakeParameters();
            CheckOnError(devCmd);

            CheckOnValue(devCmd, new Dictionary<string, string> { { "blk", "" } });
        }

    }
}
