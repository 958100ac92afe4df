using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Quasaren.Core;

namespace Quasaren.Core.IO
{
    public static class DirectoryHelper
    {



        /// <summary>
        /// Return the real size of a directory
        /// </summary>
        /// <param name="directoryPath"></param>
        /// <returns></returns>
        public static ByteUnit DirectorySize(string directoryPath)
        {
            return DirectorySize(directoryPath, "*.*");
        }

        /// <summary>
        /// Return the real size of a directory
        /// </summary>
        /// <param name="directoryPath"></param>
        /// <param name="fileExtension">you can filter your selection by the specified file extension, ie : ".myextension"</param>
        /// <returns></returns>
        public static ByteUnit DirectorySize(string directoryPath, string fileExtension)
        {

            return DirectorySize(directoryPath, fileExtension, true);
        }

        /// <summary>
        /// Return the real size of a directory
        /// </summary>
        /// <param name="directoryPath"></param>
        /// <param name="fileExtension">you can filter your selection by the specified file extension, ie : ".myextension"</param>
        /// <returns></returns>
        public static ByteUnit DirectorySize(string directoryPath, string fileExtension,  Boolean isRecursive)
        {
            // The filter is a search pattern, so callers must pass a wildcard form such as
            // "*.log", not a bare extension.
            string[] filePathList = Directory.GetFiles(directoryPath, fileExtension);

            Int64 sizeOfDirectory = 0;

            if(isRecursive)  
            { 

                // Recursion into every subdirectory adds their matching file sizes to the total.
                DirectoryInfo[] subDirectoryPathList = new DirectoryInfo(directoryPath).GetDirectories();

                foreach (DirectoryInfo directoryInformation in subDirectoryPathList)
                {
                    sizeOfDirectory += DirectorySize(directoryInformation.FullName, fileExtension, isRecursive).Bytes;
                }
            }

            foreach (string filePath in filePathList)
            {
                FileInfo fileInformation = new FileInfo(filePath);
                sizeOfDirectory += fileInformation.Length;
            }

            return new ByteUnit(sizeOfDirectory);
        }

        public static void TrimDirectoryFileSize(string directoryPath, Int64 maxSize)
        {
            TrimDirectoryFileSize(directoryPath, maxSize, string.Empty);
        }

        public static void TrimDirectoryFileSize(string directoryPath, Int64 maxSize, string fileExtension)
        {

            TrimDirectoryFileSize(directoryPath, maxSize, fileExtension, true);
        }

        public static void TrimDirectoryFileSize(string directoryPath, Int64 maxSize, string fileExtension, Boolean isRecursive)
        {

            // The total includes subdirectories when isRecursive, and so do the files that can be
            // deleted.
            Int64 remainingSize = DirectorySize(directoryPath, "*" + fileExtension, isRecursive).Bytes;

            if (remainingSize > maxSize)
            {

                // An empty fileExtension gives the pattern "*", which selects every file.
                List<FileInfo> fileList = new List<FileInfo>(new DirectoryInfo(directoryPath).GetFiles("*" + fileExtension, isRecursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly));

                // Sort list by age, oldest first
                fileList.Sort((FileInfo a, FileInfo b) => a.LastWriteTime.CompareTo(b.LastWriteTime));

                // Delete files starting with the oldest one until total size remains below max
                while (remainingSize > maxSize && fileList.Count > 0)
                {
                    FileInfo file = fileList[0];
                    File.Delete(file.FullName);
                    fileList.RemoveAt(0);
                    // Subtracting the recorded length avoids re-measuring the directory after each
                    // deletion.
                    remainingSize -= file.Length;
                }
            }
        }

        public static void CreateDirectoriesFromPath(string directoryPath)
        {


            // A leading double backslash marks a network share, whose server and share names
            // cannot be created as directories.
            Boolean isExternalRoot = directoryPath.StartsWith(@"\\");

            directoryPath = EnsureDirectoryPathFinishWithSeparator(directoryPath.Trim());


            // Splitting "\\srv\share\a\" yields "", "", "srv", "share", "a", "", so empty entries
            // are skipped below.
            string[] dirsNames = directoryPath.Split('\\');

            // on suppose que vous avez 
            // ou \a\ ou a, uniquement le directory de niveau 0
            if (dirsNames.Length > 1)
            {

                // premier dossier, on assume qu'il sera valide, sauf
                // si vous etes en \\a\
                // ce dossier existera donc rien qu'en ecrivant a
                // $$ On ecrit directement sa racine => \\a\  ou on la supprime car elle est relative par rapport au drive
                string currentDirectory = dirsNames[0] + @"\";

                Boolean firstDirectoryChecked = true;

                for (int i = 1; i < dirsNames.Length; i++)
                {

                    // $$ quand on crée on saute le dossier vide correspondant au drive racine (self double slash) ou relative   
                    if (!string.IsNullOrEmpty(dirsNames[i]))
                    {
                        // The first non-empty name of a share path only completes the root, e.g.
                        // "\\srv\", and is not created.
                        if (isExternalRoot && firstDirectoryChecked)
                        {
                            // nous en avons fini avec   la racine
                            // des dossier
                            currentDirectory = @"\" + currentDirectory + dirsNames[i] + @"\";

                            firstDirectoryChecked = false;
                        }
                        else
                        {
                            currentDirectory = currentDirectory + dirsNames[i] + @"\";

                            DirectoryInfo directoryInformation = new DirectoryInfo(currentDirectory);

                            if (!directoryInformation.Exists)
                            {
                                try
                                {
                                    // A missing parent that cannot be created is ignored, so later
                                    // levels may silently fail as well.
                                    Directory.CreateDirectory(currentDirectory);
                                }
                                catch (DirectoryNotFoundException)
                                {
                                }
                            }

                        }
                    }

                }

            }
        }

        public static string EnsureDirectoryPathFinishWithSeparator(string directoryPath)
        {
            if (!directoryPath.EndsWith(@"\", StringComparison.InvariantCultureIgnoreCase))
            {
                directoryPath += @"\";
            }

            return directoryPath;
        }




        public static Boolean Exist(string _sourcePath)
        {
            return new DirectoryInfo(_sourcePath).Exists;
        }

        public static Boolean IsExternalPath(string sourcePath)
        {
            // Only a leading double backslash starts a network share; "\dir" is relative to the
            // drive.
            return sourcePath.StartsWith(@"\\");
        }

        public static string GetRootPath(string sourcePath)
        {

            if (IsExternalPath(sourcePath))
            {
                // Note: On attend normalement le path \\servername\plop\plop.texe
                string[] items = sourcePath.Split('\\');

                foreach (string item in items)
                {
                    // Returns the first non-empty segment as the server root, e.g.
                    // "\\srv\share\f.txt" gives "\\srv\".
                    if (!string.IsNullOrEmpty(item) && !item.Contains(@"\"))
                    {
                        return @"\\" + item + @"\";
                    }
                }
            }

            return Path.GetPathRoot(sourcePath);
        }



    }
}
