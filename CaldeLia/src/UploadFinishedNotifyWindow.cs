/*
 * A borderless, see-through window that centers itself on its screen after loading from the nib.
 * After 1.5 seconds it closes itself and ends the application. The timer fires on a thread-pool
 * thread, so the close is sent back to the main thread. A WillClose handler stops the timer when
 * the window closes for any reason.
 */
namespace CaldeLia {
    
    
    using System;
    using MonoMac.Foundation;
    using MonoMac.AppKit;
    using MonoMac.ObjCRuntime;
    using System.Drawing;
    using System.Timers;
    
    
    /// <summary>
    /// Borderless, semi-transparent window that closes the application after a short delay.
    /// </summary>
    [Register("UploadFinishedNotifyWindow")]
    public class UploadFinishedNotifyWindow : NSWindow {
        
        /// <summary>
        /// Applies to the whole window. With the clear background, only what the content view draws
        /// is visible, at 70% opacity.
        /// </summary>
        private const float ShowAlpha = 0.7F;
        
        private System.Timers.Timer _timerShow;
        
        private bool _isClosing;
        
        private NSViewAnimation _animFadeOut;

        /// <summary>
        /// The style passed in is ignored and Borderless is used instead, so the window has no
        /// title bar or frame.
        /// </summary>
        [Export("initWithContentRect:styleMask:backing:defer:")]
        public UploadFinishedNotifyWindow(RectangleF rect, NSWindowStyle style, NSBackingStore backing, bool defer) : 
                base(rect, NSWindowStyle.Borderless, backing, defer) {
            this.BackgroundColor = NSColor.Clear;
            this.IsOpaque = false;
            this.SetExcludedFromWindowsMenu(true);
            this.AlphaValue = ShowAlpha;
        }
        
        public UploadFinishedNotifyWindow(IntPtr handle) : 
                base(handle) {
            this.Initialize();
        }
        
        [Export("initWithCoder:")]
        public UploadFinishedNotifyWindow(NSCoder coder) : 
                base(coder) {
            Initialize();
        }
        
        void Initialize() {
        }
        
        public override void AwakeFromNib() {
            base.AwakeFromNib();
            // Example: a screen 1440 wide and a window 300 wide give x = (1440 − 300) / 2 = 570,
            // the same margin on both sides.
            float x = (this.Screen.Frame.Size.Width - this.Frame.Size.Width) / 2;
            float y = (this.Screen.Frame.Size.Height - this.Frame.Size.Height) / 2;
            RectangleF frame = new RectangleF(x, y, this.Frame.Size.Width, this.Frame.Size.Height);
            this.SetFrame(frame, true, false);
            doFading();
        }
        
        private void doFading() {
            // This also runs when coreClose closes the window, so the timer is stopped in every
            // closing path.
            this.WillClose += delegate(object sender, EventArgs e) {
                this._isClosing = true;
                if ((this._timerShow != null)) {
                    this._timerShow.Stop();
                }
                if ((this._animFadeOut != null)) {
                    this._animFadeOut.StopAnimation();
                }
            };
            // AutoReset keeps its default of true, so the Elapsed handler stops the timer itself
            // to act only once.
            this._timerShow = new System.Timers.Timer(1500);
            this._timerShow.Elapsed += delegate(object sender, ElapsedEventArgs e) {
                this._timerShow.Stop();
                // System.Timers.Timer raises Elapsed on a thread-pool thread, and AppKit windows
                // must be closed on the main thread.
                this.BeginInvokeOnMainThread(coreClose);
            };
            this._timerShow.Start();
        }
        
        private void coreClose() {
            this.Close();
            // Ending the application right after closing makes this window the last step of a run.
            NSApplication.SharedApplication.Terminate(this);
        }
    }
}
