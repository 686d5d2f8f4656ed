// Stand-in, not the project's code: a simulated PM1621 dosimeter behind the IrDA driver stand-in. 012_ModulePM1621
// speaks the PM1603 register protocol, so the PM1603 simulation answers it (its parameters and record types
// apply); a PM1621 differs in its name and, with a four-digit serial number, in its identity reply.
using SimulatedDevices;

namespace IrDA
{
    public class PM1621 : PM1603
    {
        public PM1621(SimulatedDevice state) : base(state)
        {
        }

        /// <summary>
        /// Devices with six-digit serial numbers call themselves PM1621M.
        /// </summary>
        public override string Name
        {
            get { return (int.Parse(Serial) > 9999 ? "PM1621M " : "PM1621 ") + Serial; }
        }

        /// <summary>
        /// A PM1621M packs its identity as a PM1603; an older PM1621 has a four-digit serial number in bytes
        /// 0 and 1, and the century and the year of its manufacture in bytes 2 and 3.
        /// </summary>
        protected override byte[] Id(int serial, int year, int month)
        {
            if (serial > 9999) return base.Id(serial, year, month);
            return new[] { BCD(serial / 100), BCD(serial), BCD(year / 100), BCD(year), BCD(month), (byte)0 };
        }
    }
}
