// Stand-in of the company platform's mobile API (see README.md).
namespace PlatformServer
{
    public static class Program
    {
        public static int Main(string[] args) => 0;
    }
}
