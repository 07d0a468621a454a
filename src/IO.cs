namespace EvroTra
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Microsoft.Win32;
    using EvroTra.Tools;
    using ICSharpCode.SharpZipLib.Core;
    using ICSharpCode.SharpZipLib.Zip;
    using Polenter.Serialization;
    using System.Reflection;

    /// <summary>
    /// Class to simplify common data operations
    /// </summary>
    public static class IO
    {
        /// <summary>
        /// Copy all files <para/>
        /// from originFolder <para/>
        /// to target folder <para/>
        /// flag to enable recursion of sub folders <para/>
        /// </summary>
        /// <param name="originFolder"></param>
        /// <param name="targetFolder"></param>
        /// <param name="recursive"></param>
        /// <returns></returns>
        public static bool CopyFolder(
            string originFolder, string targetFolder, bool recursive = false)
        {
            try
            {
                if (recursive)
                {
                    // Create the destination directory if not exist
                    if (!Directory.Exists(targetFolder))
                    { Directory.CreateDirectory(targetFolder); }

                    // Get the name of the files
                    string[] files = Directory.GetFiles(originFolder);

                    // The files in the origin folder
                    foreach (string fi1 in files)
                    {
                        // Obtaining the file name
                        string fName = Path.GetFileName(fi1);

                        // Set the name of the copied file
                        if (!string.IsNullOrEmpty(fName))
                        {
                            string destFile = Path.Combine(targetFolder, fName);

                            // Make the copy of the files
                            File.Copy(fi1, destFile);
                        }
                    }

                    // Get the sub folders of the origin folder
                    string[] folder = Directory.GetDirectories(originFolder);

                    // The sub folders in origin folder
                    foreach (string fi in folder)
                    {
                        // Obtain the name of the folder from the path
                        string dName = Path.GetFileName(fi);

                        // Verify the name of the copied folder
                        if (!string.IsNullOrEmpty(dName))
                        {
                            string destFile = Path.Combine(targetFolder, dName);

                            // Execute the recursion to copy the files in the subfolders
                            if (!CopyFolder(fi, destFile, true))
                            {
                                return false;
                            }
                        }
                    }

                    // The confirmation of executed function
                    return true;
                }

                // Create the origin folder
                if (!Directory.Exists(originFolder))
                {
                    Directory.CreateDirectory(originFolder);
                }

                // Create the destination folder
                if (!Directory.Exists(targetFolder))
                {
                    Directory.CreateDirectory(targetFolder);
                }

                // Get the store the name of the files in origin folder
                var filePaths = Directory.GetFiles(originFolder);

                // Make a list with the file names
                var fileList = new List<string>(filePaths);

                // For each file in the list
                foreach (var fi2 in fileList)
                {
                    // Obtain the name of the current file in origin folder
                    var fName = Path.GetFileName(fi2);

                    // Generate the name of the file
                    if (fName != null)
                    {
                        var destFile = Path.Combine(targetFolder, fName);

                        // Make the copy of the file
                        File.Copy(fi2, destFile);
                    }
                }

                // FINISH: Status OK
                return true;
              
            }
            catch (Exception exc)
            {
                Type type = MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                {
                    Kernel.Log(type.ToString(), MethodBase.GetCurrentMethod().ToString(), exc);
                }

                // FINISH: Error copying files
                return false;
            }
        } // copy a folder

        /// <summary>
        /// Copies Folder from Directory to another with sub folders and files.
        /// http://msdn.microsoft.com/en-us/library/bb762914.aspx
        /// </summary>
        /// <param name="sourceDirName">from</param>
        /// <param name="destDirName">to</param>
        /// <param name="copySubDirs">copy subfolders?</param>
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            var dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] directoryInfo = dir.GetDirectories();

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            var files = dir.GetFiles();

            foreach (var file in files)
            {
                var temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, false);
            }

            if (copySubDirs)
            {
                foreach (var subDir in directoryInfo)
                {
                    var temppath = Path.Combine(destDirName, subDir.Name);
                    DirectoryCopy(subDir.FullName, temppath, copySubDirs);
                }
            }
        } // copied a folder



        /// <summary>
        /// Loads the most recently used files from the registry.
        /// </summary>
        /// <param name="files"></param>
        public static void LoadRecentFiles(out List<string> files)
        {
            files = new List<string>();
            RegistryKey key = null;
            RegistryKey keyMac = null;

            try
            {
                key = Registry.CurrentUser.OpenSubKey(@"Software\McNeel\Rhinoceros\Display\Plug-ins\Common File Dialog\Recent Folders\MelraBex.RGK\Files");
                keyMac = Registry.CurrentUser.OpenSubKey(@"Software\McNeel\Rhinoceros\Files");
                RegistryKey rk = null;

                if ((key == null) && (keyMac == null))
                {
                    return;
                }

                if (key != null)
                {
                    rk = key;
                }

                if (keyMac != null)
                {
                    rk = keyMac;
                }

                object o1 = rk.GetValue("File1");
                if (o1 != null)
                {
                    files.Add(o1.ToString());
                }

                object o2 = rk.GetValue("File2");
                if (o2 != null)
                {
                    files.Add(o2.ToString());
                }

                object o3 = rk.GetValue("File3");
                if (o3 != null)
                {
                    files.Add(o3.ToString());
                }

                object o4 = rk.GetValue("File4");
                if (o4 != null)
                {
                    files.Add(o4.ToString());
                }

                object o5 = rk.GetValue("File5");
                if (o5 != null)
                {
                    files.Add(o5.ToString());
                }

                object o6 = rk.GetValue("File6");
                if (o6 != null)
                {
                    files.Add(o6.ToString());
                }

                object o7 = rk.GetValue("File7");
                if (o7 != null)
                {
                    files.Add(o7.ToString());
                }

                object o8 = rk.GetValue("File8");
                if (o8 != null)
                {
                    files.Add(o8.ToString());
                }

                object o9 = rk.GetValue("File9");
                if (o9 != null)
                {
                    files.Add(o9.ToString());
                }

                object o10 = rk.GetValue("File10");
                if (o10 != null)
                {
                    files.Add(o10.ToString());
                }
            }
            catch (Exception exc)
            {
                Type type = MethodBase.GetCurrentMethod().DeclaringType;
                if (type != null)
                {
                    Kernel.Log(type.ToString(), MethodBase.GetCurrentMethod().ToString(), exc);
                }
            }
            finally
            {
                if (key != null)
                {
                    key.Close();
                }

                if (keyMac != null)
                {
                    keyMac.Close();
                }
            }
        } // load recent files
 
        /// <summary>
        /// Extract the content of ZIP file in specified output folder <para />
        /// no encryption <para />
        /// no dialog.
        /// </summary>
        public static void ExtractZipFile(string fileName, string outFolder)
        {
            ExtractZipFile(fileName, null, outFolder);
        } // extract zip file

        /// <summary>
        /// Extract the content of ZIP file in specified output folder <para />
        /// zip password upport <para />
        /// with dialog <para />
        /// </summary>
        /// <param name="outFolder">Output folder</param>
        /// <param name="fileName">ZIP file</param>
        /// <param name="password">zip password</param>
        /// <param name="windowTitle">Dialog window title</param>
        public static void ExtractZipFileWithDialog(string fileName, string password, string outFolder, string windowTitle)
        {
            using (var zip = new ZipDlg(fileName, password, outFolder, windowTitle))
            {
                var drDlg = zip.ShowDialog();
            }
        } // end ExtractZipFileWithDialog

        /// <summary>
        /// Extract the content of ZIP file in specified output folder <para />
        /// zip password upport <para />
        /// no dialog <para />
        /// </summary>
        /// <param name="outFolder">Output folder</param>
        /// <param name="fileName">ZIP file</param>
        /// <param name="password">zip password</param>
        public static void ExtractZipFile(string fileName, string password, string outFolder)
        {
            ZipFile zf = null;
            FileStream fs = null;
            try
            {
                fs = File.OpenRead(fileName);
                zf = new ZipFile(fs);

                if (!String.IsNullOrEmpty(password))
                {
                    zf.Password = password;
                }

                int count = 0;

                // Full path of the output folder, used to keep every entry inside it
                string outFolderFullPath = Path.GetFullPath(string.IsNullOrEmpty(outFolder) ? "." : outFolder);
                if (!outFolderFullPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                {
                    outFolderFullPath += Path.DirectorySeparatorChar;
                }

                foreach (ZipEntry zipEntry in zf)
                {
                    count++;

                    // EXTRACT ONLY FILES
                    if (!zipEntry.IsFile)
                    {
                        continue;
                    }
                    // Get the name of the file to extract
                    string entryFileName = zipEntry.Name;

                    // Define the path of extracted file, it must stay inside the output folder
                    string fullZipToPath = Path.Combine(outFolderFullPath, entryFileName);
                    if (!Path.GetFullPath(fullZipToPath).StartsWith(outFolderFullPath, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    // Make a buffer to hold extrated files
                    var buffer = new byte[4096];

                    // Get the stream of the current entry
                    Stream zipStream = zf.GetInputStream(zipEntry);

                    // Define the folder of extracted file
                    string directoryName = Path.GetDirectoryName(fullZipToPath);
                    if (!String.IsNullOrEmpty(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }

                    // Get the file to extract
                    try
                    {
                        // Get the stream of the current file
                        using (FileStream streamWriter = File.Create(fullZipToPath))
                        {
                            // Extract the file
                            StreamUtils.Copy(zipStream, streamWriter, buffer);
                        }
                    }
                    catch (Exception)
                    {
                        zipStream.Close();
                        zipStream.Dispose();
                        throw;
                    }

                    zipStream.Close();
                    zipStream.Dispose();
                }

                zf.IsStreamOwner = true;

                zf.Close();
                fs.Dispose();
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(exc.ToString());
            }
            finally
            {
                if (zf != null)
                {
                    zf.IsStreamOwner = true;
                    zf.Close();
                }
                else if (fs != null)
                {
                    fs.Dispose();
                }
            }
        } // extract zip file

        /// <summary>
        /// Compress a file to the zip format
        /// </summary>
        /// <param name="inputPath">Specify the path of the input file</param>
        /// <param name="outputPath">Specify the path of the output compressed file</param>
        public static void CompressFile(string inputPath, string outputPath)
        {
            var outPath = new FileInfo(outputPath);
            var inPath = new FileInfo(inputPath);

            if (outPath.Directory != null)
            {
                if (!Directory.Exists(outPath.Directory.FullName))
                {
                    Directory.CreateDirectory(outPath.Directory.FullName);
                }
            }

            using (FileStream fileStreamOut = File.Create(outputPath))
            using (var oStream = new ZipOutputStream(fileStreamOut))
            {
                // The range of the compression level is from 1 to 9
                oStream.SetLevel(3);

                // Create the entry for the file
                ZipEntry zipEntry = new ZipEntry(inPath.Name) { DateTime = DateTime.UtcNow };

                // Add the entry to the zip
                oStream.PutNextEntry(zipEntry);

                // Create a buffer for compression
                var buffer = new byte[4096];

                // Get the streamer of the current file
                using (FileStream fsIn = File.OpenRead(inputPath))
                {
                    // Compress the file
                    StreamUtils.Copy(fsIn, oStream, buffer);
                }

                // Close the current entry
                oStream.CloseEntry();
                oStream.IsStreamOwner = true;

                // End of the operation
                oStream.Close();
            }
        } // compress file

    } // ARR Tools
}
