// Stand-in for MonoMac.Foundation (the MonoMac binding of macOS Foundation), only the members
// this project calls; the bundle is the folder of the running program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace MonoMac.Foundation
{
	[AttributeUsage (AttributeTargets.Class)]
	public class RegisterAttribute : Attribute
	{
		public RegisterAttribute (string name) { Name = name; }
		public string Name { get; private set; }
	}

	[AttributeUsage (AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute (string selector) { Selector = selector; }
		public string Selector { get; private set; }
	}

	public class ActionAttribute : ExportAttribute
	{
		public ActionAttribute (string selector) : base (selector) { }
	}

	[AttributeUsage (AttributeTargets.Property)]
	public class OutletAttribute : Attribute
	{
	}

	public delegate void NSAction ();

	public class NSObject : IDisposable
	{
		public NSObject () { }
		public NSObject (IntPtr handle) { }
		public virtual void AwakeFromNib () { }
		/// <summary>Runs action on the app's UI thread without waiting for it.</summary>
		public void BeginInvokeOnMainThread (NSAction action) { MonoMac.AppKit.NSApplication.SharedApplication.OnUiThread (() => action ()); }
		public void Dispose () { }
	}

	public class NSCoder : NSObject { }

	public class NSNotification : NSObject { }

	public class NSString : NSObject
	{
		readonly string value;
		public NSString (string str) { value = str; }
		public override string ToString () { return value; }
		public static implicit operator string (NSString str) { return str == null ? null : str.value; }
	}

	public class NSUrl : NSObject
	{
		readonly Uri uri;
		NSUrl (Uri uri) { this.uri = uri; }
		public static NSUrl FromString (string url) { return new NSUrl (new Uri (url)); }
		public string Path { get { return uri.LocalPath; } }
		public string AbsoluteString { get { return uri.AbsoluteUri; } }
		public override string ToString () { return AbsoluteString; }
	}

	public class NSDate : NSObject
	{
		internal DateTime Value;
		public static NSDate FromTimeIntervalSinceNow (double seconds) { return new NSDate { Value = DateTime.Now.AddSeconds (seconds) }; }
	}

	/// <summary>The run loop is Windows Forms' message loop of the calling thread.</summary>
	public class NSRunLoop : NSObject
	{
		public static NSRunLoop Current { get; } = new NSRunLoop ();

		public void RunUntil (NSDate date)
		{
			while (DateTime.Now < date.Value) {
				System.Windows.Forms.Application.DoEvents ();
				System.Threading.Thread.Sleep (10);
			}
		}
	}

	public class NSDictionary : NSObject
	{
		readonly Dictionary<string, NSObject> values;
		internal NSDictionary (Dictionary<string, NSObject> values) { this.values = values; }
		public NSObject ValueForKey (NSString key)
		{
			NSObject value;
			return values.TryGetValue (key, out value) ? value : null;
		}
	}

	public class NSBundle : NSObject
	{
		static NSBundle mainBundle;
		NSDictionary infoDictionary;
		Dictionary<string, string> strings;

		public static NSBundle MainBundle { get { return mainBundle ?? (mainBundle = new NSBundle ()); } }

		internal string ResourcePath { get { return AppDomain.CurrentDomain.BaseDirectory; } }

		/// <summary>Info.plist beside the program: each key with a string value.</summary>
		public NSDictionary InfoDictionary {
			get {
				if (infoDictionary == null) {
					var values = new Dictionary<string, NSObject> ();
					var file = System.IO.Path.Combine (ResourcePath, "Info.plist");
					if (File.Exists (file)) {
						foreach (var key in XDocument.Load (file).Descendants ("key")) {
							var next = key.ElementsAfterSelf ().FirstOrDefault ();
							if (next != null && next.Name == "string")
								values [key.Value] = new NSString (next.Value);
						}
					}
					infoDictionary = new NSDictionary (values);
				}
				return infoDictionary;
			}
		}

		/// <summary>en.lproj/Localizable.strings; a missing key gives value, or the key itself.</summary>
		public string LocalizedString (string key, string value)
		{
			if (strings == null) {
				strings = new Dictionary<string, string> ();
				var file = System.IO.Path.Combine (ResourcePath, "en.lproj", "Localizable.strings");
				if (File.Exists (file)) {
					foreach (Match m in Regex.Matches (File.ReadAllText (file), "\"((?:[^\"\\\\]|\\\\.)*)\"\\s*=\\s*\"((?:[^\"\\\\]|\\\\.)*)\"\\s*;"))
						strings [Regex.Unescape (m.Groups [1].Value)] = Regex.Unescape (m.Groups [2].Value);
				}
			}
			string text;
			return strings.TryGetValue (key, out text) ? text : (string.IsNullOrEmpty (value) ? key : value);
		}

		public string LocalizedString (string key, string value, string table)
		{
			return LocalizedString (key, value);
		}
	}
}
