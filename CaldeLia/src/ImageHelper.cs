/*
 * Loads named images from the app bundle through NSImage.ImageNamed.
 */
using MonoMac.AppKit;

namespace CaldeLia
{
	public static class ImageHelper
	{
		public static NSImage LoadFromResource(string name)
		{
			return NSImage.ImageNamed(name);
		}
	}
}
