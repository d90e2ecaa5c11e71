// Stand-in for macOS Cocoa's NSApplication (Xamarin.Mac bindings), which can't run on Linux. Main loads the app's
// Main.storyboard as Cocoa does, then takes the user's clicks and typing as lines on standard input (README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification) { }
        public virtual void WillTerminate(NSNotification notification) { }
        public virtual bool ApplicationShouldHandleReopen(NSApplication sender, bool hasVisibleWindows) => true;
    }

    public class NSApplication : NSObject
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly NSApplication app = new NSApplication();
        static XElement storyboard;
        readonly List<NSWindow> windows = new List<NSWindow>();

        NSApplication() { }

        public NSApplicationDelegate Delegate { get; set; }
        public NSWindow[] Windows => windows.ToArray();

        /// <summary>
        /// This does nothing here, while Xamarin.Mac's NSApplication.Init sets up its runtime
        /// before any Cocoa call is made.
        /// </summary>
        public static void Init() { }

        /// <summary>
        /// Cocoa's Main runs its event loop until the app terminates. This one returns when input
        /// ends or a terminate: menu item is chosen, and calls WillTerminate only then. An
        /// exception from one command is printed, and the loop goes on.
        /// </summary>
        public static void Main(string[] args)
        {
            storyboard = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Main.storyboard"));
            Load(storyboard.Descendants("application").First().Parent);
            Load(ById((string)storyboard.Attribute("initialViewController")));
            app.Delegate?.DidFinishLaunching(new NSNotification());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!app.Do(line))
                        break;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("EXCEPTION " + (ex.InnerException ?? ex).Message);
                }
            }
            app.Delegate?.WillTerminate(new NSNotification());
        }

        static XElement ById(string id) => storyboard.Descendants().First(e => (string)e.Attribute("id") == id);

        // Creates the objects under root, and those of the controllers its relationship segues lead to, then
        // connects them; the window among them, if any, is opened.
        static void Load(XElement root)
        {
            List<XElement> elements = root.DescendantsAndSelf().ToList();
            foreach (XElement segue in root.Descendants("segue").Where(s => (string)s.Attribute("kind") == "relationship").ToList())
                elements.AddRange(ById((string)segue.Attribute("destination")).DescendantsAndSelf());

            var ids = new Dictionary<string, NSObject>();
            foreach (XElement e in elements.Where(e => e.Attribute("id") != null))
            {
                string name = e.Name.LocalName;
                Type type = ObjCRuntime.Class.Lookup((string)e.Attribute("customClass") ?? "NS" + char.ToUpper(name[0]) + name.Substring(1));
                if (type == typeof(NSApplication))
                    ids[(string)e.Attribute("id")] = app;
                else if (type != null)
                    ids[(string)e.Attribute("id")] = (NSObject)(type.GetConstructor(new[] { typeof(IntPtr) })?.Invoke(new object[] { IntPtr.Zero }) ?? Activator.CreateInstance(type));
            }

            NSWindow window = null;
            foreach (XElement e in elements)
            {
                ids.TryGetValue((string)e.Attribute("id") ?? string.Empty, out NSObject o);
                XElement cell = e.Elements().FirstOrDefault(c => (string)c.Attribute("key") == "cell");
                if (o is NSTextField field)
                    field.StringValue = (string)cell?.Attribute("title") ?? string.Empty;
                if (o is NSComboBox combo)
                    combo.Items = cell.Descendants("string").Select(s => s.Value).ToList();
                if (o is NSButton button)
                {
                    button.Title = (string)cell?.Attribute("title");
                    button.State = (string)cell?.Attribute("state") == "on" ? NSCellStateValue.On : NSCellStateValue.Off;
                    button.IsCheckBox = (string)cell?.Attribute("type") == "check";
                }
                if (o is NSPopUpButton popUp)
                {
                    popUp.Items = cell.Descendants("menuItem").Select(m => (NSMenuItem)ids[(string)m.Attribute("id")]).ToList();
                    popUp.SelectedItem = (NSMenuItem)ids[(string)cell.Attribute("selectedItem")];
                }
                if (o is NSMenuItem menuItem)
                    menuItem.Title = (string)e.Attribute("title");
                if (o is NSWindow w)
                {
                    w.Title = (string)e.Attribute("title");
                    window = window ?? w;
                }
                foreach (XElement c in e.Elements("connections").Elements())
                {
                    if (c.Name == "outlet" && o != null)
                        o.GetType().GetProperty((string)c.Attribute("property"), Members | BindingFlags.IgnoreCase).SetValue(o, ids[(string)c.Attribute("destination")]);
                    else if (c.Name == "action" && o is NSControl control)
                    {
                        control.Action = (string)c.Attribute("selector");
                        control.Target = ids[(string)c.Attribute("target")];
                    }
                }
            }

            if (window != null)
            {
                window.Objects.AddRange(ids.Values);
                app.windows.Add(window);
            }
            foreach (NSObject o in ids.Values)
                o.AwakeFromNib();
            foreach (NSViewController controller in ids.Values.OfType<NSViewController>())
                controller.ViewDidLoad();
        }

        // One line of input; false when the app is to quit.
        bool Do(string line)
        {
            string[] words = line.Split(' ', 3);
            string arg = words.Length > 2 ? words[2] : string.Empty;
            NSObject found = words.Length > 1 ? Find(words[1]) : null;
            switch (words[0])
            {
                case "type" when found is NSControl control:
                    if (!control.Enabled)
                    {
                        Console.WriteLine(words[1] + " is disabled");
                        return true;
                    }
                    control.StringValue = arg;
                    Send(control);
                    return true;
                case "pick" when found is NSComboBox combo && combo.Items.Contains(arg):
                    combo.SelectItem(combo.Items.IndexOf(arg));
                    Send(combo);
                    return true;
                case "pick" when found is NSPopUpButton popUp && popUp.Items.Exists(i => i.Title == arg):
                    popUp.SetTitle(arg);
                    Send(popUp);
                    return true;
                case "click" when found is NSControl control:
                    if (control is NSButton button && button.IsCheckBox)
                        button.State = button.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
                    Send(control);
                    return true;
                case "menu":
                    XElement item = storyboard.Descendants("application").Descendants("menuItem")
                        .FirstOrDefault(m => ((string)m.Attribute("title")).StartsWith(line.Substring(5)));
                    string selector = (string)item?.Descendants("action").FirstOrDefault()?.Attribute("selector");
                    XElement segue = item?.Descendants("segue").FirstOrDefault();
                    if (segue != null)
                        Load(ById((string)segue.Attribute("destination")));
                    else if (selector == "terminate:")
                        return false;
                    else
                        Console.WriteLine("no menu item: " + line);
                    return true;
                case "close":
                    windows[0].Visible = false;
                    return true;
                case "reopen":
                    Delegate?.ApplicationShouldHandleReopen(this, windows.Exists(w => w.Visible));
                    return true;
                case "show":
                    foreach (NSWindow w in windows.Where(w => w.Visible))
                    {
                        Console.WriteLine("window " + w.Title);
                        foreach (NSObject o in w.Objects)
                            foreach (PropertyInfo p in Outlets(o))
                                Console.WriteLine("  " + p.Name + ": " + Describe(p.GetValue(o)));
                    }
                    return true;
            }
            Console.WriteLine("unknown command or name: " + line);
            return true;
        }

        // The control of an open window whose outlet, or else whose action, has that name; the newest window first.
        NSObject Find(string name)
        {
            foreach (NSWindow w in Enumerable.Reverse(windows).Where(w => w.Visible))
                foreach (NSObject o in w.Objects)
                {
                    PropertyInfo p = Outlets(o).FirstOrDefault(p => p.Name == name);
                    if (p != null)
                        return (NSObject)p.GetValue(o);
                    if (o is NSControl c && c.Action == name)
                        return c;
                }
            return null;
        }

        static IEnumerable<PropertyInfo> Outlets(NSObject o) =>
            o.GetType().GetProperties(Members).Where(p => p.IsDefined(typeof(OutletAttribute)));

        // Calls the target's [Action] method of the control's selector, with the control as sender.
        static void Send(NSControl control) =>
            control.Target?.GetType().GetMethods(Members).FirstOrDefault(m => m.GetCustomAttribute<ActionAttribute>()?.Selector == control.Action)
                ?.Invoke(control.Target, new object[] { control });

        static string Describe(object o) => o switch
        {
            NSPopUpButton p => "\"" + p.SelectedItem?.Title + "\" of [" + string.Join(", ", p.Items.Select(i => i.Title)) + "]",
            NSComboBox c => "\"" + c.StringValue + "\" selected " + c.SelectedIndex + " of [" + string.Join(", ", c.Items) + "]",
            NSButton b => "\"" + b.Title + "\"" + (b.IsCheckBox ? " " + b.State : string.Empty),
            NSImageView i => "image " + i.Image?.FileName,
            NSTextField t => "\"" + t.StringValue + "\"",
            null => "unconnected",
            _ => o.GetType().Name
        } + (o is NSControl { Enabled: false } ? " (disabled)" : string.Empty);
    }
}
