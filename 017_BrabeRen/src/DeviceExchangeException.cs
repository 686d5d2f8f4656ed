#region Using directives

using System;

#endregion

namespace BrabeRen
{
    /// <summary>
    ///     Исключение возникающее при ошибках в библиотеке BrabeRen. 
    /// </summary>
    public class DeviceExchangeException : Exception
    {
        #region Properties

        /// <summary>
        ///     Код ошибки
        /// </summary>
        public ErrorId ErrorCode { get; private set; }

        #endregion

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="error">Параметр для передачи кода ошибки</param>
        public DeviceExchangeException(ErrorId error)
        {
            // The message is left as the base Exception default, so ErrorCode is the only value
            // that tells one failure from another.
            ErrorCode = error;
        }
    }
}
