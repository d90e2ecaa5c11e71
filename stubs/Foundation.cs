// Stand-in for macOS Cocoa's Foundation (Xamarin.Mac bindings), which can't run on Linux: only what the app calls.
using System;

namespace Foundation
{
    public class NSObject : IDisposable
    {
        public NSObject() { }
        public NSObject(IntPtr handle) { }
        public virtual void AwakeFromNib() { }
        public void Dispose() { }
    }

    public class NSUrl : NSObject
    {
        string url;
        public static NSUrl FromString(string url) => new NSUrl { url = url };
        // No URL for an empty path, such as a Desktop folder that this machine doesn't have.
        public static NSUrl FromFilename(string path) => path == string.Empty ? null : new NSUrl { url = new Uri(path).AbsoluteUri };
        public string AbsoluteString => url;
        public override string ToString() => url;
    }

    public class NSNotification : NSObject { }

    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OutletAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ActionAttribute : Attribute
    {
        public ActionAttribute(string selector) { Selector = selector; }
        public string Selector { get; }
    }
}
