/*
 * Application delegate for the macOS app. Its launch and terminate hooks and its outlet release do
 * nothing. Its only behaviour is to bring the first window back to the front when the user reopens
 * the app from the Dock.
 */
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
            // Reopening from the Dock brings back the first window, if the app still has one.
            if (sender.Windows.Length > 0)
                sender.Windows[0].MakeKeyAndOrderFront(this);
            // Returning true lets AppKit go on with its own default reopen handling after the
            // window is raised.
            return true;
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
