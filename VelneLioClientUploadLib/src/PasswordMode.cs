/*
 * Password delivery options, sent to the server as their integer value.
 */
namespace VelneLio.ClientUploadLib
{
    public enum PasswordMode
    {
        SendInOneMail,
        SendInSeparateMail,
        DoNotSend
    }
}
