// Stand-in for macOS Cocoa's AppKit (Xamarin.Mac bindings), which can't run on Linux: only what the app calls.
// Panels and alerts talk on standard input and output instead of the screen.
using System;
using System.Collections.Generic;
using System.IO;
using Foundation;

namespace AppKit
{
    public enum NSAlertStyle { Warning, Informational, Critical }

    public enum NSCellStateValue { Mixed = -1, Off, On }

    public class NSView : NSObject
    {
        public NSView() { }
        public NSView(IntPtr handle) : base(handle) { }
    }

    public class NSViewController : NSObject
    {
        public NSViewController(IntPtr handle) : base(handle) { }
        public virtual void ViewDidLoad() { }
        public virtual NSObject RepresentedObject { get; set; }
    }

    public class NSWindow : NSObject
    {
        internal List<NSObject> Objects = new List<NSObject>(); // what the storyboard loaded with it
        internal string Title;
        internal bool Visible = true;
        public NSWindow() { }
        public NSWindow(IntPtr handle) : base(handle) { }
        public void MakeKeyAndOrderFront(NSObject sender) { Visible = true; }
    }

    public class NSControl : NSView
    {
        internal string Action; // the selector sent to Target
        internal NSObject Target;
        public string StringValue { get; set; } = string.Empty;
        public bool Enabled { get; set; } = true;
    }

    public class NSTextField : NSControl { }

    public class NSComboBox : NSTextField
    {
        internal List<string> Items = new List<string>();
        public int SelectedIndex { get; private set; } = -1;
        public object SelectedValue => SelectedIndex < 0 ? null : Items[SelectedIndex];

        // -1 clears the selection; any other index out of range throws, as Cocoa does.
        public void SelectItem(int index)
        {
            if (index != -1)
                StringValue = Items[index];
            SelectedIndex = index;
        }
    }

    public class NSButton : NSControl
    {
        internal bool IsCheckBox;
        public string Title { get; set; }
        public NSCellStateValue State { get; set; }
    }

    public class NSMenuItem : NSObject
    {
        public string Title { get; set; }
    }

    public class NSPopUpButton : NSButton
    {
        internal List<NSMenuItem> Items = new List<NSMenuItem>();
        public NSMenuItem SelectedItem { get; internal set; }

        // Selects the item of that title, adding it when there is none.
        public void SetTitle(string title)
        {
            SelectedItem = Items.Find(i => i.Title == title);
            if (SelectedItem == null)
                Items.Add(SelectedItem = new NSMenuItem { Title = title });
        }
    }

    public class NSImage : NSObject
    {
        internal string FileName;
        public NSImage(string fileName) { FileName = fileName; }
    }

    public class NSImageView : NSControl
    {
        public NSImage Image { get; set; }
    }

    public class NSNumberFormatter : NSObject
    {
        public string GroupingSeparator { get; set; }
        public string DecimalSeparator { get; set; }
    }

    public class NSSavePanel : NSObject
    {
        public string[] AllowedFileTypes { get; set; }
        public NSUrl DirectoryUrl { get; set; }
        public string Filename { get; private set; }

        // Prints the panel, then takes the next input line as the chosen path, made absolute as Cocoa's is; an
        // empty line is Cancel.
        public nint RunModal()
        {
            Console.WriteLine($"{GetType().Name} [{string.Join(", ", AllowedFileTypes ?? new string[0])}] in {DirectoryUrl}");
            Filename = Console.ReadLine();
            if (string.IsNullOrEmpty(Filename))
                return 0;
            Filename = Path.GetFullPath(Filename);
            return 1;
        }
    }

    public class NSOpenPanel : NSSavePanel { }

    public class NSAlert : NSObject
    {
        public NSAlertStyle AlertStyle { get; set; }
        public string MessageText { get; set; }
        public string InformativeText { get; set; }

        public nint RunModal()
        {
            Console.WriteLine($"ALERT {AlertStyle}: {MessageText} | {InformativeText}");
            return 1000;
        }
    }
}
