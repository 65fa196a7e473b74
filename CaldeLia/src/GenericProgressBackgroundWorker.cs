/*
 * A BackgroundWorker that also holds the progress window controller that owns it.
 */
namespace CaldeLia {
    using System.ComponentModel;

    public class GenericProgressBackgroundWorker : BackgroundWorker {
        
        [Browsable(false)]
        public GenericProgressWindowController OwningForm {
            get;
            set;
        }
    }
}
