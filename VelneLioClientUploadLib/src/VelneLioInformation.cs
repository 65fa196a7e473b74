/*
 * Settings for one upload, read by VelneLioClient when it builds the transfer request. Defaults:
 * the password goes in the same mail, receivers get mail as Bcc, chunks are 32768 bytes, and the
 * culture is the creating thread's.
 */
using System;
using System.Threading;
using System.Globalization;

namespace VelneLio.ClientUploadLib
{
    public sealed class VelneLioInformation
    {
        /// <summary>
        /// Also sets the packet count the server is told. Zero throws DivideByZeroException, and a
        /// negative size fails when the read buffer is allocated.
        /// </summary>
        private int _chunkSizeBytes = 32768;
        public VelneLioInformation()
        {
            PasswordMode = PasswordMode.SendInOneMail;
            SendMailsToReceiversAsBcc = true;
        }

        public string UserUniqueID { get; set; }

        /// <summary>
        /// Read for the file's size, its default name and its content, so the file must exist when
        /// the upload starts.
        /// </summary>
        public string ClientFilePath { get; set; }
        public string SuggestedFileName { get; set; }
        public bool SendMailsToReceiversAsBcc { get; set; }
        public PasswordMode PasswordMode { get; set; }
        /// <summary>
        /// When null, the service proxy keeps its built-in default address.
        /// </summary>
        public Uri ServerWebServiceUri { get; set; }
        public int ChunkSizeBytes
        {
            get { return _chunkSizeBytes; }
            set { _chunkSizeBytes = value; }
        }
        /// <summary>
        /// A hundred seconds (the last argument is seconds); this value is not read by the upload loop.
        /// </summary>
        private TimeSpan _chunkDelay = new TimeSpan(0,0,0,100);
        public TimeSpan ChunkDelay
        {
            get { return _chunkDelay; }
            set { _chunkDelay = value; }
        }

        public string EMailSubject { get; set; }
        public string EMailBody { get; set; }
        public string AdditionalRemarks { get; set; }
        public string[] EMailReceiverAddresses { get; set; }
        public CustomValue[] CustomValues { get; set; }

        /// <summary>
        /// Taken from the thread that constructs this object; only its two-letter language code is
        /// sent.
        /// </summary>
        private CultureInfo _culture = Thread.CurrentThread.CurrentCulture;
        public CultureInfo Culture
        {
            get { return _culture; }
            set { _culture = value; }
        }

        public bool IsPasswordProtected { get; set; }
        public string Password { get; set; }
        public bool DoesExpire { get; set; }
        public DateTime ExpirationDate { get; set; }

        public bool DoesExpireAfterDownloads { get; set; }
        public int DoesExpireAfterNumberOfDownloads { get; set; }

        public string ReceiverLanguageCode { get; set; }

        public bool NotifyUponDownload { get; set; }

        public string[] ExcludeSubStrings { get; set; }

        public bool StoreInDropbox { get; set; }
        /// <summary>
        /// Sent as reserved upload values even when StoreInDropbox is false.
        /// </summary>
        public string DropboxUserSecret { get; set; }
        public string DropboxUserToken { get; set; }
    }
}
