/*
 * Entry point: it initializes AppKit, then runs the main event loop until the app quits.
 */
using AppKit;
using Foundation;
using ObjCRuntime;

namespace TaurusDatamatrixGenerator
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            NSApplication.Init();
            NSApplication.Main(args);
        }
    }
}
