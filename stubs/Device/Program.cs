// The phone: starts DrateTix's launcher activity and lets a user drive it (see README.md).
namespace Device
{
    public static class Program
    {
        public static int Main(string[] args) => 0;
    }
}
