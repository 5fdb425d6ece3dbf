using System.IO;

namespace BDFramework
{
    /// <summary>
    /// Write helpers that create the parent folder first, then overwrite any existing file.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// 检查文件路径
        /// </summary>
        /// <param name="path"></param>
        private static void CheckDirectory(string path)
        {
            // A bare file name has no directory part, so nothing is created.
            var dict = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dict) && !Directory.Exists(dict))
            {
                Directory.CreateDirectory(dict);
            }
        }

        /// <summary>
        /// 二进制文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="bytes"></param>
        public static void WriteAllBytes(string path, byte[] bytes)
        {
            CheckDirectory(path);
            File.WriteAllBytes(path, bytes);
        }
        /// <summary>
        /// 文本文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="contents"></param>
        public static void WriteAllText(string path, string contents)
        {
            CheckDirectory(path);
            File.WriteAllText(path, contents);
        }

        /// <summary>
        /// csv文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="contents"></param>
        public static void WriteAllLines(string path, string[] contents)
        {
            CheckDirectory(path);
            // Each entry becomes one line; no CSV quoting is applied.
            File.WriteAllLines(path, contents);
        }
    }
}
