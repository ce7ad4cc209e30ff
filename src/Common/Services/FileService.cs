namespace WelnoVo.Common.Services
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;

    public class FileService
    {
        private object myLock = new object();
        private static Lazy<FileService> myLazy = new Lazy<FileService>(() => { return new FileService(); });

        public static FileService Instance
        {
            get
            {
                return myLazy.Value;
            }
        }

        private FileService()
        {
        }

        /// <summary>
        /// Writes the given text to a file.
        /// </summary>
        /// <param name="thePath">The path of file to write to.</param>
        /// <param name="theText">The text to write.</param>
        /// <param name="theOverwrite">(Optional) Whether or not to replace text in the existing file.</param>
        public void WriteToFile(string thePath, string theText, bool theOverwrite = false)
        {
            lock (myLock)
            {
                try
                {
                    if (theOverwrite)
                    {
                        File.WriteAllText(thePath, theText);
                    }
                    else
                    {
                        File.AppendAllLines(thePath, theText.Split('\n').AsEnumerable());
                    }
                }
                catch (Exception ex)
                {
                    App.LogError(ex, $"Error attempting to write to {thePath}{'\n'}{'\n'}See application error logs for details");
                }
            }
        }

        /// <summary>
        /// Reads all of the file's text.
        /// </summary>
        /// <param name="thePath">The path of file to read.</param>
        /// <returns>The file's text.</returns>
        public string ReadFromFile(string thePath)
        {
            lock (myLock)
            {
                try
                {
                    return File.ReadAllText(thePath, Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    App.LogError(ex, $"Error attempting to read from {thePath}{'\n'}{'\n'}See application error logs for details");
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Moves file from one location to another.
        /// </summary>
        /// <param name="theSourcePathAndFileName">The path and file name of the file to move.</param>
        /// <param name="theDestPathAndFileName">The desired path and file name of the file.</param>
        public void MoveFile(string theSourcePathAndFileName, string theDestPathAndFileName)
        {
            lock (myLock)
            {
                try
                {
                    if (File.Exists(theDestPathAndFileName))
                    {
                        File.Delete(theDestPathAndFileName);
                    }

                    File.Move(theSourcePathAndFileName, theDestPathAndFileName);
                }
                catch (Exception ex)
                {
                    App.LogError(ex, "Error attempting to move from " + theSourcePathAndFileName + " to " + theDestPathAndFileName + ".\n\nSee application error logs for details");
                }
            }
        }

        /// <summary>
        /// Copies a file to the given path.
        /// </summary>
        /// <param name="theSourcePathAndFileName">The path and file name of the file to copy.</param>
        /// <param name="theDestPathAndFileName">The path and file name to copy the given file to.</param>
        public void CopyFile(string theSourcePathAndFileName, string theDestPathAndFileName)
        {
            lock (myLock)
            {
                try
                {
                    if (File.Exists(theDestPathAndFileName))
                    {
                        File.Delete(theDestPathAndFileName);
                    }

                    File.Copy(theSourcePathAndFileName, theDestPathAndFileName);
                }
                catch (Exception ex)
                {
                    App.LogError(ex, "Error attempting to copy from " + theSourcePathAndFileName + " to " + theDestPathAndFileName + ".\n\nSee application error logs for details");
                }
            }
        }

        /// <summary>
        /// Moves the old file to the new path and creates the backup file if one is given.
        /// </summary>
        /// <param name="theOldFilePathName">The file to move.</param>
        /// <param name="theNewFilePathName">The path to move it to.</param>
        /// <param name="theBackupFilePathName">The backup file to create.</param>
        public void ReplaceFile(string theOldFilePathName, string theNewFilePathName, string theBackupFilePathName)
        {
            lock (myLock)
            {
                try
                {
                    File.Move(theOldFilePathName, theNewFilePathName);

                    if (!string.IsNullOrEmpty(theBackupFilePathName))
                    {
                        File.Create(theBackupFilePathName).Close();
                    }
                }
                catch (Exception ex)
                {
                    App.LogError(ex, "Error attempting to replace " + theOldFilePathName + " with " + theNewFilePathName + ".\n\nSee application error logs for details");
                }
            }
        }

        /// <summary>
        /// Creates any system directories that it needs.
        /// </summary>
        /// <returns>True if a directory was created, false if not.</returns>
        public bool CreateSystemDirectories()
        {
            lock (myLock)
            {
                bool directoryCreated = false;

                try
                {
                    App.SystemDirectories.ForEach((directory) =>
                    {
                        if (!Directory.Exists(directory))
                        {
                            Directory.CreateDirectory(directory);
                            directoryCreated = true;
                        }
                    });
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                return directoryCreated;
            }
        }

        public List<string> GetFiles(string theDirectoryPath)
        {
            return Directory.GetFiles(theDirectoryPath).ToList();
        }
    }
}
