using System.ComponentModel;

namespace ClientCompressLib
{
    /// <summary>
    /// Raised before each file is added; FilePath is that file.
    /// </summary>
    public class CompressionProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public CompressionProgressChangedEventArgs(int progressPercentage, string filePath, object userState)
            : base(progressPercentage, userState)
        {
            FilePath = filePath;
        }

        public string FilePath { get; private set; }
    }

    public delegate void CompressionProgressChangedEventHandler(object sender, CompressionProgressChangedEventArgs e);
}
