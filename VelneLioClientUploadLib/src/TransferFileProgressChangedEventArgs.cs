/*
 * Progress arguments for an upload: a percentage computed per chunk, plus the caller's user state.
 */
using System.ComponentModel;

namespace VelneLio.ClientUploadLib
{
    public class TransferFileProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public TransferFileProgressChangedEventArgs(int progressPercentage, object userState)
            : base(progressPercentage, userState)
        {

        }
    }
}
