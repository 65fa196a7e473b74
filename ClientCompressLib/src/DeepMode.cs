/*
 * Recursion choice handed to AddFolder; the example passes Recursive.
 */
namespace ClientCompressLib
{
    public enum DeepMode
    {
        Recursive,
        NonRecursive
    }
}
