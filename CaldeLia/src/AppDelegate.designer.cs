using MonoMac.Foundation;

namespace CaldeLia
{
	partial class AppDelegate
	{
		[Action ("MenuItemPreferencesClick:")]
		partial void MenuItemPreferencesClick (MonoMac.Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
