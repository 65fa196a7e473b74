using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using MonoMac.CoreGraphics;

namespace CaldeLia
{
	[Register ("UploadProgressWindow")]
	public class UploadProgressWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public UploadProgressWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public UploadProgressWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		/// <summary>
		/// Any close of the progress window, including by the user, removes the temporary archive
		/// and quits the app.
		/// </summary>
		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification)
		{
			((UploadProgressWindowController)WindowController).CleanupBeforeClosing ();
			NSApplication.SharedApplication.Terminate (this);
		}
    }
}
