using MonoMac.Foundation;

namespace CaldeLia
{
	partial class MainWindowController
	{
		[Outlet]
		MonoMac.AppKit.NSButton buttonSelectFiles { get; set; }

		[Outlet]
		MonoMac.AppKit.NSTextField textReceiverEMails { get; set; }

		[Outlet]
		MonoMac.AppKit.NSTextField textMessage { get; set; }

		[Outlet]
		MonoMac.AppKit.NSButton buttonUpload { get; set; }

		[Outlet]
		MonoMac.AppKit.NSTableView filesTableView { get; set; }

		[Outlet]
		MonoMac.AppKit.NSImageView icon1Image { get; set; }

		[Action ("buttonSelectFilesClick:")]
		partial void buttonSelectFilesClick (MonoMac.Foundation.NSObject sender);

		[Action ("buttonUploadClick:")]
		partial void buttonUploadClick (MonoMac.Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (buttonSelectFiles != null) {
				buttonSelectFiles.Dispose ();
				buttonSelectFiles = null;
			}

			if (textReceiverEMails != null) {
				textReceiverEMails.Dispose ();
				textReceiverEMails = null;
			}

			if (textMessage != null) {
				textMessage.Dispose ();
				textMessage = null;
			}

			if (buttonUpload != null) {
				buttonUpload.Dispose ();
				buttonUpload = null;
			}

			if (filesTableView != null) {
				filesTableView.Dispose ();
				filesTableView = null;
			}

			if (icon1Image != null) {
				icon1Image.Dispose ();
				icon1Image = null;
			}
		}
	}
}
