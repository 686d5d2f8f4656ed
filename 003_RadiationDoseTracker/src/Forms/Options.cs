/*
 * Edits user settings. The constructor first runs InitializeComponent, which creates the controls
 * and registers each colour button in _colorButtons under its settings name. It then fills the
 * unit list and loads each control from Settings.Default. That same dictionary drives loading,
 * colour picking and saving. ok_Click writes every value back, saves, closes with OK, and offers a
 * restart only when the unit or the accuracy changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Galraro.DimUnits;
using RadiationDoseTracker.Properties;
using RadiationDoseTracker.Utils;

namespace RadiationDoseTracker.Forms
{
	/// <summary>
	/// Tools > Options: the program settings a user chooses (dose units and accuracy, the
	/// default period of the assignment history, the chart colours, the update check at start).
	/// They are saved on OK; units and accuracy take effect after a restart. btUpdate is wired
	/// by the main window to its update check.
	/// </summary>
	public class Options : Form
	{
		/// <summary>
		/// The dose units the program can show its values in (each has a dose rate pair).
		/// </summary>
		private static readonly UnitCode[] _DOSE_UNITS = { UnitCode.Sv, UnitCode.mSv, UnitCode.SIEVERT, UnitCode.ROENTGEN, UnitCode.MILLIROENTGEN, UnitCode.mkR };

		public Button btUpdate;
		private ComboBox dimensionUnits;
		private NumericUpDown doseAccuracy;
		private NumericUpDown historyPeriod;
		private CheckBox autoUpdate;
		/// <summary>
		/// The key is the settings property name that Settings.Default[key] reads and writes as a
		/// Color; entries are added by _AddColor.
		/// </summary>
		private readonly Dictionary<String, Button> _colorButtons = new Dictionary<String, Button>();
		private Button ok;
		private Button cancel;

		public Options()
		{
			InitializeComponent();

			foreach( UnitCode code in _DOSE_UNITS )
				_ADD_UNIT( dimensionUnits, code );
			// The saved unit is always offered, even when it is not one of the list above.
			_ADD_UNIT( dimensionUnits, (UnitCode)Settings.Default.DimensionUnits );
			foreach( UnitItem item in dimensionUnits.Items )
				if( item.Code == Settings.Default.DimensionUnits )
					dimensionUnits.SelectedItem = item;

			// Clamped because assigning Value outside Minimum..Maximum throws; for example, a
			// saved 12 shows as 10.
			doseAccuracy.Value = Math.Min( doseAccuracy.Maximum, Settings.Default.STDDoseAccuracy );
			// For example, a saved 0 shows as 1, and a saved 5000 shows as 3660.
			historyPeriod.Value = Math.Max( historyPeriod.Minimum, Math.Min( historyPeriod.Maximum, Settings.Default.AssigmentHistoryPeriodDefaultInterval ) );
			autoUpdate.Checked = Settings.Default.AutoUpdate;
			foreach( KeyValuePair<String, Button> pair in _colorButtons )
				pair.Value.BackColor = (Color)Settings.Default[pair.Key];
		}

		private class UnitItem
		{
			public byte Code;
			public String Label;

			public override String ToString()
			{
				return Label;
			}
		}

		/// <summary>
		/// Skips a code that is already listed, so appending the saved unit adds nothing when it is
		/// already one of _DOSE_UNITS.
		/// </summary>
		private static void _ADD_UNIT( ComboBox box, UnitCode code )
		{
			foreach( UnitItem item in box.Items )
				if( item.Code == (byte)code )
					return;
			box.Items.Add( new UnitItem { Code = (byte)code, Label = Converter.UNITS[code].Ext } );
		}

		/// <summary>
		/// The colour stays only on the button until ok_Click stores it, so Cancel discards it.
		/// </summary>
		private void color_Click( object sender, EventArgs e )
		{
			Button button = (Button)sender;
			using( ColorDialog dialog = new ColorDialog { Color = button.BackColor, FullOpen = true } )
			{
				if( dialog.ShowDialog( this ) == DialogResult.OK )
					button.BackColor = dialog.Color;
			}
		}

		private void ok_Click( object sender, EventArgs e )
		{
			// SelectedItem is set here, because the constructor always adds the saved unit and
			// then selects it.
			byte units = ( (UnitItem)dimensionUnits.SelectedItem ).Code;
			// Program.STD_DOSE_ACCURACY is worked out from these two once, at start.
			bool restart = units != Settings.Default.DimensionUnits || (byte)doseAccuracy.Value != Settings.Default.STDDoseAccuracy;

			Settings.Default.DimensionUnits = units;
			Settings.Default.STDDoseAccuracy = (byte)doseAccuracy.Value;
			Settings.Default.AssigmentHistoryPeriodDefaultInterval = historyPeriod.Value;
			Settings.Default.AutoUpdate = autoUpdate.Checked;
			foreach( KeyValuePair<String, Button> pair in _colorButtons )
				Settings.Default[pair.Key] = pair.Value.BackColor;
			Settings.Default.Save();

			// Set before the prompt, so the form closes with OK whether or not the user agrees to
			// restart.
			DialogResult = DialogResult.OK;
			if( restart && STDMessages.RESTART_PROGRAM() == DialogResult.OK )
				Application.Restart();
		}

		private Label _AddLabel( String text, int x, int y, int width )
		{
			// The y + 3 offset lowers the text to line up with the control placed at the same y.
			Label label = new Label { Text = text, Location = new Point( x, y + 3 ), Size = new Size( width, 20 ) };
			Controls.Add( label );
			return label;
		}

		private void _AddColor( String setting, String text, int x, int y )
		{
			_AddLabel( text, x, y, 110 );
			// Placed just right of its 110-wide label.
			Button button = new Button { Location = new Point( x + 112, y ), Size = new Size( 50, 23 ), FlatStyle = FlatStyle.Flat };
			button.Click += color_Click;
			Controls.Add( button );
			_colorButtons.Add( setting, button );
		}

		private void InitializeComponent()
		{
			SuspendLayout();

			_AddLabel( "Dose units:", 12, 12, 200 );
			dimensionUnits = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point( 220, 12 ), Size = new Size( 140, 21 ) };
			_AddLabel( "Decimal places of doses:", 12, 42, 200 );
			doseAccuracy = new NumericUpDown { Minimum = 0, Maximum = 10, Location = new Point( 220, 42 ), Size = new Size( 60, 20 ) };
			_AddLabel( "Assignment history period, days:", 12, 72, 205 );
			historyPeriod = new NumericUpDown { Minimum = 1, Maximum = 3660, Location = new Point( 220, 72 ), Size = new Size( 60, 20 ) };
			Controls.AddRange( new Control[] { dimensionUnits, doseAccuracy, historyPeriod } );

			_AddLabel( Resources.CumulativeDose, 12, 106, 180 ).Font = new Font( Font, FontStyle.Bold );
			_AddColor( "ColorCumulativeDoseAlpha", Resources.Alpha, 12, 130 );
			_AddColor( "ColorCumulativeDoseBeta", Resources.Beta, 12, 158 );
			_AddColor( "ColorCumulativeDoseGamma", Resources.Gamma, 12, 186 );
			_AddLabel( Resources.DoseRate, 200, 106, 170 ).Font = new Font( Font, FontStyle.Bold );
			_AddColor( "ColorDoseRateAlpha", Resources.Alpha, 200, 130 );
			_AddColor( "ColorDoseRateBeta", Resources.Beta, 200, 158 );
			_AddColor( "ColorDoseRateGamma", Resources.Gamma, 200, 186 );

			autoUpdate = new CheckBox { Text = "Check for updates at start", Location = new Point( 12, 222 ), Size = new Size( 200, 22 ) };
			btUpdate = new Button { Text = "Check now", Location = new Point( 220, 220 ), Size = new Size( 140, 25 ) };
			ok = new Button { Text = "OK", Location = new Point( 204, 262 ), Size = new Size( 75, 25 ) };
			ok.Click += ok_Click;
			cancel = new Button { Text = Resources.Cancel, DialogResult = DialogResult.Cancel, Location = new Point( 285, 262 ), Size = new Size( 75, 25 ) };
			Controls.AddRange( new Control[] { autoUpdate, btUpdate, ok, cancel } );

			AcceptButton = ok;
			CancelButton = cancel;
			ClientSize = new Size( 372, 299 );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Options";
			ResumeLayout( false );
		}
	}
}
