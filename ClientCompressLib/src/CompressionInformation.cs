namespace ClientCompressLib
{
    public sealed class CompressionInformation
    {
        /// <summary>
        /// False lets a single file without password go as it is, without an archive.
        /// </summary>
        public bool ForceCompression { get; set; }
        public CompressHeterogenousInfos ItemsToCompress { get; set; }
    }
}
