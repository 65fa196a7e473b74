/*
 * Outcome of one upload: its status and, when the server returned one, a download address with its
 * expiry.
 */
using System;

namespace VelneLio.ClientUploadLib
{
    public sealed class VelneLioResult
    {
        public enum TransferResult
        {
            SuccessfullyUploaded,
            UploadedWithErrors,
            UserCanceled
        }
        public VelneLioResult()
        {
        }

        public TransferResult Result
        {
            get;
            set;
        }

        public string DownloadUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Left at DateTime's default when no download address was returned.
        /// </summary>
        public DateTime DownloadUrlValidUntil
        {
            get;
            set;
        }
    }
}
