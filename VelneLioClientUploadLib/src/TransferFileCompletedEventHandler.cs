/*
 * Signature for handlers of the client's upload-completed event.
 */
namespace VelneLio.ClientUploadLib
{
    public delegate void TransferFileCompletedEventHandler(object sender, TransferFileCompletedEventArgs e);
}
