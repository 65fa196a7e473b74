namespace CaldeLia {
    using System;
    using MonoMac.Foundation;
    using MonoMac.AppKit;
    using System.ComponentModel;
    using System.Threading;
    
    
    /// <summary>
    /// Represents the controller for GenericProgressWindow.xib.
    /// </summary>
    [Register("GenericProgressWindowController")]
    public class GenericProgressWindowController : NSWindowController {
        
        /// <summary>
        /// Created only in AwakeFromNib. The event accessors, IsCancelable and UpdateUI dereference
        /// it and throw if used before the nib is loaded.
        /// </summary>
        private GenericProgressBackgroundWorker _bw;
        
        private object _asyncArgument;
        
        private int _addedCount;
        
        private RunWorkerCompletedEventArgs _workCompletedArgs;
        
        public GenericProgressWindowController(IntPtr handle) : 
                base(handle) {
            this.Initialize();
        }
        
        [Export("initWithCoder:")]
        public GenericProgressWindowController(NSCoder coder) : 
                base(coder) {
            Initialize();
        }
                
        public GenericProgressWindowController() : 
                base("GenericProgressWindow") {
            Initialize();
        }
        
        public event DoWorkEventHandler DoWork {
            add {
                // Counts only handlers added through this event. The internal HandleDoWork is not
                // counted.
                this._addedCount = (this._addedCount + 1);
                this._bw.DoWork += value;
            }
            remove {
                this._addedCount = (this._addedCount - 1);
                this._bw.DoWork -= value;
            }
        }
        
        public event ProgressChangedEventHandler ProgressChanged {
            add {
                this._bw.ProgressChanged += value;
                // Adding a handler enables progress reporting. Removing one leaves it on, since the
                // internal handler remains.
                this._bw.WorkerReportsProgress = true;
            }
            remove {
                this._bw.ProgressChanged -= value;
            }
        }
        
        public event RunWorkerCompletedEventHandler RunWorkerCompleted {
            add {
                this._bw.RunWorkerCompleted += value;
            }
            remove {
                this._bw.RunWorkerCompleted -= value;
            }
        }
        
        void Initialize() {
        }
        
        /// <summary>
        /// Gets the progress window.
        /// </summary>
        public new GenericProgressWindow Window {
            get {
                return ((GenericProgressWindow)(base.Window));
            }
        }
        
        public override void AwakeFromNib() {
            base.AwakeFromNib();
            // Defaults are cancellable and progress-reporting. The internal handlers are attached
            // first, so they run before handlers added later.
            this._bw = new GenericProgressBackgroundWorker();
            this._bw.OwningForm = this;
            this._bw.WorkerSupportsCancellation = true;
            this._bw.WorkerReportsProgress = true;
            this._bw.DoWork += new DoWorkEventHandler(HandleDoWork);
            this._bw.ProgressChanged += new ProgressChangedEventHandler(HandleProgressChanged);
            this._bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(HandleRunWorkerCompleted);
        }

        [Action("CancelButtonClick:")]
        void CancelButtonClick(NSObject sender) {
            // CancelAsync only sets CancellationPending; the DoWork handler has to observe it. It
            // throws when cancellation is unsupported, which is why UpdateUI hides the button
            // then.
            this._bw.CancelAsync();
            int i = 0;
            // Runs the run loop, polling every 500 ms, so the worker's completion posted to this
            // thread can arrive. At i = 21 (10500 ms) the limit of 10000 is exceeded and it throws.
            while (this._bw.IsBusy) {
                NSRunLoop.Current.RunUntil(NSDate.FromTimeIntervalSinceNow(0.5));
                i = (i + 1);
                if (((i * 500) 
                            > 10000)) {
                    throw new System.ApplicationException("Cancelling took too long.");
                }
            }
        }
        
        /// <summary>
        /// Shows the window and starts the worker with AsyncArgument; read Window and add the
        /// handlers before.
        /// </summary>
        public override void ShowWindow(NSObject sender) {
            base.ShowWindow(sender);
            this._bw.RunWorkerAsync(this._asyncArgument);
        }
        
        public void SetProgressText(string value) {
            // Needs the nib outlet to be connected, so call it only after the window is loaded.
            this.ProgressTextControl.StringValue = value;
        }
        
        /// <summary>
        /// Handles the DoWork event of the bw control.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void HandleDoWork(object sender, DoWorkEventArgs e) {
        }
        
        /// <summary>
        /// Handles the ProgressChanged event of the bw control.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void HandleProgressChanged(object sender, ProgressChangedEventArgs e) {
            this.ProgressBarControl.DoubleValue = e.ProgressPercentage;
            if ((e.UserState is string)) {
                this.SetProgressText(((string)(e.UserState)));
            }
        }
        
        /// <summary>
        /// Handles the RunWorkerCompleted event of the bw control.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void HandleRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // Closing the window also ends a modal run of it.
            this._workCompletedArgs = e;
            this.Window.Close();
        }
        
        protected BackgroundWorker BackgroundWorker {
            get {
                return this._bw;
            }
        }
        
        public object AsyncArgument {
            get {
                return this._asyncArgument;
            }
            set {
                this._asyncArgument = value;
            }
        }
        
        public bool IsCancelable {
            get {
                return this._bw.WorkerSupportsCancellation;
            }
            set {
                // Only a real change updates the worker and refreshes the button.
                if ((this._bw.WorkerSupportsCancellation != value)) {
                    this._bw.WorkerSupportsCancellation = value;
                    this.UpdateUI();
                }
            }
        }
        
        /// <summary>
        /// The cancel button is visible exactly when the worker supports cancellation.
        /// </summary>
        public void UpdateUI() {
            if (this._bw.WorkerSupportsCancellation) {
                this.CancelButton.Hidden = false;
            }
            else {
                this.CancelButton.Hidden = true;
            }
        }
        
        public RunWorkerCompletedEventArgs WorkCompletedArgs {
            get {
                return this._workCompletedArgs;
            }
        }
        
        [Outlet()]
        NSTextField ProgressTextControl {
            get;
            set;
        }
        
        [Outlet()]
        NSProgressIndicator ProgressBarControl {
            get;
            set;
        }
        
        [Outlet()]
        NSButton CancelButton {
            get;
            set;
        }
        /// <summary>
        /// Releases all resource used by the <see cref="CaldeLia.GenericProgressWindowController"/> object.
        /// </summary>
        private void ReleaseDesignerOutlets() {
            // Each outlet is disposed and set to null, so a second call finds nothing left to
            // release.
            if ((this.ProgressTextControl != null)) {
                this.ProgressTextControl.Dispose();
                this.ProgressTextControl = null;
            }
            if ((this.ProgressBarControl != null)) {
                this.ProgressBarControl.Dispose();
                this.ProgressBarControl = null;
            }
            if ((this.CancelButton != null)) {
                this.CancelButton.Dispose();
                this.CancelButton = null;
            }
        }
    }
}
