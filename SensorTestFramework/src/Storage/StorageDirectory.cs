/*
 * Provides one shared output folder under the user's Documents\SENSOR_TESTS, named after the
 * namespace of the entry assembly's Program class and created if absent. It reports the folder's
 * total file size and hands out a preparation log file: the newest Prepare_Log file by creation
 * time is reused until it reaches the size limit, then a new numbered file is created, and the
 * oldest is deleted once the count limit is reached.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SensorTestFramework.Storage
{
    public class StorageDirectory
    {
        private static readonly StorageDirectory instance = new StorageDirectory();

        private DirectoryInfo rootDir;

        /// <summary>
        /// First throws if the entry assembly has no type named Program, which makes the singleton
        /// fail to initialise.
        /// </summary>
        private readonly string mainAppNamespace = Assembly.GetEntryAssembly()
                                                           .GetTypes()
                                                           .Where(x => x.Name == "Program")
                                                           .First()
                                                           .Namespace;
        private int maxLogFileSize = 10000000;
        private int maxLogFileQuantity = 5;

        /// <summary>
        /// An empty static constructor keeps the type from being marked beforefieldinit, so
        /// instance is built on first access to the type.
        /// </summary>
        static StorageDirectory()
        {
        }

        private StorageDirectory()
        {
            rootDir = new DirectoryInfo(Environment.GetEnvironmentVariable("USERPROFILE") + @"\Documents\SENSOR_TESTS\" + mainAppNamespace + "_Output");
            if (!rootDir.Exists)
            {
                rootDir.Create();
            }
        }

        public static StorageDirectory Singleton { get { return instance; } }

        public DirectoryInfo DirectoryInfo { get { return rootDir; } }

        public long DirectorySize { get { return rootDir.GetFiles("*", SearchOption.AllDirectories).Sum(t => t.Length); } }

        public FileInfo GetCurrentPreparationLogFile()
        {
            var logFiles = DirectoryInfo.GetFiles("Prepare_Log*.txt", SearchOption.TopDirectoryOnly).OrderBy(c => c.CreationTime).ToArray();
            var createFile = new FileInfo(DirectoryInfo?.ToString() + @"\Prepare_Log_1.txt");

            if (logFiles.Length == 0)
            {
                File.Create(createFile.FullName).Close();
                File.SetCreationTime(createFile.FullName, DateTime.UtcNow);

                return createFile;
            }
            else
            {
                FileInfo lastFile = logFiles.LastOrDefault();
                // FileInfo.Length is in bytes, so a log is reused until it holds 10,000,000 bytes.
                if (lastFile.Length < maxLogFileSize)
                    return lastFile;

                else
                {
                    if(logFiles.Length == maxLogFileQuantity)
                        File.Delete(logFiles.FirstOrDefault().FullName);

                    // Picks the lowest number from 1 to maxLogFileQuantity that has no file; if
                    // every number is taken, nothing is created and the Prepare_Log_1.txt path is
                    // returned.
                    for(int i = 1; i < maxLogFileQuantity + 1; i++)
                    {
                        var currentFilePath = DirectoryInfo?.ToString() + @"\Prepare_Log_" + i + ".txt";

                        if (!File.Exists(currentFilePath))
                        {
                            File.Create(currentFilePath).Close();
                            File.SetCreationTime(currentFilePath, DateTime.UtcNow);
                            createFile = new FileInfo(currentFilePath);
                            break;
                        }
                    }

                    return createFile;
                }
            }
        }
    }
}
