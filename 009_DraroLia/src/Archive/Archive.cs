/*
 * Packs a working directory into an uncompressed zip saved in its ArchiveSetting subfolder,
 * keeping that folder at about MaxArchive files. The constructor fixes the save path and the
 * excluded subdirectories and creates the save folder. Archive then gathers the remaining
 * subdirectories, the top-level files and the StorageHistory files, deletes the oldest file if the
 * folder is full, and saves. Exceptions come back as a failed ArchiveResult instead of being
 * thrown.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using Ionic.Zip;
using Ionic.Zlib;

namespace Archive
{
    public class ArchiveResult
    {
        public string MessageException { get; set; } = string.Empty;
        public bool Success { get; set; }
    }
    public class ArchiveSetting
    {
        public int MaxArchive { get; set; } = 10;
        public string Path { get; set; } = string.Empty;
        private string _savePath = string.Empty;
        /// <summary>
        /// Full paths of top-level files to leave out; nothing fills it, so every top-level file is
        /// archived.
        /// </summary>
        private readonly List<string> _negativeFiles = new List<string> ();
        /// <summary>
        /// Full paths of subdirectories to skip, including the save folder itself so earlier
        /// archives are not zipped again.
        /// </summary>
        private List<string> _negativeDirectories;

        /// <param name="maxArchives">Колличество архивов</param>
        public ArchiveSetting(string path, int maxArchives = 10)
        {
            Path = path;
            MaxArchive = maxArchives;
            _savePath = Path + "\\ArchiveSetting";
            _negativeDirectories = new List<string>()
            {
                Path + "\\Logs",
                Path + "\\OptProResults",
                Path + "\\ArchiveSetting",
                Path+ "\\StorageHistory",
                Path+ "\\DownLoader",
                Path+ "\\Moduls",
                Path+ "\\ResultOptimization"
            };
            CheckSaveDirectory();
        }

        private void CheckSaveDirectory()
        {
            if (!Directory.Exists(_savePath))
            {
                Directory.CreateDirectory(_savePath);
            }
        }
        public ArchiveResult Archive()
        {
            try
            {
                // Except compares strings exactly, so an exclusion only works when it matches the
                // path text GetDirectories returns. If no subdirectory is left, nothing is
                // archived and the final unsuccessful result with an empty message is returned.
                var dirs = Directory.GetDirectories(Path).Except(_negativeDirectories).ToList();
                if (dirs.Any())
                {
                    using (var zipFile = new ZipFile())
                    {
                        // Entries are stored without compression.
                        zipFile.CompressionLevel = CompressionLevel.None;
                        foreach (var dir in dirs)
                        {
                            // Each folder goes into the zip under its own name, the last segment
                            // of its path.
                            zipFile.AddDirectory(dir, dir.Split("\\").Last());
                        }

                        var files = Directory.GetFiles(Path).Except(_negativeFiles).ToList();
                        foreach (var file in files)
                        {
                            zipFile.AddFile(file, "\\");
                        }

                        // StorageHistory is excluded as a folder, but its files are added here
                        // except CategoryHistory.xml. If StorageHistory does not exist, GetFiles
                        // throws and the catch returns a failure.
                        foreach (var file in Directory.GetFiles(Path + "\\StorageHistory"))
                        {
                            if (file.Split("\\").Last() != "CategoryHistory.xml")
                            {
                                zipFile.AddFile(file, "StorageHistory");
                            }
                        }

                        
                        // Every file in the save folder counts toward the limit, not only zips.
                        // The name uses the UTC date and hour, so a run at 14:37 UTC ends in
                        // "14-00.zip".
                        if ( Directory.GetFiles(_savePath).Length < MaxArchive)
                        {
                            zipFile.Save($"{_savePath}\\{DateTime.UtcNow:dd.MM.yyyy} {DateTime.UtcNow.TimeOfDay.Hours}-00.zip");
                        }
                        else
                        {
                            List<FileInfo> filesInfo= new List<FileInfo>();
                            foreach (var file in Directory.GetFiles(_savePath))
                            {
                                filesInfo.Add(new FileInfo(file));
                            }

                            // The oldest file by creation time is deleted before saving. If
                            // MaxArchive is zero or less and the folder is empty, nothing is
                            // saved, yet the success result below is still returned.
                            if (filesInfo.OrderBy(f => f.CreationTime).FirstOrDefault() is { } earliestCreatedFile)
                            {
                                File.Delete(earliestCreatedFile.FullName);
                                zipFile.Save($"{_savePath}\\{DateTime.UtcNow:dd.MM.yyyy} {DateTime.UtcNow.TimeOfDay.Hours}-00.zip");
                            }
                        }
                        
                        return new ArchiveResult() { MessageException = "Успешно архивировали данные!", Success = true};
                    }
                }
            }
            catch (Exception ex)
            {
                return new ArchiveResult() { MessageException = ex.Message, Success = false };
            }

            return new ArchiveResult() { MessageException = string.Empty, Success = false };
        }

        public async Task<ArchiveResult> ArchiveAsync()
        {
            // Runs the synchronous Archive on a thread-pool thread.
            return await Task.Run(() => Archive());
        }
        
       
    }
}
