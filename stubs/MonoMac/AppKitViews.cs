// Stand-in for the views of MonoMac.AppKit (macOS AppKit), each handed on to a Windows Forms
// control; only the members this project calls.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;

namespace MonoMac.AppKit
{
	public class NSView : NSObject
	{
		bool hidden;

		internal NSView (Control control) { Control = control; }

		/// <summary>
		/// The handle is ignored and a new double-buffered panel is made; in MonoMac this
		/// constructor wraps an existing native view.
		/// </summary>
		public NSView (IntPtr handle) : this (new DrawingPanel ()) { ((DrawingPanel)Control).View = this; }

		public NSView (NSCoder coder) : this (IntPtr.Zero) { }

		/// <summary>The Windows Forms control that shows this view.</summary>
		public Control Control { get; private set; }

		public RectangleF Bounds {
			get { return new RectangleF (0, 0, Control.Width, Control.Height); }
		}

		public bool Hidden {
			get { return hidden; }
			set { hidden = value; Control.Visible = !value; }
		}

		/// <summary>Runs when the control paints, with NSColor and NSBezierPath drawing into it.</summary>
		public virtual void DrawRect (RectangleF dirtyRect) { }

		class DrawingPanel : Panel
		{
			internal NSView View;

			public DrawingPanel () { DoubleBuffered = true; }

			protected override void OnPaint (PaintEventArgs e)
			{
				base.OnPaint (e);
				NSGraphics.Current = e.Graphics;
				try {
					View.DrawRect (View.Bounds);
				} finally {
					NSGraphics.Current = null;
				}
			}
		}
	}

	static class NSGraphics
	{
		[ThreadStatic] internal static Graphics Current;
		[ThreadStatic] internal static Color FillColor;
	}

	public class NSControl : NSView
	{
		internal NSControl (Control control) : base (control) { }

		/// <summary>Runs when the user activates the control; set from the action in the nib.</summary>
		internal Action Activated;

		public virtual string StringValue {
			get { return Control.Text; }
			set { Control.Text = value ?? string.Empty; }
		}

		public bool Enabled {
			get { return Control.Enabled; }
			set { Control.Enabled = value; }
		}
	}

	public class NSButton : NSControl
	{
		public NSButton () : base (new Button ())
		{
			Control.Click += (sender, e) => {
				if (Activated != null)
					Activated ();
			};
		}

		public string Title {
			get { return Control.Text; }
			set { Control.Text = value; }
		}
	}

	public class NSTextFieldDelegate : NSObject
	{
		public virtual bool DoCommandBySelector (NSControl control, NSTextView textView, Selector commandSelector)
		{
			return false;
		}
	}

	/// <summary>The field editor: the text box that edits an NSTextField.</summary>
	public class NSTextView : NSView
	{
		internal NSTextView (TextBox textBox) : base (textBox) { }

		public void InsertText (NSObject text)
		{
			((TextBox)Control).SelectedText = text.ToString ();
		}
	}

	public class NSTextField : NSControl
	{
		internal NSTextField (bool editable, bool multiline)
			: base (editable ? (Control)new FieldEditorTextBox { Multiline = multiline } : new Label ())
		{
			var textBox = Control as FieldEditorTextBox;
			if (textBox != null) {
				textBox.Owner = this;
				textBox.TextChanged += (sender, e) => {
					if (Changed != null)
						Changed (this, EventArgs.Empty);
				};
			}
		}

		public event EventHandler Changed;

		public NSTextFieldDelegate Delegate { get; set; }

		public NSColor TextColor {
			get { return new NSColor (Control.ForeColor); }
			set { Control.ForeColor = value.Color; }
		}

		/// <summary>Return is the insertNewline: command: the delegate may handle it, else it is dropped.</summary>
		class FieldEditorTextBox : TextBox
		{
			internal NSTextField Owner;

			protected override bool ProcessCmdKey (ref Message msg, Keys keyData)
			{
				if (keyData != Keys.Enter)
					return base.ProcessCmdKey (ref msg, keyData);
				// DoCommandBySelector's answer is ignored and Return is always swallowed; in
				// AppKit a delegate returning false leaves insertNewline: to the field editor,
				// which ends editing and sends the field's action.
				if (Owner.Delegate != null)
					Owner.Delegate.DoCommandBySelector (Owner, new NSTextView (this), new Selector ("insertNewline:"));
				return true;
			}
		}
	}

	public class NSTableColumn : NSObject { }

	public class NSTableViewDataSource : NSObject { }

	/// <summary>A one-column table: a list box filled through the data source's exported selectors.</summary>
	public class NSTableView : NSControl
	{
		readonly NSTableColumn column = new NSTableColumn ();

		public NSTableView () : base (new ListBox { IntegralHeight = false }) { }

		public NSTableViewDataSource DataSource { get; set; }

		public void ReloadData ()
		{
			var list = (ListBox)Control;
			list.Items.Clear ();
			// Every row is fetched at once as a string, from a single column; AppKit's table view
			// asks its data source only for the rows it shows, as it draws them.
			var count = (int)Messaging.Call (Messaging.Find (DataSource, "numberOfRowsInTableView:"), DataSource, this);
			var valueForRow = Messaging.Find (DataSource, "tableView:objectValueForTableColumn:row:");
			for (int row = 0; row < count; row++)
				list.Items.Add (Messaging.Call (valueForRow, DataSource, this, column, row).ToString ());
		}
	}

	public class NSImage : NSObject
	{
		internal NSImage (Image image) { Image = image; }

		internal Image Image { get; private set; }

		/// <summary>The image file of that name beside the program, with or without ".png"; null when none.</summary>
		public static NSImage ImageNamed (string name)
		{
			var file = Path.Combine (NSBundle.MainBundle.ResourcePath, name);
			if (!File.Exists (file))
				file += ".png";
			return File.Exists (file) ? new NSImage (Image.FromStream (new MemoryStream (File.ReadAllBytes (file)))) : null;
		}
	}

	public class NSImageView : NSControl
	{
		NSImage image;

		public NSImageView () : base (new PictureBox { SizeMode = PictureBoxSizeMode.Zoom }) { }

		public NSImage Image {
			get { return image; }
			set { image = value; ((PictureBox)Control).Image = value == null ? null : value.Image; }
		}
	}

	public class NSProgressIndicator : NSView
	{
		bool indeterminate;
		double maxValue = 100, doubleValue;

		public NSProgressIndicator () : base (new ProgressBar { Maximum = 1000 }) { }

		ProgressBar Bar { get { return (ProgressBar)Control; } }

		public bool Indeterminate {
			get { return indeterminate; }
			set { indeterminate = value; Bar.Style = value ? ProgressBarStyle.Marquee : ProgressBarStyle.Blocks; }
		}

		public double MaxValue {
			get { return maxValue; }
			set { maxValue = value; DoubleValue = doubleValue; }
		}

		public double DoubleValue {
			get { return doubleValue; }
			set {
				doubleValue = value;
				Bar.Value = (int)Math.Max (0, Math.Min (1000, value / maxValue * 1000));
			}
		}

		public void StartAnimation (NSObject sender) { Bar.Style = ProgressBarStyle.Marquee; }

		public void StopAnimation (NSObject sender) { Bar.Style = ProgressBarStyle.Blocks; }
	}

	public class NSColor : NSObject
	{
		internal NSColor (Color color) { Color = color; }

		internal Color Color { get; private set; }

		public static NSColor Clear { get { return new NSColor (Color.Transparent); } }
		public static NSColor Black { get { return new NSColor (Color.Black); } }
		public static NSColor ControlText { get { return new NSColor (SystemColors.ControlText); } }
		public static NSColor DisabledControlText { get { return new NSColor (SystemColors.GrayText); } }

		/// <summary>Makes this the color that NSBezierPath.Fill uses.</summary>
		public void Set () { NSGraphics.FillColor = Color; }
	}

	public class NSBezierPath : NSObject
	{
		readonly GraphicsPath path = new GraphicsPath ();

		public static NSBezierPath FromRoundedRect (RectangleF rect, float xRadius, float yRadius)
		{
			var result = new NSBezierPath ();
			float w = Math.Min (2 * xRadius, rect.Width), h = Math.Min (2 * yRadius, rect.Height);
			result.path.AddArc (rect.Left, rect.Top, w, h, 180, 90);
			result.path.AddArc (rect.Right - w, rect.Top, w, h, 270, 90);
			result.path.AddArc (rect.Right - w, rect.Bottom - h, w, h, 0, 90);
			result.path.AddArc (rect.Left, rect.Bottom - h, w, h, 90, 90);
			result.path.CloseFigure ();
			return result;
		}

		public void Fill ()
		{
			using (var brush = new SolidBrush (NSGraphics.FillColor))
				NSGraphics.Current.FillPath (brush, path);
		}
	}
}
