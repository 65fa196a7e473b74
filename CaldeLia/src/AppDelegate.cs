/*
 * On launch, creates the main window controller, stores it in a field and brings its window to the
 * front. The Preferences menu item shows a preferences window modally.
 */
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace CaldeLia
{
	[Register ("AppDelegate")]
	public partial class AppDelegate : NSApplicationDelegate
	{
		MainWindowController mainWindowController;
		
		public AppDelegate ()
		{
		}

		public override void FinishedLaunching (NSObject notification)
		{
			mainWindowController = new MainWindowController ();
			mainWindowController.Window.MakeKeyAndOrderFront (this);
		}
		
		partial void MenuItemPreferencesClick (MonoMac.Foundation.NSObject sender)
		{
			var preferencesWindowController = new PreferencesWindowController();
			NSApplication.SharedApplication.RunModalForWindow (preferencesWindowController.Window);
		}
	}
}
