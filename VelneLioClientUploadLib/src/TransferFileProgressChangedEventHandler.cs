/*
 * Signature for handlers of the per-chunk upload progress event.
 */
namespace VelneLio.ClientUploadLib
{
    public delegate void TransferFileProgressChangedEventHandler(object sender, TransferFileProgressChangedEventArgs e);
}
