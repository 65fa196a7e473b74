/*
 * Controls the window loaded from the nib named PreferencesWindow. Once the nib is loaded, it
 * fills one label with the bundle's CFBundleVersion and another with the machine name. A button
 * action opens a fixed web address through NSWorkspace, which hands it to the default handler.
 */
namespace CaldeLia {
    using System;
    using MonoMac.Foundation;
    using MonoMac.AppKit;
    
    
    /// <summary>
    /// Represents the controller for PreferencesWindow.xib.
    /// </summary>
    [Register("PreferencesWindowController")]
    public class PreferencesWindowController : NSWindowController {
        
        public PreferencesWindowController(IntPtr handle) : 
                base(handle) {
            this.Initialize();
        }
        
        [Export("initWithCoder:")]
        public PreferencesWindowController(NSCoder coder) : 
                base(coder) {
            Initialize();
        }
        
        public PreferencesWindowController() : 
                base("PreferencesWindow") {
            Initialize();
        }
        
        void Initialize() {
        }
        
        public new PreferencesWindow Window {
            get {
                return ((PreferencesWindow)(base.Window));
            }
        }

        /// <summary>
        /// Outlets are connected only once the nib has loaded, so the labels are filled here and
        /// not in the constructors, where VersionLabel and ComputerLabel would still be null.
        /// </summary>
        public override void AwakeFromNib() {
            base.AwakeFromNib();
            // Ralvenor Uploader Version
            NSString lookForString = new NSString("CFBundleVersion");
            NSObject version = NSBundle.MainBundle.InfoDictionary.ValueForKey(lookForString);
            // When the Info.plist has no CFBundleVersion key, ValueForKey gives null, and a dash
            // is shown instead of calling ToString on null.
            this.VersionLabel.StringValue = ((version == null)
                        ? "-"
                        : version.ToString());
            // Computer Name
            this.ComputerLabel.StringValue = System.Environment.MachineName;
        }
        
        /// <summary>
        /// The nib binds a button to this method by its selector name, so renaming the selector
        /// breaks the connection.
        /// </summary>
        [Action("ButtonWebsiteClick:")]
        void ButtonWebsiteClick(NSObject sender) {
            NSUrl url = NSUrl.FromString("https://www.transfer-service.example");
            NSWorkspace.SharedWorkspace.OpenUrl(url);
        }
        
        [Outlet()]
        NSTextField VersionLabel {
            get;
            set;
        }
        
        [Outlet()]
        NSTextField ComputerLabel {
            get;
            set;
        }
        /// <summary>
        /// Releases all resource used by the <see cref="CaldeLia.PreferencesWindowController"/> object.
        /// </summary>
        private void ReleaseDesignerOutlets() {
            // Each outlet is disposed and then set to null, so a second call finds nothing left to
            // release.
            if ((this.VersionLabel != null)) {
                this.VersionLabel.Dispose();
                this.VersionLabel = null;
            }
            if ((this.ComputerLabel != null)) {
                this.ComputerLabel.Dispose();
                this.ComputerLabel = null;
            }
        }
    }
}
