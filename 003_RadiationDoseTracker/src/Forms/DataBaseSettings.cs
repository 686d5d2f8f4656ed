using System.Threading;

namespace RadiationDoseTracker.Forms
{
	/// <summary>
	/// Tools > Database settings: the database wizard opened from the running program, in its
	/// language. It saves the server, account and database settings when it closes with OK, and
	/// only when that database opens.
	/// </summary>
	public class DataBaseSettings : DataBaseWizard
	{
		public DataBaseSettings() : base( Thread.CurrentThread.CurrentUICulture )
		{
		}
	}
}
