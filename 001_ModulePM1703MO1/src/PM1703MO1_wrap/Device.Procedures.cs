/*
 * Sends a one-byte command with code 0xC3 over IrDA, reads the result code and returns null.
 */
using IrDA.IrDAdrv;

namespace PM1703MO1_wrap
{
	public partial class Device
	{

		//procedures
		static object ResetDever ()
		{
			if (_IRDA.WriteData (new byte[] {0xAA}, 0xC3, false))
				if (_IRDA.ReadResult () == (byte)ResultCode.ER_OK)
				{

				} 
			else {

			}
			return null;
		}
	}
}
