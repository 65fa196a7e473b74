using System.IO;

namespace ClientCompressLib
{
    public static class PathHelper
    {
        public sealed class SplitPathResult
        {
            /// <summary>
            /// The path without its root, e.g. "home/user/file.txt" for "/home/user/file.txt".
            /// </summary>
            public string DirectoryAndNameWithExtension { get; set; }
        }

        public static SplitPathResult SplitPath(string path)
        {
            var fullPath = Path.GetFullPath(path);
            return new SplitPathResult { DirectoryAndNameWithExtension = fullPath.Substring(Path.GetPathRoot(fullPath).Length) };
        }

        /// <summary>
        /// The path of filePath below rootPath; a path outside the root comes back unchanged.
        /// </summary>
        public static string GetRelativePath(string rootPath, string filePath)
        {
            var root = Path.GetFullPath(rootPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(root) ? fullPath.Substring(root.Length) : filePath;
        }

        public static string Combine(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }
    }
}
