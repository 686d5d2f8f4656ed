namespace RadiationDoseTracker.RF2
{
	/// <summary>
	/// Entry point of the polled radio reader: the first check starts the RFWorker, which then
	/// polls RFReader on its own background thread.
	/// </summary>
	internal static class RfDetector
	{
		static RFWorker _WORKER;

		/// <summary>
		/// Called on every tick of the main window's timer; starts the worker once.
		/// </summary>
		public static void CHECK()
		{
			if( _WORKER == null )
				_WORKER = new RFWorker();
		}
	}
}
