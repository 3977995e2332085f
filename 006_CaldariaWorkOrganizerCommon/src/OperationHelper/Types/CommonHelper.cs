using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Caldaria.WorkOrganizer.Common.OperationHelper.Types
{
    /// <summary>
    /// File system operations shared by the views.
    /// </summary>
    public static class CommonHelper
    {
        /// <summary>
        /// Deletes the files and subfolders of the directory, and the directory itself when
        /// deleteCurrentDirectory is set. A directory that does not exist has no content to delete.
        /// </summary>
        public static void DeleteContentOfDirectory(DirectoryInfo directory, bool deleteCurrentDirectory = false)
        {
            if (!directory.Exists)
            {
                return;
            }

            foreach (FileInfo file in directory.GetFiles())
            {
                file.Delete();
            }

            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                subDirectory.Delete(true);
            }

            if (deleteCurrentDirectory)
            {
                directory.Delete();
            }
        }

        /// <summary>
        /// Deletes the file at the path, or the files directly inside it when the path is a
        /// directory. A path that does not exist has nothing to delete.
        /// </summary>
        public static void DeleteFilesOfDirectory(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
                return;
            }

            if (Directory.Exists(path))
            {
                foreach (string file in Directory.GetFiles(path))
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>
        /// Copies every file and subfolder of the source directory into the target directory,
        /// overwriting files that are already there.
        /// </summary>
        public static void Copy(string sourceDirectory, string targetDirectory)
        {
            foreach (string directory in Directory.GetDirectories(sourceDirectory, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(directory.Replace(sourceDirectory, targetDirectory));

            foreach (string file in Directory.GetFiles(sourceDirectory, "*", SearchOption.AllDirectories))
                File.Copy(file, file.Replace(sourceDirectory, targetDirectory), true);
        }

        /// <summary>
        /// Copies each source file (key) to its destination (value), overwriting it, and reports
        /// the share of files copied so far in percent after each file.
        /// </summary>
        public static Task CopyFiles(Dictionary<string, string> sourceToDestinationFiles, Action<double> progress)
        {
            return Task.Run(() =>
            {
                int copied = 0;
                foreach (KeyValuePair<string, string> file in sourceToDestinationFiles)
                {
                    File.Copy(file.Key, file.Value, true);
                    copied++;
                    progress?.Invoke(copied * 100.0 / sourceToDestinationFiles.Count);
                }
            });
        }
    }
}
