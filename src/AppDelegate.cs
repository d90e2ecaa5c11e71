using Foundation;
using ObjCRuntime;
using AppKit;

namespace TaurusDatamatrixGenerator
{
    [Register("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate
    {
        public AppDelegate()
        {
        }

        public override void DidFinishLaunching(NSNotification notification)
        {
        }

        public override void WillTerminate(NSNotification notification)
        {
        }

        public override bool ApplicationShouldHandleReopen(NSApplication sender, bool hasVisibleWindows)
        {
            // Reopening from the Dock brings back the first window; this throws if the app has no
            // windows at all.
            sender.Windows[0].MakeKeyAndOrderFront(this);
            return true;
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
