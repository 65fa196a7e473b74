/*
 * Drives the main window, where the user picks files and enters receiver addresses and remarks.
 * Upload is enabled only while a file and a valid address are both present. Clicking Upload passes
 * a snapshot of these inputs to a new upload progress controller and hides this window. On load
 * the window also starts an asynchronous update check. Its completion handler stores any available
 * update and, unless an upload has started, asks whether to open the download page. The update
 * result and the upload flag are shared with that handler through lock-guarded properties.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using MonoMac.CoreGraphics;

using CaldeLia.VelneLioMacClientUpdateChecker;

namespace CaldeLia
{
	[Register("MainWindowController")]
	public partial class MainWindowController : NSWindowController
	{
        /// <summary>
        /// Backing fields for the update result and the upload flag. They are read and written only
        /// through updateAvailableInfo and isProgressing; null here means no update is pending.
        /// </summary>
        MacClientUpdatePresentResult _internalUpdateAvailableInfo = null;
        MacClientUpdateCheckInfoInformation _updateCheckerInfo = null;
        bool _internalIsProgressing = false;

        /// <summary>
        /// One lock guards both backing fields, because the update completion handler and the UI
        /// code both touch them.
        /// </summary>
        private readonly object _thisLock = new object();

		FilesToUploadDataSource _filesToUpload = new FilesToUploadDataSource();

		#region Constructors

		// Called when created from unmanaged code
		public MainWindowController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public MainWindowController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		// Call to load from the XIB/NIB file
		public MainWindowController() : base("MainWindow")
		{
			Initialize();
		}

		// Shared initialization code
		private void Initialize()
		{
		}

		#endregion

		//strongly typed window accessor
		new public MainWindow Window
		{
			get
			{
				return (MainWindow)base.Window;
			}
		}

		/// <summary>
		/// Lets Return in the message field insert a line break. The insertNewline: command is
		/// consumed by inserting Environment.NewLine and returning true; any other command returns
		/// false so AppKit handles it as usual.
		/// </summary>
		class MyTextDel : NSTextFieldDelegate
		{
			public override bool DoCommandBySelector (NSControl control, NSTextView textView, Selector commandSelector)
			{
				if(commandSelector.Name == "insertNewline:")
				{
					textView.InsertText(new NSString(Environment.NewLine));
					return true;
				}
				else
				{
					return false;
				}
			}
		}
		
		public override void WindowDidLoad()
		{
			base.WindowDidLoad();

			Window.MakeFirstResponder(buttonSelectFiles);

            // Re-evaluates the Upload button on every edit of the receiver field.
            textReceiverEMails.Changed += (sender, e) =>
            {
                UpdateUI();
            };

            // The first call leaves Upload disabled, since no files are selected yet.
            UpdateUI();

			textMessage.Delegate = new MyTextDel();

            checkForUpdatesAsynchronous();
        }

        void checkForUpdatesAsynchronous()
        {
            // Any exception while reading the version or starting the request is swallowed, so the
            // window stays usable. A missing CFBundleVersion falls back to "1.0".
            try
            {
                // Update-Checker -> Nur Updates vom offiziellen Support
                var key = new NSString("CFBundleVersion");
                var versionString = NSBundle.MainBundle.InfoDictionary.ValueForKey(key);
                _updateCheckerInfo =
                    new MacClientUpdateCheckInfoInformation()
                    {
                        VersionNumber = versionString == null ? "1.0" : versionString.ToString(),
                        Culture = System.Globalization.CultureInfo.CurrentUICulture.LCID
                    };

                // Appends ".0" until CountOccurences of "." reaches 3.
                while (_updateCheckerInfo.VersionNumber.CountOccurences(".") < 3)
                {
                    _updateCheckerInfo.VersionNumber += ".0";
                }

                // online-suche
                MacClientUpdateChecker ws = new MacClientUpdateChecker();
                // When set, the environment variable overrides the checker's default endpoint.
                ws.Url = Environment.GetEnvironmentVariable("CALDELIA_UPDATE_CHECKER_URL") ?? ws.Url;
                ws.IsUpdateAvailableCompleted += new IsUpdateAvailableCompletedEventHandler(ws_IsUpdateAvailableCompleted);
                ws.IsUpdateAvailableAsync(_updateCheckerInfo);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Both the update completion handler and the prompt logic use this property, so every read
        /// and write takes _thisLock.
        /// </summary>
        private MacClientUpdatePresentResult updateAvailableInfo
        {
            get
            {
                lock (_thisLock)
                {
                    return _internalUpdateAvailableInfo;
                }
            }
            set
            {
                lock (_thisLock)
                {
                    _internalUpdateAvailableInfo = value;
                }
            }
        }

        /// <summary>
        /// Stores the result only when IsPresent is true, then tries to prompt. Any exception, such
        /// as one raised while reading e.Result, is swallowed.
        /// </summary>
        void ws_IsUpdateAvailableCompleted(object sender, IsUpdateAvailableCompletedEventArgs e)
        {
            try
            {
                if (e.Result.IsPresent)
                {
                    updateAvailableInfo = e.Result;
                }
                else { }

                checkInformAsyncUpdateAvailable();
            }
            catch (Exception)
            {
            }
        }

        private bool isProgressing
        {
            get
            {
                lock (_thisLock)
                {
                    return _internalIsProgressing;
                }
            }
            set
            {
                lock (_thisLock)
                {
                    _internalIsProgressing = value;
                }
            }
        }

        /// <summary>
        /// Prompts only when no upload has started and both the update result and the request info
        /// exist. Clearing updateAvailableInfo afterwards means each result is offered at most
        /// once.
        /// </summary>
        void checkInformAsyncUpdateAvailable()
        {
            if (isProgressing == false) // Nur wenn kein Upload läuft.
            {
                if (updateAvailableInfo != null && _updateCheckerInfo != null)
                {
					var alert = new NSAlert();
					alert.MessageText = Locale.GetText ("NewVersionAvailable");
					alert.AddButton (Locale.GetText ("Yes"));
					alert.AddButton (Locale.GetText ("No"));

					int alertResult = alert.RunModal();
					// 1000 is the AppKit return code for the first added button, here Yes.
					if (alertResult == 1000)
					{
						string url = updateAvailableInfo.DownloadWebsiteUrl;
						// A blank URL, or one that does not start with http after trimming, is
						// replaced by a fixed fallback download page.
						if (string.IsNullOrWhiteSpace (url) || !url.Trim().StartsWith("http"))
						{
							// Backup-Lösung -> offizielle Update-Seite
							url = "https://www.files.example/client.pkg";
						}

						var nsURL = NSUrl.FromString(url.Trim());
						var success = NSWorkspace.SharedWorkspace.OpenUrl(nsURL);
						// If the URL opens, the window closes and the app terminates. Otherwise an
						// error alert is shown and the app stays open.
						if (success)
						{
							Window.Close ();
							NSApplication.SharedApplication.Terminate (this);
						}
						else
						{
							alert = new NSAlert();
							alert.MessageText = Locale.GetText ("FailedToOpenUrl");
							alert.AddButton (Locale.GetText ("OK"));
							alert.RunModal();
						}
					}

                    updateAvailableInfo = null; // verwendet
                }
            }
        }

        public void UpdateUI()
        {
            // Recalculated after edits and after file selection. It requires at least one file and
            // a trimmed receiver string that StringHelper.IsValidEMailAddress accepts.
            buttonUpload.Enabled = _filesToUpload.Urls.Count > 0 && StringHelper.IsValidEMailAddress(textReceiverEMails.StringValue.Trim());
        }

		partial void buttonSelectFilesClick (MonoMac.Foundation.NSObject sender)
		{
			var openPanel = new NSOpenPanel ();
			openPanel.AllowsMultipleSelection = true;
			openPanel.CanChooseDirectories = false;
			openPanel.CanChooseFiles = true;
			// 1 is the panel's OK return. A new selection replaces the earlier list instead of
			// adding to it, and the data source is attached and reloaded here.
			if (openPanel.RunModal () == 1) {
				_filesToUpload.Urls.Clear();
				_filesToUpload.Urls.AddRange(openPanel.Urls);

				filesTableView.DataSource = _filesToUpload;
				filesTableView.ReloadData();

                UpdateUI();
			}
		}

		InputInformation getInputInformation()
		{
            // ToArray copies the URLs, so later selections in this window do not change what the
            // upload receives. Both text fields are trimmed.
            return new InputInformation()
			{
				FilesToUpload = _filesToUpload.Urls.ToArray(),
                EMailReceiverAddresses = textReceiverEMails.StringValue.Trim(),
                Remarks = textMessage.StringValue.Trim()
			};
		}
		partial void buttonUploadClick (MonoMac.Foundation.NSObject sender)
		{
            UploadProgressWindowController uploadProgressWindowController = new UploadProgressWindowController();
            // Inputs must be passed before ShowWindow, because loading the window runs the upload
            // controller's WindowDidLoad, which starts compressing these files at once.
            uploadProgressWindowController.Initialize (getInputInformation ());
            uploadProgressWindowController.ShowWindow (this);
            isProgressing = true;
            // The main window is hidden, not closed, because its windowWillClose handler
            // terminates the application. isProgressing now holds back the update prompt.
            this.Window.IsVisible = false;
        }
	}
}
