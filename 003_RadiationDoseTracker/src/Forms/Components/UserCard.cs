/*
 * Shows one UsersRow as a card: photo, full name, operator mark, a struck-out name when device use
 * is not allowed, the note, threshold indicators, the linked device and a dose graph. Setting Row
 * or loading the control runs Init, which fills all of these child controls from the row. At run
 * time, Load also subscribes to the shared dataset's Users row-changed event. After that the card
 * refreshes when its row is modified and disables itself when the row is detached. Menu and
 * toolbar clicks hand edit and delete to the shared data source and open the attach or detach
 * dialogs. Attaching first checks the permission, the allowDeviceUsing flag and any exceeded user
 * or group thresholds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using RadiationDoseTracker.Forms.Device;
using RadiationDoseTracker.Forms.Thresholds;
using RadiationDoseTracker.Utils;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Database.RDTDataSetTableAdapters;
using RadiationDoseTracker.Forms;

namespace RadiationDoseTracker.Forms.Components
{
    public partial class UserCard : UserControl
    {
        /// <summary>
        /// Static, so every card shares it, and each new card overwrites it with its own name
        /// label's designer font before any Init runs.
        /// </summary>
        private static Font _BASIC_NAME_FONT;
        private RDTDataSet.UsersRow _row;

        /// <summary>
        /// A null, deleted or detached value is ignored and the previous row stays shown; any other
        /// value is stored and the card is refilled through Init.
        /// </summary>
        public RDTDataSet.UsersRow Row
        {
            get { return _row; }
            set
            {
                if (value == null) return;
                if (value.RowState == DataRowState.Deleted) return;
                if (value.RowState == DataRowState.Detached) return;
                _row = value;
                Init();
            }
        }

        public UserCard()
        {
            InitializeComponent();
            _BASIC_NAME_FONT = name.Font;                                           /// запоминаем базовый стиль шрифта, потом может еще пригодится             
        }

        /// <summary>
        /// Init is also reached from Load and from the row-changed handler, where _row may still be
        /// null or may have been cleared after a detach, so the guards repeat the setter's checks.
        /// </summary>
        private void Init()
        {
            if (_row == null) return;
            if (_row.RowState == DataRowState.Deleted) return;
            if (_row.RowState == DataRowState.Detached) return;
            /// Порог превышен?
            thresholdIndicatorGroup1.User = _row;
            /// Фото пользоввателя
            var image = SharedDataSource.GET_USER_IMAGE(_row);
            // The default picture is used when the data source returns no stored image for the
            // user.
            photo.Image = image ?? Properties.Resources.UserPhoto;
            /// Полное имя пользователя             
            name.Text = SharedDataSource.GET_FULL_USER_STRING(_row);
            /// Если это оператор, то ставим метку
            name.Image = _row.isOperator ? Properties.Resources.tick : new Bitmap(1, 1);
            /// Если использование прибора запрещено - перечеркиваем имя
            name.Font = _row.allowDeviceUsing ? _BASIC_NAME_FONT : new Font(_BASIC_NAME_FONT, FontStyle.Strikeout); ;
            /// Удалять разрешаем пользователя только, если к нему не привязан дозиметр
            deleteToolStripMenuItem.Enabled = _row.IslinkedDeviceSNNull();
            /// Описание
            description.Text = _row.note;

            /// подсказка            
            if (!_row.IsallowDeviceUsingNoteNull()) linkedDeviceBtn.ToolTipText = _row.allowDeviceUsingNote;
            /// Привязан ли прибор
            linkedDeviceBtn.Text = linkedDeviceStatusLabel.Text;
            // SetDevice runs after the line above and overwrites both the button text and the
            // status label, so the device texts always come from SetDevice.
            SetDevice();

            // The graph gets the same row last, after the card's own labels are filled.
            doseGraph.Row = Row;
        }

        /// <summary>
        /// обновление заметок о привязанном устройстве
        /// </summary>
        private void SetDevice()
        {
            // An empty string from GET_FULL_DEVICE_STRING is the only case treated as "no device
            // linked".
            string sn = SharedDataSource.GET_FULL_DEVICE_STRING(_row);      /// Серийный номер прибора
            if (sn != String.Empty)
            {
                // For example, a returned string "12345" goes into the ProcessInstrument format
                // for the button, and the status label shows "12345" as it is.
                linkedDeviceBtn.Text = String.Format(Properties.Resources.ProcessInstrument, sn);
                linkedDeviceBtn.Image = Properties.Resources.ProcessDevice;
                linkedDeviceStatusLabel.Text = sn;
                return;
            }
            // No device: the button offers assignment and the status label shows the NotAssigned
            // text.
            linkedDeviceBtn.Text = Properties.Resources.AssignInstrument;
            linkedDeviceBtn.Image = Properties.Resources.device_add;
            linkedDeviceStatusLabel.Text = Properties.Resources.NotAssigned;
        }

        private void UserCard_Load(object sender, EventArgs e)
        {
            Init();
            // Skipped in the designer, where Program.DATA_SOURCE is not used; at run time the card
            // listens to every change in the shared Users table.
            if(!this.DesignMode) Program.DATA_SOURCE.rDTDataSet.Users.UsersRowChanged += new RDTDataSet.UsersRowChangeEventHandler(Users_UsersRowChanged);
        }

        /// <summary>
        /// отслеживание обновления изменения состояния привязанного дозиметра и в зависимости от действий пользователя - отключение/удаление карточки и обновление информации о пользователе
        /// </summary>
        void Users_UsersRowChanged(object sender, RDTDataSet.UsersRowChangeEvent e)
        {
            // Changes to other users' rows in the shared table are ignored.
            if (e.Row != _row) return;
            // A deleted row leaves the card as it is; only detached and modified states are
            // handled below.
            if (e.Row.RowState == DataRowState.Deleted) return;
            switch (e.Row.RowState)
            {
                case DataRowState.Detached:
                    // With _row cleared, later Init calls return at once, and disabling the card
                    // stops its child controls from taking clicks that would act on a null row.
                    _row = null;
                    Enabled = false;                /// Отключает карточку, остается только показать, что пользователь был удален
                    break;
                case DataRowState.Modified:
                    // Modified rows are read again, so edits made elsewhere show on the card.
                    Init();                         /// обновляет карточку до последней версии
                    break;
            }
        }

        #region Процедура обработки нажания кнопок в меню

        private void toolStripDropDownButton_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // At most one of these two checks can match a given click.
            if (e.ClickedItem == editToolStripMenuItem) Program.DATA_SOURCE.EditUser(_row);
            if (e.ClickedItem == deleteToolStripMenuItem) Program.DATA_SOURCE.DeleteUser(_row);
        }

        internal void userTool_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == linkedDeviceBtn)
            {                
                // If the permission check returns false, nothing else happens.
                if (!Security.CHECK_RIGHT_WITH_MSG(Security.Permission.ASSIGNING_DEVICES)) return;
                /// если прибор не привязан
                if (_row.IslinkedDeviceSNNull())
                {
                    /// если привязка запрещена
                    if (!_row.allowDeviceUsing)
                    {
                        // An empty note gives no reason block; otherwise the reason follows two
                        // line breaks after the "Reason:" caption.
                        string note = _row.allowDeviceUsingNote == String.Empty ? "" :
                            Environment.NewLine + Environment.NewLine + Properties.Resources.Reason + ":" + Environment.NewLine +
                                                _row.allowDeviceUsingNote;
                        MessageBox.Show(Properties.Resources.UserIsNotAllowedToUseDevices + note,
                                        Properties.Resources._Warning, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }        

                    // Collects this user's exceeded personal thresholds, and the exceeded
                    // thresholds of every group the user belongs to, found through the
                    // Users2Groups rows by comparing group_id with the group's name.
                    List<ThresholdUserView> utvl = new List<ThresholdUserView>();
                    List<ThresholdGroupView> tgvl = new List<ThresholdGroupView>();
                    foreach (ThresholdUserView tuv in Program.THRESHOLDS_VIEW.ThresholdUserList)
                    {
                        /// выводим панель превытенных порогов
                        if(tuv.User.id == _row.id && tuv.Exceeded)                        
                            utvl.Add(tuv);
                    }
                    foreach (RDTDataSet.Users2GroupsRow u2grow in _row.GetUsers2GroupsRows())
                        foreach (ThresholdGroupView tgv in Program.THRESHOLDS_VIEW.ThresholdGroupList)
                            /// выводим панель превытенных порогов
                            /// получаем группу (через таблицу отношений), в которой состоит пользователь, смотрим пороги для группы, если присутствуют, превышения добавляем в таблицу
                            if (u2grow.group_id == tgv.Group.name && tgv.Exceeded)
                                tgvl.Add(tgv);

                    // If any threshold is exceeded, the user must confirm in ExceededThresholds
                    // with OK, or the attach stops here.
                    if (utvl.Count > 0 || tgvl.Count > 0)
                    {
                         ExceededThresholds threshold = new ExceededThresholds(utvl, tgvl);
                         DialogResult DR = threshold.ShowDialog();
                         if (DR != DialogResult.OK) return;
                    }

                    FindDevice findDevice = new FindDevice();
                    // AttachDevice is opened from FindDevice's Closing handler, and only when the
                    // search ended with OK and found a device; the device class found is passed
                    // along.
                    findDevice.Closing += delegate
                    {
                        if ((findDevice.DialogResult == DialogResult.OK) && (findDevice.FoundDeviceInfo != null))
                        {
                            AttachDevice attachDevice = new AttachDevice(_row, findDevice.FoundDeviceInfo, findDevice.DeviceClass);
                            attachDevice.ShowDialog();
                        }
                    };
                    findDevice.ShowDialog();
                    // This return keeps the detach dialog below from opening after an attach.
                    return;
                }
                /// отвязка дозиметра у пользователя
                DetachDevice att = new DetachDevice(_row);
                // A user who already has a device gets the detach dialog instead.
                att.ShowDialog();
            }
        }

        
        #endregion
    }
}
