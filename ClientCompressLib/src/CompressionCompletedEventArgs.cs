/*
 * Carries a CompressionResult to CompressionCompleted handlers alongside the base class's error,
 * cancel flag and user state.
 */
using System;
using System.ComponentModel;

namespace ClientCompressLib
{
    public class CompressionCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly CompressionResult _result;

        public CompressionCompletedEventArgs(CompressionResult result, Exception exception, bool canceled, object userState)
            : base(exception, canceled, userState)
        {
            _result = result;
        }

        public CompressionResult Result
        {
            get
            {
                // RaiseExceptionIfNecessary throws when Error is set or Cancelled is true, so a
                // result comes only from a run that finished.
                RaiseExceptionIfNecessary();
                return _result;
            }
        }
    }

    public delegate void CompressionCompletedEventHandler(object sender, CompressionCompletedEventArgs e);
}
