/*
 * Builds uncompressed zip snapshots of a folder's subfolders and top-level files in its own
 * ArchiveSetting subfolder. It keeps the number of archives near MaxArchive by deleting the oldest
 * one before each new save once the limit is reached. The constructor sets the exclusion lists and
 * the save path. Archive does all the work and reports failures through ArchiveResult instead of
 * throwing. ArchiveAsync only runs it on a pool thread.
 */
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Archive
{
    public class ArchiveSetting
    {
        /// <summary>
        /// Full paths matched by exact string comparison against Directory.GetDirectories output.
        /// </summary>
        private List<string> _negativeDirectories;

        private List<string> _negativeFiles;

        private string _savePath = string.Empty;

        public int MaxArchive { get; set; }

        public string Path { get; set; } = string.Empty;

        public ArchiveSetting(string path, int maxArchives = 10)
        {
            Path = path;
            MaxArchive = maxArchives;
            // Derived from Path only here, so changing Path later still saves to the old folder.
            _savePath = Path + @"\ArchiveSetting";
            _negativeDirectories = new List<string>
            {
                Path + @"\Logs",
                Path + @"\OptProResults",
                Path + @"\ArchiveSetting",
                Path + @"\StorageHistory",
                Path + @"\DownLoader"
            };
            _negativeFiles = new List<string>
            {
                Path + @"\ListHistoryScanerTest.xml"
            };
            // Not inside a try, so an I/O failure here throws from the constructor instead of
            // returning an ArchiveResult.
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
                List<string> directories = Directory.GetDirectories(Path).Except(_negativeDirectories).ToList();
                // With no eligible subfolders nothing is written, even if top-level files exist,
                // and the call returns failure with an empty message.
                if (directories.Any())
                {
                    using ZipFile zipFile = new();
                    zipFile.CompressionLevel = Ionic.Zlib.CompressionLevel.None;
                    foreach (string catalog in directories)
                    {
                        zipFile.AddDirectory(catalog, catalog.Split(@"\").Last() ?? string.Empty);
                    }
                    foreach (string file in Directory.GetFiles(Path).Except(_negativeFiles).ToList())
                    {
                        zipFile.AddFile(file, @"\");
                    }
                    // StorageHistory is excluded as a folder above, so its files are added one by
                    // one to skip CategoryHistory.xml.
                    string[] storageHistoryFiles = Directory.Exists(Path + @"\StorageHistory") ? Directory.GetFiles(Path + @"\StorageHistory") : Array.Empty<string>();
                    foreach (var storageHistoryFile in storageHistoryFiles)
                    {
                        if (storageHistoryFile.Split(@"\").Last() != "CategoryHistory.xml")
                        {
                            zipFile.AddFile(storageHistoryFile, "StorageHistory");
                        }
                    }
                    // With MaxArchive 10 and ten files present, the oldest by creation time is
                    // deleted first, so the count stays at ten. Names keep only the UTC date and
                    // hour, so a run at 14:37 UTC gets a name ending in 14-00.zip.
                    if (Directory.GetFiles(_savePath).Length < MaxArchive)
                    {
                        zipFile.Save($@"{_savePath}\{DateTime.UtcNow:dd.MM.yyyy} {DateTime.UtcNow.TimeOfDay.Hours}-00.zip");
                    }
                    else
                    {
                        List<FileInfo> files = new();
                        foreach (string file in Directory.GetFiles(_savePath))
                        {
                            files.Add(new FileInfo(file));
                        }
                        FileInfo oldest = files.OrderBy(f => f.CreationTime).FirstOrDefault();
                        // Null only when the folder is empty, which happens only if MaxArchive is
                        // zero or less; then nothing is saved, yet success is still returned.
                        if (oldest != null)
                        {
                            File.Delete(oldest.FullName);
                            zipFile.Save($@"{_savePath}\{DateTime.UtcNow:dd.MM.yyyy} {DateTime.UtcNow.TimeOfDay.Hours}-00.zip");
                        }
                    }
                    return new ArchiveResult { MessageException = "Успешно архивировали данные!", Success = true };
                }
            }
            catch (Exception exception)
            {
                return new ArchiveResult { MessageException = exception.Message, Success = false };
            }
            return new ArchiveResult { MessageException = string.Empty, Success = false };
        }

        public async Task<ArchiveResult> ArchiveAsync()
        {
            return await Task.Run(() =>
            {
                return Archive();
            });
        }
    }
}
