// Stand-in for Tizen.Log (the platform is not on these machines): one line on standard error.
namespace Tizen
{
    public static class Log
    {
        public static void Info(string tag, string message) => global::System.Console.Error.WriteLine($"I/{tag}: {message}");
        public static void Error(string tag, string message) => global::System.Console.Error.WriteLine($"E/{tag}: {message}");
    }
}
