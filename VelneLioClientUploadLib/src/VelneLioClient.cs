/*
 * Uploads a local file to a SOAP transfer service in fixed-size chunks, either blocking the caller
 * or on a background worker with progress and completion events. Both paths run doTransferFile. It
 * registers the upload with InitializeTransfer3, then sends chunks through safeTransferBytes,
 * which retries network failures, and follows any packet number the server asks for next.
 * Asynchronous uploads are tracked by user state in _userStateToLifetime, and removing an entry is
 * what cancellation means. The worker polls that table before each chunk and posts events back
 * through the AsyncOperation captured when the upload started.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using ClientUploadLib.VelneLioWindowsClientCommunication;
using System.Net;
using System.IO;
using System.Reflection;
using System.Globalization;

namespace VelneLio.ClientUploadLib
{
    public sealed class VelneLioClient
    {
        /// <summary>
        /// Signature of transferWorker, called through BeginInvoke so the upload runs on a
        /// thread-pool thread.
        /// </summary>
        private delegate void WorkerEventHandler(VelneLioInformation information, AsyncOperation asyncOperation);

        /// <summary>
        /// Created once in the constructor and reused for every Post; they route posted state to
        /// the public events.
        /// </summary>
        private SendOrPostCallback _onCompletedDelegate;
        private SendOrPostCallback _onProgressChangedDelegate;

        /// <summary>
        /// A chunk is attempted at most five times: one send plus four retries. Each failed attempt
        /// that is retried is followed by a five-second pause.
        /// </summary>
        private const int MaxRetriesPerChunkCount = 4;
        private static readonly TimeSpan RetryChunkErrorPauseTime = new TimeSpan(0, 0, 5);

        /// <summary>
        /// Retry budget shared by every chunk and every upload run on this instance, including
        /// concurrent asynchronous ones. The counter only grows, so once 40 retries have been used,
        /// any further network failure is rethrown without a retry.
        /// </summary>
        private const int MaxTotalRetriesCount = 40;
        private int _totalRetryCount = 0;

        /// <summary>
        /// Maps each running asynchronous upload's user state to its AsyncOperation; an absent key
        /// means canceled or finished. Every access locks SyncRoot because the worker threads and
        /// callers touch it concurrently.
        /// </summary>
        private readonly HybridDictionary _userStateToLifetime = new HybridDictionary();

        public VelneLioClient()
        {
            initializeDelegates();
        }

        public static string ApiKey
        {
            get { return "YOUR_API_KEY"; }
        }

        public event TransferFileCompletedEventHandler TransferFileCompleted;
        public event TransferFileProgressChangedEventHandler TransferFileProgressChanged;

        /// <summary>
        /// Blocking upload: no progress events and no cancellation, and any exception from the
        /// service or from file access reaches the caller directly.
        /// </summary>
        public VelneLioResult TransferFile(VelneLioInformation information)
        {
            return doTransferFile(information, null);
        }

        public void TransferFileAsynchronously(VelneLioInformation information)
        {
            // A fresh Guid is the user state, so this overload never collides with another upload.
            // The Guid is not returned, so the caller cannot pass it to CancelAsynchronous.
            TransferFileAsynchronously(information, Guid.NewGuid());
        }

        public void TransferFileAsynchronously(VelneLioInformation information, object userState)
        {
            // Created on the calling thread, so it captures that thread's synchronization context;
            // progress and completion events are later raised there.
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);

            lock (_userStateToLifetime.SyncRoot)
            {
                // Duplicate user states are rejected because the state is the key for both
                // cancellation and completion lookup; the throw happens before any worker starts.
                if (_userStateToLifetime.Contains(userState))
                {
                    throw new ArgumentException("User state must be unique.", "userState");
                }

                _userStateToLifetime[userState] = asyncOp;
            }

            WorkerEventHandler worker = new WorkerEventHandler(transferWorker);
            // Returns at once; the result or exception arrives only through TransferFileCompleted.
            worker.BeginInvoke(information, asyncOp, null, null);
        }

        /// <summary>
        /// Cancellation is cooperative: this only removes the entry, and the worker notices before
        /// its next chunk, so a chunk already being sent finishes first. Unknown user states are
        /// ignored.
        /// </summary>
        public void CancelAsynchronous(object userState)
        {
            lock (_userStateToLifetime.SyncRoot)
            {
                AsyncOperation asyncOp = _userStateToLifetime[userState] as AsyncOperation;
                if (asyncOp != null)
                {
                    _userStateToLifetime.Remove(userState);
                }
            }
        }

        private VelneLioResult doTransferFile(VelneLioInformation information, AsyncOperation asyncOperation)
        {
            // Ein Web-Service-Objekt erstellen
            WindowsClientCommunicationService ws = new WindowsClientCommunicationService();

            // Overrides the proxy's built-in default address when a custom endpoint is given.
            if (information.ServerWebServiceUri != null)
            {
                ws.Url = information.ServerWebServiceUri.ToString();
            }

            // GetEntryAssembly can be null when there is no managed entry point, so the library's
            // own assembly is used instead. Its file date and version are reported as the client
            // version.
            Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            string fileName = assembly.Location;

            List<UploadValue> uploadValues = new List<UploadValue>();
            // Settings without a dedicated field travel as reserved pairs whose keys start with
            // two underscores. The enum is sent as its integer text and the booleans as True or
            // False, independent of culture.
            uploadValues.Add(new UploadValue { Key = "__passwordMode", Value = ((int)information.PasswordMode).ToString(CultureInfo.InvariantCulture) });
            uploadValues.Add(new UploadValue { Key = "__sendEMailsBcc", Value = information.SendMailsToReceiversAsBcc.ToString(CultureInfo.InvariantCulture) });
            uploadValues.Add(new UploadValue { Key = "__storeInDropbox", Value = information.StoreInDropbox.ToString(CultureInfo.InvariantCulture) });
            uploadValues.Add(new UploadValue { Key = "__dropboxUserSecret", Value = information.DropboxUserSecret });
            uploadValues.Add(new UploadValue { Key = "__dropboxUserToken", Value = information.DropboxUserToken });

            // Caller-supplied pairs are appended after the reserved ones in their original order.
            // Keys that repeat or clash with the reserved names are not filtered.
            if (information.CustomValues != null && information.CustomValues.Length > 0)
            {
                foreach (CustomValue val in information.CustomValues)
                {
                    uploadValues.Add(new UploadValue { Key = val.Key, Value = val.Value });
                }
            }

            // FileName falls back to the local file's name when no suggestion is given, and
            // Language is Culture's two-letter code. TotalNumberOfPackets starts as the count of
            // full chunks; a ChunkSizeBytes of zero throws DivideByZeroException here.
            WindowsClientTransferConfiguration3 config = new WindowsClientTransferConfiguration3()
            {
                UserUniqueID = information.UserUniqueID,
                TotalFileSizeBytes = PathHelper.GetFileLength(information.ClientFilePath),
                ClientVersionDate = File.GetLastWriteTime(fileName),
                ClientVersionNumber = assembly.GetName().Version.ToString(),
                AdditionalRemarks = information.AdditionalRemarks,
                EMailBody = information.EMailBody,
                EMailSubject = information.EMailSubject,
                Language = information.Culture.TwoLetterISOLanguageName,
                EMailReceiverAddresses = information.EMailReceiverAddresses,
                FileName = information.SuggestedFileName != null && information.SuggestedFileName.Length > 0 ? information.SuggestedFileName : Path.GetFileName(information.ClientFilePath),
                IsPasswordProtected = information.IsPasswordProtected,
                Password = information.Password,
                DoesExpire = information.DoesExpire,
                ExpirationDate = information.ExpirationDate,
                TotalNumberOfPackets = (int)(PathHelper.GetFileLength(information.ClientFilePath) / information.ChunkSizeBytes),
                DoesExpireAfterDownloads = information.DoesExpireAfterDownloads,
                DoesExpireAfterNumberOfDownloads = information.DoesExpireAfterNumberOfDownloads,
                ReceiverLanguageCode = information.ReceiverLanguageCode,
                NotifyUponDownload = information.NotifyUponDownload,
                UploadValues = uploadValues.ToArray()
            };

            // Rounds the packet count up for a trailing partial chunk. For example, 100000 bytes
            // at 32768 per chunk gives 3 full chunks with 1696 bytes left, so 4 packets. An empty
            // file gives 0 packets, and the loop below never runs.
            if ((PathHelper.GetFileLength(information.ClientFilePath) % information.ChunkSizeBytes) > 0)
            {
                config.TotalNumberOfPackets++;
            }

            // Verbindung mit dem Server herstellen
            WindowsClientTransferInitializationResult initializationResult = ws.InitializeTransfer3(config);

            // Result starts as SuccessfullyUploaded, the enum's first value.
            VelneLioResult result = new VelneLioResult();
            // The file is opened only after the service has accepted the upload, and other readers
            // may share it meanwhile.
            using (FileStream fs = new FileStream(information.ClientFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // One buffer is reused for every read. A full chunk is sent straight from it,
                // which works because TransferBytes2 returns before the next Read overwrites it.
                byte[] bytes = new byte[information.ChunkSizeBytes];
                WindowsClientTransferResult2 transferResult = null;
                int bytesRead;
                // Number of the packet being sent, as the server sees it; it follows the server's
                // requests rather than only counting up.
                int currentPacketNumber = 0;

                while ((bytesRead = fs.Read(bytes, 0, bytes.Length)) > 0)
                {
                    // Checked before each chunk, in asynchronous mode only. A cancel leaves the
                    // loop with UserCanceled and sends no further chunks.
                    if (asyncOperation != null && taskCanceled(asyncOperation.UserSuppliedState))
                    {
                        result.Result = VelneLioResult.TransferResult.UserCanceled;
                        break;
                    }

                    if (asyncOperation != null)
                    {
                        // Posted before the chunk is sent, counting it as done. Packet 0 of 4
                        // reports 25 percent, and packet 3 reports 100 while that chunk is still
                        // in flight. A resent packet can make the percentage go down.
                        var progress = new TransferFileProgressChangedEventArgs((int)((currentPacketNumber + 1d) / config.TotalNumberOfPackets * 100.0), asyncOperation.UserSuppliedState);
                        asyncOperation.Post(_onProgressChangedDelegate, progress);
                    }

                    byte[] bytesToTransfer;
                    if (bytesRead == bytes.Length)
                    {
                        bytesToTransfer = bytes;
                    }
                    else
                    {
                        // A short read copies out only the bytesRead valid bytes, since the rest
                        // of the buffer still holds earlier data.
                        List<byte> bytesLst = new List<byte>(bytes);
                        bytesToTransfer = bytesLst.GetRange(0, bytesRead).ToArray();
                    }

                    // Retries network failures. Any other exception, or a network failure past the
                    // retry limits, ends the upload.
                    transferResult = safeTransferBytes(ws, initializationResult.UniqueID, bytesToTransfer, config.UserUniqueID, currentPacketNumber, config.TotalNumberOfPackets);

                    // A non-negative WantPacketNumber asks for that packet next: the stream moves
                    // to its offset and the counter is set one lower, so the increment at the
                    // loop's end lands on it. For example, 2 with 32768-byte chunks seeks to 65536
                    // and sends packet 2 next. The long cast keeps large offsets from overflowing,
                    // and a negative value continues in order.
                    if (transferResult.WantPacketNumber >= 0)
                    {
                        currentPacketNumber = transferResult.WantPacketNumber - 1;
                        fs.Seek((long)transferResult.WantPacketNumber * information.ChunkSizeBytes, SeekOrigin.Begin);
                    }

                    if (asyncOperation != null)
                    {
                        // Lets other ready threads run between chunks in asynchronous mode.
                        Thread.Sleep(0);
                    }

                    currentPacketNumber++;
                }

                // Only the final TransferBytes2 reply supplies the download address. It stays null
                // when no chunk was sent or the reply carried none.
                if (transferResult == null || String.IsNullOrEmpty(transferResult.DownloadUrl))
                {
                    result.DownloadUrl = null;
                }
                else
                {
                    result.DownloadUrl = transferResult.DownloadUrl;
                    result.DownloadUrlValidUntil = transferResult.DownloadUrlExpirationDate;
                }

                // A cancel that broke the loop keeps UserCanceled.
                if (result.Result != VelneLioResult.TransferResult.UserCanceled)
                {
                    // This method sets no other status, so UploadedWithErrors is not produced
                    // here.
                    result.Result = VelneLioResult.TransferResult.SuccessfullyUploaded;
                }
                return result;
            }
        }

        /// <summary>
        /// Sends one chunk and rebuilds the request on each attempt. Only WebException is retried,
        /// so SOAP faults and other errors propagate the first time they occur.
        /// </summary>
        private WindowsClientTransferResult2 safeTransferBytes(WindowsClientCommunicationService ws, string token, byte[] bytesToTransfer, string userUniqueID, int currentPacketNumber, int totalNumberOfPackets)
        {
            int retryCount = 0;
            while (true)
            {
                try
                {
                    WindowsClientTransferBytesInformation bytesInformation = new WindowsClientTransferBytesInformation
                    {
                        UserUniqueID = userUniqueID,
                        UniqueID = token,
                        Bytes = bytesToTransfer,
                        PacketNumber = currentPacketNumber
                    };

                    return ws.TransferBytes2(bytesInformation);
                }
                catch (WebException)
                {
                    // Both counters are bumped before the checks; the shared one uses Interlocked
                    // because concurrent uploads on this instance can fail at the same time.
                    retryCount++;
                    Interlocked.Increment(ref _totalRetryCount);

                    if (retryCount > MaxRetriesPerChunkCount)
                    {
                        // Rethrows the original WebException with its stack trace intact.
                        throw;
                    }

                    if (_totalRetryCount > MaxTotalRetriesCount)
                    {
                        throw;
                    }

                    // Blocks the sending thread, which in synchronous mode is the caller's own
                    // thread.
                    Thread.Sleep(RetryChunkErrorPauseTime);
                }
            }
        }

        private void initializeDelegates()
        {
            _onCompletedDelegate = new SendOrPostCallback(transferCompleted);
            _onProgressChangedDelegate = new SendOrPostCallback(reportProgress);
        }

        /// <summary>
        /// Runs through the AsyncOperation's synchronization context, so handlers run there rather
        /// than on the worker thread.
        /// </summary>
        private void transferCompleted(object operationState)
        {
            TransferFileCompletedEventArgs e = operationState as TransferFileCompletedEventArgs;
            onTransferFileCompleted(e);
        }

        private void reportProgress(object state)
        {
            TransferFileProgressChangedEventArgs e = state as TransferFileProgressChangedEventArgs;
            onTransferFileProgressChanged(e);
        }

        private void onTransferFileCompleted(TransferFileCompletedEventArgs e)
        {
            if (TransferFileCompleted != null)
            {
                TransferFileCompleted(this, e);
            }
        }

        private void onTransferFileProgressChanged(TransferFileProgressChangedEventArgs e)
        {
            if (TransferFileProgressChanged != null)
            {
                TransferFileProgressChanged(this, e);
            }
        }

        /// <summary>
        /// Unless the upload was canceled, its entry is removed here so the user state can be
        /// reused; a canceled entry was already removed by CancelAsynchronous.
        /// PostOperationCompleted ends the AsyncOperation, so nothing may be posted to it
        /// afterwards.
        /// </summary>
        private void completionMethod(VelneLioResult result, Exception exception, bool canceled, AsyncOperation asyncOperation)
        {
            if (!canceled)
            {
                lock (_userStateToLifetime.SyncRoot)
                {
                    _userStateToLifetime.Remove(asyncOperation.UserSuppliedState);
                }
            }

            TransferFileCompletedEventArgs e = new TransferFileCompletedEventArgs(result, exception, canceled, asyncOperation.UserSuppliedState);
            asyncOperation.PostOperationCompleted(_onCompletedDelegate, e);
        }

        private bool taskCanceled(object userState)
        {
            lock (_userStateToLifetime.SyncRoot)
            {
                // HybridDictionary returns null for a missing key, so finished, unknown and
                // canceled uploads all read as canceled.
                return (_userStateToLifetime[userState] == null);
            }
        }

        private void transferWorker(VelneLioInformation information, AsyncOperation asyncOperation)
        {
            VelneLioResult result = null;
            Exception exception = null;

            // Skips the work if the upload was canceled between scheduling and start; the
            // completion event still fires, with a null result.
            if (!taskCanceled(asyncOperation.UserSuppliedState))
            {
                try
                {
                    result = doTransferFile(information, asyncOperation);
                }
                catch (Exception ex)
                {
                    // Captured rather than thrown, since nothing on this thread would catch it;
                    // reading Result on the completion arguments rethrows it wrapped.
                    exception = ex;
                }
            }

            // Cancellation is read again after the work, so a cancel that arrives after the last
            // chunk still reports canceled, and Result then throws.
            completionMethod(result, exception, taskCanceled(asyncOperation.UserSuppliedState), asyncOperation);
        }
    }
}
