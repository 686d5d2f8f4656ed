/*
 * Talks to a detector over an IDeviceExchange channel identified by a serial number. Each public
 * operation builds a CmdDetector from a one-byte command code and the detector Address. Send wraps
 * the command text in a det_cmd={...} frame, exchanges it through Exchange and checks that the
 * reply parses as a DeviceCmd. ParseFromAnswer then turns the reply's list of hex bytes into a
 * CmdResponse. Static helpers build the byte payloads for ROM and RAM requests, and disposing
 * closes the channel for Serial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BrabeRen.DetectorClasses
{    
    public class DetectorExchange : IDetectorExchange
    {
        /// <summary>
        /// Defaults to 1 in the constructor, and every CmdDetector built here carries it.
        /// </summary>
        public byte Address { get; set; }
        protected readonly IDeviceExchange Exchange;
        /// <summary>
        /// Key passed to every Exchange call, including Close on dispose.
        /// </summary>
        protected string Serial;
        public Action<int> OnCommandProcessAction;

        public DetectorExchange(IDeviceExchange exchange, string serial)
        {
            Address = 1;
            Exchange = exchange;
            Serial = serial;
        }

        /// <summary>
        /// Chains to the two-argument constructor, then replaces its default address of 1.
        /// </summary>
        public DetectorExchange(IDeviceExchange exchange, string serial, byte address)
            : this(exchange, serial)
        {
            Address = address;
        }

        #region Commands
        private const string CommandBegin = "det_cmd={";
        private const int MaxFirmwareByte = 0x80;

        public const byte ClearSpectrCmd = 0x41; //'A'
        public const byte GetVersionCmd = 0x49; //'I'
        public const byte GetSpectrCmd = 0x4D; //'M'
        public const byte GetParamsCmd = 0x50; //'P'
        public const byte SetParamsCmd = 0x53; //'S'
        public const byte SetFirmwareCmd = 0x55; //'U'
        public const byte ReadRamCmd = 0x67; //'g'
        public const byte ReadRomCmd = 0x72; //'r'
        public const byte WriteRomCmd = 0x73; //'s'
        public const byte GetTemperTableCmd = 0x74; //'t'                

        /// <summary>
        /// The payload is the count and then the address, each as two bytes in BitConverter's byte
        /// order; e.g. romAddr 0x0010 with count 1 gives 01 00 10 00 on a little-endian machine.
        /// </summary>
        public static byte[] MakeRquestToReadRom(ushort romAddr, ushort count = 1)
        {
            return BitConverter.GetBytes(count).Concat(BitConverter.GetBytes(romAddr)).ToArray();
        }
            
        /// <summary>
        /// The payload is the word count, the start address, then each value's two bytes; e.g.
        /// address 0x0020 with {0x1234} gives 01 00 20 00 34 12 on a little-endian machine.
        /// </summary>
        public static byte[] MakeRquestToWriteRom(ushort romAddr, ushort[] romValues)
        {
            return BitConverter.GetBytes((ushort)romValues.Count()).Concat(BitConverter.GetBytes(romAddr)).
                Concat(romValues.SelectMany(x => BitConverter.GetBytes(x))).ToArray();
        }

        public static byte[] MakeRquestToReadRam(uint ramAddr)
        {
            return BitConverter.GetBytes(ramAddr);
        }        

        /// <summary>
        /// Reads pairs of bytes as words, so the length must be even: with an odd length the last
        /// ToUInt16 runs past the array and throws. An empty array gives an empty list.
        /// </summary>
        public static IEnumerable<ushort> ConvertBytesToWords(byte[] arrData)
        {
            var lstWords = new List<ushort>();
            for (var i = 0; i < arrData.Length; i += 2)
            {
                lstWords.Add(BitConverter.ToUInt16(arrData, i));
            }

            return lstWords;
        }
        #endregion Command Section

        #region IDetectorExchange
        /// <summary>
        /// The serial argument is ignored; the version comes from the same info request that
        /// GetDetectorInfo sends.
        /// </summary>
        public string GetDetectorVersion(string serial = null)
        {
            var detectorInfo = GetDetectorInfo();
            return detectorInfo.Version; 
        }
        
        public DetectorInfo GetDetectorInfo(string serial = null)
        {
            var cmdRes = SendCommandByCode(GetVersionCmd);            
            var detectorInfo = (DetectorInfo)cmdRes.Data;
            // A null result means the reply could not be turned into detector info.
            if (detectorInfo == null)
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            Console.WriteLine("Version: {0} {1}Temperature= {2} {1}THreshold1={3}{1}", detectorInfo.Version, Environment.NewLine, detectorInfo.Temperature, detectorInfo.ThresholdChannel1);           
            return detectorInfo;
        }

        public DetectorParams GetDetectorParams(string serial = null)
        {
            var cmdRes = SendCommandByCode(GetParamsCmd);
            var currentParams = (DetectorParams)cmdRes.Data;
            if (currentParams == null)
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            return currentParams;
        }

        public void SetDetectorParams(string serial, DetectorParams paramsScToSet)
        {
            // The current block is read and merged with the new settings, then written back.
            var bytes = SendCommandByCode(GetParamsCmd).Data;
            if (bytes == null)
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            SendCommandByCode(SetParamsCmd, paramsScToSet | bytes);
        }

        public void UpdateDetectorFirmware(string serial, string firmwareFile)
        {            
        }
        #endregion IDetectorExchange

        #region Sending commands
        private CmdResponse SendCommandByCode(byte command)
        {                        
            var cmd = new CmdDetector(command, Address);
            return Send(cmd);                         
        }

        private CmdResponse SendCommandByCode(byte command, byte[] data)
        {            
            var cmd = new CmdDetector(command, Address, data);
            return Send(cmd);
        }

        /// <summary>
        /// Any reply that fails either the DeviceCmd parse or ParseFromAnswer throws
        /// DeviceResponseError, so callers only ever receive parsed responses. No timeout is
        /// passed, so the interface default applies.
        /// </summary>
        private CmdResponse Send(CmdDetector cmd)
        {
            var cmdFromDetector = CommandBegin + cmd.ToString() + "}";
            var deviceCommand = new DeviceCmd(Serial, cmdFromDetector);           
            byte[] bufferToRead;
            Exchange.ExchangeData(Serial, deviceCommand.BinaryData, out bufferToRead);
            var deviceResponse = new DeviceCmd(Serial, bufferToRead);
            
            if (!deviceResponse.IsParsed)
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);
            
            var cmdResponse = ParseFromAnswer(deviceResponse.StringData);
            if (cmdResponse == null || !cmdResponse.IsParsed)
                throw new DeviceExchangeException(ErrorId.DeviceResponseError);          
            return cmdResponse;            
        }

        public static CmdResponse ParseFromAnswer(string stringData)
        {
            CmdResponse cmdResponse = null;
            try
            {
                // Expects text such as "mode=name blk= {..}": two name=value pairs, where the
                // second value runs up to the first NUL or the end of the string. Only that value
                // is used.
                var regAnswer = new Regex(@"^(?<mmode>\w*)=(?<modename>\w*)\s*(?<mblk>\w*)=\s*(?<data>[^\0]+?)(?:\0|\z)", RegexOptions.IgnoreCase);
                var m = regAnswer.Match(stringData);
                // Result throws on a failed match, and the catch below turns that, like any
                // conversion error, into null.
                string data = m.Result("${data}");
                cmdResponse = ConvertToCmdResponse(data);
            }
            catch (Exception)
            {
                return null;
            }

            return cmdResponse;
        }

        public static CmdResponse ConvertToCmdResponse(string dataFromAnswer)
        {
            // Braces, commas and spaces are stripped only at the ends, then each token is read as
            // hex; e.g. "{0A,1F}" gives bytes 0x0A and 0x1F. A token that isn't a hex byte throws
            // once ToArray forces the Select.
            var trimResponse = dataFromAnswer.Trim(new char[] { ' ', ',', '{', '}' });
            string[] numbers = trimResponse.Split(new char[] { ',', ' ' });
            var lstBytes = numbers.Select(x => System.Convert.ToByte(x, 16));
            return new CmdResponse(lstBytes.ToArray());
        }
        #endregion Sending commands

        #region Dispose Members        
        public void Dispose()
        {
            Dispose(true);
            // Cleanup has already run, so the finalizer does not need to.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The channel is closed only on an explicit Dispose; the finalizer path skips it, because
        /// other managed objects may already have been finalized by then.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing) 
                return;
            Exchange.Close(Serial);
        }

        ~DetectorExchange()
        {
            Dispose(false);
        }
        #endregion //Dispose Members
    }
}
