/*
 * Loads every DLL in a directory and creates an instance of each type that implements the named
 * interface, except ADeviceClass. Each new instance is added to the static MODULES list and
 * announced through moduleLoaded. FIND_MODULE then looks modules up by Guid. Every call to LOAD
 * appends to the same list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

namespace RDTShared.Utils
{
    public static class ModuleLoader
    {
        public delegate void ModuleLoaded(string moduleName);

        public static event ModuleLoaded moduleLoaded;

        public static List<IDeviceClass> MODULES = new List<IDeviceClass>();

        public static void LOAD(string sourceDirectory, string moduleInterface)
        {
            // Only the top level of the directory is searched, not its subfolders.
            string[] dllPaths = Directory.GetFiles(sourceDirectory, "*.dll");

            foreach (string dllPath in dllPaths)
            {
                try
                {
                    Assembly assemblyFile = Assembly.LoadFile(dllPath);
                    foreach (Type type in assemblyFile.GetTypes())
                    {
                        // An exception here, such as a type with no public parameterless
                        // constructor, is caught below. It ends the scan of that DLL, while
                        // modules already added stay in MODULES.
                        Type isInterface = type.GetInterface(moduleInterface);

                        if (isInterface != null && type.ToString() != typeof(ADeviceClass).ToString())
                        {
                            var module = (IDeviceClass)Activator.CreateInstance(type);
                            
                            // A module with this name is created but never added or announced.
                            if (module.DeviceClassName == "Module Example") continue;
                            MODULES.Add(module);
                            if (moduleLoaded != null) moduleLoaded(module.DeviceClassName);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns the first module in load order with an equal Guid, or null if none matches.
        /// </summary>
        public static IDeviceClass FIND_MODULE(Guid moduleGuid)
        {
            IDeviceClass foundModule = null;
            foreach (IDeviceClass module in MODULES)
            {
                if (module.Guid == moduleGuid)
                {
                    foundModule = module;
                    break;
                }
            }
            return foundModule;
        }
    }
}
