namespace ClientCompressLib
{
    /// <summary>
    /// Lets a caller skip folders and files while AddFolder collects them; false skips.
    /// </summary>
    public interface IZipEventSink
    {
        bool OnBeforeEnterFolder(CompressHeterogenousInfos infos, string folderPath);
        bool OnBeforeAddFile(CompressHeterogenousInfos infos, string filePath);
    }
}
