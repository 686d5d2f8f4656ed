/*
 * Builds a binary command frame for a detector and renders it as hex text. The frame is the start
 * byte 0x55, then a length byte holding the frame size minus one, the command code, the detector
 * address, an optional payload and a final CRC byte. The constructors allocate the array and
 * FillInitData writes the header. The payload is copied after the header, and GetCrc fills the
 * last byte, so the CRC step must come last. CmdResponse parses replies with the same layout and
 * CRC.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrabeRen.DetectorClasses
{
    public class CmdDetector
    {
        // Стартовый байт команды
        private const byte Bof = 0x55; // 'U'
        // Длина заголовка
        protected const byte HeaderLength = 0x04;
        // Базовая длина команды. Нужно для обработки команд с такими данными позволит правильно
        // записать поле длины
        protected const byte BaseLength = 0x05;

        public byte CmdCode { get; protected set; }

        // Определяет номер детектора, к которому обращена. 
        // Так же, это номер, которым ответит детектор
        protected byte DetAddress { private get; set; }
        protected byte[] _data;
        public byte[] Data
        {
            get
            {
                return _data;
            }
        }

        /// <summary>
        /// Leaves _data null so a subclass can fill the fields from received bytes.
        /// </summary>
        protected CmdDetector()
        {
        }

        // Конструктор команды, без входных параметров
        public CmdDetector(byte cmdCode, byte address)
        {
            _data = new byte[BaseLength];

            FillInitData(ref _data, cmdCode, address, (byte)Data.Length);

            Data[Data.Length - 1] = GetCrc(Data);
        }

        // Конструктор команды, содержащей массив байтов
        public CmdDetector(byte cmdCode, byte address, byte[] data)
        {
            
            byte length = BaseLength;

            if(data != null)
            {
                length += (byte)data.Length;
            }

            _data = new byte[length];
            // A 3-byte payload gives an 8-byte frame with 7 in the length byte; FillInitData
            // returns 4, the index where the payload starts.
            int startPos = FillInitData(ref _data, cmdCode, address, (byte)Data.Length);

            if(data != null)
            {
                Array.Copy(data, 0, _data, startPos, data.Length);
            }
            Data[Data.Length - 1] = GetCrc(Data);
        }
            
        private int FillInitData(ref byte[] data, byte cmdCode, byte address, byte nLength)
        {
            CmdCode             = cmdCode;
            DetAddress          = address;
            Data[0]             = Bof;
            Data[1]             = (byte)(nLength - 1);
            Data[2]             = cmdCode;
            Data[3]             = DetAddress;
            return 4;
        }

        /// <summary>
        /// Bitwise reflected CRC-8 with polynomial 0x8C over every element except the last, which
        /// is the CRC slot itself.
        /// </summary>
        protected static byte GetCrc(IList<byte> data)
        {
            byte number = 0;
            for (int i = 0; i < data.Count - 1; i++)
            {
                number ^= data[i];

                for (int j = 0; j < 8; j++)
                {
                    if ((number & 0x01) == 0)
                    {
                        number >>= 1;
                    }
                    else
                    {
                        number >>= 1;
                        number ^= 0x8c;
                    }
                }
            }
            return number;
        }

        public override string ToString()
        {
            // Each byte becomes two hex digits plus a space, so 0x55 and 0x04 give "55 04 " with a
            // trailing space.
            return Data.Aggregate(string.Empty,
                                       (current, data) => String.Format("{0}{1} ", current, data.ToString("X2")));
        }
    }
}
