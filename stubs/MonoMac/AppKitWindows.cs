// Stand-in for the application, windows and panels of MonoMac.AppKit (macOS AppKit), handed on
// to Windows Forms; what leaves the app goes to xdg-open and the X clipboard (xclip).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;

namespace MonoMac.AppKit
{
	[Flags]
	public enum NSWindowStyle
	{
		Borderless = 0,
		Titled = 1,
		Closable = 2,
		Miniaturizable = 4,
		Resizable = 8
	}

	public enum NSBackingStore
	{
		Retained,
		Nonretained,
		Buffered
	}

	public class NSApplicationDelegate : NSObject
	{
		public virtual void FinishedLaunching (NSObject notification) { }
	}

	public class NSApplication : NSObject
	{
		Thread uiThread;
		SynchronizationContext uiContext;
		bool terminated;
		readonly Stack<NSWindow> modalWindows = new Stack<NSWindow> ();

		public static NSApplication SharedApplication { get; private set; }

		public NSApplicationDelegate Delegate { get; set; }

		/// <summary>Builds the main menu of MainMenu.xib; set when that nib loads.</summary>
		internal Func<MainMenu> MainMenuFactory;

		/// <summary>Makes the calling thread the app's UI thread, with a synchronization context over Windows Forms' own.</summary>
		public static void Init ()
		{
			WindowsFormsSynchronizationContext.AutoInstall = false;
			var context = new UiSynchronizationContext ();
			SynchronizationContext.SetSynchronizationContext (context);
			SharedApplication = new NSApplication { uiThread = Thread.CurrentThread, uiContext = context };
		}

		/// <summary>Loads NSMainNibFile of Info.plist, starts the delegate and runs the message loop until Terminate.</summary>
		public static void Main (string [] args)
		{
			var app = SharedApplication;
			NibLoader.Load (NSBundle.MainBundle.InfoDictionary.ValueForKey (new NSString ("NSMainNibFile")).ToString (), app);
			if (app.Delegate != null)
				app.Delegate.FinishedLaunching (null);
			if (!app.terminated)
				Application.Run ();
		}

		/// <summary>Runs action on the UI thread: at once there, else posted to it.</summary>
		internal void OnUiThread (Action action)
		{
			if (Thread.CurrentThread == uiThread)
				action ();
			else
				uiContext.Post (state => action (), null);
		}

		public void Terminate (NSObject sender)
		{
			OnUiThread (() => {
				if (terminated)
					return;
				terminated = true;
				Application.ExitThread ();
			});
		}

		/// <summary>Hands what a posted callback throws to Application.ThreadException, as an unhandled error on the main thread; Mono's Windows Forms would drop it.</summary>
		class UiSynchronizationContext : SynchronizationContext
		{
			readonly WindowsFormsSynchronizationContext forms = new WindowsFormsSynchronizationContext ();

			public override void Send (SendOrPostCallback d, object state) { forms.Send (d, state); }

			public override SynchronizationContext CreateCopy () { return this; }

			public override void Post (SendOrPostCallback d, object state)
			{
				forms.Post (s => {
					try {
						d (s);
					} catch (Exception e) {
						Application.OnThreadException (e);
					}
				}, state);
			}
		}

		/// <summary>Shows the window modally until it closes or StopModal is called.</summary>
		public int RunModalForWindow (NSWindow window)
		{
			modalWindows.Push (window);
			window.Form.Hide ();
			window.Form.ShowDialog ();
			return -1000;
		}

		public void StopModal ()
		{
			if (modalWindows.Count == 0)
				return;
			var window = modalWindows.Pop ();
			if (window.Form.Visible && !window.IsClosing)
				window.Form.DialogResult = DialogResult.Cancel;
		}
	}

	public class NSScreen : NSObject
	{
		internal NSScreen (RectangleF frame) { Frame = frame; }
		public RectangleF Frame { get; private set; }
	}

	public class NSViewAnimation : NSObject
	{
		public void StopAnimation () { }
	}

	public class NSWindow : NSObject
	{
		internal readonly Form Form = new Form { StartPosition = FormStartPosition.CenterScreen };

		public NSWindow (IntPtr handle)
		{
			Form.FormClosing += (sender, e) => RaiseWillClose ();
			// Windows Forms disables a form that was shown before its modal run; AppKit does not.
			Form.VisibleChanged += (sender, e) => Form.Enabled |= Form.Visible && Form.Modal;
		}

		public NSWindow (NSCoder coder) : this (IntPtr.Zero) { }

		public NSWindow (RectangleF contentRect, NSWindowStyle style, NSBackingStore backing, bool defer) : this (IntPtr.Zero)
		{
			Configure (contentRect, style);
		}

		/// <summary>Gets windowWillClose: when that selector is exported.</summary>
		internal NSObject Delegate;

		internal bool IsClosing { get; private set; }

		public NSWindowController WindowController { get; internal set; }

		public event EventHandler WillClose;

		internal void Configure (RectangleF contentRect, NSWindowStyle style)
		{
			Form.ClientSize = Size.Round (contentRect.Size);
			Form.FormBorderStyle = style == NSWindowStyle.Borderless ? FormBorderStyle.None
				: (style & NSWindowStyle.Resizable) != 0 ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
			Form.MaximizeBox = (style & NSWindowStyle.Resizable) != 0;
			Form.MinimizeBox = (style & NSWindowStyle.Miniaturizable) != 0;
			Form.ControlBox = (style & NSWindowStyle.Closable) != 0;
			var app = NSApplication.SharedApplication;
			if (style != NSWindowStyle.Borderless && app != null && app.MainMenuFactory != null)
				Form.Menu = app.MainMenuFactory ();
		}

		void RaiseWillClose ()
		{
			if (IsClosing)
				return;
			IsClosing = true;
			Messaging.Send (Delegate, "windowWillClose:", new NSNotification ());
			if (WillClose != null)
				WillClose (this, EventArgs.Empty);
		}

		public string Title {
			get { return Form.Text; }
			set { Form.Text = value; }
		}

		public bool IsVisible {
			get { return Form.Visible; }
			set { Form.Visible = value; }
		}

		public NSColor BackgroundColor {
			get { return new NSColor (Form.BackColor); }
			set {
				if (value.Color.A == 255)
					Form.BackColor = value.Color;
			}
		}

		public bool IsOpaque { get; set; }

		public float AlphaValue {
			get { return (float)Form.Opacity; }
			set { Form.Opacity = value; }
		}

		public void SetExcludedFromWindowsMenu (bool value) { Form.ShowInTaskbar = !value; }

		public NSScreen Screen {
			get { return new NSScreen (System.Windows.Forms.Screen.FromControl (Form).Bounds); }
		}

		/// <summary>AppKit's frame: the origin is the bottom left corner of the screen.</summary>
		public RectangleF Frame {
			get { return new RectangleF (Form.Left, Screen.Frame.Height - Form.Bottom, Form.Width, Form.Height); }
		}

		public void SetFrame (RectangleF frame, bool display, bool animate)
		{
			Form.StartPosition = FormStartPosition.Manual;
			Form.Bounds = Rectangle.Round (new RectangleF (frame.X, Screen.Frame.Height - frame.Bottom, frame.Width, frame.Height));
		}

		public void MakeKeyAndOrderFront (NSObject sender)
		{
			Form.Show ();
			Form.Activate ();
		}

		public bool MakeFirstResponder (NSObject responder)
		{
			var view = responder as NSView;
			return view != null && view.Control.Focus ();
		}

		/// <summary>Sends windowWillClose: and closes the window, from any thread.</summary>
		public void Close ()
		{
			NSApplication.SharedApplication.OnUiThread (() => {
				RaiseWillClose ();
				if (Form.Modal)
					Form.DialogResult = DialogResult.Cancel;
				else
					Form.Close ();
			});
		}
	}

	public class NSWindowController : NSObject
	{
		readonly string nibName;
		NSWindow window;

		public NSWindowController (IntPtr handle) { }

		public NSWindowController (NSCoder coder) { }

		public NSWindowController (string windowNibName) { nibName = windowNibName; }

		/// <summary>Loads the nib on first use, then calls WindowDidLoad.</summary>
		public NSWindow Window {
			get {
				if (window == null && nibName != null) {
					NibLoader.Load (nibName, this);
					WindowDidLoad ();
				}
				return window;
			}
			internal set {
				window = value;
				window.WindowController = this;
			}
		}

		public virtual void WindowDidLoad () { }

		public virtual void ShowWindow (NSObject sender)
		{
			Window.MakeKeyAndOrderFront (sender);
		}
	}

	/// <summary>A small modal dialog; the first added button answers 1000, the next 1001.</summary>
	public class NSAlert : NSObject
	{
		readonly List<string> buttons = new List<string> ();

		public string MessageText { get; set; }

		public void AddButton (string title) { buttons.Add (title); }

		public int RunModal ()
		{
			int result = 1000;
			using (var form = new Form { Text = string.Empty, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen, ClientSize = new Size (360, 110), MaximizeBox = false, MinimizeBox = false }) {
				form.Controls.Add (new Label { Text = MessageText, Bounds = new Rectangle (16, 12, 328, 50) });
				for (int i = 0; i < buttons.Count; i++) {
					var code = 1000 + i;
					var button = new Button { Text = buttons [i], Bounds = new Rectangle (264 - 90 * i, 70, 80, 26) };
					button.Click += (sender, e) => { result = code; form.Close (); };
					form.Controls.Add (button);
				}
				form.ShowDialog ();
			}
			return result;
		}
	}

	/// <summary>The Windows Forms file dialog.</summary>
	public class NSOpenPanel : NSObject
	{
		string [] fileNames = new string [0];

		public bool AllowsMultipleSelection { get; set; }
		public bool CanChooseDirectories { get; set; }
		public bool CanChooseFiles { get; set; }

		public int RunModal ()
		{
			using (var dialog = new OpenFileDialog { Multiselect = AllowsMultipleSelection }) {
				if (dialog.ShowDialog () != DialogResult.OK)
					return 0;
				fileNames = dialog.FileNames;
				return 1;
			}
		}

		public NSUrl [] Urls {
			get { return fileNames.Select (name => NSUrl.FromString (new Uri (name).AbsoluteUri)).ToArray (); }
		}
	}

	public class NSWorkspace : NSObject
	{
		public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace ();

		/// <summary>Hands the URL to xdg-open; true when that started.</summary>
		public bool OpenUrl (NSUrl url)
		{
			try {
				Process.Start (new ProcessStartInfo ("xdg-open", url.AbsoluteString) { UseShellExecute = false });
				return true;
			} catch (Exception) {
				return false;
			}
		}
	}

	public class NSPasteboard : NSObject
	{
		public static NSPasteboard GeneralPasteboard { get; } = new NSPasteboard ();

		public static readonly NSString NSStringType = new NSString ("public.utf8-plain-text");

		/// <summary>Puts the string on the X clipboard through xclip, which keeps it after the app quits.</summary>
		public bool SetStringForType (string str, string type)
		{
			try {
				using (var xclip = Process.Start (new ProcessStartInfo ("/bin/sh", "-c \"xclip -selection clipboard -i >/dev/null 2>&1\"") { UseShellExecute = false, RedirectStandardInput = true })) {
					xclip.StandardInput.Write (str);
					xclip.StandardInput.Close ();
					xclip.WaitForExit ();
					return xclip.ExitCode == 0;
				}
			} catch (Exception) {
				return false;
			}
		}
	}
}
