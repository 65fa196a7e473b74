using MonoMac.AppKit;

namespace CaldeLia
{
	public static class ImageHelper
	{
		/// <summary>
		/// Looks up by name in the app bundle; the result is null when no image matches.
		/// </summary>
		public static NSImage LoadFromResource(string name)
		{
			var image = NSImage.ImageNamed(name);
			return image;
		}
	}
}
