/*
 * Returns a file's size in bytes, read through FileInfo.
 */
using System.IO;

namespace VelneLio.ClientUploadLib
{
    public static class PathHelper
    {
        public static long GetFileLength(string filePath)
        {
            return new FileInfo(filePath).Length;
        }
    }
}
