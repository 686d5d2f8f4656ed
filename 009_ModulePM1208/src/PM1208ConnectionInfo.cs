using RDTShared;

namespace Module_PM1208
{
    /// <summary>Информация о подключении к радиометру</summary>
    public class PM1208ConnectionInfo : AConnectionInfo
    {
        /// <summary>Идентификатор устройства</summary>
        public byte[] DeviceID;

        /// <summary>Имя сервиса устройства</summary>
        public string ServiceName;

        /// <summary>Соединение активно</summary>
        public bool isConnected;
    }
}
