/*
 * Completion arguments that carry an upload result. Reading Result rethrows a stored error wrapped
 * in TargetInvocationException, or throws for a canceled upload, instead of returning the value.
 */
using System;
using System.ComponentModel;

namespace VelneLio.ClientUploadLib
{
    public class TransferFileCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly VelneLioResult _result;

        public TransferFileCompletedEventArgs(VelneLioResult result, Exception exception, bool canceled, object userState)
            : base(exception, canceled, userState)
        {
            _result = result;
        }

        public VelneLioResult Result
        {
            get
            {
                // Checks the error first, then the canceled flag.
                RaiseExceptionIfNecessary();
                return _result;
            }
        }
    }
}
