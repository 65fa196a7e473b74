namespace CaldeLia {
    
    
    using System;
    using MonoMac.Foundation;
    using MonoMac.AppKit;
    using System.Drawing;
    
    
    /// <summary>
    /// Shows the UploadFinished Message.
    /// </summary>
    [Register("UploadFinishedTransparentView")]
    public class UploadFinishedTransparentView : NSView {
        
        public UploadFinishedTransparentView(IntPtr handle) : 
                base(handle) {
            this.Initialize();
        }
        
        [Export("initWithCoder:")]
        public UploadFinishedTransparentView(NSCoder coder) : 
                base(coder) {
            Initialize();
        }

        void Initialize() {
        }
        
        /// <summary>
        /// Fills the bounds with black using a corner radius of 6 points. The window's
        /// clear background and 0.7 alpha make it show as a translucent box.
        /// </summary>
        public override void DrawRect(RectangleF dirtyRect) {
            base.DrawRect(dirtyRect);
            // get a rounded rectangle path
            NSBezierPath path = NSBezierPath.FromRoundedRect(this.Bounds, 6, 6);
            // fill it with black
            NSColor.Black.Set();
            path.Fill();
        }
    }
}
