namespace ClientCompressLib
{
    public sealed class CompressionResult
    {
        public string ZipFilePath { get; set; }
        /// <summary>
        /// True when ZipFilePath is an archive made for this run, which the caller deletes.
        /// </summary>
        public bool IsTempFile { get; set; }
    }
}
