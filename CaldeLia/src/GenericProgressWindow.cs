namespace CaldeLia {
    using System;
    using MonoMac.Foundation;
    using MonoMac.AppKit;
    
    
    /// <summary>
    /// Represents the progress window.
    /// </summary>
    [Register("GenericProgressWindow")]
    public class GenericProgressWindow : NSWindow {
        
        /// <summary>
        /// Used by the runtime to wrap an existing native window.
        /// </summary>
        public GenericProgressWindow(IntPtr handle) : 
                base(handle) {
            this.Initialize();
        }
        
        /// <summary>
        /// Used when the window is loaded from the nib.
        /// </summary>
        [Export("initWithCoder:")]
        public GenericProgressWindow(NSCoder coder) : 
                base(coder) {
            Initialize();
        }
        
        void Initialize() {
        }
        
        /// <summary>
        /// Releases all resource used by the <see cref="CaldeLia.GenericProgressWindow"/> object.
        /// </summary>
        private void ReleaseDesignerOutlets() {
        }
    }
}
