/*
 * Drives GenericProgressWindowController through a modal run on the shared UI thread. The tests
 * check that worker progress reaches the bar and the text field, that the argument goes in and the
 * result comes back, and that Cancel stops a worker that watches for it. Show builds the
 * controller, wires the test's DoWork handler, runs the window modally and passes the controller
 * to each polled step, so the step callbacks can read outlets by reflection while the modal loop
 * runs.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using MonoMac.AppKit;
using Xunit;

namespace CaldeLia.Tests
{
	public class GenericProgressTests
	{
		static GenericProgressWindowController Show (DoWorkEventHandler work, Func<GenericProgressWindowController, bool> step = null)
		{
			GenericProgressWindowController controller = null;
			// loop is false because RunModalForWindow runs the loop itself; Ui.Run still polls
			// step every 50 ms, and both tests return false so the modal run ends on its own.
			Ui.Run (() => {
				controller = new GenericProgressWindowController ();
				var window = controller.Window;
				controller.DoWork += work;
				// A caller's progress handler that comes and goes leaves the window's own one working.
				ProgressChangedEventHandler gone = delegate { };
				controller.ProgressChanged += gone;
				controller.ProgressChanged -= gone;
				// The first test doubles this 21 and expects 42 back.
				controller.AsyncArgument = 21;
				controller.ShowWindow (null);
				NSApplication.SharedApplication.RunModalForWindow (window);
				Assert.False (window.IsVisible);
			}, step == null ? (Func<bool>)null : () => step (controller), loop: false);
			return controller;
		}

		[Fact]
		public void ProgressReachesTheBarAndTheResultComesBack ()
		{
			double bar = 0;
			string text = null;
			var controller = Show ((sender, e) => {
				((BackgroundWorker)sender).ReportProgress (40, "Working");
				// The half-second pause gives several 50 ms polls the chance to see the reported
				// 40.
				Thread.Sleep (500);
				e.Result = (int)e.Argument * 2;
			}, c => {
				// Max keeps the highest value any poll saw, whatever the bar shows on later polls.
				bar = Math.Max (bar, Ui.Get<NSProgressIndicator> (c, "ProgressBarControl").DoubleValue);
				// The text is read only once, at the first poll after the bar has moved.
				text = text ?? (bar > 0 ? Ui.Get<NSTextField> (c, "ProgressTextControl").StringValue : null);
				return false;
			});

			Assert.Equal (40, bar);
			Assert.Equal ("Working", text);
			Assert.Equal (42, controller.WorkCompletedArgs.Result);
		}

		[Fact]
		public void CancelStopsAWorkerThatWatchesCancellationPending ()
		{
			bool clicked = false;
			var controller = Show ((sender, e) => {
				while (!((BackgroundWorker)sender).CancellationPending)
					Thread.Sleep (10);
				// Setting e.Cancel makes BackgroundWorker report the run as cancelled, which the
				// test checks at the end.
				e.Cancel = true;
			}, c => {
				// The click happens only once, and only after the window is showing.
				if (!clicked && c.Window.IsVisible) {
					clicked = true;
					((Button)Ui.Get<NSButton> (c, "CancelButton").Control).PerformClick ();
				}
				return false;
			});

			Assert.True (controller.WorkCompletedArgs.Cancelled);
		}
	}
}
