/*
 * Builds users in groups with dose history, enters user and group thresholds by filling their
 * dialogs, commits them and checks which thresholds ThresholdsView reports as exceeded. It also
 * checks what percentage each ThresholdIndicator shows. Doses are stored in μSv and limits entered
 * in mSv, so a 0.5 mSv limit is 500 μSv and 600 μSv against it shows 120. The tests cover a user
 * and a group over their limits, dose outside the period, periods longer than a year, and a
 * group's sum following changes of its members. The shared DataFixture database keeps rows from
 * earlier tests, so each test names its own users, groups and thresholds and picks them out by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Forms;
using RadiationDoseTracker.Forms.Components;
using RadiationDoseTracker.Forms.Thresholds;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    /// <summary>
    /// Thresholds entered in their dialogs (shown in mSv, the program's default units), saved as the
    /// thresholds list saves them, against the dose that the data source stores from history (μSv).
    /// </summary>
    public class ThresholdsTests : IClassFixture<DataFixture>
    {
        /// <summary>
        /// Channel and unit codes written into each history row.
        /// </summary>
        private const byte GAMMA = 2, MICRO_SV = 2;
        private readonly DataFixture _db;
        private SharedDataSource Data { get { return _db.Data; } }

        public ThresholdsTests(DataFixture db)
        {
            _db = db;
            // Setting the display unit here makes the numbers Enter types into the dialogs mean
            // mSv.
            Properties.Settings.Default.DimensionUnits = (byte)Galraro.DimUnits.UnitCode.mSv;
        }

        /// <summary>A group with one user who received the given doses (μSv) the given days ago.</summary>
        private RDTDataSet.UsersRow UserInNewGroup(string surname, params double[] doseAndDaysAgo)
        {
            // The group is named after the surname; the group asserts below find it by that name.
            RDTDataSet.UserGroupsRow group = Data.rDTDataSet.UserGroups.AddUserGroupsRow(surname + "'s team", null, true, false, false);
            RDTDataSet.UsersRow user = Data.rDTDataSet.Users.NewUsersRow();
            user.id = Guid.NewGuid();
            user.name = "Ann";
            user.surname = surname;
            user.birthDate = new DateTime(1980, 5, 17);
            Data.rDTDataSet.Users.AddUsersRow(user);
            Data.rDTDataSet.Users2Groups.AddUsers2GroupsRow(group, user);
            Data.userGroupsTableAdapter.Update(Data.rDTDataSet.UserGroups);
            Data.usersTableAdapter.Update(Data.rDTDataSet.Users);
            Data.users2GroupsTableAdapter.Update(Data.rDTDataSet.Users2Groups);
            // The rows are written through the adapters first, then AcceptChanges marks the
            // dataset unchanged so a later Update does not write them again.
            Data.rDTDataSet.AcceptChanges();
            var rows = new List<RDTDataSet.HistoryRow>();
            // Arguments come in pairs of dose and days ago, so their count must be even.
            for (int i = 0; i < doseAndDaysAgo.Length; i += 2)
            {
                RDTDataSet.HistoryRow row = Data.rDTDataSet.History.NewHistoryRow();
                row.UsersRow = user;
                row.linkedDeviceClass = Guid.NewGuid();
                row.linkedDeviceSN = 1;
                row.type = (byte)HistoryRecordTypesEnum.CumulativeDoseDelta;
                row.channel = GAMMA;
                // Each row carries its dose both as value and as device dose.
                row.value = row.deviceDose = doseAndDaysAgo[i];
                row.valueUnits = MICRO_SV;
                // Days may be fractional; 0 means now.
                row.dateTime = DateTime.Now.AddDays(-doseAndDaysAgo[i + 1]);
                rows.Add(row);
            }
            Data.AddHistory(rows);
            return user;
        }

        /// <summary>Fills a threshold dialog as a user does (for ThresholdGroup, ticking the groups) and closes it with OK.</summary>
        private static void Enter(Form dialog, string name, decimal limitMilliSv, int days, params RDTDataSet.UsersRow[] members)
        {
            // The fields are filled once the dialog is shown, because ShowDialog below blocks
            // until the dialog closes.
            dialog.Shown += delegate
            {
                dialog.Controls.Find("name", true).OfType<TextBox>().Single().Text = name;
                dialog.Controls.Find("threshold", true).OfType<NumericUpDown>().Single().Value = limitMilliSv;
                dialog.Controls.Find("period", true).OfType<NumericUpDown>().Single().Value = days;
                // A group is ticked when its name equals the group_id of a member's first link,
                // since group_id holds the group name.
                foreach (CheckedListBox groups in dialog.Controls.Find("groupListBox", true).OfType<CheckedListBox>())
                    for (int i = 0; i < groups.Items.Count; i++)
                        groups.SetItemChecked(i, members.Any(m => m.GetUsers2GroupsRows()[0].group_id == (string)((DataRowView)groups.Items[i])["name"]));
                // Setting DialogResult on a modal dialog closes it, so ShowDialog returns OK.
                dialog.DialogResult = DialogResult.OK;
            };
            dialog.ShowDialog();
        }

        private static int Shown(ThresholdIndicator indicator)
        {
            return indicator.Controls.Find("percentageBar", true).OfType<PercentageBar>().Single().Value;
        }

        [Fact]
        public void UsersAndGroupsOverTheirThresholdsAreReportedWithTheShareUsed()
        {
            // Over: 450 + 150 = 600 μSv within the week; Under: 100 μSv.
            RDTDataSet.UsersRow over = UserInNewGroup("Over", 450.0, 0, 150.0, 2), under = UserInNewGroup("Under", 100.0, 1);
            Enter(new ThresholdUser(Data.rDTDataSet.ThresholdUsers.NewThresholdUsersRow()), "Week of a user", 0.5m, 7);
            // The group threshold is set on both teams, and each team is summed on its own.
            Enter(new ThresholdGroup(Data.rDTDataSet.ThresholdGroups.NewThresholdGroupsRow()), "Week of a group", 0.5m, 7, over, under);
            Data.ThresholdUsersCommit(new List<Guid>());
            Data.ThresholdGroupsCommit();

            var view = new ThresholdsView();
            var users = new List<ThresholdUserView>();
            var groups = new List<ThresholdGroupView>();
            view.ThresholdUserExceeded += users.Add;
            view.ThresholdGroupExceeded += groups.Add;
            // Reset raises the exceeded events that fill the two lists.
            view.Reset();

            Assert.Equal(new[] { "Over" }, users.Where(u => u.Threshold.name == "Week of a user").Select(u => u.User.surname));
            Assert.Equal(new[] { "Over's team" }, groups.Where(g => g.Threshold.name == "Week of a group").Select(g => g.Group.name));
            // 600 of a 500 μSv limit gives 120; Under's team has 100 of 500, so 20, and is listed
            // but not reported.
            Assert.Equal(120, Shown(new ThresholdIndicator(users.Single(u => u.Threshold.name == "Week of a user"))));
            Assert.Equal(20, Shown(new ThresholdIndicator(view.ThresholdGroupList.Single(g => g.Group.name == "Under's team"))));
        }

        [Fact]
        public void DoseBeforeTheThresholdsPeriodDoesNotCountUntilThePeriodReachesIt()
        {
            // 900 μSv ten days ago and 50 today; a 6-day period holds only the 50, which is 10
            // percent of 500.
            RDTDataSet.UsersRow user = UserInNewGroup("Old", 900.0, 10, 50.0, 0);
            Enter(new ThresholdUser(Data.rDTDataSet.ThresholdUsers.NewThresholdUsersRow()), "Week for old dose", 0.5m, 6);
            Data.ThresholdUsersCommit(new List<Guid>());

            var view = new ThresholdsView();
            var exceeded = new List<ThresholdUserView>();
            view.ThresholdUserExceeded += exceeded.Add;
            view.Reset();

            ThresholdUserView week = view.ThresholdUserList.Single(u => u.User == user && u.Threshold.name == "Week for old dose");
            Assert.DoesNotContain(exceeded, u => u.User == user);
            Assert.Equal(10, Shown(new ThresholdIndicator(week)));

            // Edited to a period that reaches the old dose, the threshold is summed again.
            Enter(new ThresholdUser(week.Threshold), "Week for old dose", 0.5m, 11);
            // The edit goes through the same threshold row, and the view is not reset again, so
            // the commit itself must recompute and raise the event.
            Data.ThresholdUsersCommit(new List<Guid>());
            Assert.Contains(week, exceeded);
            // 900 + 50 = 950 of 500 gives 190.
            Assert.Equal(190, Shown(new ThresholdIndicator(week)));
        }

        [Fact]
        public void AThresholdOverMoreThanAYearSumsEveryYearOfItsPeriod()
        {
            // 500 and 300 μSv at 800 and 500 days ago plus 10 today all lie within 803 days: 810
            // of 1000 μSv gives 81.
            RDTDataSet.UsersRow user = UserInNewGroup("Long", 500.0, 800, 300.0, 500, 10.0, 0);
            Enter(new ThresholdUser(Data.rDTDataSet.ThresholdUsers.NewThresholdUsersRow()), "Years of a user", 1m, 803);
            Data.ThresholdUsersCommit(new List<Guid>());

            var view = new ThresholdsView();
            view.Reset();
            Assert.Equal(81, Shown(new ThresholdIndicator(view.ThresholdUserList.Single(u => u.User == user && u.Threshold.name == "Years of a user"))));
        }

        [Fact]
        public void AGroupIsSummedAgainOnceAJoiningOrLeavingMemberIsStored()
        {
            // Each user starts in a group of their own; the newcomer's dose counts for the team
            // only while linked to it.
            RDTDataSet.UsersRow member = UserInNewGroup("Member", 40.0, 0), newcomer = UserInNewGroup("Newcomer", 80.0, 0);
            RDTDataSet.UserGroupsRow team = member.GetUsers2GroupsRows()[0].UserGroupsRow;
            Enter(new ThresholdGroup(Data.rDTDataSet.ThresholdGroups.NewThresholdGroupsRow()), "Week of a team", 0.1m, 7, member);
            Data.ThresholdGroupsCommit();
            var view = new ThresholdsView();
            view.Reset();
            // Reads the team's indicator anew on each call, from the view's list.
            Func<int> shown = () => Shown(new ThresholdIndicator(view.ThresholdGroupList.Single(g => g.Group == team)));

            // Stored as SharedDataSource.EditUser stores what the user dialog changed.
            Data.rDTDataSet.Users2Groups.AddUsers2GroupsRow(team, newcomer);
            // Only the link row is added and written by the adapter, with no Reset, so the view
            // must follow the stored change: 40 + 80 of 100 μSv gives 120.
            Data.users2GroupsTableAdapter.Update(Data.rDTDataSet.Users2Groups);
            Assert.Equal(120, shown());
            // Deleting the link and writing it drops the sum back to the member's 40.
            Data.rDTDataSet.Users2Groups.FindBygroup_iduser_id(team.name, newcomer.id).Delete();
            Data.users2GroupsTableAdapter.Update(Data.rDTDataSet.Users2Groups);
            Assert.Equal(40, shown());
        }
    }
}
