using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MonoMac.AppKit;

namespace CaldeLia.Tests
{
	/// <summary>Runs app code on one UI thread, the way NSApplication.Main runs it.</summary>
	static class Ui
	{
		static readonly BlockingCollection<Action> work = new BlockingCollection<Action> ();

		/// <summary>The first failure on the UI thread in the current Run.</summary>
		static Exception error;

		/// <summary>One UI thread for all tests: Mono's Windows Forms keeps to the thread of its first loop.</summary>
		static readonly Thread uiThread = StartUiThread ();

		static Thread StartUiThread ()
		{
			var thread = new Thread (() => {
				// The quit is posted, so handlers that a test adds still see the windows as they were.
				Application.ThreadException += (sender, e) => { error = error ?? e.Exception; SynchronizationContext.Current.Post (state => Application.ExitThread (), null); };
				foreach (var action in work.GetConsumingEnumerable ())
					action ();
			}) { IsBackground = true };
			thread.SetApartmentState (ApartmentState.STA);
			thread.Start ();
			return thread;
		}

		/// <summary>
		/// Runs body, then the message loop (unless body runs its own) until Terminate ends it,
		/// step returns true (asked every 50 ms) or 60 s pass; rethrows what failed on the thread.
		/// </summary>
		public static void Run (Action body, Func<bool> step = null, bool loop = true)
		{
			error = null;
			var done = new ManualResetEventSlim ();
			work.Add (() => {
				NSApplication.Init ();
				var started = DateTime.Now;
				var timer = new System.Windows.Forms.Timer { Interval = 50 };
				timer.Tick += (sender, e) => {
					try {
						if (DateTime.Now - started > TimeSpan.FromSeconds (60))
							throw new TimeoutException ();
						if (step != null && step ())
							Application.ExitThread ();
					} catch (Exception ex) {
						error = error ?? ex;
						Application.ExitThread ();
					}
				};
				timer.Start ();
				try {
					body ();
					if (loop)
						Application.Run ();
				} catch (Exception ex) {
					error = error ?? ex;
				}
				timer.Dispose ();
				// Closed as the quitting app would be, so their timers stop.
				foreach (var form in Application.OpenForms.Cast<Form> ().ToArray ())
					form.Close ();
				// Takes the quit that a Terminate while closing them leaves for the next loop.
				var flush = new System.Windows.Forms.Timer { Interval = 20 };
				flush.Tick += (sender, e) => Application.ExitThread ();
				flush.Start ();
				Application.Run ();
				flush.Dispose ();
				done.Set ();
			});
			done.Wait ();
			if (error != null)
				throw new Exception ("On the UI thread: " + error.Message, error);
		}

		/// <summary>An outlet or field that the nib or the controller set.</summary>
		public static T Get<T> (object owner, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			var property = owner.GetType ().GetProperty (name, flags);
			return (T)(property != null ? property.GetValue (owner) : owner.GetType ().GetField (name, flags).GetValue (owner));
		}
	}
}
