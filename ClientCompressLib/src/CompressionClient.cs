/*
 * Zips a CompressHeterogenousInfos set into a temporary archive on a delegate-invoked worker, or
 * hands back a lone unprotected file as it is. CompressionAsynchronously registers one
 * AsyncOperation per user state in _userStateToLifetime and starts compressionWorker, which calls
 * doCompression and then posts CompressionCompleted through that operation. Progress posts go the
 * same way, so handlers run on the caller's synchronization context. CancelAsynchronous only
 * removes the key; doCompression checks for it between files, and the worker removes the key
 * before posting completion.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;

namespace ClientCompressLib
{
    /// <summary>
    /// Compresses an item set on a pooled thread and keeps one AsyncOperation for each pending
    /// user state, the same way VelneLioClient uploads.
    /// </summary>
    public sealed class CompressionClient
    {
        private delegate void WorkerEventHandler(CompressionInformation information, AsyncOperation asyncOperation);

        /// <summary>
        /// Built once in the constructor and reused by every Post; each lambda casts the posted
        /// state back to the event args type it was posted with.
        /// </summary>
        private readonly SendOrPostCallback _onCompletedDelegate;
        private readonly SendOrPostCallback _onProgressChangedDelegate;

        /// <summary>
        /// An entry is present only while the compression is pending and not canceled.
        /// </summary>
        private readonly HybridDictionary _userStateToLifetime = new HybridDictionary();

        public CompressionClient()
        {
            _onCompletedDelegate = state => onCompressionCompleted((CompressionCompletedEventArgs)state);
            _onProgressChangedDelegate = state => onCompressionProgressChanged((CompressionProgressChangedEventArgs)state);
        }

        public event CompressionCompletedEventHandler CompressionCompleted;
        public event CompressionProgressChangedEventHandler CompressionProgressChanged;

        public void CompressionAsynchronously(CompressionInformation information, object userState)
        {
            // AsyncOperationManager captures the caller's synchronization context here, so later
            // posts reach the caller's thread, or the thread pool when there is none.
            AsyncOperation asyncOp = AsyncOperationManager.CreateOperation(userState);

            lock (_userStateToLifetime.SyncRoot)
            {
                // The user state is the dictionary key that ties cancellation to one run, so two
                // pending runs cannot share one.
                if (_userStateToLifetime.Contains(userState))
                {
                    throw new ArgumentException("User state must be unique.", "userState");
                }

                _userStateToLifetime[userState] = asyncOp;
            }

            WorkerEventHandler worker = new WorkerEventHandler(compressionWorker);
            worker.BeginInvoke(information, asyncOp, null, null);
        }

        /// <summary>
        /// The worker sees the missing key before the next file and stops there.
        /// </summary>
        public void CancelAsynchronous(object userState)
        {
            lock (_userStateToLifetime.SyncRoot)
            {
                _userStateToLifetime.Remove(userState);
            }
        }

        private CompressionResult doCompression(CompressionInformation information, AsyncOperation asyncOperation)
        {
            CompressHeterogenousInfos infos = information.ItemsToCompress;
            CompressHeterogenousInfo[] items = infos.GetItems();

            // Shortcut: one file, no password and no forced archive gives the original path with
            // IsTempFile false, after a single 0% progress post.
            if (!information.ForceCompression && items.Length == 1 && !infos.IsPasswordProtected)
            {
                asyncOperation.Post(_onProgressChangedDelegate, new CompressionProgressChangedEventArgs(0, items[0].FilePath, asyncOperation.UserSuppliedState));
                return new CompressionResult { ZipFilePath = items[0].FilePath, IsTempFile = false };
            }

            string zipFilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipFilePath)))
            {
                // Set before the first entry, so every entry is written with the password.
                if (infos.IsPasswordProtected)
                {
                    zip.Password = infos.Password;
                }

                for (int i = 0; i < items.Length; i++)
                {
                    // Checked before each file, so a cancel takes effect between entries; the
                    // partial archive is closed and deleted, and null is returned.
                    if (taskCanceled(asyncOperation.UserSuppliedState))
                    {
                        zip.Close();
                        File.Delete(zipFilePath);
                        return null;
                    }

                    // Integer percent before file i: with 4 files this posts 0, 25, 50 and 75, so
                    // 100 is never posted and the completion event marks the end.
                    asyncOperation.Post(_onProgressChangedDelegate, new CompressionProgressChangedEventArgs(i * 100 / items.Length, items[i].FilePath, asyncOperation.UserSuppliedState));

                    // Named by PathSaveValue when set, else the bare file name, normalized by
                    // ZipEntry.CleanName; the entry keeps the file's last write time.
                    ZipEntry entry = new ZipEntry(ZipEntry.CleanName(items[i].PathSaveValue ?? Path.GetFileName(items[i].FilePath)));
                    entry.DateTime = File.GetLastWriteTime(items[i].FilePath);
                    zip.PutNextEntry(entry);
                    using (FileStream fs = File.OpenRead(items[i].FilePath))
                    {
                        fs.CopyTo(zip);
                    }
                    zip.CloseEntry();
                }
            }

            return new CompressionResult { ZipFilePath = zipFilePath, IsTempFile = true };
        }

        private void onCompressionCompleted(CompressionCompletedEventArgs e)
        {
            if (CompressionCompleted != null)
            {
                CompressionCompleted(this, e);
            }
        }

        private void onCompressionProgressChanged(CompressionProgressChangedEventArgs e)
        {
            if (CompressionProgressChanged != null)
            {
                CompressionProgressChanged(this, e);
            }
        }

        private bool taskCanceled(object userState)
        {
            lock (_userStateToLifetime.SyncRoot)
            {
                // HybridDictionary's indexer gives null for a missing key, so a removed state
                // reads as canceled.
                return (_userStateToLifetime[userState] == null);
            }
        }

        private void compressionWorker(CompressionInformation information, AsyncOperation asyncOperation)
        {
            CompressionResult result = null;
            Exception exception = null;

            // A cancel that lands before the worker starts skips compression; result and exception
            // stay null.
            if (!taskCanceled(asyncOperation.UserSuppliedState))
            {
                try
                {
                    result = doCompression(information, asyncOperation);
                }
                catch (Exception ex)
                {
                    exception = ex;
                }
            }

            // Read again after compression, so a cancel that came after the last per-file check
            // still counts and its new archive is deleted; an original file from the shortcut is
            // left alone.
            bool canceled = taskCanceled(asyncOperation.UserSuppliedState);
            if (canceled && result != null && result.IsTempFile)
            {
                File.Delete(result.ZipFilePath);
            }

            lock (_userStateToLifetime.SyncRoot)
            {
                // Removed before completion is posted, so when handlers run the state is free for
                // a new call.
                _userStateToLifetime.Remove(asyncOperation.UserSuppliedState);
            }

            // PostOperationCompleted ends the AsyncOperation; with canceled true or an exception,
            // reading Result on these args throws.
            asyncOperation.PostOperationCompleted(_onCompletedDelegate, new CompressionCompletedEventArgs(result, exception, canceled, asyncOperation.UserSuppliedState));
        }
    }
}
