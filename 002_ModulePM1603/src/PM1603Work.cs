using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.IO;

using IrDA;
using RDTShared;
using RDTShared.Utils;
using RDTShared.Properties;

namespace Module_PM1603
{
	/// <summary>
	/// Класс, выполняющий основную работу с пд PM1603.
	/// </summary>
	public class PM1603Work
	{
		//перменные для подключения и обмена с IrDa
		private const int CTimeOut = 5000;						//таймаут выполнения установления подключения к прибору, в мс
		readonly IrDAdrv _Irda;									//объект, обеспечивающий связь с ИК адаптером

		//Переменные для хранения статусного слова устройства. Поскольку для PM1603 большинство установок параметров
		//пользователем осуществляется именно через установку битов в статусном слове, потребуется "много" обменов
		//по протоколу для установки параметров. Чтобы сократить количество обменов с прибором, используется следующий
		//трюк: при запросе параметров наш модуль запоминает статусное слово в соответствующей переменной и запрещает
		//прямые обращения к нему. То есть, при установке параметров модуль при каждом изменении параметра только меняет
		//соответсвующий бит в сохраненном слове. Только перед окончанием процесса установки параметроы слово записывается
		//в прибор. Таким образом мы экономим кучу обменов.
		int _StatusWord;										
		bool _StatusQueryMode;
		bool _StatusWordChanged;

		readonly CultureInfo culture;							//язык для формирования локализованных сообщений.

		//Массив "вопросов" для дозиметра. Первый элемент массива - "вопрос", второй - "правильный ответ"
		readonly Dictionary<string, byte[]> _DevComm = new Dictionary<string, byte[]>();

		string _LogFileName = "";													//логфайл, в котором отсылаются все посылаемые в устройство команды и приходящие из устройства ответы


		public PM1603Work(CultureInfo Culture)
		{
			culture = Culture;
			try
			{
				_Irda = IrDAdrv.GetIrDAdrv();
				_Irda.OnWriteLogFile += AddLog;
			}
			catch (Exception)
			{
				_Irda = null;
			}

			SetCommands();
		}

		public bool isIrComm
		{
			set { _Irda.irComm = value; }
		}

		private void SetCommands()
		{
			_DevComm["Ok"] = new byte[] { 0xA0, 0x00, 0x05, 0xB2 }; 
			_DevComm["Ok1"] = new byte[] { 0xA0, 0x00, 0x0C, 0x72, 0x00, 0x09 };
			_DevComm["Ok2"] = new byte[] { 0xA0, 0x00, 0x08, 0xF2 };
			_DevComm["Ok3"] = new byte[] { 0xA0, 0x00, 0x03 };
			_DevComm["Ok4"] = new byte[] { 0xA0, 0x00, 0x08, 0x72, 0x00, 0x05 };

            _DevComm["GetDeviceID"] = new byte[] { 0x83, 0x00, 0x05, 0xB1, 0x01 };
			_DevComm["GetModeJob"] = new byte[] { 0x83, 0x00, 0x05, 0xB1, 0x05 };
			_DevComm["SetModeJob"] = new byte[] { 0x82, 0x00, 0x0A, 0xB1, 0x05, 0x72, 0x00, 0x05, 0x00, 0x00 }; 

			_DevComm["GetFloat"] = new byte[] { 0x83, 0x00, 0x05, 0xB1, 0x00 };
			_DevComm["SetFloat"] = new byte[] { 0x82, 0x00, 0x0A, 0xB1, 0x00, 0xF2, 0x00, 0x00, 0x00, 0x00 };

			_DevComm["GetByte"] = new byte[] { 0x83, 0x00, 0x05, 0xB1, 0x00 };
			_DevComm["SetByte"] = new byte[] { 0x82, 0x00, 0x07, 0xB1, 0x00, 0xB2, 0x00 };			//7й - value
			
			_DevComm["GetWord"] = new byte[] { 0x83, 0x00, 0x05, 0xB1, 0x00 };
			_DevComm["SetWord"] = new byte[] { 0x82, 0x00, 0x0A, 0xB1, 0x00, 0x72, 0x00, 0x05, 0x00, 0x00 };		//8й,9й - value

			_DevComm["GetTime"] = new byte[] { 0x83, 0x00, 0x05, 0xB1, 0x11 };
			_DevComm["SetTime"] = new byte[] { 0x82, 0x00, 0x0A, 0xB1, 0x11, 0xF2, 0x00, 0x00, 0x00, 0x00 };	//4й, 5й, 6й, 7й - value 

			_DevComm["GetDataM"] = new byte[] { 0x83, 0x00, 0x05, 0xB1, 0x01 };

			_DevComm["GetHistory"] = new byte[] { 0x83, 0x00, 0x05, 0xB1, 0x40 };
			_DevComm["DelHistory"] = new byte[] { 0x82, 0x00, 0x05, 0xB1, 0x42 };
			_DevComm["OkHistory"] = new byte[] { 0x90, 0x00, 0x36, 0x72, 0x00 };//2й - количество следующих байт
			_DevComm["GetHistoryNext"] = new byte[] { 0x83, 0x00, 0x03 };

			_DevComm["SendCommand"] = new byte[] { 0x82, 0x00, 0x05, 0xB1, 0x00 };		//4й - команда
		}

		/// <summary>
		/// Установка связи с дозиметром (однократно). Подключение должно производиться перед каждой операцией, т.к. после выполнения
		/// операции связь автоматом отключается драйвером.
		/// </summary>
		private void Connect()
		{
			//проверяем передачу ифнормации в ИК порт
			if ((_Irda == null) || (!_Irda.Connect(false)))
				throw new Exception(Resources.ResourceManager.GetString("ConnectionIsNotInitialized", culture));
		}

		/// <summary>
		/// Установка наименования лог-файла для записи всех подаваемых в устройтсво инструкций.
		/// </summary>
		/// <param name="name">наименование лог-файла</param>
		private void SetLogFileName(string name)
		{
			string strLogPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Galraro\\PersonalDoseTracker\\Logs\\";
			try
			{
				if (!Directory.Exists(strLogPath))
					Directory.CreateDirectory(strLogPath);

				string strLogFile = strLogPath + name;
				if (File.Exists(strLogFile))
					File.Delete(strLogFile);
				_LogFileName = strLogFile;
			}
			catch { }
		}

		/// <summary>
		/// Заносит в лог копию посылаемой в пд инструкции
		/// </summary>
		/// <param name="text">Содержимое инструкции</param>
		private void AddLog(string text)
		{
			if (_LogFileName == "") return;

			string data = DateTime.Now.ToString("[dd-MM-yyyy HH:mm:ss] > ") + text + "\r\n";
			try
			{
				File.AppendAllText(_LogFileName, data);
			}
			catch (Exception) { }
		}



		
		/// <summary>
		/// Функция, обеспечивающая получение серийного и дат выпуска ПД из массива байт.
		/// </summary>
		/// <param name="b">Массив байтов.</param>
		/// <returns>Серийный номер устроства.</returns>
		private static int GetSerial(byte[] b)
		{
			// Serial digits are BCD: byte 9 gives the top two decimal digits, byte 6 the middle,
			// byte 7 the lowest. Example: b[9]=0x12, b[6]=0x34, b[7]=0x56 gives 123456.
			int serial = (Bin2Dec(b[7]) + (Bin2Dec(b[6]) * 100) + (Bin2Dec(b[9]) * 10000));
			return serial;
		}

		private static DateTime GetDate(byte[] b)
		{
			// Year and month are BCD too; year is counted from 2000, the day is always the 1st.
			int year = Bin2Dec(b[8]) + 2000;
			int mon = Bin2Dec(b[10]);
			// An unusable month falls back to the current time instead of throwing.
			if (mon < 1 || mon > 12)
				return DateTime.Now;
			return new DateTime(year, mon, 1);
		}

		private static int Bin2Dec(byte b)
		{
			// Decodes one packed BCD byte, e.g. 0x47 gives 4*10+7 = 47. Nibbles above 9 are not
			// rejected.
			return (((b & 0xF0) >> 4) * 10) + (b & 0x0F);
		}
		
		/// <summary>
		/// Получение параметров ПД
		/// </summary>
		public DeviceInfo DevInfo
		{
			get	
			{
				var info = new DeviceInfo();

				byte[] request = _DevComm["GetDeviceID"];
				Connect();						//установка связи
				byte[] reply;
				if (!_Irda.transfer(request, out reply)) 
                    throw new Exception(Resources.ResourceManager.GetString("CantGetDeviceNumber", culture));

				// The reply must begin with the Ok1 prefix before the serial and date bytes are
				// read from fixed offsets.
				if (!CheckResult(reply, "Ok1"))
                    throw new Exception(Resources.ResourceManager.GetString("CantGetDeviceNumber", culture));

				info.SerialNumber = GetSerial(reply);
				if (info.SerialNumber == -1)
                    throw new Exception(Resources.ResourceManager.GetString("CantGetDeviceNumber", culture));

				info.ManufacturedDate = GetDate(reply);

				// The firmware field is filled with the name the IrDA driver reported for the
				// device.
				info.FirmwareVersion = _Irda.DeviceName;

				return info;
			}

		}

		/// <summary>
		/// Функция, предназначенная для преобразования массива из 4-х байт в число типа double (так представляет свои данные PM1603).
		/// </summary>
		/// <param name="buff">Массив байт.</param>
		/// <param name="beg">Позиция первого байта массива, который следует принять во внимание.</param>
		/// <returns>Число типа double, полученное из массива байт.</returns>
		private static double ByteToDouble(byte[] buff, int beg)
		{
			byte[] b;
			//меняем байты местами
			b = new byte[] { buff[beg + 1], buff[beg], buff[beg + 3], buff[beg + 2] };
			if (b[0] == 0 && b[1] == 0 && b[2] == 0 && b[3] == 0)
				return 0;
			//расчитываем mantissa. 
			double value = ((b[1] & 0x7F) + b[2] / 256D + b[3] / 65536D) / 128D + 1;
			//поправка с учетом exponent
			if (b[0] != 0)
				value *= Math.Pow(2, b[0] - 128);

			//если первый бит байта 1 - число отрицательное
			if (b[1] > 128)
					value = -value;
			
			//округляем
			return Math.Round(value, 14); 
		}

		
		/// <summary>
		/// Перевод числа типа double во внутренний для PM1603 формат (массив байт).
		/// </summary>
		/// <param name="d">Перводимое число.</param>
		/// <param name="buff">Массив байтов. Перводимое double будет записзано в массив в позиции beg.</param>
		/// <param name="beg">Позиция, с которой следует записывать содержимое перводимого double.</param>
		/// <returns>Результат записи.</returns>
		private static bool DoubleToByte(double d, byte[] buff, int beg)
		{
			byte counter, signbyte, firstbyte;
			// The scratch array is sized by beg, so callers must pass beg >= 4; WriteFloat passes
			// 6.
			byte[] b = new byte[beg];
			double value = d;
			
			//обнуление всех битов
			for (counter = 0; counter < 4; counter++)
			{
				buff[beg + counter] = 0;
				b[counter] = 0;
			}
			// Zero is sent as four zero bytes, which ByteToDouble reads back as exactly 0.
			if (value == 0)
				return true;

			if (value < 0)
			{
				value *= -1;
				signbyte = 0x80;
			}
			else
			{
				signbyte = 0x00;
			}

			if (value > 1)
				firstbyte = 0x00;
			else
				firstbyte = 0x01;

			byte binMask = 0x80;
			double decMask = 1.0;
			byte curByte = 0;
			byte curBit = 2;
			byte bitCounter = 1;
			
			// Normalises value into [1, 2) while counting shifts in curByte; the count becomes the
			// exponent distance from the bias 0x80.
			while (value >= 2)
			{
				curByte++;
				value /= 2;
			}

			while (value < 1)
			{
				curByte++;
				value *= 2;
			}
			
			// Drops the implied leading 1; only the fractional mantissa is stored.
			value--;

			// Builds up to 24 mantissa bits from the top down, starting in b[1]; decMask halves
			// each step so bit k weighs 2^-k of the fraction.
			for (counter = 1; counter <= 24; counter++)
			{
				if (value > decMask)
				{
					b[curBit - 1] = (byte)(b[curBit - 1] + binMask);
					value -= decMask;
				}
				if (value == decMask)
				{
					b[curBit - 1] = (byte)(b[curBit - 1] + binMask);
					break;
				}
				binMask /= 2;
				decMask /= 2;
				bitCounter++;
				// After 8 bits the mask moves to the next byte, filling b[1], then b[2], then
				// b[3].
				if (bitCounter == 9)
				{
					bitCounter = 1;
					curBit++;
					binMask = 0x80;
				}
			}

			// Values not above 1 were multiplied up, so the exponent sits below the bias; larger
			// values were divided, so it sits above. Example: 3.0 needs one halving, giving 0x81.
			if (firstbyte == 1)
				b[0] = (byte)(0x80 - curByte);
			else
				b[0] = (byte)(0x80 | curByte);

			b[1] = (byte)(b[1] | signbyte);

			// Written back in the device's swapped pair order, the mirror of the swap in
			// ByteToDouble.
			buff[beg] = b[1];
			buff[beg + 1] = b[0];
			buff[beg + 2] = b[3];
			buff[beg + 3] = b[2];

			return true;
		}

		/// <summary>
		/// Получение int-a из массива байт.
		/// </summary>
		/// <param name="b">Массив байт.</param>
		/// <param name="beg">Позиция, начиная с которой необходимо анализировать данные.</param>
		/// <returns>Содержимое двух байт массива.</returns>
		private static int GetWord(byte[] b, int beg)
		{
			// Little-endian: low byte first, so bytes 0x05, 0x01 give 0x0105 = 261.
			int val = b[beg] + (b[beg + 1] * 0x100);
			return val;
		}

		/// <summary>
		/// Функция, обеспечивающая запись значения типа int в массив байт по правилам, применяемым в PM1603.
		/// </summary>
		/// <param name="val">Переводимое значение.</param>
		/// <param name="b">Массив данных, в который будет произведена запись.</param>
		/// <param name="beg">Позиция, с которой будет записано переводимое значение.</param>
		/// <returns>Результат записи.</returns>
		private static bool SetWord(int val, ref byte[] b, int beg)
		{
			// Only the low 16 bits are kept; larger values wrap.
			b[beg] = (byte)(val % 0x100);					//нижние 8 бит числа
			b[beg + 1] = (byte)(val / 0x100);				//оставшиеся 8 бит числа
			return true;
		}

		/// <summary>
		/// Чтение из пд float-а по заданному адресу.
		/// </summary>
		/// <param name="addr">Адрес регистра, из которого следует считать float.</param>
		/// <returns>Считанный из указанного регистра float.</returns>
		private double ReadFloat(byte addr)
		{
			byte[] request = _DevComm["GetFloat"];
			// Request templates in _DevComm are shared arrays and are patched in place, so the
			// register byte must be written before every send; leftovers from the previous call
			// stay otherwise.
			request[4] = addr;
			Connect();
			byte[] reply;
			if (!_Irda.transfer(request, out reply)) 
				throw new Exception();

			if (!CheckResult(reply, "Ok2")) 
				throw new Exception();
			// The float starts at byte 4, right after the four-byte Ok2 prefix.
			return ByteToDouble(reply, 4);
		}

		/// <summary>
		/// Записать в пд float по заданному адресу.
		/// </summary>
		/// <param name="addr">Адрес регистра, который следует изменить.</param>
		/// <param name="value">Записываемое значение.</param>
		private void WriteFloat(byte addr, double value)
		{
			byte[] request = _DevComm["SetFloat"];
			request[4] = addr;
			if (!DoubleToByte(value, request, 6)) 
				throw new Exception();
			Connect();
			byte[] reply;
			if (!_Irda.transfer(request, out reply)) 
				throw new Exception();
			if (!CheckResult(reply, "Ok3")) 
				throw new Exception();
		}

		/// <summary>
		/// Считать текущую дату и время из дозиметра.
		/// </summary>
		/// <returns>Текущая дата и время в дозиметре. В случае ошибки - null.</returns>
		private DateTime? ReadDateTime()
		{
			var request = _DevComm["GetTime"];
			Connect();
			DateTime dt;
			try
			{
				byte[] reply;
				if (!_Irda.transfer(request, out reply)) 
					throw new Exception();
				if (!CheckResult(reply, "Ok2")) 
					throw new Exception();

				// Seconds since 2000-01-01 UTC in four little-endian bytes 4..7, e.g. 0x3C,0,0,0
				// gives one minute past midnight.
				long sec = ((((reply[7] * 0x100 + reply[6]) * 0x100) + reply[5]) * 0x100) + reply[4];
				dt = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(sec);
			}
			catch
			{
				throw new Exception(Resources.ResourceManager.GetString("UnableToSetDeviceConfigurationParameter", culture)); 
			}
			// The device clock is UTC; callers get local time.
			return dt.ToLocalTime();
		}

		/// <summary>
		/// Записать дату и время в дозиметр.
		/// </summary>
		/// <param name="value">Дата и время.</param>
		private void WriteDateTime(DateTime value)
		{
			var request = _DevComm["SetTime"];
			Connect();
			try
			{
				// Value must already be UTC, matching the device epoch; callers convert before
				// calling. Negative results (before 2000) are not handled.
				long sec = (long)(value - new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
				// Writes the count little-endian into bytes 6..9, the mirror of ReadDateTime.
				for (int i = 0; i < 4; i++, sec /= 0x100)
				{
					request[6 + i] = (byte) (sec % 0x100);
				}

				byte[] reply;
				int rsLen;
				if (!_Irda.transfer(request, request.Length, out reply, out rsLen)) 
					throw new Exception();
				if (!CheckResult(reply, "Ok3")) 
					throw new Exception();
			}
			catch
			{
				throw new Exception(Resources.ResourceManager.GetString("UnableToSetDeviceDatetime", culture));
			}
		}

		/// <summary>
		/// Использование кнопки дозиметра.
		/// </summary>
		/// <param name="command">Кнопка дозиметра, бедня жертва которой будет применена.</param>
		/// <returns>Результат нажатия на кнопку.</returns>
		private bool SendCommand(byte command)
		{
			var request = _DevComm["SendCommand"];
			// Byte 4 of the SendCommand template carries the command code; it persists in the
			// shared array until the next call.
			request[4] = command;

			Connect();
			byte[] reply;
			int rsLen;
			if (!_Irda.transfer(request, request.Length, out reply, out rsLen)) 
				return false;
			return CheckResult(reply, "Ok3");
		}

		/// <summary>
		/// Получение статусного слова, формируемого доз. Если запрос осуществляется через этот
		/// параметр - межет производиться непосредственное обращение к ПД. Если же запрос осуществляется
		/// напрямую, когда _statusQuerryMode = true - берется значения из соответствующей переменной.
		/// </summary>
		private int StatusWord
		{
			// In query mode the cached word is returned without a device exchange; otherwise every
			// read costs one exchange.
			get { return _StatusQueryMode ? _StatusWord : ReadStatus(); }
			set
			{
				if (_StatusQueryMode)
				{
					// In query mode writes only mark the cache dirty; the device sees them when
					// StatusQueryMode is switched off.
					_StatusWord = value;
					_StatusWordChanged = true;
				}
				else
					WriteStatus(value);
			}
		}

		/// <summary>
		/// Включение/выключение режима однократного обращения для запросов параметров ПД. Если 
		/// включен режим запроса параметров, текущее значение сохраняется в локальной переменной 
		/// и целостность переменной on PM1603 контролируется unit-ом.
		/// </summary>
		public bool StatusQueryMode
		{
			get { return _StatusQueryMode; }
			set
			{
				// Re-enabling does not reread, and disabling twice does not write twice.
				if (value == _StatusQueryMode)
					return;

				if (value)
				{			//включение режима
					// Cache is filled from the device once so the following bit changes work on
					// its current value.
					_StatusWord = ReadStatus();
					_StatusWordChanged = false;
				}
				else
				{		//отключение режима
					if (_StatusWordChanged)
						WriteStatus(StatusWord);
					_StatusWordChanged = false;
				}

				_StatusQueryMode = value;
			}
		}

		/// <summary>
		/// Чтение статусного слова, хранящегося в регистре 0х05 PM1603
		/// </summary>
		/// <returns>Считанное значение.</returns>
		private int ReadStatus()
		{
			return ReadWord(0x05);
		}

		/// <summary>
		/// Запись статусного слова, xранящегося в регистре 0х05 PM1603.
		/// </summary>
		/// <param name="val">Записываемое значение.</param>
		private void WriteStatus(int val)
		{
			WriteWord(0x05, val);
		}

		/// <summary>
		/// Чтение бита статусного слова, хранящегося в регистре 0х05 PM1603.
		/// </summary>
		/// <param name="bit">Позиция читаемого после в статусном слове.</param>
		/// <returns>Результат чтения.</returns>
		private bool ReadStatusBit(int bit)
		{
			int mask = 1 << bit;
			int status = StatusWord;
			if ((status & mask) == 0) return false;
			else return true;
		}

		/// <summary>
		/// Запись бита статусного слова, хранящегося в регистре 0х05 PM1603
		/// </summary>
		/// <param name="val">Записываемое значение.</param>
		/// <param name="bit">Позиция записываемого бита в статусном слове.</param>
		private void WriteStatusBit(bool val, int bit)
		{
			int mask = 1 << bit;
			int status = StatusWord;
			if (!val) 
			{ // clr bit
				// Inverts within 16 bits so the cleared mask keeps only the status word's low 16
				// bits.
				mask ^= 0xFFFF;
				status &= mask;
			}
			else 
				status |= mask;		// set bit

			// Each change outside query mode costs a read and a write exchange.
			StatusWord = status;
		}

		/// <summary>
		/// Чтение слова (2 байта) из PM1603 по заданному адресу.
		/// </summary>
		/// <param name="addr">Адрес регистра, из которого производится чтение.</param>
		/// <returns>Считанное значение.</returns>
		private int ReadWord(byte addr)
		{
			Connect();
			byte[] request = _DevComm["GetWord"];
			request[4] = addr;
			byte[] reply;
			if (!_Irda.transfer(request, out reply)) 
				throw new Exception();
			if (!CheckResult(reply, "Ok4")) 
				throw new Exception();
			// The word follows the six-byte Ok4 prefix.
			return GetWord(reply, 6);
		}


		/// <summary>
		/// Запись слова (2 байта) в PM1603 по заданному адресу.
		/// </summary>
		/// <param name="addr">Адрес регистра, в который производится запись.</param>
		/// <param name="val">Записываемое значение.</param>
		private void WriteWord(byte addr, int val)
		{
			Connect();
			byte[] request = _DevComm["SetWord"];
			request[4] = addr;
			if (!SetWord(val, ref request, 8)) 
				throw new Exception();
			byte[] reply;
			if (!_Irda.transfer(request, out reply)) 
				throw new Exception();
			if (!CheckResult(reply, "Ok3")) 
				throw new Exception();
		}

		/// <summary>
		/// Чтение байта из PM1603 по заданному адресу.
		/// </summary>
		/// <param name="addr">Адрес, по которому требуется считать байт.</param>
		/// <returns> Считанный из указанного регистра байт.</returns>
		private byte ReadByte(byte addr)
		{
			Connect();
			byte[] request = _DevComm["GetByte"];
			request[4] = addr;
			byte[] reply;
			if (!_Irda.transfer(request, out reply )) 
				throw new Exception();
			if (!CheckResult(reply, "Ok")) 
				throw new Exception();
			// The byte value is at index 4, after the Ok prefix, so the reply's fourth prefix byte
			// must be 0xB2.
			return reply[4];
		}

		/// <summary>
		/// Запись байта в PM1603 по заданному адресу.
		/// </summary>
		/// <param name="addr">Адрес, по которому требовуется записать байт.</param>
		/// <param name="val">Записываемое значение.</param>
		private void WriteByte(byte addr, byte val)
		{
			Connect();
			byte[] request = _DevComm["SetByte"];
			request[4] = addr;
			request[6] = val;
			byte[] reply;
			if (!_Irda.transfer(request, out reply)) 
				throw new Exception();
			if (!CheckResult(reply, "Ok3")) 
				throw new Exception();
		}

		/// <summary>
		/// Чтение бита байта, хранящегося по заданному адресу в PM1603.
		/// </summary>
		/// <param name="addr">Адрес ячейки памяти, в которой содержится читаемый байт.</param>
		/// <param name="bit">Позиция читаемого бита в байте.</param>
		/// <returns>Результат чтения.</returns>
		private bool ReadBit(byte addr, int bit)
		{
			// While a bit query is open for this address, reads come from the cached byte without
			// a device exchange.
			byte v = QueryBits.ContainsKey(addr) ? QueryBits[addr].State  : ReadByte(addr);
			return (v & (1 << bit)) > 0;
		}

		/// <summary>
		/// Запись бита байта, хранящегося по заданному адресу в PM1603.
		/// </summary>
		/// <param name="addr">Адрес ячейки памяти, в которой содержится записываемый байт.</param>
		/// <param name="bit">Позиция записываемого в байт бита.</param>
		/// <param name="value">Записываемое значение.</param>
		private void WriteBit(byte addr, int bit, bool value)
		{
			if (QueryBits.ContainsKey(addr))
			{
				// While a bit query is open, changes stay in the cache until EndBitQuery writes
				// them.
				QueryBits[addr].SetBit(bit, value);
				return;
			}
			//read byte
			byte v = ReadByte(addr);
			//set or clear bit
			if (value) v |= (byte)(1 << bit);
			else v &= (byte)(1 << bit ^ 0xFF);
			//write byte
			WriteByte(addr, v);
		}

		/// <summary>
		/// Open bit queries keyed by register address; present only between StartBitQuery and
		/// EndBitQuery.
		/// </summary>
		private readonly Dictionary<int, BitWiseValue<byte>> QueryBits = new Dictionary<int, BitWiseValue<byte>>();

		/// <summary>
		/// Начало обращения, запрашивающего множество записей, хранящихся в одном и том же регистре.
		/// </summary>
		/// <param name="address">Адрес, содержимое бита котоого требуется запросить.</param>
		public void StartBitQuery(byte address)
		{
			// Starting again for the same address discards the earlier cache and any pending
			// changes.
			QueryBits[address] = new BitWiseValue<byte>(ReadByte(address));
		}

		/// <summary>
		/// Окончание обращения, запрашивающего множество записей, хранящихся в одном и том же регистре.
		/// </summary>
		/// <param name="address">Адрес, содержимое которого требуется изменить.</param>
		public void EndBitQuery(byte address)
		{
			// EndBitQuery without a matching StartBitQuery is an ordering error.
			if (!QueryBits.ContainsKey(address))
				throw new Exception("Wrong query end operation order!");
			var bits = QueryBits[address];
				// The byte is reread so bits not touched during the query keep the device's
				// current state when merged.
				byte vnew = bits.GetValue(ReadByte(address));
				WriteByte(address, vnew);
				QueryBits.Remove(address);
		}

		/// <summary>
		/// Запрос любого параметра, считываемого в устройстве.
		/// </summary>
		/// <param name="param">Запрашиваемый параметр.</param>
		/// <returns>Запрашиваемое значение параметра.</returns>
		public object GetDeviceParam(ConfigureParams param)
		{
			object r;
			try
			{
				switch (param)
				{
					case ConfigureParams.DoseRateTh1:
						// The device stores thresholds scaled down by 100000; the module works in
						// units 100000 times larger, matching the division in SetDeviceParam.
						r = ReadFloat(0x21) * 100000;
						break;
					case ConfigureParams.DoseRateTh2:
						r = ReadFloat(0x22) * 100000;
						break;
					case ConfigureParams.DoseTh1:
						r = ReadFloat(0x32) * 100000;
						break;
					case ConfigureParams.DoseTh2:
						r = ReadFloat(0x33) * 100000;
						break;
					case ConfigureParams.DateTime:
						r = ReadDateTime();
						break;
					case ConfigureParams.Voltage:
						r = ReadWord(0x02);
						break;
					case ConfigureParams.Rate:
						r = ReadFloat(0xA3) * 100000;
						break;
					case ConfigureParams.Dose:
						r = ReadFloat(0x37) * 100000;
						break;
					case ConfigureParams.Units:
						r = ReadStatusBit(0x07);
						break;
					case ConfigureParams.HistoryType:	//1 => sampling of hystory, 0 => only changes
						// The stored bit is inverted: bit 0x0A set means change-only history, so
						// true here means periodic sampling.
						r = !ReadStatusBit(0x0A);
						break;
					case ConfigureParams.HistoryWriteDose:
						r = ReadStatusBit(0x09);
						break;
					case ConfigureParams.HistoryWriteRate:
						r = ReadStatusBit(0x08);
						break;
					case ConfigureParams.SoundRateAlarm:
						r = ReadStatusBit(0x00);
						break;
					case ConfigureParams.SoundDoseAlarm:
						r = ReadStatusBit(0x01);
						break;
					case ConfigureParams.HistoryStep:
						r = ReadWord(0x98);		//sampling step of hystory in seconds
						break;
					case ConfigureParams.IndicationDE:
						r = ReadBit(0x97, 0x1);
						break;
					case ConfigureParams.IndicationDER:
						r = ReadBit(0x97, 0x0);
						break;
					case ConfigureParams.IndicationSN:
						r = ReadBit(0x97, 0x2);
						break;
					case ConfigureParams.IndicationAlarmClock:
						r = ReadBit(0x97, 0x4);
						break;
					case ConfigureParams.IndicationTimer:
						r = ReadBit(0x97, 0x5);
						break;
					case ConfigureParams.IndicationStopWatch:
						r = ReadBit(0x97, 0x6);
						break;
					case ConfigureParams.IndicationCalendar:
						r = ReadBit(0x97, 0x7);
						break;
					case ConfigureParams.DERIndicationValue:
						r = ReadBit(0x99, 0x0);
						break;
					case ConfigureParams.DERIndicationTh1:
						r = ReadBit(0x99, 0x1);
						break;
					case ConfigureParams.DERIndicationTh2:
						r = ReadBit(0x99, 0x2);
						break;
					case ConfigureParams.DERIndicationStat:
						r = ReadBit(0xA8, 0x0);
						break;
					case ConfigureParams.DERIndicationTime:
						r = ReadBit(0xA8, 0x2);
						break;
					case ConfigureParams.DERIndicationOff:
						r = ReadBit(0xA8, 0x1);
						break;
					case ConfigureParams.DEIndicationValue:
						r = ReadBit(0xA7, 0x0);
						break;
					case ConfigureParams.DEIndicationTh1:
						r = ReadBit(0xA7, 0x1);
						break;
					case ConfigureParams.DEIndicationTh2:
						r = ReadBit(0xA7, 0x2);
						break;
					case ConfigureParams.DEIndicationReset:
						r = ReadBit(0xA7, 0x3);
						break;
					case ConfigureParams.DEIndicationAccTime:
						r = ReadBit(0xA9, 0x0);
						break;
					case ConfigureParams.DEIndicationTime:
						r = ReadBit(0xA9, 0x3);
						break;
					case ConfigureParams.DEIndicationOff:
						r = ReadBit(0xA9, 0x2);
						break;
					case ConfigureParams.EnableResetDose:
						r = ReadStatusBit(0x03);
						break;
					// Parameters not handled by this device return null.
					default:
						r = null;
						break;
				}
			}
			catch (Exception e)
			{
				// Internal helpers throw exceptions with an empty message; only those get the
				// generic localized text, while messages already set are passed on.
				if (e.Message == "")
					throw new Exception(Resources.ResourceManager.GetString("UnableToGetDeviceConfigurationParameter", culture));
				throw;
			}
			return r;
		}

		/// <summary>
		/// Установка значения любого параметра, хранящегося в устройстве.
		/// </summary>
		/// <param name="param">Изменяемый параметр.</param>
		/// <param name="value">Величина, на которую изменится параметр.</param>
		public void SetDeviceParam(ConfigureParams param, object value)
		{
			try
			{
				switch (param)
				{
					case ConfigureParams.DoseRateTh1:
						WriteFloat(0x21, Convert.ToDouble(value) / 100000);
						break;
					case ConfigureParams.DoseRateTh2:
						WriteFloat(0x22, Convert.ToDouble(value) / 100000);
						break;
					case ConfigureParams.DoseTh1:
						WriteFloat(0x32, Convert.ToDouble(value) / 100000);
						break;
					case ConfigureParams.DoseTh2:
						WriteFloat(0x33, Convert.ToDouble(value) / 100000);
						break;
					case ConfigureParams.DateTime:
						WriteDateTime(((DateTime)value).ToUniversalTime());
						break;
					case ConfigureParams.Units:
						WriteStatusBit((bool)value, 0x07);
						break;
					case ConfigureParams.HistoryType:	//1 => sampling of hystory, 0 => only changes
						WriteStatusBit(!(bool)value, 0x0A);
						break;
					case ConfigureParams.HistoryWriteDose:
						WriteStatusBit((bool)value, 0x09);
						break;
					case ConfigureParams.HistoryWriteRate:
						WriteStatusBit((bool)value, 0x08);
						break;
					case ConfigureParams.SoundRateAlarm:
						WriteStatusBit((bool)value, 0x00);
						break;
					case ConfigureParams.SoundDoseAlarm:
						WriteStatusBit((bool)value, 0x01);
						break;
					case ConfigureParams.HistoryStep:
						// Convert.ToInt16 throws for steps above 32767 seconds.
						WriteWord(0x98, Convert.ToInt16(value)); //sampling step of history in seconds
						break;
					case ConfigureParams.IndicationDE:
						WriteBit(0x97, 0x1, (bool)value);
						break;
					case ConfigureParams.IndicationDER:
						WriteBit(0x97, 0x0, (bool)value);
						break;
					case ConfigureParams.IndicationSN:
						WriteBit(0x97, 0x2, (bool)value);
						break;
					case ConfigureParams.IndicationAlarmClock:
						WriteBit(0x97, 0x4, (bool)value);
						break;
					case ConfigureParams.IndicationTimer:
						WriteBit(0x97, 0x5, (bool)value);
						break;
					case ConfigureParams.IndicationStopWatch:
						WriteBit(0x97, 0x6, (bool)value);
						break;
					case ConfigureParams.IndicationCalendar:
						WriteBit(0x97, 0x7, (bool)value);
						break;
					case ConfigureParams.DERIndicationValue:
						// The passed value is ignored; this bit is always set.
						WriteBit(0x99, 0x0, true);
						break;
					case ConfigureParams.DERIndicationTh1:
						WriteBit(0x99, 0x1, (bool)value);
						break;
					case ConfigureParams.DERIndicationTh2:
						WriteBit(0x99, 0x2, (bool)value);
						break;
					case ConfigureParams.DERIndicationStat:
						// These registers act as one-of selectors: a true value writes the whole
						// byte to a single flag, false writes nothing.
						if ((bool)value) WriteByte(0xA8, 0x1);
						break;
					case ConfigureParams.DERIndicationOff:
						if ((bool)value) WriteByte(0xA8, 0x2);
						break;
					case ConfigureParams.DERIndicationTime:
						if ((bool)value) WriteByte(0xA8, 0x4);
						break;
					case ConfigureParams.DEIndicationValue:
						WriteBit(0xA7, 0x0, true);
						break;
					case ConfigureParams.DEIndicationTh1:
						WriteBit(0xA7, 0x1, (bool)value);
						break;
					case ConfigureParams.DEIndicationTh2:
						WriteBit(0xA7, 0x2, (bool)value);
						break;
					case ConfigureParams.DEIndicationReset:
						WriteBit(0xA7, 0x3, (bool)value);
						break;
					case ConfigureParams.DEIndicationAccTime:
						if ((bool)value) WriteByte(0xA9, 0x1);
						break;
					case ConfigureParams.DEIndicationOff:
						if ((bool)value) WriteByte(0xA9, 0x4);
						break;
					case ConfigureParams.DEIndicationTime:
						if ((bool)value) WriteByte(0xA9, 0x8);
						break;
					case ConfigureParams.EnableResetDose:
						WriteStatusBit((bool)value, 0x03);
						break;
				}
			}
			catch (Exception e)
			{
				if (e.Message == "")
					throw new Exception(Resources.ResourceManager.GetString("UnableToSetDeviceConfigurationParameter", culture));
				throw;
			}
		}

		/// <summary>
		/// Получение и установка времени в дозиметре.
		/// </summary>
		public DateTime DeviceTime
		{
			// A read failure throws; the fallback to local time applies only when null is
			// returned.
			get { return ReadDateTime() ?? DateTime.Now; }
			set { WriteDateTime(value.ToUniversalTime()); }
		}

		private static HistoryRecord GenRate(double rate, DateTime dt)
		{
			return new HistoryRecord
			{
				Value = rate,
				Type = (int) DeviceRecords.DoseRate,
				ValueUnits = (int) DeviceUnits.SievertPerHour,
				Channel = (int) DeviceChannels.Standard,
				DateTime = dt
			};
		}

		private static HistoryRecord GenDoseDelta(double dose, ref double previousDose, DateTime dt)
		{
			var record = new HistoryRecord
			{
				Value = (previousDose < 0) ? 0.0 : dose - previousDose,
				Type = (int) DeviceRecords.Dose,
				ValueUnits = (int) DeviceUnits.Microsievert,
				Channel = (int) DeviceChannels.Standard,
				DateTime = dt,
				DeviceDose = dose
			};
			previousDose = dose;
			return record;
		}

		/// <summary>
		/// Получение истории с дозиметра (SLOW!).
		/// </summary>
		public List<HistoryRecord> GetHistory()
		{
			var _historyRecords = new List<HistoryRecord>();

			byte[] request = _DevComm["GetHistory"];
			Connect();
			try
			{
				byte[] reply;
				int msgBytes;
				//первый запрос на получение истории

				if (!_Irda.transfer(request, request.Length, out reply, out msgBytes))
					throw new Exception();

				int len;
				// 1 means more packets follow (0x90 header), 0 means this is the last one (0xA0).
				int checkHistoryResult = CheckHistoryResult(reply, out len);
				if (checkHistoryResult < 0 || len < 0)
					throw new Exception(); 

				// iterate while "another data available" flag is set
				byte dt = 0x00;
				// Negative marks "no earlier dose" for GenDoseDelta.
				double prev_dose = -1.0;
				do
				{
					// Records are 8 bytes each starting after a 6-byte header; len is the length
					// byte from the reply, so records run up to it.
					for (int i = 6; i < len; i += 8)
					{
						// Type 3 records carry the top time byte for the following records; until
						// one is seen records are skipped.
						if (reply[i] == 3)
						{
							dt = reply[i + 7];
							continue;
						}
						var record = new HistoryRecord();
						if (dt == 0x00 && reply[i] != 3) continue;

						record.Channel = (int) DeviceChannels.Standard;
						// Records hold the low three bytes of the seconds count; the fourth comes
						// from the last type 3 record.
						record.DateTime = GetHistoryDate(reply, i + 1, dt);
						record.DateTime = record.DateTime.ToLocalTime();
						switch (reply[i])
						{
							case 1:
								record = GenRate(ByteToDouble(reply, i + 4) * 100000, record.DateTime);
								break;
							case 2:
								double delta_dose = ByteToDouble(reply, i + 4) * 100000;
								record = GenDoseDelta(delta_dose, ref prev_dose, record.DateTime);
								break;
							case 4:
								record.Value = ByteToDouble(reply, i + 4) * 100000;
								record.Type = (int) DeviceRecords.DoseRateOverThreshold1;
								record.ValueUnits = (int) DeviceUnits.SievertPerHour;
								// Threshold and limit events also produce a plain dose-rate record
								// so the rate series has no gaps.
								_historyRecords.Add(GenRate(record.Value, record.DateTime));
								break;
							case 5:
								record.Value = ByteToDouble(reply, i + 4) * 100000;
								record.Type = (int) DeviceRecords.DoseRateOverThreshold2;
								record.ValueUnits = (int) DeviceUnits.SievertPerHour;
								_historyRecords.Add(GenRate(record.Value, record.DateTime));
								break;
							case 6:
								record.Value = ByteToDouble(reply, i + 4) * 100000;
								record.Type = (int) DeviceRecords.DoseRateMaximum;
								record.ValueUnits = (int) DeviceUnits.SievertPerHour;
								_historyRecords.Add(GenRate(record.Value, record.DateTime));
								break;
							case 7:
								record.Value = ByteToDouble(reply, i + 4) * 100000;
								record.Type = (int) DeviceRecords.DoseRateNormalOperaionCondition;
								record.ValueUnits = (int) DeviceUnits.SievertPerHour;
								_historyRecords.Add(GenRate(record.Value, record.DateTime));
								break;
							case 8:
								record.Value = ByteToDouble(reply, i + 4) * 100000;
								record.Type = (int) DeviceRecords.DoseRateEmergency;
								record.ValueUnits = (int) DeviceUnits.SievertPerHour;
								_historyRecords.Add(GenRate(record.Value, record.DateTime));
								break;
							case 9:
								record.Value = ByteToDouble(reply, i + 4) * 100000;
								record.Type = (int) DeviceRecords.DoseRateExtreme;
								record.ValueUnits = (int) DeviceUnits.SievertPerHour;
								_historyRecords.Add(GenRate(record.Value, record.DateTime));
								break;
							case 10:
								record.Value = ByteToDouble(reply, i + 4) * 100000;
								record.Type = (int) DeviceRecords.DoseOverThreshold1;
								record.ValueUnits = (int) DeviceUnits.Microsievert;
								_historyRecords.Add(GenDoseDelta(record.Value, ref prev_dose, record.DateTime));
								break;
							case 11:
								record.Value = ByteToDouble(reply, i + 4) * 100000;
								record.Type = (int) DeviceRecords.DoseOverThreshold2;
								record.ValueUnits = (int) DeviceUnits.Microsievert;
								_historyRecords.Add(GenDoseDelta(record.Value, ref prev_dose, record.DateTime));
								break;
							case 12:
								record.Value = ByteToDouble(reply, i + 4) * 100000;
								record.Type = (int) DeviceRecords.OperationTimeMax;
								record.ValueUnits = (int) DeviceUnits.Microsievert;
								_historyRecords.Add(GenDoseDelta(record.Value, ref prev_dose, record.DateTime));
								// After this record the next dose is taken against zero, so it
								// contributes its full value.
								prev_dose = 0;
								break;
							case 13:
								record.Value = reply[i + 4];
								record.Type = (int) DeviceRecords.ReferenceCurrent;
								record.ValueUnits = (int) DeviceUnits.CountPerSecond;
								break;
							case 14:
								record.Value = GetWord(reply, i + 4);
								record.Type = (int) DeviceRecords.RateMeterAlive;
								record.ValueUnits = (int) DeviceUnits.CountPerSecond;
								break;
							case 15:
								record.Value = 0;
								record.Type = (int) DeviceRecords.OperationTimeReset;
								record.ValueUnits = (int) DeviceUnits.CountPerSecond;
								break;
						}
						_historyRecords.Add(record);
					}
					//если есть запись "другое значение есть" - запрашиваем их и продолжаем обработку
					if (checkHistoryResult >= 1)
					{
						//send next request
						request = _DevComm["GetHistoryNext"];
						Connect();
						if (!_Irda.transfer(request, request.Length, out reply, out msgBytes))
							throw new Exception();

						//check reply
						checkHistoryResult = CheckHistoryResult(reply, out len);
						// A continuation shorter than its 6-byte header is rejected.
						if (checkHistoryResult < 0 || len < 6)
							throw new Exception();
					}
					else
						break;
				} while (true);
			}
			catch (Exception e)
			{
				if (e.Message == "")
					throw new Exception("ErrorWhileReadingHistoryFromDevice");
				throw;
			}

			return _historyRecords;
		}

		private static DateTime GetHistoryDate(byte[] buff, int off, byte dt)
		{
			var b = new byte[4];
			for (int c = 0; c < 3; c++) b[c] = buff[c + off];
			b[3] = dt;
			return GetDate(b, 0);
		}

		private static DateTime GetDate(byte[] buff, int off)
		{
			long sec = (((((buff[off + 3] * 0x100) + buff[off + 2]) * 0x100) + buff[off + 1]) * 0x100) + buff[off];
			// Unlike ReadDateTime, the epoch is created unspecified, and ToLocalTime treats it as
			// local, so record times are not shifted from UTC the same way.
			var dt = new DateTime(2000, 1, 1, 0, 0, 0).AddSeconds(sec);
			return dt;
		}

		/// <summary>
		/// Получение списка устройств, подключенных к компьюетру.
		/// </summary>
		public List<string> DeviceList
		{
			get
			{
				List<string> devList;
				DateTime dt = DateTime.Now;
				dt = dt.AddMilliseconds(CTimeOut);
				// Polls the driver until CTimeOut ms pass; there is no pause between attempts.
				while (dt >= DateTime.Now)
				{
					if (!_Irda.GetDevicesList(out devList, "PM1603")) continue;
					return devList;
				}
				throw new Exception(Resources.ResourceManager.GetString("CantFindDeviceOnAvailablePorts", culture));
			}
		}

		/// <summary>
		/// Подключение к опреденному устройству.
		/// </summary>
		/// <param name="idx">Порядковый номер устройства к которуму требуется подключиться.</param>
		/// <returns>Результат выполнения.</returns>
		public bool Connect(int idx)
		{
			return _Irda.Connect(idx);
		}

		/// <summary>
		/// Разрыв связи с устройством.
		/// </summary>
		public void Disconnect()
		{
			_Irda.Close();
		}


		/// <summary>
		/// Функция, обеспечивает проверку корректности обмена с PM1603 (сравнивает данные, пришедшие
		/// из пд, с существующими образцами).
		/// </summary>
		/// <param name="buff">Массив данных, содержащий ответ от PM1603.</param>
		/// <param name="command">Имя "сравниваемого" ответа из базы в памяти программы.</param>
		/// <returns>Результат проверки.</returns>
		private bool CheckResult(byte[] buff, string command)
		{
			var checkPattern = _DevComm[command];
		    // Only the pattern's length is compared, so longer replies pass when their prefix
		    // matches; a reply shorter than the pattern throws.
		    for (int i = 0; i < checkPattern.Length; i++)
				if (buff[i] != checkPattern[i]) return false;
			return true;
		}

		/// <summary>
		/// Проверка корректности выполнения обмена, когда PM1603 отсылает пакет ответов.
		/// </summary>
		/// <param name="buff">Массив данных с ответом ПД, при пересылки пакета ответов.</param>
		/// <param name="len">Длина массива (количество байт), которые обрабатывает PM1603.</param>
		private int CheckHistoryResult(byte[] buff, out int len)
		{
			len = -1;
			var okHistory = _DevComm["OkHistory"];
			if (buff.Length < okHistory.Length)
				return -1;
			for (int i = 1; i < okHistory.Length; i++)
			{
				// Byte 2 is the payload length and varies, so it is not compared; byte 0 is
				// checked separately to allow both header types.
				if (i != 2 && buff[i] != okHistory[i]) return -1;
			}
			if (buff[0] != 0x90 && buff[0] != 0xA0)
				return -1;
			len = buff[2];
			return (buff[0] == 0x90) ? 1 : 0;
		}

		/// <summary>
		/// Очистка памяти дозиметра с историей.
		/// </summary>
		public void ClearHistory()
		{
			// 0x42 matches the history register used by GetHistory.
			if (!SendCommand(0x42)) throw new Exception(Resources.ResourceManager.GetString("ErrorWhileClearingHistoryFromDevice", culture));
		}

		/// <summary>
		/// Сброс накопленной дозы.
		/// </summary>
		public void ClearDose()
		{
			if (!SendCommand(0x39)) throw new Exception(Resources.ResourceManager.GetString("ErrorWhileResetingDose", culture));
		}

		/// <summary>
		/// Получение текущей дозы с дозиметра.
		/// </summary>
		public double GetDose()
		{
			try
			{
				return ReadFloat(0x37) * 100000;
			}
			catch
			{
				throw new Exception(Resources.ResourceManager.GetString("UnableToGetDeviceConfigurationParameter", culture));
			}
		}

	}
}
