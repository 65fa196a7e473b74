/*
 * Uploads files to the stub service through VelneLioClient, both synchronously and asynchronously,
 * and checks the bytes, the progress reports and cancellation. Information points at the fixture's
 * upload URL and uses 1000-byte chunks, so a file's size sets its chunk count; for example, 4500
 * bytes makes five chunks. TransferAsynchronously records each progress percentage, calls a hook
 * the test supplies, and waits up to 30 s for the completion event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Net;
using System.IO;
using System.Threading;
using VelneLio.ClientUploadLib;
using Xunit;

namespace CaldeLia.Tests
{
	[Collection ("TransferService")]
	public class UploadTests
	{
		readonly TransferServiceFixture service;

		public UploadTests (TransferServiceFixture service) { this.service = service; }

		VelneLioInformation Information (string file)
		{
			return new VelneLioInformation { ClientFilePath = file, ServerWebServiceUri = new Uri (service.UploadServiceUrl), ChunkSizeBytes = 1000, EMailReceiverAddresses = new [] { "bob@example.com" }, UserUniqueID = "test" };
		}

		[Theory]
		[InlineData (5000)]
		[InlineData (5321)]
		public void TransferFileArrivesByteForByte (int size)
		{
			var file = TransferServiceFixture.NewFile (size);

			var result = new VelneLioClient ().TransferFile (Information (file));

			Assert.Equal (VelneLioResult.TransferResult.SuccessfullyUploaded, result.Result);
			Assert.True (result.DownloadUrlValidUntil > DateTime.Now);
			// Downloading from the returned URL must give back exactly the uploaded bytes.
			Assert.Equal (File.ReadAllBytes (file), new WebClient ().DownloadData (result.DownloadUrl));
		}

		TransferFileCompletedEventArgs TransferAsynchronously (string file, List<int> progress, Action<VelneLioClient, object> onProgress)
		{
			var client = new VelneLioClient ();
			var state = new object ();
			var done = new ManualResetEventSlim ();
			TransferFileCompletedEventArgs completed = null;
			// The lock is there because progress can be reported on other threads while the test
			// reads the list.
			client.TransferFileProgressChanged += (sender, e) => { lock (progress) progress.Add (e.ProgressPercentage); onProgress (client, state); };
			client.TransferFileCompleted += (sender, e) => { completed = e; done.Set (); };
			client.TransferFileAsynchronously (Information (file), state);
			// Wait returns false after 30 s, which fails the test instead of letting it hang.
			Assert.True (done.Wait (30000));
			return completed;
		}

		[Fact]
		public void TransferFileAsynchronouslyReportsProgressAndCompletes ()
		{
			var progress = new List<int> ();
			var completed = TransferAsynchronously (TransferServiceFixture.NewFile (4500), progress, (client, state) => { });

			Assert.Null (completed.Error);
			Assert.NotNull (completed.Result.DownloadUrl);
			// A progress handler may still be running when completion fires; the pause and the
			// sort allow for late or out-of-order reports.
			Thread.Sleep (200);
			// Five 1000-byte-or-smaller chunks of 4500 bytes report 20 percent each, ending at
			// 100.
			lock (progress)
				Assert.Equal (new [] { 20, 40, 60, 80, 100 }, progress.ToArray ().OrderBy (p => p));
		}

		[Fact]
		public void CancelStopsTheUploadBeforeTheNextChunk ()
		{
			var progress = new List<int> ();
			// Ten chunks; the hook asks to cancel at the first progress report.
			var completed = TransferAsynchronously (TransferServiceFixture.NewFile (10000), progress, (client, state) => client.CancelAsynchronous (state));

			Assert.True (completed.Cancelled);
			Assert.Throws<InvalidOperationException> (() => completed.Result);
			// Exactly one report means no chunk was sent after the cancel.
			Assert.Single (progress);
			// Result throws once the transfer is cancelled, so the private field is read directly
			// to check the recorded outcome.
			var result = (VelneLioResult)typeof (TransferFileCompletedEventArgs).GetField ("_result", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (completed);
			Assert.Equal (VelneLioResult.TransferResult.UserCanceled, result.Result);
		}
	}
}
