// Stand-in for macOS Cocoa's ObjCRuntime (Xamarin.Mac bindings), which can't run on Linux: finds a class by its name.
using System;
using System.Linq;
using System.Reflection;
using Foundation;

namespace ObjCRuntime
{
    public static class Class
    {
        // The app's class registered under that name, else the AppKit class of that name.
        public static Type Lookup(string name) =>
            Assembly.GetEntryAssembly().GetTypes().FirstOrDefault(t => t.GetCustomAttribute<RegisterAttribute>()?.Name == name)
            ?? Type.GetType("AppKit." + name);
    }
}
