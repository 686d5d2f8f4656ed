/*
 * Checks the installer class of the Uninstall project. Install must copy the Database folder
 * placed beside the given assembly path into Program.DATABASE_PATH, subfolders included. Uninstall
 * must ask whether to delete that database and delete it on Yes. DATABASE_PATH is redirected once
 * through reflection to a temporary folder, and the modal question is answered by a Windows Forms
 * timer ticking inside its message loop.
 */
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;
using Uninstall;
using Xunit;

namespace RadiationDoseTracker.Tests
{
    public class UninstallTests
    {
        // Under Mono Program.DATABASE_PATH lies in /usr/share (CommonApplicationData, not taken from HOME),
        // so the tests point the static readonly field at a folder of their own, once for the process.
        private static readonly string ROOT = Path.Combine(Path.GetTempPath(), "rdt-uninstall-tests");
        private static readonly string TARGET = Path.Combine(ROOT, "Database");

        static UninstallTests()
        {
            // SetValue on a static field takes null as the target; this runs before any test
            // builds an installer.
            typeof(Program).GetField("DATABASE_PATH").SetValue(null, TARGET);
        }

        private static MyInstallerClass MakeInstaller(string assemblyPath)
        {
            // A fresh InstallContext with only the assemblypath parameter set.
            var installer = new MyInstallerClass { Context = new InstallContext() };
            installer.Context.Parameters["assemblypath"] = assemblyPath;
            return installer;
        }

        [Fact]
        public void InstallCopiesTheDatabaseFolderIntoAnEmptyTarget()
        {
            // Starting without ROOT leaves the target empty, so only copied files can satisfy the
            // asserts.
            if (Directory.Exists(ROOT))
                Directory.Delete(ROOT, true);
            string source = Path.Combine(ROOT, "app", "Database");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "a.sql"), "one");
            File.WriteAllText(Path.Combine(source, "sub", "b.sql"), "two");

            // The assembly path points into app, next to the Database folder created above; the
            // file itself is never created.
            MakeInstaller(Path.Combine(ROOT, "app", "Uninstall.exe")).Install(new Hashtable());

            Assert.Equal("one", File.ReadAllText(Path.Combine(TARGET, "a.sql")));
            Assert.Equal("two", File.ReadAllText(Path.Combine(TARGET, "sub", "b.sql")));
        }

        [Fact]
        public void UninstallDeletesTheDatabaseWhenTheUserAnswersYes()
        {
            // The target is created here too, so this test does not depend on the install test
            // running first.
            Directory.CreateDirectory(Path.Combine(TARGET, "sub"));
            File.WriteAllText(Path.Combine(TARGET, "sub", "b.sql"), "two");
            string question = null;
            // The question is a modal MessageBox: a timer of this thread ticks inside its loop and presses Yes.
            var timer = new Timer { Interval = 200 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                    foreach (Control control in form.Controls)
                        if (control is Button && control.Text == "Yes")
                        {
                            // The timer stops before the click so it cannot press another Yes
                            // later.
                            timer.Stop();
                            question = form.Text;
                            ((Button)control).PerformClick();
                            return;
                        }
            };
            timer.Start();

            // Uninstall blocks in the modal question until the timer presses Yes.
            MakeInstaller(null).Uninstall(new Hashtable());

            timer.Dispose();
            Assert.Equal("Delete the database?", question);
            Assert.False(Directory.Exists(TARGET));
        }
    }
}
