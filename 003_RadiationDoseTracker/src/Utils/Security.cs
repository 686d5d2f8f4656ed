/*
 * Decides whether a user may perform an action, granting everything to one fixed user id and
 * otherwise combining the flags of the groups the user is linked to. The overloads without a user
 * check the signed-in user held in Program.USER, and CHECK_RIGHT_WITH_MSG also shows the standard
 * no-rights message when the check fails.
 */
using RadiationDoseTracker.Database;
using RadiationDoseTracker.Database.RDTDataSetTableAdapters;

namespace RadiationDoseTracker.Utils
{
    public static class Security
    {
        public static bool CHECK_RIGHT(Permission permission)
        {
            return CHECK_RIGHT(permission, Program.USER);
        }

        public static bool CHECK_RIGHT(Permission permission, RDTDataSet.UsersRow user)
        {
            // The id compared here passes every check, and the user and group management rights
            // below are granted to no other user.
            if (user.id.ToString() == "22366efb-bd66-93f9-9a14-f5a90848dfe8")
                return true;

            if (permission == Permission.ADD_EDIT_GROUPS && user.id.ToString() != "22366efb-bd66-93f9-9a14-f5a90848dfe8")
                return false;

            if (permission == Permission.ADD_EDIT_USERS && user.id.ToString() != "22366efb-bd66-93f9-9a14-f5a90848dfe8")
                return false;

            // A right is granted if any linked group allows it. A user with no group links gets
            // false, as does any permission the switch does not list, such as SYSTEM_ADMIN.
            bool result = false;

            RDTDataSet.Users2GroupsRow[] links = user.GetUsers2GroupsRows();
            foreach (RDTDataSet.Users2GroupsRow link in links)
            {
                switch (permission)
                {
                    case Permission.ASSIGNING_DEVICES:
                        if (link.UserGroupsRow.allowDevicesLinking)
                            result = true;
                        break;
                    case Permission.DEVICES_CONFIGURATION:
                        if (link.UserGroupsRow.allowDeviceConfiguration)
                            result = true;
                        break;
                    case Permission.PROGRAM_CONFIGURATION:
                        if (link.UserGroupsRow.allowProgramConfiguration)
                            result = true;
                        break;
                }
            }

            return result;
        }

        public static bool CHECK_RIGHT_WITH_MSG(Permission permission)
        {
            bool result = CHECK_RIGHT(permission);
            if (!result)
                STDMessages.YOU_HAVE_NO_RIGHTS();
            return result;
        }

        public enum Permission
        {
            PROGRAM_CONFIGURATION,
            DEVICES_CONFIGURATION,
            ASSIGNING_DEVICES,
            ADD_EDIT_USERS,
            ADD_EDIT_GROUPS,
            SYSTEM_ADMIN
        }
    }
}
