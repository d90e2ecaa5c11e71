/*
 * Preferences window and its content view. When the view loads from the nib, it fills the language
 * box and the DPI field from the saved settings file, where each line is a known prefix followed
 * by its value. The view never writes that file itself. Changes go out as Xamarin.Forms
 * MessagingCenter messages named "Language" and "DPI". ViewController subscribes to these, stores
 * the values and persists them.
 */
using System;
using System.IO;
using AppKit;
using Foundation;
using GlobalVariables;

namespace TaurusDatamatrixGenerator
{
    [Register("PreferencesWindow")]
    public class PreferencesWindow : NSWindow
    {
        public PreferencesWindow(IntPtr handle) : base(handle) { }

        void ReleaseDesignerOutlets()
        {
        }
    }

    [Register("PreferencesView")]
    public class PreferencesView : NSView

    {
        public PreferencesView(IntPtr handle) : base(handle) { }
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            try
            {
                if (File.Exists(GlobalVar.saved_settings_path))
                {
                    string all_text;
                    using (StreamReader reader = new StreamReader(GlobalVar.saved_settings_path))
                    {
                        all_text = reader.ReadToEnd();
                        reader.Close();
                    }
                    // The file is split on Environment.NewLine, which matches the line ends that
                    // StreamWriter.WriteLine writes in SetAdvancedSettings. The empty piece after
                    // the last line break is skipped below.
                    string[] line_text = all_text.Split(Environment.NewLine);
                    foreach (string line in line_text)
                    {
                        if (line != string.Empty)
                        {
                            // A line is matched with Contains, not as a prefix, and the first
                            // match wins. Lines for the folder settings match neither prefix, so
                            // they are ignored here.
                            if (line.Contains(GlobalVar.LanguageParam_string))
                                cmbLanguage_Outlet.StringValue = line.Replace(GlobalVar.LanguageParam_string, string.Empty);
                            else if (line.Contains(GlobalVar.DpiParam_string))
                                tbDPI_Outlet.StringValue = line.Replace(GlobalVar.DpiParam_string, string.Empty);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A read failure only raises an alert, so the view still opens with whatever
                // values were already set.
                ClassFunc.ShowAlert(NSAlertStyle.Warning, "ADVANCED SETTINGS STARTUP FAILED: " + ex.GetType() + Environment.NewLine + ex.Message, "ERROR");
            }
        }

        [Outlet]
        NSComboBox cmbLanguage_Outlet { get; set; }

        [Outlet]
        NSTextField tbDPI_Outlet { get; set; }

        [Action("cmbLanguange_IndexChanged:")]
        void cmbLanguange_IndexChanged(NSObject sender)
        {
            // SelectedIndex is -1 when the typed text matches no list item, and in that case no
            // message is sent.
            if (cmbLanguage_Outlet.SelectedIndex > -1)
                Xamarin.Forms.MessagingCenter.Send(sender, "Language", cmbLanguage_Outlet.SelectedValue.ToString());
        }

        [Action("tbDPI_Action:")]
        void tbDPI_Action(NSObject sender)
        {
            try
            {
                // Text that is not an integer throws, and the empty catch below swallows it, so no
                // message is sent. For example, "300" sends 300, while "300dpi" sends nothing.
                int dpiV = Convert.ToInt32(tbDPI_Outlet.StringValue);
                Xamarin.Forms.MessagingCenter.Send(sender, "DPI", dpiV);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Each outlet is disposed and then set to null. The null checks make a second call
        /// harmless.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (cmbLanguage_Outlet != null) {
                cmbLanguage_Outlet.Dispose();
                cmbLanguage_Outlet = null;
            }

            if (tbDPI_Outlet != null) {
                tbDPI_Outlet.Dispose();
                tbDPI_Outlet = null;
            }
        }
    }
}
