// Stand-in for the native share plugin: there is no share sheet here, so sharing does nothing.
namespace Plugins.NativeShare
{
    public static class Share
    {
        public static void Sharing(string title, string text, string filePath) { }
    }
}
