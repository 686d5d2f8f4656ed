using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BrabeRen
{
    /// <summary>
    /// Range holder whose bounds are untyped objects, so the caller must know the parameter's
    /// actual type to compare them.
    /// </summary>
    public class DeviceParamRange
    {
        public Object Lo;
        public Object Hi;
    }

           /// <summary>
           /// Класс для работы командами с устройствами поиска
           /// </summary>
           public class DeviceCmd
           {

               /// <summary>
               /// Prefix that every sent command starts with and that the receive pattern requires,
               /// so changing it breaks both directions.
               /// </summary>
               const String DEVICE_TYPE = "PM1300";
               /// <summary>
               /// Символ нумерации команд
               /// </summary>
               const String SERIAL_CHAR = "#";
               /// <summary>
               /// Символ количества команд
               /// </summary>
               const String COUNT_CHAR = "$";
               /// <summary>
               /// Начало контрольной суммы
               /// </summary>
               const String CRC_TXT = "CRC=";
               /// <summary>
               /// конец команды
               /// </summary>
               const String STR_END = "\r\n";

               /// <summary>
               /// Windows-1251 is used for the text, the CRC bytes and the frame bytes alike; if
               /// these disagreed, CRCs over non-ASCII data would not match.
               /// </summary>
               public const int CodePage = 1251;

               /// <summary>
               /// Буфер с данными
               /// </summary>
               public byte[] BinaryData { get; private set; }

               /// <summary>
               /// Результат разбора принятых данных
               /// </summary>
               public bool IsParsed { get; private set; }

               /// <summary>
               /// Серийный номер устройства 
               /// </summary>
               public string Serial { get; private set; }

               /// <summary>
               /// Тип устройства
               /// </summary>
               public static string DeviceType { get { return DEVICE_TYPE; } }

               /// <summary>
               /// Номер команды, присланый прибором
               /// </summary>
               public UInt16 Number { get; private set; }

               /// <summary>
               /// Буфер с данными
               /// </summary>
               public string StringData { get; private set; }

               // хранит последний номер команды для данного устройства.
               static readonly Dictionary<string, UInt16> CmdNumber = new Dictionary<string, ushort>();

               /// <summary>
               /// Конструктор 
               /// </summary>
               /// <param name="devSerial">Серитнай номер устройства - если = null, то проверка не проводится</param>
               /// <param name="data">Бинарные данные</param>
               public DeviceCmd(string devSerial, byte[] data)
               {
                   // Вариант синтаксиса
                   // DEVICE#serial$N data CRC= CRC
                   // где:
                   // serial - серийный номер
                   // N - номер команды
                   // data - данные

                   string cmd = Encoding.GetEncoding(CodePage).GetString(data);

                   // Matches "PM1300…#serial $count data CRC=nnn" anywhere in the text; the data
                   // group is lazy, so it stops at the first "CRC=".
                   var regex = new Regex(String.Format(@"\b(?<dtype>{0}\w*)\s*{1}(?<number>\d*)\s*\{2}(?<count>\d*)\s*(?<data>[^\0]+?)\s*{3}(?<crc>\d*)",
                       DEVICE_TYPE, SERIAL_CHAR, COUNT_CHAR, CRC_TXT),
                       RegexOptions.IgnoreCase);

                   // A failed match is reported as a CRC error.
                   var matchRes = regex.Match(cmd);
                   if (!matchRes.Success)
                       throw new DeviceExchangeException(ErrorId.Crc);

                   // The CRC covers everything from the device type up to and including "CRC=",
                   // but not the digits after it.
                   var crc = GetCrc(cmd.Substring(matchRes.Groups["dtype"].Index, matchRes.Groups["crc"].Index - matchRes.Groups["dtype"].Index));

                   // проверка CRC
                   if (crc == UInt16.Parse(matchRes.Result("${crc}")))
                   {
                       // только данные 
                       StringData = matchRes.Result("${data}").Trim();
                       // серийный номер
                       Serial = matchRes.Result("${number}");
                   }
                   else
                   {
                       // Nothing from the frame is kept when the CRC fails, and IsParsed stays
                       // false.
                       throw new DeviceExchangeException(ErrorId.Crc);
                   }

                   // проверяем совпадение номера
                   if (devSerial != null && UInt64.Parse(Serial) != 0 && String.Compare(Serial, devSerial, StringComparison.OrdinalIgnoreCase) != 0)
                   {
                       // A serial of zero in the reply is accepted for any expected device, as is
                       // any serial when devSerial is null.
                       throw new DeviceExchangeException(ErrorId.SerialNumber);
                   }

                   // Remembers the device's last command counter, so the next outgoing command to
                   // this serial continues from it.
                   Number = UInt16.Parse(matchRes.Result("${count}"));

                   // после всех проверок можно законцить костанты
                   CmdNumber[Serial] = Number;

                   // Set only after every check passes; every failure path throws before reaching
                   // here.
                   IsParsed = true;
               }

               /// <summary>
               /// Конструктор 
               /// </summary>
               /// <param name="number">Номер для отправки</param>
               /// <param name="cmd">Данные</param>
               public DeviceCmd(string number, string cmd)
               {
                   // The outgoing frame itself does not contain the serial; it is kept only to
                   // look up the command counter.
                   Serial = number;
                   // Must run before the frame is formatted, because the counter value goes into
                   // the text and so into the CRC.
                   Number = MakeCmdNumber(number);

                   // Example: counter 5 and "ID?" give "PM1300 $5 ID? CRC=" before the checksum
                   // digits are appended.
                   string strCmd = string.Format("{0} ${1} {2} {3}",
                       DeviceType, Number.ToString("D"), cmd, CRC_TXT);

                   // The CRC is taken before the digits and line end are appended, matching how
                   // the receive path checks it.
                   var crc = GetCrc(strCmd);

                   strCmd += crc.ToString("D");

                   strCmd += STR_END;

                   BinaryData = Encoding.GetEncoding(CodePage).GetBytes(strCmd);
                   IsParsed = true;
               }

               /// <summary>
               /// The counter is derived from the last received number plus one; it is not stored
               /// until the reply comes back.
               /// </summary>
               ushort MakeCmdNumber(string number)
               {
                   // особый случай. если устройство одно, то номер возвращаем больше на единицу 
                   // и обновляем только для одного 
                   if (number == null && CmdNumber.Count == 1)
                   {
                       // With exactly one known device and no serial, that device's counter is
                       // used. With several devices and no serial, 0 is returned.
                       return (ushort)(CmdNumber.ElementAt(0).Value + 1);
                   }
                   if (number != null && CmdNumber.ContainsKey(number))
                   {
                       var serial = CmdNumber[number];
                       // ushort arithmetic wraps, so 65535 becomes 0.
                       return ++serial;
                   }
                   else
                   {
                       // An unknown device starts at 0.
                       return 0;
                   }
               }

               // замскает действия над комады (смену серийного номера устройства)
               public static void ChangeDeviceNumber(string oldNumber, String newNumber)
               {
                   // если нет в списке, то выходим - все ОК
                   if (CmdNumber==null || !CmdNumber.ContainsKey(oldNumber))
                       return;

                   // не пытаемся задать одинаковые номера устройств 
                   if (String.Compare(oldNumber, newNumber, StringComparison.OrdinalIgnoreCase) == 0)
                       return;

                   // Any counter already held under the new serial is discarded so that Add cannot
                   // throw on a duplicate key.
                   if (CmdNumber.ContainsKey(newNumber))
                   {
                       CmdNumber.Remove(newNumber);
                   }

                   // Copy first, then remove the old key, so the counter is never lost between the
                   // two steps.
                   CmdNumber.Add(newNumber, CmdNumber[oldNumber]);
                   CmdNumber.Remove(oldNumber);
               }

               /// <summary>
               /// Reflected CRC-16 with polynomial 0x8408, start value 0xFFFF and final inversion,
               /// computed over the 1251-encoded bytes.
               /// </summary>
               static UInt16 GetCrc(String data)
               {
                   const UInt16 poly = 0x8408;

                   UInt16 temp = 0xFFFF;
                   var buf = Encoding.GetEncoding(CodePage).GetBytes(data);

                   foreach (var b in buf)
                   {
                       temp ^= b;
                       for (int j = 0; j < 8; j++)
                       {
                           if ((temp & 0x0001) == 0)
                           {
                               temp >>= 1;
                           }
                           else
                           {
                               temp >>= 1;
                               temp ^= poly;
                           }
                       }
                   }
                   // The final bitwise NOT is part of the checksum; the device's value will not
                   // match without it.
                   return (UInt16)~temp;
               }
           }
}
