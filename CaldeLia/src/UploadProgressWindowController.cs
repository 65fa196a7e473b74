/*
 * Runs a two-stage transfer for the inputs given to Initialize. Once the window loads, the
 * selected files are compressed asynchronously, and on success the resulting zip is uploaded
 * asynchronously. _workflowState records the active stage so Cancel knows which client to cancel.
 * A canceled stage closes the window and terminates the app, and a failure rethrows the error. A
 * successful upload copies the download URL to the general pasteboard, shows a finish notice and
 * deletes a temporary zip. The window's own close handler also calls CleanupBeforeClosing before
 * terminating.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ClientCompressLib;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using MonoMac.CoreGraphics;
using VelneLio.ClientUploadLib;

namespace CaldeLia
{
	[Register ("UploadProgressWindowController")]
	public partial class UploadProgressWindowController : NSWindowController
	{
		#region Constructors

		// Called when created from unmanaged code
		public UploadProgressWindowController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public UploadProgressWindowController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Fixed identifier sent as UserUniqueID with each upload request.
		/// </summary>
		private static readonly Guid MacClientUniqueID = new Guid ("ca20a088-ff9d-4b11-abc7-21ee234a1952");
		
		// Call to load from the XIB/NIB file
		public UploadProgressWindowController () : base ("UploadProgressWindow")
		{
			Initialize ();
		}
		
		/// <summary>
		/// Deletes the zip only when the compression result marks it temporary. File.Delete does
		/// not throw for a file that is already gone, so the repeat call from the close handler
		/// after coreClose does nothing.
		/// </summary>
		public void CleanupBeforeClosing()
		{
			if(_compressionResult != null && _compressionResult.IsTempFile && _compressionResult.ZipFilePath != null)
				File.Delete(_compressionResult.ZipFilePath);
		}
		
		// Shared initialization code
		private void Initialize()
		{
		}

		#endregion

		//strongly typed window accessor
		new public UploadProgressWindow Window
		{
			get
			{
				return (UploadProgressWindow)base.Window;
			}
		}
		
		/// <summary>
		/// Idle before the transfer starts and after a stage ends. Compressing and Uploading decide
		/// which client ButtonCancelClick cancels.
		/// </summary>
		enum WorkflowState
		{
			Idle,
			Compressing,
			Uploading,
		}

		CompressionInformation _compressionInfo = null;
		CompressionResult _compressionResult = null;
		
		VelneLioInformation _uploadInfo = null;
		VelneLioResult _uploadResult = null;
		
		WorkflowState _workflowState = WorkflowState.Idle;
		
		/// <summary>
		/// Distinct tokens passed with each asynchronous call and again to CancelAsynchronous, so
		/// the right operation is canceled.
		/// </summary>
		readonly object _compressionUserState = Guid.NewGuid();
		readonly object _uploadUserState = Guid.NewGuid();
		
		CompressionClient _compressionClient = null;
		VelneLioClient _uploadClient = null;
		
		/// <summary>
		/// Set by Initialize(InputInformation). It must be set before the window loads, because
		/// WindowDidLoad reads FilesToUpload.
		/// </summary>
		InputInformation _inputInformation;
		
		public override void WindowDidLoad ()
		{
			base.WindowDidLoad ();
			
			// The state is set before compression starts, so a cancel click during compression
			// reaches the compression client.
			_workflowState = WorkflowState.Compressing;
			
			_compressionClient = new CompressionClient ();
			_compressionClient.CompressionProgressChanged += compressionClient_CompressionProgressChanged;
			_compressionClient.CompressionCompleted += compressionClient_CompressionCompleted;
			
			// Calculate what to do...
			LabelProgressText.StringValue = string.Empty;
			
			// --> Compress Files
			_compressionInfo = new CompressionInformation ();
			_compressionInfo.ForceCompression = false;
			
			_compressionInfo.ItemsToCompress = new CompressHeterogenousInfos ();
			// Each selected URL contributes its local file path, and all files go into one
			// compression run.
			foreach(var fileItem in _inputInformation.FilesToUpload){
				_compressionInfo.ItemsToCompress.AddFile(fileItem.Path);
			}
			_compressionClient.CompressionAsynchronously (_compressionInfo, _compressionUserState);

			CompressingProgressControl.StartAnimation (this);
		}
		
		/// <summary>
		/// Shows the name of the file now being compressed inside the localized CompressingFile
		/// text.
		/// </summary>
		void compressionClient_CompressionProgressChanged(object sender, CompressionProgressChangedEventArgs e)
		{
			LabelProgressText.StringValue = string.Format(Locale.GetText("CompressingFile"), Path.GetFileName(e.FilePath));
		}

		/// <summary>
		/// Has three outcomes. An error resets the state and rethrows. A cancel marks the stage
		/// done at 100% and quits through coreClose. Success switches the UI to the upload stage
		/// and starts the upload.
		/// </summary>
		void compressionClient_CompressionCompleted(object sender, CompressionCompletedEventArgs e)
		{
			if(e.Error != null)
			{
				endCompressing(false);
				throw e.Error; // töte Thread.
			}
			else if(e.Cancelled)
			{
				CompressingProgressControl.StopAnimation (this);
				CompressingProgressControl.Hidden = true;
				ProgressControl.Hidden = false;
				
				ProgressControl.DoubleValue = 100;
				setProgressText("Canceled.");
				
				ImageCompressing.Image = ImageHelper.LoadFromResource("tick.png");
				LabelCompressing.TextColor = NSColor.DisabledControlText;
				
				endCompressing(e.Cancelled);
				coreClose();
			}
			else
			{
				CompressingProgressControl.StopAnimation (this);
				CompressingProgressControl.Hidden = true;
				ProgressControl.Hidden = false;
				
				ProgressControl.DoubleValue = 0;
				setProgressText(Locale.GetText ("Uploading"));
				
				ImageCompressing.Image = ImageHelper.LoadFromResource("tick.png");
				LabelCompressing.TextColor = NSColor.DisabledControlText;
				
				ImageUploading.Image = ImageHelper.LoadFromResource("arrow.png");
				LabelUploading.TextColor = NSColor.ControlText;
				
				// Kept so CleanupBeforeClosing can later delete a temporary zip.
				_compressionResult = e.Result;
				
				// Upload Files
				_workflowState = WorkflowState.Uploading;
				
				_uploadClient = new VelneLioClient ();
				_uploadClient.TransferFileProgressChanged += uploadClient_TransferFileProgressChanged;
				_uploadClient.TransferFileCompleted += uploadClient_TransferFileCompleted;
				
				_uploadInfo = new VelneLioInformation ();
                // The upload endpoint comes from the environment variable when it is set,
                // otherwise from a fixed default.
                _uploadInfo.ServerWebServiceUri = new Uri (Environment.GetEnvironmentVariable ("CALDELIA_UPLOAD_SERVICE_URL") ?? "https://www.files.example/WebServices/WindowsClientCommunicationService.asmx");
				_uploadInfo.ClientFilePath = e.Result.ZipFilePath;
				_uploadInfo.EMailReceiverAddresses = StringHelper.SplitEMailAddresses (_inputInformation.EMailReceiverAddresses, true);
				_uploadInfo.AdditionalRemarks = _inputInformation.Remarks;
				_uploadInfo.ReceiverLanguageCode = Locale.GetText ("UploadLang");
				_uploadInfo.UserUniqueID = MacClientUniqueID.ToString ();
				_uploadClient.TransferFileAsynchronously (_uploadInfo, _uploadUserState);
			}
		}
		
		void uploadClient_TransferFileProgressChanged(object sender, TransferFileProgressChangedEventArgs e)
		{
			var title = string.Format(Locale.GetText("PercentageUploaded"), e.ProgressPercentage);
			setProgressText(title);
			Window.Title = string.Format("{0} - Ralvenor Uploader", title);
			// Clamped so the bar never exceeds its MaxValue; e.g. 105 with a MaxValue of 100 shows
			// 100.
			ProgressControl.DoubleValue = Math.Min(e.ProgressPercentage, ProgressControl.MaxValue);
		}

		/// <summary>
		/// Works like the compression handler. An error calls endUploading(true), so no finish
		/// notice appears, and then rethrows. Success puts DownloadUrl on the general pasteboard as
		/// a string, shows the notice and deletes a temporary zip without terminating.
		/// </summary>
		void uploadClient_TransferFileCompleted(object sender, TransferFileCompletedEventArgs e)
		{
			if(e.Error != null)
			{
				endUploading(true);
				throw e.Error; // töte Thread
			}
			else if(e.Cancelled)
			{
				ProgressControl.Indeterminate = false;
				
				ProgressControl.DoubleValue = 100;
				setProgressText("Canceled.");
				
				ImageUploading.Image = ImageHelper.LoadFromResource("tick.png");
				LabelUploading.TextColor = NSColor.ControlText;
				
				endUploading(e.Cancelled);
				coreClose();
			}
			else
			{
				ProgressControl.Indeterminate = false;
				
				ProgressControl.DoubleValue = 100;
				setProgressText("Upload finished successfully.");
				
				ImageUploading.Image = ImageHelper.LoadFromResource("tick.png");
				LabelUploading.TextColor = NSColor.ControlText;
				
				NSPasteboard gpb = NSPasteboard.GeneralPasteboard;
				gpb.SetStringForType(e.Result.DownloadUrl, (string)NSPasteboard.NSStringType);
				
				// e.Cancelled is false here, so endUploading shows the finish notice and hides
				// this window. Hiding instead of closing avoids the close handler, which
				// terminates the app.
				endUploading(e.Cancelled);
				CleanupBeforeClosing();
			}
		}

		void setProgressText(string text)
		{
			LabelProgressText.Hidden = false;
			LabelProgressText.StringValue = text;
		}

		void endCompressing(bool canceled)
		{
			_workflowState = WorkflowState.Idle;
		}
		
		/// <summary>
		/// The order matters: the temporary zip is removed first, then closing the window runs
		/// UploadProgressWindow's close handler, and Terminate ends the app.
		/// </summary>
		void coreClose()
		{
			CleanupBeforeClosing ();
			Window.Close ();
			NSApplication.SharedApplication.Terminate (this);
		}

		/// <summary>
		/// Resets state so a late cancel click cannot target a finished operation, then swaps to
		/// the finish notice unless the upload was canceled or failed.
		/// </summary>
		void endUploading(bool canceled)
		{
			_workflowState = WorkflowState.Idle;
			if(!canceled)
			{
				var notify = new UploadFinishedNotifyWindowController ();
				notify.ShowWindow (this);
				Window.IsVisible = false;
			}
		}

		protected internal bool WasCanceled {get;set;}
		
		public void Initialize (InputInformation inputInformation)
		{
			_inputInformation = inputInformation;
		}

		/// <summary>
		/// Returns true unconditionally, so every cancel click in an active stage goes ahead
		/// without asking.
		/// </summary>
		private static bool confirmCancel()
		{
            return true;
		}
		
		/// <summary>
		/// Only requests cancellation. The button is disabled and relabeled until the client's
		/// completion handler reports the cancel.
		/// </summary>
		partial void ButtonCancelClick (MonoMac.Foundation.NSObject sender)
		{
			if(_workflowState == WorkflowState.Compressing)
			{
				if(confirmCancel())
			    {
					_compressionClient.CancelAsynchronous(_compressionUserState);
					ButtonCancel.Enabled = false;
					ButtonCancel.Title = "Cancelling...";
					
					ImageCompressing.Image = ImageHelper.LoadFromResource("minus-circle.png");
					LabelCompressing.TextColor = NSColor.ControlText;
			    }
			}
			else if(_workflowState == WorkflowState.Uploading)
			{
			    if(confirmCancel())
			    {
					_uploadClient.CancelAsynchronous(_uploadUserState);
					ButtonCancel.Enabled = false;
					ButtonCancel.Title = "Cancelling...";
					
					ImageUploading.Image = ImageHelper.LoadFromResource("minus-circle.png");
					LabelUploading.TextColor = NSColor.ControlText;
			    }
			}
			else
			{
				// Reached in Idle, that is before WindowDidLoad or after endCompressing or
				// endUploading has run.
				throw new Exception(string.Format("Unexpected workflow state '{0}' while cancel button click.", _workflowState));
			}
		}
	}
}
