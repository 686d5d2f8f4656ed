/*
 * Installs and removes a database folder for the application during setup. On install, it copies
 * the bundled Database folder from the install directory to Program.DATABASE_PATH, asking first
 * whether to overwrite any existing one. On uninstall, it asks whether to delete that folder. In
 * both steps, any error is shown in a SysErrorMessage dialog and then rethrown.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;
using RadiationDoseTracker;
using RDTShared;

namespace Uninstall
{
   [RunInstaller(true)]
   public class MyInstallerClass : Installer
   {
      public override void Install(IDictionary savedState)
      {
         base.Install(savedState);
         DialogResult result;

         try
         {
            // The setup context's assemblypath parameter is the installed assembly's file path,
            // and the bundled Database folder sits in that file's directory.
            string installation_path = new FileInfo(Context.Parameters["assemblypath"]).Directory.FullName;

            if (Directory.Exists(Program.DATABASE_PATH))
            {
               // Button2 (No) is the default, so pressing Enter keeps the existing database.
               result = MessageBox.Show(global::Uninstall.Properties.Resources.DatabaseExistsOn + Environment.NewLine + Program.DATABASE_PATH + Environment.NewLine
                  + Environment.NewLine + global::Uninstall.Properties.Resources.OwerwriteThisDatabase, global::Uninstall.Properties.Resources.DatabaseExists,
                  MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

               if (result == DialogResult.Yes)
               {
                  // The old folder is removed entirely first, so no stale files remain beside the
                  // fresh copy.
                  Directory.Delete(Program.DATABASE_PATH, true);
                  Utils.FileSystem.COPY_ALL(new DirectoryInfo(installation_path + Path.DirectorySeparatorChar + "Database"), new DirectoryInfo(Program.DATABASE_PATH));
               }
            }
            else
               Utils.FileSystem.COPY_ALL(new DirectoryInfo(installation_path + Path.DirectorySeparatorChar + "Database"), new DirectoryInfo(Program.DATABASE_PATH));
         }
         catch (Exception ex)
         {
            SysErrorMessage errorDialog = new SysErrorMessage(ex);
            errorDialog.ShowDialog();
            // Rethrowing makes the install fail rather than finish with no database.
            throw;
         }
      }

      public override void Uninstall(IDictionary savedState)
      {
         // With no saved state, neither the base uninstall nor the database prompt runs.
         if (savedState != null)
         {
            base.Uninstall(savedState);

            try
            {
               if (Directory.Exists(Program.DATABASE_PATH))
               {
                  DialogResult result = MessageBox.Show(global::Uninstall.Properties.Resources.DeleteDatabase,
                     global::Uninstall.Properties.Resources.DeleteDatabase,
                     MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

                  if (result == DialogResult.Yes)
                     Directory.Delete(Program.DATABASE_PATH, true);
               }
            }
            catch (Exception ex)
            {
               SysErrorMessage errorDialog = new SysErrorMessage(ex);
               errorDialog.ShowDialog();
               // The exception is rethrown after the dialog so the uninstall also sees the
               // failure.
               throw;
            }
         }
      }

      public static void Main()
      {
      }
   }
}
