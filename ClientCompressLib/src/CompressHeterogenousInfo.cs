namespace ClientCompressLib
{
    /// <summary>
    /// One item of a CompressHeterogenousInfos set; PathSaveValue names its archive entry.
    /// </summary>
    public class CompressHeterogenousInfo
    {
        public enum InfoType
        {
            File
        }

        public InfoType Type { get; set; }
        public string FilePath { get; set; }
        /// <summary>
        /// Null for files added through AddFile; the entry is then named by the file name.
        /// </summary>
        public string PathSaveValue { get; set; }
    }
}
