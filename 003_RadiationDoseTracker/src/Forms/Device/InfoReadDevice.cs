/*
 * A form that shows a user's linked device: its serial number, type, attach date, note, photo,
 * full name and a dose value converted to the configured units. It starts a countdown in Load and
 * closes itself when the countdown runs out. The timer tick updates the close button's caption
 * each second, and the stop button halts the countdown. The first constructor formats the dose
 * text before the controls exist, and Load later copies it into a label that the layout hides.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Galraro.DimUnits;
using JetBrains.Annotations;
using RDTShared;
using RDTShared.Utils;

namespace RadiationDoseTracker.Forms.Device {
    public class InfoReadDevice : Form {
        private readonly Database.RDTDataSet.UsersRow _row;
        private bool _button1CancelMode;
        private IDeviceClass _module;
        private readonly double _dDoseRateValue;
        private readonly double _dDoseValue;
        private readonly Guid _rfguid;
        private readonly int _rfdevSn;
        private bool _rfMode;
        /// <summary>
        /// Dose text formatted in the first constructor and shown by Load.
        /// </summary>
        private string doseValueText;
        string buttonText;
        /// <summary>
        /// Countdown counter in seconds, starting at 5 in both constructors and decremented by each
        /// timer tick.
        /// </summary>
        int time_count;

        private IContainer components;
        private Label name;
        private PictureBox photo;
        private TextBox note;
        private Button button2;
        private Button button1;
        private TableLayoutPanel tableLayoutPanel1;
        private Label deviceClassValue;
        private Label serialNumberValue;
        private Label deviceClassLabel;
        private Label serialNumberLabel;
        private Label attachedDateValue;
        private Label attachedDateLabel;
        private Timer timer1;
        private Label currentDoseValue;
        private Label doseLabel;

        /// <summary>
        /// The incoming dose is read in counts per second and converted with the configured
        /// DimensionUnits setting.
        /// </summary>
        public InfoReadDevice([NotNull] Database.RDTDataSet.UsersRow row, double dose){
            time_count = 5;
            _row = row;
            double oldDose = _row.currentDeviceDose;
            double newDose = dose;
            // Shows zero when the new reading is negative or the row's stored dose is zero; for
            // example, a stored 0 with a new dose of 12 displays 0.
            if (newDose < 0 || oldDose == 0) {
                newDose = 0;
            }
            doseValueText = Converter.CONVERT(
                new UnitValue(newDose, UnitCode.Cps), 
                (UnitCode) Properties.Settings.Default.DimensionUnits,true).ToString();

            InitializeComponent();
        }

        /// <summary>
        /// Calls InitializeComponent before storing the values, so the controls already exist when
        /// the fields are set.
        /// </summary>
        public InfoReadDevice([NotNull] Database.RDTDataSet.UsersRow fuser, double dDoseRateValue, double dDoseValue, Guid guid, int devSn){
            time_count = 5;
            InitializeComponent();
            _row = fuser;
            _dDoseRateValue = dDoseRateValue;
            _dDoseValue = dDoseValue;
            _rfguid = guid;
            _rfdevSn = devSn;
            _rfMode = true;
        }

        private void InfoReadDevice_Load(object sender, EventArgs e) {
            serialNumberValue.Text = _row.linkedDeviceSN.ToString();

            // A positive stored dose selects a fixed type label; otherwise the type name comes
            // from the module found for the row's stored device class.
            if (_row.currentDeviceDose > 0) {
                _rfMode = true;
                deviceClassValue.Text = @"PM1610RF";
                attachedDateValue.Text = _row.LinkedDeviceDT.ToString();
                note.Text = _row.linkedDeviceNote;
            }
            else {
                // The found module is dereferenced straight away to get its class name.
                _module = ModuleLoader.FIND_MODULE(_row.linkedDeviceClass);
                deviceClassValue.Text = _module.DeviceClassName;
                attachedDateValue.Text = _row.LinkedDeviceDT.ToString();
                note.Text = _row.linkedDeviceNote;
            }
            currentDoseValue.Text = doseValueText;

            button1.Enabled = true;
            button2.Enabled = true;

            var photoImg = Database.SharedDataSource.GET_USER_IMAGE(_row);
            // Falls back to the built-in placeholder photo when the user has no stored image.
            photo.Image = (photoImg != null) ? photoImg : Properties.Resources.UserPhoto;

            name.Text = Database.SharedDataSource.GET_FULL_USER_STRING(_row);

            // Saves the plain caption so each tick can rebuild it with the seconds suffix and the
            // stop button can restore it.
            buttonText = button2.Text;
            button2.Text = String.Format("{1} ({0} sec)", time_count, buttonText);
            // Replaces the designer's 30 ms interval so each tick is one second.
            timer1.Interval = 1000;
            timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e) {
            // The check uses the value before it is decremented: starting at 5, ticks show 4, 3,
            // 2, 1, 0, and the sixth tick sees 0 and closes, about six seconds after load.
            if (time_count-- > 0) {
                button2.Text = String.Format("{1} ({0} sec)", time_count, buttonText);
            }
            else {
                this.Close();
            }
        }

        /// <summary>
        /// Stops only the countdown; button2 keeps DialogResult.Cancel, so it still closes the form
        /// manually.
        /// </summary>
        private void button1_Click(object sender, EventArgs e) {
            timer1.Stop();
            button2.Text = buttonText;
        }

        protected override void Dispose(bool disposing) {
            // timer1 is created with components as its container, so disposing components also
            // releases the timer.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// doseLabel and currentDoseValue are created with Visible false, so the dose text is set
        /// but not shown.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            name = new Label();
            photo = new PictureBox();
            note = new TextBox();
            button2 = new Button();
            button1 = new Button();
            tableLayoutPanel1 = new TableLayoutPanel();
            currentDoseValue = new Label();
            deviceClassValue = new Label();
            serialNumberValue = new Label();
            deviceClassLabel = new Label();
            serialNumberLabel = new Label();
            attachedDateLabel = new Label();
            attachedDateValue = new Label();
            doseLabel = new Label();
            timer1 = new Timer(components);
            ((ISupportInitialize) photo).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // name
            // 
            name.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            name.Font = new Font("Microsoft Sans Serif", 14.25F);
            name.ImageAlign = ContentAlignment.MiddleRight;
            name.ImeMode = ImeMode.NoControl;
            name.Location = new Point(9, 8);
            name.Margin = new Padding(0);
            name.Name = "name";
            name.Padding = new Padding(0, 7, 0, 7);
            name.Size = new Size(504, 38);
            name.TabIndex = 25;
            name.Text = "User Name";
            // 
            // photo
            // 
            photo.BackColor = SystemColors.Control;
            photo.BorderStyle = BorderStyle.Fixed3D;
            photo.Image = Properties.Resources.UserPhoto;
            photo.ImeMode = ImeMode.NoControl;
            photo.Location = new Point(12, 49);
            photo.Name = "photo";
            photo.Size = new Size(187, 227);
            photo.SizeMode = PictureBoxSizeMode.Zoom;
            photo.TabIndex = 24;
            photo.TabStop = false;
            // 
            // note
            // 
            note.Location = new Point(212, 134);
            note.Multiline = true;
            note.Name = "note";
            note.ReadOnly = true;
            note.ScrollBars = ScrollBars.Both;
            note.Size = new Size(301, 113);
            note.TabIndex = 22;
            // 
            // button2
            // 
            button2.DialogResult = DialogResult.Cancel;
            button2.ImeMode = ImeMode.NoControl;
            button2.Location = new Point(399, 253);
            button2.Name = "button2";
            button2.Size = new Size(115, 23);
            button2.TabIndex = 21;
            button2.Text = "Close";
            button2.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            button1.ImeMode = ImeMode.NoControl;
            button1.Location = new Point(318, 253);
            button1.Name = "button1";
            button1.Size = new Size(75, 23);
            button1.TabIndex = 19;
            button1.Text = "Stop Closing";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(currentDoseValue, 0, 3);
            tableLayoutPanel1.Controls.Add(deviceClassValue, 1, 0);
            tableLayoutPanel1.Controls.Add(serialNumberValue, 1, 1);
            tableLayoutPanel1.Controls.Add(deviceClassLabel, 0, 0);
            tableLayoutPanel1.Controls.Add(serialNumberLabel, 0, 1);
            tableLayoutPanel1.Controls.Add(attachedDateLabel, 0, 2);
            tableLayoutPanel1.Controls.Add(attachedDateValue, 1, 2);
            tableLayoutPanel1.Controls.Add(doseLabel, 0, 3);
            tableLayoutPanel1.Location = new Point(212, 49);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new Size(301, 79);
            tableLayoutPanel1.TabIndex = 18;
            // 
            // currentDoseValue
            // 
            currentDoseValue.AutoSize = true;
            currentDoseValue.ImeMode = ImeMode.NoControl;
            currentDoseValue.Location = new Point(153, 60);
            currentDoseValue.Name = "currentDoseValue";
            currentDoseValue.Size = new Size(53, 13);
            currentDoseValue.TabIndex = 14;
            currentDoseValue.Text = "Unknown";
            currentDoseValue.Visible = false;
            // 
            // deviceClassValue
            // 
            deviceClassValue.AutoSize = true;
            deviceClassValue.ImeMode = ImeMode.NoControl;
            deviceClassValue.Location = new Point(153, 0);
            deviceClassValue.Name = "deviceClassValue";
            deviceClassValue.Size = new Size(53, 13);
            deviceClassValue.TabIndex = 10;
            deviceClassValue.Text = "Unknown";
            // 
            // serialNumberValue
            // 
            serialNumberValue.AutoSize = true;
            serialNumberValue.ImeMode = ImeMode.NoControl;
            serialNumberValue.Location = new Point(153, 20);
            serialNumberValue.Name = "serialNumberValue";
            serialNumberValue.Size = new Size(53, 13);
            serialNumberValue.TabIndex = 7;
            serialNumberValue.Text = "Unknown";
            // 
            // deviceClassLabel
            // 
            deviceClassLabel.AutoSize = true;
            deviceClassLabel.ImeMode = ImeMode.NoControl;
            deviceClassLabel.Location = new Point(3, 0);
            deviceClassLabel.Name = "deviceClassLabel";
            deviceClassLabel.Size = new Size(86, 13);
            deviceClassLabel.TabIndex = 9;
            deviceClassLabel.Text = "Instrument Type:";
            // 
            // serialNumberLabel
            // 
            serialNumberLabel.AutoSize = true;
            serialNumberLabel.ImeMode = ImeMode.NoControl;
            serialNumberLabel.Location = new Point(3, 20);
            serialNumberLabel.Name = "serialNumberLabel";
            serialNumberLabel.Size = new Size(76, 13);
            serialNumberLabel.TabIndex = 8;
            serialNumberLabel.Text = "Serial Number:";
            // 
            // attachedDateLabel
            // 
            attachedDateLabel.AutoSize = true;
            attachedDateLabel.ImeMode = ImeMode.NoControl;
            attachedDateLabel.Location = new Point(3, 40);
            attachedDateLabel.Name = "attachedDateLabel";
            attachedDateLabel.Size = new Size(53, 13);
            attachedDateLabel.TabIndex = 11;
            attachedDateLabel.Text = "Attached:";
            // 
            // attachedDateValue
            // 
            attachedDateValue.AutoSize = true;
            attachedDateValue.ImeMode = ImeMode.NoControl;
            attachedDateValue.Location = new Point(153, 40);
            attachedDateValue.Name = "attachedDateValue";
            attachedDateValue.Size = new Size(53, 13);
            attachedDateValue.TabIndex = 12;
            attachedDateValue.Text = "Unknown";
            // 
            // doseLabel
            // 
            doseLabel.AutoSize = true;
            doseLabel.ImeMode = ImeMode.NoControl;
            doseLabel.Location = new Point(3, 60);
            doseLabel.Name = "doseLabel";
            doseLabel.Size = new Size(72, 13);
            doseLabel.TabIndex = 13;
            doseLabel.Text = "Current Dose:";
            doseLabel.Visible = false;
            // 
            // timer1
            // 
            timer1.Interval = 30;
            timer1.Tick += timer1_Tick;
            // 
            // InfoReadDevice
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(526, 286);
            Controls.Add(name);
            Controls.Add(photo);
            Controls.Add(note);
            Controls.Add(button2);
            Controls.Add(button1);
            Controls.Add(tableLayoutPanel1);
            Name = "InfoReadDevice";
            Text = "InfoReadDevice";
            Load += InfoReadDevice_Load;
            ((ISupportInitialize) photo).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
