namespace ClientCompressLib
{
    /// <summary>
    /// How a file added through a folder is named in the archive.
    /// </summary>
    public enum PathSaveMode
    {
        Absolute,
        Relative,
        None
    }
}
