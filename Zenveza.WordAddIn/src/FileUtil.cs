using System.IO;

namespace Zenveza.WordAddIn
{
    /// <summary>
    /// File helpers of the add-in.
    /// </summary>
    internal static class FileUtil
    {
        /// <summary>
        /// Writes the bytes to the file, replacing an existing one.
        /// </summary>
        public static void WriteFile(string path, byte[] data)
        {
            File.WriteAllBytes(path, data);
        }
    }
}
