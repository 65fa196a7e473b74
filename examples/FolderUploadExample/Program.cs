// Example: zips a folder and uploads it in a GenericProgressWindowController, then prints the link.
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using CaldeLia;
using ClientCompressLib;
using MonoMac.AppKit;
using VelneLio.ClientUploadLib;

namespace FolderUploadExample
{
	class Program
	{
		static int Main (string [] args)
		{
			// Exit codes: 2 for wrong arguments, 1 for an error or cancel, 0 after printing the
			// download URL.
			if (args.Length != 2) {
				Console.Error.WriteLine ("usage: mono FolderUploadExample.exe <folder> <WindowsClientCommunicationService.asmx URL>");
				return 2;
			}
			// Must run first: it makes this thread the UI thread and installs the synchronization
			// context that later posts use.
			NSApplication.Init ();
			var controller = new GenericProgressWindowController ();
			// The nib must be loaded before handlers are added.
			var window = controller.Window;
			controller.AsyncArgument = args;
			controller.DoWork += DoWork;
			controller.ShowWindow (null);
			// Returns when the window closes; WorkCompletedArgs is read only after that.
			NSApplication.SharedApplication.RunModalForWindow (window);

			var completed = controller.WorkCompletedArgs;
			if (completed.Error != null || completed.Cancelled) {
				Console.Error.WriteLine (completed.Cancelled ? "Cancelled." : completed.Error.Message);
				return 1;
			}
			Console.WriteLine (completed.Result);
			return 0;
		}

		static void DoWork (object sender, DoWorkEventArgs e)
		{
			var worker = (BackgroundWorker)sender;
			var args = (string [])e.Argument;

			worker.ReportProgress (0, "Compressing " + args [0]);
			var items = new CompressHeterogenousInfos ();
			items.AddFolder (args [0], null, DeepMode.Recursive, PathSaveMode.Relative);
			// The event and Wait turn the asynchronous compression into a blocking step inside
			// this background DoWork.
			var compressed = new ManualResetEventSlim ();
			CompressionCompletedEventArgs compression = null;
			var client = new CompressionClient ();
			client.CompressionCompleted += (s, c) => { compression = c; compressed.Set (); };
			// ForceCompression makes even a one-file folder produce a temporary archive, which the
			// finally below deletes; e serves as the unique user state.
			client.CompressionAsynchronously (new CompressionInformation { ForceCompression = true, ItemsToCompress = items }, e);
			compressed.Wait ();

			// Result throws if compression failed, so a failure ends DoWork before any upload.
			var zipFilePath = compression.Result.ZipFilePath;
			try {
				worker.ReportProgress (50, "Uploading");
				var result = new VelneLioClient ().TransferFile (new VelneLioInformation {
					ClientFilePath = zipFilePath,
					SuggestedFileName = Path.GetFileName (Path.GetFullPath (args [0]).TrimEnd (Path.DirectorySeparatorChar)) + ".zip",
					ServerWebServiceUri = new Uri (args [1]),
					EMailReceiverAddresses = new string [0],
					UserUniqueID = "FolderUploadExample"
				});
				worker.ReportProgress (100, "Uploaded");
				e.Result = result.DownloadUrl;
			} finally {
				// Deletes the temporary archive whether the upload succeeded or threw.
				File.Delete (zipFilePath);
			}
		}
	}
}
