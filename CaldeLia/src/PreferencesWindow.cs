/*
 * A window whose windowWillClose: handler stops the application's current modal loop, so closing
 * the window returns control to the code that ran it modally.
 */
namespace CaldeLia {
    
    
    using System;
    using MonoMac.Foundation;
    using MonoMac.AppKit;
    
    
    /// <summary>
    /// Represents the preferences window.
    /// </summary>
    [Register("PreferencesWindow")]
    public class PreferencesWindow : NSWindow {
        
        public PreferencesWindow(IntPtr handle) : 
                base(handle) {
            this.Initialize();
        }
        
        [Export("initWithCoder:")]
        public PreferencesWindow(NSCoder coder) : 
                base(coder) {
            Initialize();
        }
        
        void Initialize() {
        }
        
        /// <summary>
        /// The windowWillClose: selector is a window-delegate message, so this runs only when this
        /// object receives it, for example as its own delegate. StopModal then lets a pending modal
        /// run of the window return.
        /// </summary>
        [Export("windowWillClose:")]
        public void WindowWillClose(NSNotification notification) {
            NSApplication.SharedApplication.StopModal();
        }
        
        /// <summary>
        /// Releases all resource used by the <see cref="CaldeLia.PreferencesWindow"/> object.
        /// </summary>
        private void ReleaseDesignerOutlets() {
        }
    }

}
