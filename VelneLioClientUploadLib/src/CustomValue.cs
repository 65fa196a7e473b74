// A caller-defined key/value pair sent to the server along with an upload.
namespace VelneLio.ClientUploadLib
{
    public class CustomValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
