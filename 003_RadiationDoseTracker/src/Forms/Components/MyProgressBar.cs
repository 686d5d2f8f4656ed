using System.ComponentModel;
using System.Windows.Forms;

namespace RadiationDoseTracker.Forms.Components
{
	/// <summary>
	/// Progress bar that can also show work of unknown length: Run turns it into a running
	/// marquee, Stop ends that and shows a final value.
	/// </summary>
	public class MyProgressBar : ProgressBar
	{
		public MyProgressBar()
		{
		}

		/// <summary>
		/// Designer constructor: the container disposes the bar with its form.
		/// </summary>
		public MyProgressBar( IContainer container )
		{
			container.Add( this );
		}

		/// <summary>
		/// True while the bar runs as a marquee.
		/// </summary>
		public bool isRun { get; set; }

		/// <summary>
		/// Starts the running marquee. A later Style or Value set by the caller shows real
		/// progress instead.
		/// </summary>
		public void Run()
		{
			isRun = true;
			MarqueeAnimationSpeed = 30;
			Style = ProgressBarStyle.Marquee;
		}

		/// <summary>
		/// Stops the marquee and shows the given value, kept within Minimum..Maximum.
		/// </summary>
		public void Stop( int value )
		{
			isRun = false;
			Style = ProgressBarStyle.Blocks;
			if( value < Minimum )
				value = Minimum;
			if( value > Maximum )
				value = Maximum;
			Value = value;
		}
	}
}
