using System.Collections.Generic;

namespace PM1904Library {
    public interface IDeviceExchange {
        List<string> FindConnected();
        List<string> DeviceSerials { get; }
        /// <summary>
        /// Only renames the entry in the list of device serials.
        /// </summary>
        void ChangeSerial(string oldSerial, string newSerial); // изменить номер прибора в списке (отладочный файл)
        /// <summary>
        /// Протокольный обмен с устройством, небольшие данные
        /// если в timeout устройство присылает ГОТОВ , то оборов посылки, иначе програмный таймаут
        /// </summary>
        /// <param name="serial">серийный номер прибора</param>
        /// <param name="send">посылка данных устройству</param>
        /// <param name="recv">полученные данные или null</param>
        /// <param name="timeout">таймаут получения данных, ms</param>
        void ExchangeData(string serial, byte[] send, out byte[] recv, uint timeout = 1000);
        /// <summary>
        /// Обмен с устройством, блоки ответов чтения истории
        /// Отличается от обычного тем, что не отсоединяется после ответа, — для увеличения скорости чтения
        /// </summary>
        /// <param name="serial">серийный номер прибора</param>
        /// <param name="send">посылка данных устройству</param>
        /// <param name="recv">полученные данные или null</param>
        /// <param name="timeout">таймаут получения данных, ms</param>
        void ExchangeWithoutDisconnectionData(string serial, byte[] send, out byte[] recv, uint timeout = 1000);
        /// <summary>
        /// закрыть тот serial, который был IsCurrent или указанный
        /// </summary>
        void Close(string serial = null);
    }
}
