using System;
using System.Linq;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using MonoMac.CoreGraphics;

using CaldeLia.VelneLioMacClientUpdateChecker;

namespace CaldeLia
{
	/// <summary>
	/// Registered under this name so the XIB can instantiate this class for its window.
	/// </summary>
	[Register ("MainWindow")]
	public class MainWindow : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code
		public MainWindow (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MainWindow (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		/// <summary>
		/// Closing the main window quits the whole app. While an upload runs it is hidden rather
		/// than closed, so this does not fire then.
		/// </summary>
		[Export ("windowWillClose:")]
		public void WindowWillClose (NSNotification notification)
		{
			NSApplication.SharedApplication.Terminate (this);
		}
	}
}
