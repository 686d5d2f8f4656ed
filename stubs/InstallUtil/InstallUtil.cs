// Stand-in for the .NET Framework installer tool (InstallUtil.exe), the host of 024's installer class.
// Mono's installutil can't host it: it hands the installers no Context, reads no /name=value parameters
// and runs Install for /u as well. This one does the host's part only:
//   InstallUtil.exe [/u] [/name=value ...] assembly
// It creates every [RunInstaller(true)] Installer of the assembly, gives it a Context whose parameters
// are "assemblypath" (the assembly's full path) and the /name=value arguments (these win), then runs
// Install and Commit, keeping the saved state in <assembly>.InstallState beside the assembly, or with
// /u runs Uninstall with that saved state (null when there is none) and removes the file.

using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;

namespace InstallUtil
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool uninstall = false;
            string assemblyFile = null;
            var parameters = new Hashtable();
            foreach (string arg in args)
            {
                if (arg == "/u" || arg == "/uninstall")
                    uninstall = true;
                else if (arg.StartsWith("/") && arg.Contains("="))
                    parameters[arg.Substring(1, arg.IndexOf('=') - 1)] = arg.Substring(arg.IndexOf('=') + 1);
                else
                    assemblyFile = Path.GetFullPath(arg);
            }
            if (assemblyFile == null)
            {
                Console.Error.WriteLine("usage: InstallUtil.exe [/u] [/name=value ...] assembly");
                return 2;
            }

            string stateFile = Path.ChangeExtension(assemblyFile, ".InstallState");
            IDictionary state = uninstall ? _READ_STATE(stateFile) : new Hashtable();
            var installers = new ArrayList();
            foreach (Type type in Assembly.LoadFrom(assemblyFile).GetTypes())
            {
                var attribute = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                if (!type.IsSubclassOf(typeof(Installer)) || attribute == null || !attribute.RunInstaller)
                    continue;
                var installer = (Installer)Activator.CreateInstance(type);
                installer.Context = new InstallContext();
                installer.Context.Parameters["assemblypath"] = assemblyFile;
                foreach (DictionaryEntry parameter in parameters)
                    installer.Context.Parameters[(string)parameter.Key] = (string)parameter.Value;
                installers.Add(installer);
            }

            Installer current = null;
            try
            {
                foreach (Installer installer in installers)
                {
                    current = installer;
                    if (uninstall)
                        installer.Uninstall(state);
                    else
                        installer.Install(state);
                }
                if (uninstall)
                {
                    File.Delete(stateFile);
                    Console.WriteLine("The uninstall has completed.");
                    return 0;
                }
                foreach (Installer installer in installers)
                    installer.Commit(state);
                using (Stream stream = File.Create(stateFile))
                    new BinaryFormatter().Serialize(stream, state);
                Console.WriteLine("The install has completed.");
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("{0} failed in {1}: {2}", uninstall ? "Uninstall" : "Install", current.GetType().FullName, ex.Message);
                if (!uninstall)
                    foreach (Installer installer in installers)
                        installer.Rollback(state);
                return 1;
            }
        }

        private static IDictionary _READ_STATE(string stateFile)
        {
            if (!File.Exists(stateFile))
                return null;
            using (Stream stream = File.OpenRead(stateFile))
                return (IDictionary)new BinaryFormatter().Deserialize(stream);
        }
    }
}
