/*
 * Parses a detector reply out of a raw receive buffer. It finds the first 0xAA byte and reads the
 * frame length from the byte after it. It then checks that at least 5 bytes follow the start, that
 * the length is at least 4, that the whole frame fits in the buffer and that its CRC matches. Only
 * then does it take the command code, address and payload. Any failure, including a null buffer,
 * is caught and only leaves IsParsed false.
 */
using System;
using System.Linq;

namespace BrabeRen.DetectorClasses
{
    /// <summary>
    /// Класс потомок от CmdDetector. Переопределяет конструктор, для приема ответа детектора.
    /// </summary>
    public class CmdResponse : CmdDetector
    {
         // Отвечающий байт команды
        private const byte Bof              = 0xAA;
        public bool IsParsed { get; private set; }

        public CmdResponse(byte[] data)
        {
            try
            {
                int nPosStart = Array.IndexOf(data, Bof);
                if (nPosStart < 0)
                    throw new Exception();

                if (nPosStart + BaseLength > data.Length) // данных не достаточно для разбора пакета
                    throw new Exception();

                int length = data[nPosStart + 1] + 1;

                if (length < HeaderLength) // проверка на минимальную длину пакета
                    throw new Exception();

                if (nPosStart + length > data.Length) // проверка на корректность максимальной длины
                    throw new Exception();

                var responseData = new byte[length];
                Array.Copy(data, nPosStart, responseData, 0, length);

                if (!CheckCrc(responseData))
                    throw new Exception();

                CmdCode = responseData[2];
                DetAddress = responseData[3];

                // Header and CRC take 5 bytes, so a 7-byte frame (length byte 6) yields a 2-byte
                // payload copied from index 4; with no payload, Data stays null.
                var dataLength = length - BaseLength;
                if (dataLength > 0)
                {
                    _data = new byte[dataLength];
                    Array.Copy(responseData, HeaderLength, Data, 0, dataLength);
                }

                IsParsed = true;
            }
            catch (Exception)
            {
                IsParsed = false;
            }
        }

        private static bool CheckCrc(System.Collections.Generic.IList<byte> data)
        {
            return GetCrc(data) == data.Last();
        }
    }
}
