using System;
using System.Collections.Generic;
using System.IO;

namespace Strike7.Components.Launcher
{
    /// <summary>
    /// The program scan of both Strike launchers (the Strike 5 compiles this file in too).
    /// </summary>
    static class ProgramFiles
    {
        /// <summary>
        /// Lists the matching files as Directory.GetFiles does, but skips a folder that can't be
        /// read (missing, protected or a bad path) instead of throwing on the scan's thread.
        /// </summary>
        public static string[] GetFiles(string path, string searchPattern, SearchOption option)
        {
            List<string> files = new List<string>();
            try
            {
                files.AddRange(Directory.GetFiles(path, searchPattern));
                if (option == SearchOption.AllDirectories)
                {
                    foreach (string directory in Directory.GetDirectories(path))
                    {
                        files.AddRange(GetFiles(directory, searchPattern, option));
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            return files.ToArray();
        }
    }
}
