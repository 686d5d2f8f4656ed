#region Using directives

#endregion

namespace BrabeRen
{
    /// <summary>
    ///     Класс значений измеренных прибором.
    /// </summary>
    public class MeasuredValue
    {
        /// <summary>
        /// The value and the status word are fixed at construction and cannot change afterwards.
        /// </summary>
        public MeasuredValue(double value, uint @add)
        {
            Value = value;
            // Additional is kept as raw bits. No flag is decoded here.
            Additional = @add;
        }

        /// <summary>
        ///     Измеренное значение
        /// </summary>
        public double Value { get; private set; }

        /// <summary>
        ///     Состояние прибора во время измерения
        /// </summary>
        public uint Additional { get; private set; }
    }
}
