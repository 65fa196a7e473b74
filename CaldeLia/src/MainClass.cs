/*
 * Initializes the AppKit bindings, then hands control to the Cocoa event loop.
 */
using MonoMac.Foundation;
using MonoMac.AppKit;
using System.Web;
using ClientCompressLib;

namespace CaldeLia
{
	class MainClass
	{
		static void Main (string[] args)
		{	
			NSApplication.Init ();
			
			NSApplication.Main (args);
		}
	}
}
