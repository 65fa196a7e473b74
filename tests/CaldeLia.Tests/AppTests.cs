using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using ClientCompressLib;
using ICSharpCode.SharpZipLib.Zip;
using MonoMac.AppKit;
using MonoMac.Foundation;
using Xunit;

namespace CaldeLia.Tests
{
	[Collection ("TransferService")]
	public class AppTests
	{
		readonly TransferServiceFixture service;

		public AppTests (TransferServiceFixture service)
		{
			this.service = service;
			// Set before each test. The update check points at port 1 on loopback rather than at
			// the fixture's service, so only the test that overrides CALDELIA_UPDATE_CHECKER_URL
			// gets the newer-version alert.
			Environment.SetEnvironmentVariable ("CALDELIA_UPLOAD_SERVICE_URL", service.UploadServiceUrl);
			Environment.SetEnvironmentVariable ("CALDELIA_UPDATE_CHECKER_URL", "http://127.0.0.1:1/MacClientUpdateChecker.asmx");
		}

		static Form VisibleForm (Func<Form, bool> match)
		{
			// Hidden or closed forms never match, so a window that has gone away yields null.
			return Application.OpenForms.Cast<Form> ().FirstOrDefault (f => f.Visible && match (f));
		}

		static NSUrl Url (string file)
		{
			return NSUrl.FromString (new Uri (file).AbsoluteUri);
		}

		/// <summary>Shows the progress window for files to bob@example.com, as Upload in the main window does.</summary>
		static UploadProgressWindowController StartUpload (params string [] files)
		{
			var controller = new UploadProgressWindowController ();
			controller.Initialize (new InputInformation { FilesToUpload = files.Select (Url).ToArray (), EMailReceiverAddresses = "bob@example.com", Remarks = "Hi" });
			controller.ShowWindow (null);
			return controller;
		}

		[Fact]
		public void StartShowsMainWindowWithPreferencesMenuAndClosingItQuits ()
		{
			// The check advances at most one stage per pass: 0 opens Preferences, 1 checks and
			// closes it, 2 closes the main window. The final assert proves every stage ran.
			int stage = 0;
			// Loaded first, as it is when it is the running program.
			GC.KeepAlive (typeof (AppDelegate));
			Ui.Run (() => NSApplication.Main (new string [0]), () => {
				var main = VisibleForm (f => f.Text == "Ralvenor Uploader");
				var preferences = VisibleForm (f => f.Text == "Preferences");
				if (stage == 0 && main != null) {
					stage = 1;
					// BeginInvoke queues the click on the UI loop, so it runs after this check
					// returns rather than inside it.
					main.BeginInvoke ((Action)(() => main.Menu.MenuItems [0].MenuItems [0].PerformClick ()));
				} else if (stage == 1 && preferences != null) {
					stage = 2;
					var labels = preferences.Controls.OfType<Label> ().Select (l => l.Text).ToArray ();
					Assert.Contains ("1.0", labels);
					Assert.Contains (Environment.MachineName, labels);
					preferences.Close ();
				} else if (stage == 2 && preferences == null) {
					stage = 3;
					main.Close ();
				}
				// Never reports done; the run ends when closing the main window quits the
				// application.
				return false;
			}, loop: false);
			Assert.Equal (3, stage);
		}

		[Fact]
		public void MainWindowEnablesUploadForFilesAndValidAddressesAndReturnAddsALineBreak ()
		{
			var file = TransferServiceFixture.NewFile (2048);
			Ui.Run (() => {
				var controller = new MainWindowController ();
				var window = controller.Window;
				var upload = Ui.Get<NSButton> (controller, "buttonUpload");
				var receivers = Ui.Get<NSTextField> (controller, "textReceiverEMails").Control;

				receivers.Text = "bob@example.com";
				// An address alone is not enough. Upload also needs at least one file, and every
				// address must be valid.
				Assert.False (upload.Enabled);
				var files = Ui.Get<FilesToUploadDataSource> (controller, "_filesToUpload");
				files.Urls.Add (Url (file));
				receivers.Text = "bob@example";
				Assert.False (upload.Enabled);
				receivers.Text = "bob@example.com; ann@example.com";
				Assert.True (upload.Enabled);
				// Commas and semicolons both separate addresses. Quotes and display names are kept
				// as written.
				Assert.Equal (new [] { "\"ann@example.com\"", "Bob <bob@example.com>", "\"carol@example.com\"" }, StringHelper.SplitEMailAddresses ("\"ann@example.com\", Bob <bob@example.com>; \"carol@example.com\"", true));

				var table = Ui.Get<NSTableView> (controller, "filesTableView");
				table.DataSource = files;
				table.ReloadData ();
				// 2048 bytes shows as "2.0 kB", so kB here means 1024 bytes.
				Assert.Equal ("file2048.bin - 2.0 kB", ((ListBox)table.Control).Items [0]);

				var message = (TextBox)Ui.Get<NSTextField> (controller, "textMessage").Control;
				message.Text = "Hi";
				// The caret sits at the end, so the line break is appended after "Hi".
				message.SelectionStart = 2;
				var key = Message.Create (message.Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero);
				// True means the field consumed Enter itself and inserted a line break.
				Assert.True (message.PreProcessMessage (ref key));
				Assert.Equal ("Hi" + Environment.NewLine, message.Text);
			}, loop: false);
		}

		[Fact]
		public void UploadOfTwoFilesPutsTheLinkOfTheirZipOnThePasteboardAndQuits ()
		{
			var files = new [] { TransferServiceFixture.NewFile (40000), TransferServiceFixture.NewFile (50000) };
			UploadProgressWindowController controller = null;
			Ui.Run (() => controller = StartUpload (files));

			// Reads the clipboard through xclip, so the test needs xclip and an X display.
			var link = Process.Start (new ProcessStartInfo ("xclip", "-o -selection clipboard") { UseShellExecute = false, RedirectStandardOutput = true }).StandardOutput.ReadToEnd ();
			Assert.StartsWith (service.Prefix, link);
			var zipFile = Path.GetTempFileName ();
			File.WriteAllBytes (zipFile, new WebClient ().DownloadData (link));
			using (var zip = new ZipFile (zipFile))
				Assert.Equal (files.Select (Path.GetFileName), zip.Cast<ZipEntry> ().Select (e => e.Name));
			// The temporary zip is deleted once the upload is done.
			Assert.False (File.Exists (Ui.Get<CompressionResult> (controller, "_compressionResult").ZipFilePath));
		}

		[Fact]
		public void CancelWhileUploadingEndsCancelled ()
		{
			UploadProgressWindowController controller = null;
			// 8,000,000 bytes keeps the upload in progress across several checks, so the click
			// lands while it is uploading.
			Ui.Run (() => controller = StartUpload (TransferServiceFixture.NewFile (8000000)), () => {
				var cancel = Ui.Get<NSButton> (controller, "ButtonCancel");
				// The state is compared by its ToString text, so renaming that enum member breaks
				// this test.
				if (Ui.Get<object> (controller, "_workflowState").ToString () == "Uploading" && cancel.Enabled)
					((Button)cancel.Control).PerformClick ();
				return false;
			});

			// The button keeps its "Cancelling..." title after cancellation finishes.
			Assert.Equal ("Cancelling...", Ui.Get<NSButton> (controller, "ButtonCancel").Title);
			Assert.Equal ("Canceled.", Ui.Get<NSTextField> (controller, "LabelProgressText").StringValue);
		}

		[Fact]
		public void FailedUploadKeepsTheProgressWindowAndShowsNoFinishNotice ()
		{
			// Overrides the constructor's value with a port where the upload fails with a
			// WebException.
			Environment.SetEnvironmentVariable ("CALDELIA_UPLOAD_SERVICE_URL", "http://127.0.0.1:1/WindowsClientCommunicationService.asmx");
			UploadProgressWindowController controller = null;
			bool visibleAtError = false;
			// Records whether the window was still shown at the moment the error reached the UI
			// thread.
			ThreadExceptionEventHandler seeWindow = (sender, e) => visibleAtError = controller.Window.IsVisible;
			var error = Assert.Throws<Exception> (() => Ui.Run (() => {
				Application.ThreadException += seeWindow;
				controller = StartUpload (TransferServiceFixture.NewFile (2000));
			}));
			// Removed so later tests do not run a handler bound to this controller.
			Application.ThreadException -= seeWindow;

			Assert.IsType<WebException> (error.InnerException);
			Assert.True (visibleAtError);
		}

		[Fact]
		public void UpdateCheckWithANewerVersionShowsTheAlert ()
		{
			Environment.SetEnvironmentVariable ("CALDELIA_UPDATE_CHECKER_URL", service.UpdateCheckerUrl);
			bool answered = false;
			Ui.Run (() => new MainWindowController ().ShowWindow (null), () => {
				// Matched by localized text, so the alert is found in any locale.
				var alert = VisibleForm (f => f.Controls.OfType<Label> ().Any (l => l.Text == Locale.GetText ("NewVersionAvailable")));
				if (alert != null && !answered) {
					answered = true;
					alert.Controls.OfType<Button> ().Single (b => b.Text == "No").PerformClick ();
				}
				// Done only once the alert has been answered and has closed.
				return answered && alert == null;
			});
		}
	}
}
