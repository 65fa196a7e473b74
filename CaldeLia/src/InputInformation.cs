using MonoMac.Foundation;

namespace CaldeLia
{
    /// <summary>
    /// Snapshot of the main window inputs handed to the upload window.
    /// </summary>
    public class InputInformation
	{
		public InputInformation ()
		{
            // nothing
		}
        
        public NSUrl[] FilesToUpload { get; set; }
        /// <summary>
        /// Raw address text as typed, split into recipients only at upload time.
        /// </summary>
        public string EMailReceiverAddresses { get; set; }
        
        /// <summary>
         /// Gets or sets the description.
         /// </summary>
         /// <value>The description.</value>
        public string Remarks { get; set; }
    }
}
