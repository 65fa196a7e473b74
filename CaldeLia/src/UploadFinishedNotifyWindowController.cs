/*
 * Loads UploadFinishedNotifyWindow from the nib of that name and exposes it with its own type. The
 * window does the centering, timing and quitting itself, so showing it through this controller
 * ends the application shortly afterwards.
 */
namespace CaldeLia {
    using System;
    using MonoMac.Foundation;
    using MonoMac.AppKit;
    
    
    /// <summary>
    /// Represents the controller for UploadFinishedNotifyWindow.xib.
    /// </summary>
    [Register("UploadFinishedNotifyWindowController")]
    public class UploadFinishedNotifyWindowController : NSWindowController {
        
        public UploadFinishedNotifyWindowController(IntPtr handle) : 
                base(handle) {
            this.Initialize();
        }
        
        [Export("initWithCoder:")]
        public UploadFinishedNotifyWindowController(NSCoder coder) : 
                base(coder) {
            Initialize();
        }
                
        public UploadFinishedNotifyWindowController() : 
                base("UploadFinishedNotifyWindow") {
            Initialize();
        }
        
        void Initialize() {
        }
        
        /// <summary>
        /// Returns the window.
        /// </summary>
        public new UploadFinishedNotifyWindow Window {
            // The cast throws InvalidCastException if the nib's window is of a different class.
            get {
                return ((UploadFinishedNotifyWindow)(base.Window));
            }
        }
    }
}
