using System;
using System.Collections.Generic;
using System.Data;
using Galraro.DimUnits;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Properties;

namespace RadiationDoseTracker.Forms.Thresholds
{
    /// <summary>
    /// Описывает класс хранящий список пороговых значений пользователей и групп пользователей
    /// </summary>
    [System.Serializable]
    public class ThresholdsView
    {
        /// <summary>
        /// Событие вызываемое при превышении порога пользователя
        /// </summary>
        public event ThresholdUserExceeded ThresholdUserExceeded;
        /// <summary>
        /// Событие вызываемое при превышении порога группы пользователя
        /// </summary>
        public event ThresholdGroupExceeded ThresholdGroupExceeded;
        /// <summary>
        /// Событие вызываемое при изменениии порогов группы пользователя
        /// </summary>
        public event System.EventHandler ThresholdGroupsChanged;
        /// <summary>
        /// Событие вызванное при изменении порогов пользователя
        /// </summary>
        public event System.EventHandler ThresholdUsersChanged;
        /// <summary>
        /// Список групп пользователей и их настроек порогов
        /// </summary>
        public readonly List<ThresholdGroupView> ThresholdGroupList = new List<ThresholdGroupView>();
        /// <summary>
        /// Список пользователей и их настроек порогов
        /// </summary>
        public readonly List<ThresholdUserView> ThresholdUserList = new List<ThresholdUserView>();
        /// <summary>
        /// Конструктор
        /// </summary>
        public ThresholdsView()
        {
            // These subscriptions keep both lists in step with history, users, memberships and
            // threshold settings. They are never removed, so the data source keeps this object
            // alive.
            Program.DATA_SOURCE.NewHistoryAdded += NewHistoryAdded;       
            Program.DATA_SOURCE.rDTDataSet.Users2Groups.Users2GroupsRowChanged += Users2Groups_Users2GroupsRowChanged;
            Program.DATA_SOURCE.rDTDataSet.Users2Groups.Users2GroupsRowDeleted += Users2GroupsRowDeleted;
            Program.DATA_SOURCE.rDTDataSet.Users.UsersRowDeleted += UsersRowDeleted;
            Program.DATA_SOURCE.rDTDataSet.Users.UsersRowChanged += Users_UsersRowChanged;

            // Any change to group thresholds rebuilds the whole group list.
            Program.DATA_SOURCE.ThresholdGroupsChanged += delegate
                                                              {
                                                                  FillGroups();
                                                              };
            Program.DATA_SOURCE.thresholdUsersChanged += DatasourceThresholdUsersChanged;        
        }

        /// <summary>
        /// Обработчик события добавления новой записи.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="args">Аргументы события</param>
        void NewHistoryAdded(object sender, NewHistoryAddedArgs args)
        {
            // Only the entries of the user whose history was added are recalculated. The event is
            // raised even if no entry matched.
            for (int i = 0; i < ThresholdUserList.Count; i++)
                if (ThresholdUserList[i].User.id == args.User.id)
                {
                    ThresholdUserView view = ThresholdUserList[i];
                    GetUserCurrentValue(view);
                    ThresholdUserList[i] = view;
                }
            if (ThresholdUsersChanged != null)
                ThresholdUsersChanged(this, null);

            // Groups are matched by name, so every group that contains the user is recalculated
            // against all of its thresholds.
            foreach (RDTDataSet.Users2GroupsRow groupsRow in args.User.GetUsers2GroupsRows())
                for (int i = 0; i < ThresholdGroupList.Count; i++)
                    if (ThresholdGroupList[i].Group.name == groupsRow.UserGroupsRow.name)
                    {
                        ThresholdGroupView view = ThresholdGroupList[i];
                        GetGroupCurrentValue(view);
                        ThresholdGroupList[i] = view;
                    }
            if (ThresholdGroupsChanged != null)
                ThresholdGroupsChanged(this, null);
        }

        /// <summary>
        /// Обработчик события изменения списка пороговых значений пользователей.
        /// </summary>
        /// <param name="userList">Список пользователей</param>
        void DatasourceThresholdUsersChanged(SharedDataSource.UserGuideList userList)
        {
            // Removes views of deleted thresholds, adds views for new ones and rechecks changed
            // ones. Listeners are notified once if anything happened.
            bool wasChanged = false;
            for (int i = 0; i < ThresholdUserList.Count; i++)
                foreach (System.Guid delGuid in userList.Deleted)
                    try
                    {
                        if (ThresholdUserList[i].Threshold.id == delGuid)
                        {
                            ThresholdUserList.RemoveAt(i);
                            wasChanged = true;
                            // Steps back after RemoveAt so the element that moved into index i is
                            // examined next.
                            i--;
                            break;
                        }
                    }
                    catch (System.Exception)
                    {
                        // The committed delete detached the view's threshold row, so its id can
                        // no longer be read: the view goes as well.
                        ThresholdUserList.RemoveAt(i);
                        i--;
                        wasChanged = true;
                        break;
                    }

            bool wasAdded = false;
            // Each added threshold gets one view per user, the same user-by-threshold pairing that
            // FillUsers builds.
            foreach (RDTDataSet.UsersRow user in Program.DATA_SOURCE.rDTDataSet.Users)
                foreach (RDTDataSet.ThresholdUsersRow row in userList.Added)
                {
                    wasAdded = true;
                    ThresholdUserView thresholdUserView = new ThresholdUserView
                                                              {
                                                                  Threshold = row,
                                                                  User = user,
                                                                  Exceeded = false
                                                              };
                    GetUserCurrentValue(thresholdUserView);
                    ThresholdUserList.Add(thresholdUserView);
                }

            bool wasModified = false;
            for (int i = 0; i < ThresholdUserList.Count; i++)
                if (userList.Changed.IndexOf(ThresholdUserList[i].Threshold) != -1)
                {
                    wasModified = true;
                    // The period or channel may have changed too, so the dose is summed again.
                    GetUserCurrentValue(ThresholdUserList[i]);
                }
            if (wasAdded || wasChanged || wasModified)
            {
                if (ThresholdUsersChanged != null)
                    ThresholdUsersChanged(this, null);
            }
        }

        /// <summary>
        /// Обработчик события после удаления записи таблицы Users2Groups.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        private void Users2GroupsRowDeleted(object sender, RDTDataSet.Users2GroupsRowChangeEvent e)
        {
            Reset();
            if (ThresholdGroupsChanged != null)
                ThresholdGroupsChanged(this, null);
        }

        /// <summary>
        /// Обработчик события после удаления записи таблицы Users.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        private void UsersRowDeleted(object sender, RDTDataSet.UsersRowChangeEvent e)
        {
            FillUsers();
            if (ThresholdUsersChanged != null)
                ThresholdUsersChanged(this, null);
        }
        /// <summary>
        /// Обработчик события после добавления записи таблицы Users.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        private void Users_UsersRowChanged(object sender, RDTDataSet.UsersRowChangeEvent e)
        {
            // Only new users need entries. Edits to existing user rows are ignored here.
            if (e.Action != DataRowAction.Add)
                return;
            foreach (RDTDataSet.ThresholdUsersRow thresholdUsersRow in Program.DATA_SOURCE.rDTDataSet.ThresholdUsers)
            {
                var thresholdUserView = new ThresholdUserView
                {
                    Threshold = thresholdUsersRow,
                    User = e.Row,
                    Exceeded = false
                };
                GetUserCurrentValue(thresholdUserView);
                ThresholdUserList.Add(thresholdUserView);
            }
            if (ThresholdUsersChanged != null)
                ThresholdUsersChanged(this, null);
        }

        /// <summary>
        /// Обработчик события после добавления записи таблицы Users2Groups.
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        private void Users2Groups_Users2GroupsRowChanged(object sender, RDTDataSet.Users2GroupsRowChangeEvent e)
        {
            // The sums are queried from the stored memberships, so once a membership is stored
            // (its row committed) its group is summed again. A stored removal leaves the row
            // detached and without its group, so then every group is, except one being deleted.
            if (e.Action == DataRowAction.Commit)
            {
                foreach (ThresholdGroupView view in ThresholdGroupList)
                    if (view.Group.RowState != DataRowState.Deleted && (e.Row.RowState == DataRowState.Detached || view.Group.name == e.Row.group_id))
                        GetGroupCurrentValue(view);
                if (ThresholdGroupsChanged != null)
                    ThresholdGroupsChanged(this, null);
            }
            if (e.Action != DataRowAction.Add)
                return;
            // A new membership adds the group's thresholds unless a view with the same group name
            // and threshold id already exists, because another member may have added it already.
            foreach (RDTDataSet.Thresholds2GroupsRow thresholdGroupsRow in e.Row.UserGroupsRow.GetThresholds2GroupsRows())
            {
                var thresholdGroupView = new ThresholdGroupView
                {
                    Group = e.Row.UserGroupsRow,
                    Threshold = thresholdGroupsRow.ThresholdGroupsRow,
                    Exceeded = false
                };
                bool found = false;
                foreach (ThresholdGroupView view in ThresholdGroupList)
                    if (view.Group.name == thresholdGroupView.Group.name && view.Threshold.id == thresholdGroupView.Threshold.id)
                    {
                        found = true;
                        break;
                    }
                if (!found)
                {
                    GetGroupCurrentValue(thresholdGroupView);
                    ThresholdGroupList.Add(thresholdGroupView);
                }
            }
            if (ThresholdGroupsChanged != null)
                ThresholdGroupsChanged(this, null);
        }

        /// <summary>
        /// Сбрасывает все настройки пороговых значений пользователей и их групп
        /// </summary>
        public void Reset()
        {
            // FillUsers and FillGroups clear their own lists, so this clear is repeated.
            ThresholdGroupList.Clear();
            FillUsers();
            FillGroups();
        }

        /// <summary>
        /// Заполнение списка групп пользователей и их настроек пороговых значений
        /// </summary>
        private void FillGroups()
        {
            ThresholdGroupList.Clear();
            foreach (RDTDataSet.UserGroupsRow userGroupsRow in Program.DATA_SOURCE.rDTDataSet.UserGroups)
                foreach (RDTDataSet.Thresholds2GroupsRow thresholdsUserGroupsRow in userGroupsRow.GetThresholds2GroupsRows())
                {
                    var thresholdGroupView = new ThresholdGroupView
                    {
                        Group = thresholdsUserGroupsRow.UserGroupsRow,
                        Threshold = thresholdsUserGroupsRow.ThresholdGroupsRow,
                        Exceeded = false
                    };
                    GetGroupCurrentValue(thresholdGroupView);
                    ThresholdGroupList.Add(thresholdGroupView);
                }
            if (ThresholdGroupsChanged != null)
                ThresholdGroupsChanged(this, null);
        }

        /// <summary>
        /// Заполнение списка пользователей и их настроек пороговых значений
        /// </summary>
        private void FillUsers()
        {
            ThresholdUserList.Clear();

            // Every user is paired with every user threshold. For example, 5 users and 2
            // thresholds give 10 entries.
            foreach (RDTDataSet.UsersRow user in Program.DATA_SOURCE.rDTDataSet.Users)
                foreach (RDTDataSet.ThresholdUsersRow threshold in Program.DATA_SOURCE.rDTDataSet.ThresholdUsers)
                {
                    // Removed user rows are skipped because their fields can no longer be read.
                    if (user.RowState == DataRowState.Detached || user.RowState == DataRowState.Deleted)
                        continue;
                    var thresholdUserView = new ThresholdUserView
                    {
                        Threshold = threshold,
                        User = user,
                        Exceeded = false
                    };
                    GetUserCurrentValue(thresholdUserView);
                    ThresholdUserList.Add(thresholdUserView);
                }
            if (ThresholdUsersChanged != null)
                ThresholdUsersChanged(this, null);
        }

        /// <summary>
        /// Вычислить несоотведствие пороговым значениям у групп пользователей.
        /// </summary>
        /// <param name="thresholdGroupView"></param>
        private void GetGroupCurrentValue(ThresholdGroupView thresholdGroupView)
        {
            // Sums the group's dose on the threshold channel over the last period days up to
            // today. Dose is queried by year and day of year, so the window is split into one
            // query per year it touches.
            thresholdGroupView.CurrentValue = 0.0f;
            DateTime currentDate = System.DateTime.Now;
            DateTime requieredDate = currentDate.AddDays(-thresholdGroupView.Threshold.period);
            // Example: on 10 Jan with a period of 400, the start is 6 Dec two years before. The
            // queries cover days 340 to 366 of that year, 1 to 366 of the former year and 1 to 10
            // of this year.
            for (int year = requieredDate.Year; year <= currentDate.Year; year++)
            {
                object obj = Program.DATA_SOURCE.cumulativeDoseDaysViewAdapter.GetGroupThresholdValue(thresholdGroupView.Group.name, thresholdGroupView.Threshold.channel, (short)(year == requieredDate.Year ? requieredDate.DayOfYear : 1), (short)(year == currentDate.Year ? currentDate.DayOfYear : 366), (short)year);
                // If the query returns null, the year adds nothing.
                if (obj != null)
                    thresholdGroupView.CurrentValue += (double)obj;
            }

            // The days hold the stored dose unit (μSv); ThresholdGroup keeps the limit in Sv.
            thresholdGroupView.CurrentValue = Converter.CONVERT(new UnitValue(thresholdGroupView.CurrentValue, UnitCode.SIEVERT), UnitCode.Sv).Value;
            // Equal to the limit counts as exceeded. The event fires on every recalculation while
            // the limit stays exceeded, not only when it is first crossed.
            if (thresholdGroupView.CurrentValue >= thresholdGroupView.Threshold.threshold)
            {
                thresholdGroupView.Exceeded = true;
                if (ThresholdGroupExceeded != null)
                {
                    ThresholdGroupExceeded(thresholdGroupView);
                }
            }
            else
                thresholdGroupView.Exceeded = false;
        }

        /// <summary>
        /// Вычислить несоотведствие пороговым значениям у пользователей.
        /// </summary>
        /// <param name="thresholdUserView"></param>
        private void GetUserCurrentValue(ThresholdUserView thresholdUserView)
        {
            // Uses the same year split as the group calculation, but is keyed by user id. Here the
            // year argument comes before the day range.
            thresholdUserView.CurrentValue = 0.0f;
            DateTime currentDate = System.DateTime.Now;
            DateTime requieredDate = currentDate.AddDays(-thresholdUserView.Threshold.period);
            for (int year = requieredDate.Year; year <= currentDate.Year; year++)
            {
                object obj = Program.DATA_SOURCE.cumulativeDoseDaysViewAdapter.GetUserThresholdValue(thresholdUserView.User.id, (short)year, (short)(year == requieredDate.Year ? requieredDate.DayOfYear : 1), (short)(year == currentDate.Year ? currentDate.DayOfYear : 366), thresholdUserView.Threshold.channel);
                if (obj != null)
                    thresholdUserView.CurrentValue += (double)obj;
            }
            // ThresholdUser keeps the limit in RAD.
            thresholdUserView.CurrentValue = Converter.CONVERT(new UnitValue(thresholdUserView.CurrentValue, UnitCode.SIEVERT), UnitCode.RAD).Value;
            // Same rule as for groups: reaching the limit counts as exceeded, and the event fires
            // on each recalculation.
            if (thresholdUserView.CurrentValue >= thresholdUserView.Threshold.threshold)
            {
                thresholdUserView.Exceeded = true;
                if (ThresholdUserExceeded != null)
                {
                    ThresholdUserExceeded(thresholdUserView);
                }
            }
            else
                thresholdUserView.Exceeded = false;
        }
    }

    /// <summary>
    /// Описывает представление настроек пороговых значений для пользователя (показывает, что пользователь перешел порог или нет)
    /// </summary>
    [System.Serializable]
    public class ThresholdUserView
    {
        /// <summary>
        /// Пользователь
        /// </summary>
        public RDTDataSet.UsersRow User;
        /// <summary>
        /// Настройки порогов пользователя
        /// </summary>
        public RDTDataSet.ThresholdUsersRow Threshold;
        /// <summary>
        /// Превышено ли пороговое значение
        /// </summary>
        public bool Exceeded;
        /// <summary>
        /// Текущее накопленное значение
        /// </summary>
        public double CurrentValue;
    }
    /// <summary>
    /// Описывает представление настроек пороговых значений для группы пользователей (показывает, что пользователь перешел порог или нет)
    /// </summary>
    [System.Serializable]
    public class ThresholdGroupView
    {
        /// <summary>
        /// Группа пользователей
        /// </summary>
        public RDTDataSet.UserGroupsRow Group;
        /// <summary>
        /// Настройки порогов группы пользователей
        /// </summary>
        public RDTDataSet.ThresholdGroupsRow Threshold;
        /// <summary>
        /// Превышено ли пороговое значение
        /// </summary>
        public bool Exceeded;
        /// <summary>
        /// Текущее накопленное значение
        /// </summary>
        public double CurrentValue;
    }
}
