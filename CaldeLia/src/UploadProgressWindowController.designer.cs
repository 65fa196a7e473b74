using MonoMac.Foundation;

namespace CaldeLia
{
	partial class UploadProgressWindowController
	{
		[Outlet]
		MonoMac.AppKit.NSTextField LabelCompressing { get; set; }

		[Outlet]
		MonoMac.AppKit.NSTextField LabelUploading { get; set; }

		[Outlet]
		MonoMac.AppKit.NSImageView ImageCompressing { get; set; }

		[Outlet]
		MonoMac.AppKit.NSImageView ImageUploading { get; set; }

		[Outlet]
		MonoMac.AppKit.NSProgressIndicator ProgressControl { get; set; }

		[Outlet]
		MonoMac.AppKit.NSProgressIndicator CompressingProgressControl { get; set; }

		[Outlet]
		MonoMac.AppKit.NSButton ButtonCancel { get; set; }

		[Outlet]
		MonoMac.AppKit.NSTextField LabelProgressText { get; set; }

		[Action ("ButtonCancelClick:")]
		partial void ButtonCancelClick (MonoMac.Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (LabelCompressing != null) {
				LabelCompressing.Dispose ();
				LabelCompressing = null;
			}

			if (LabelUploading != null) {
				LabelUploading.Dispose ();
				LabelUploading = null;
			}

			if (ImageCompressing != null) {
				ImageCompressing.Dispose ();
				ImageCompressing = null;
			}

			if (ImageUploading != null) {
				ImageUploading.Dispose ();
				ImageUploading = null;
			}

			if (ProgressControl != null) {
				ProgressControl.Dispose ();
				ProgressControl = null;
			}

			if (CompressingProgressControl != null) {
				CompressingProgressControl.Dispose ();
				CompressingProgressControl = null;
			}

			if (ButtonCancel != null) {
				ButtonCancel.Dispose ();
				ButtonCancel = null;
			}

			if (LabelProgressText != null) {
				LabelProgressText.Dispose ();
				LabelProgressText = null;
			}
		}
	}
}
