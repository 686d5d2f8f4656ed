using System.IO;

// The installer (024_Uninstall) calls this as Utils.FileSystem from its own namespace, so it stands in
// the top-level namespace Utils, not in RadiationDoseTracker.Utils.
namespace Utils
{
    public static class FileSystem
    {
        /// <summary>
        /// Copies every file and sub-folder of source into target, creating target and its sub-folders;
        /// files already there are overwritten.
        /// </summary>
        public static void COPY_ALL(DirectoryInfo source, DirectoryInfo target)
        {
            Directory.CreateDirectory(target.FullName);

            foreach (FileInfo file in source.GetFiles())
                file.CopyTo(Path.Combine(target.FullName, file.Name), true);

            foreach (DirectoryInfo folder in source.GetDirectories())
                COPY_ALL(folder, target.CreateSubdirectory(folder.Name));
        }
    }
}
