/*
 * Main window controller. It collects the cutting job fields (cut file, laser parameters, step,
 * media width, working mode and copies), hands them to DmtxLib to write the code as an SVG, and
 * shows a PNG preview rendered from that SVG with Svg.Skia. The language, the DPI and three
 * remembered folders are read from the settings file at load and kept in public fields. Whenever
 * one of them changes, the whole file is rewritten through ClassFunc.SetAdvancedSettings. The
 * preferences view reaches this controller only through MessagingCenter messages. Opening an SVG
 * runs the path in reverse: the decoded code text is split into prefixed pieces, which are written
 * back into the fields. ClassFunc holds the shared alert helper and the settings writer.
 */
using Foundation;
using System;
using System.Collections.Generic;
using AppKit;
using ObjCRuntime;
using System.Threading.Tasks;
using System.IO;
using GlobalVariables;
using DmtxLib;
using LibraryLanguages;
using SkiaSharp;
using Svg;
using Svg.Skia;

namespace TaurusDatamatrixGenerator
{
    [Register("ViewController")]
    public class ViewController : NSViewController
    {
        /// <summary>
        /// This is the default until the settings are read. It is also the key used in every
        /// MyTexts lookup, so it must name a language those tables contain.
        /// </summary>
        public string selected_language = "English";
        /// <summary>
        /// This is overwritten from the type popup on every update, then passed to the generator as
        /// the code type.
        /// </summary>
        public string code_type = "QR CODE";
        /// <summary>
        /// This is the resolution passed to the image generator. It is replaced from the settings
        /// file or by a "DPI" message.
        /// </summary>
        public int DPI_val = 96;
        /// <summary>
        /// The value "auto" means no folder is remembered. Any other value is a file URL string
        /// built with NSUrl.FromFilename(...).AbsoluteString and read back with NSUrl.FromString.
        /// The two fields below follow the same rule.
        /// </summary>
        public string laser_config_folder = "auto";
        public string cut_file_folder = "auto";
        public string svg_folder = "auto";

        public ViewController (IntPtr handle) : base (handle)
        {
        }

        /// <summary>
        /// The order matters: the formatters and controls are set first, then the settings are
        /// read, then the language is applied, and only then are the messages subscribed.
        /// </summary>
        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();

            // Do any additional setup after loading the view.
            tbStepFormatter_Outlet.GroupingSeparator = string.Empty;
            tbStepFormatter_Outlet.DecimalSeparator = string.Empty;

            tbMediaWidthFormatter_Outlet.GroupingSeparator = string.Empty;
            tbMediaWidthFormatter_Outlet.DecimalSeparator = string.Empty;

            // The first working mode is preselected so that the index is not -1 at start. It is
            // encoded as mode "1" by UpdateDatamatrix.
            cmbWorkingMode_Outlet.SelectItem(0);
            // The copies field is disabled while the unlimited box is checked, the same rule that
            // cbUnlimited_Click applies.
            tbCopies_Outlet.Enabled = !(cbUnlimited_Outlet.State == NSCellStateValue.On);

            //READ ADVANCED SETTINGS
            try
            {
                // This reads the same prefixed line format as PreferencesView. If the file is
                // missing, all the field defaults above are kept.
                if (File.Exists(GlobalVar.saved_settings_path))
                {
                    string all_text;
                    using (StreamReader reader = new StreamReader(GlobalVar.saved_settings_path))
                    {
                        all_text = reader.ReadToEnd();
                        reader.Close();
                    }
                    string[] line_text = all_text.Split(Environment.NewLine);
                    foreach (string line in line_text)
                    {
                        if (line != string.Empty)
                        {
                            // Only the first matching prefix applies to a line. If a DPI value is
                            // not numeric, the throw jumps to the catch, the remaining lines are
                            // not read, and the values read so far stay set.
                            if (line.Contains(GlobalVar.LanguageParam_string))
                                selected_language = line.Replace(GlobalVar.LanguageParam_string, string.Empty);
                            else if (line.Contains(GlobalVar.DpiParam_string))
                                DPI_val = Convert.ToInt32(line.Replace(GlobalVar.DpiParam_string, string.Empty));
                            else if (line.Contains(GlobalVar.LaserConfigFolder_string))
                                laser_config_folder = line.Replace(GlobalVar.LaserConfigFolder_string, string.Empty);
                            else if (line.Contains(GlobalVar.CutFileFolder_string))
                                cut_file_folder = line.Replace(GlobalVar.CutFileFolder_string, string.Empty);
                            else if (line.Contains(GlobalVar.SvgFolder_string))
                                svg_folder = line.Replace(GlobalVar.SvgFolder_string, string.Empty);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The alert does not stop loading, so the language is still applied with the
                // current value.
                ClassFunc.ShowAlert(NSAlertStyle.Warning, "ADVANCED SETTINGS STARTUP FAILED: " + ex.GetType() + "\r\n" + ex.Message, "ERROR");
            }

            //SET LANGUAGE
            SetLanguage(selected_language);

            // The type arguments NSObject and string must match those used by the sender in
            // PreferencesView, or this handler never fires.
            Xamarin.Forms.MessagingCenter.Subscribe<NSObject, string>(this, "Language", async (sender, arg) =>
            {
                await SetLanguage(arg);
            });

            // The new DPI is stored and saved at once, but the preview is not redrawn until the
            // next refresh or export.
            Xamarin.Forms.MessagingCenter.Subscribe<NSObject, int>(this, "DPI", async (sender, arg) =>
            {
                DPI_val = arg;
                ClassFunc.SetAdvancedSettings(selected_language, DPI_val, laser_config_folder, cut_file_folder, svg_folder);
            });
        }

        /// <summary>
        /// This returns true, after showing an alert, for the first empty field in the order
        /// checked. It returns false when all the fields are filled. The copies field counts only
        /// while unlimited is off. Callers treat true as "stop".
        /// </summary>
        private bool AreSettingsTextsEmpty()
        {
            if (tbCutFile_Outlet.StringValue == string.Empty)
                ClassFunc.ShowAlert(NSAlertStyle.Critical, MyTexts.EmptyCutFile[selected_language], MyTexts.Error[selected_language]);
            else if (tbLaserParam_Outlet.StringValue == string.Empty)
                ClassFunc.ShowAlert(NSAlertStyle.Critical, MyTexts.EmptyLaserParam[selected_language], MyTexts.Error[selected_language]);
            else if (tbStep_Outlet.StringValue == string.Empty)
                ClassFunc.ShowAlert(NSAlertStyle.Critical, MyTexts.EmptyStep[selected_language], MyTexts.Error[selected_language]);
            else if (tbMediaWidth_Outlet.StringValue == string.Empty)
                ClassFunc.ShowAlert(NSAlertStyle.Critical, MyTexts.EmptyMediaWidth[selected_language], MyTexts.Error[selected_language]);
            else if (tbStep_Outlet.StringValue == string.Empty)
                ClassFunc.ShowAlert(NSAlertStyle.Critical, MyTexts.EmptyStep[selected_language], MyTexts.Error[selected_language]);
            else if (cmbWorkingMode_Outlet.SelectedIndex < 0)
                ClassFunc.ShowAlert(NSAlertStyle.Critical, MyTexts.EmptyWorkingMode[selected_language], MyTexts.Error[selected_language]);
            else if (tbCopies_Outlet.StringValue == string.Empty && (cbUnlimited_Outlet.State != NSCellStateValue.On))
                ClassFunc.ShowAlert(NSAlertStyle.Critical, MyTexts.EmptyCopiesToDo[selected_language], MyTexts.Error[selected_language]);
            else
                return false;
            // This is reached only when one of the alerts above was shown.
            return true;
        }

        /// <summary>
        /// This is the preview-only path. It passes an empty path so that the overload below writes
        /// to a scratch SVG.
        /// </summary>
        private void UpdateDatamatrix()
        {
            UpdateDatamatrix(string.Empty);
        }
        private void UpdateDatamatrix(string f_save_path)
        {
            // With an empty path, the SVG goes to "refresh preview .svg" in the current directory
            // and is overwritten on each refresh.
            if (f_save_path == string.Empty)
                f_save_path = Path.Combine(Directory.GetCurrentDirectory(), "refresh preview .svg");
            // The code type is whatever title the popup currently shows.
            code_type = pubType_Outlet.SelectedItem.Title;

            ClassDatamatrixParams to_code = new ClassDatamatrixParams();

            to_code.CutFile.Value = tbCutFile_Outlet.StringValue;
            to_code.LaserParameters.Value = tbLaserParam_Outlet.StringValue;
            to_code.Step.Value = tbStep_Outlet.StringValue;
            to_code.MediaWidth.Value = tbMediaWidth_Outlet.StringValue;
            // The combo index is 0-based and the encoded mode is 1-based, so the second item is
            // sent as "2". btnOpen_Click subtracts 1 again.
            to_code.WorkingMode.Value = (cmbWorkingMode_Outlet.SelectedIndex + 1).ToString();
            // "u" marks unlimited copies. btnOpen_Click treats any value containing "u" as
            // unlimited.
            if (cbUnlimited_Outlet.State == NSCellStateValue.On)
                to_code.CopiesToDo.Value = "u";
            else
                to_code.CopiesToDo.Value = tbCopies_Outlet.StringValue;

            // The generator is expected to write the SVG to f_save_path, because the next step
            // loads it from there. The returned object carries the code text, which is shown in
            // the label.
            ClassDatamatrixImg dmtx = FuncDmtx.CreateDatamatrixImage(code_type, DPI_val, to_code, FuncDmtx.TAURUS_MODEL, f_save_path);
            lblDmtxCode_Clicked.StringValue = "Code: " + dmtx.Code;

            // The same preview.png in the current directory is used by every refresh, every export
            // and btnOpen_Click, and it is overwritten each time.
            string preview_img_path = Path.Combine(Directory.GetCurrentDirectory(), "preview.png");

            using (SKSvg svg = new SKSvg())
            {
                svg.Load(f_save_path);
                // The PNG is written with a transparent background (SKColor.Empty), quality 100
                // and a scale of 10 on both axes, so the small vector code becomes a large raster.
                svg.Save(preview_img_path, SKColor.Empty, SKEncodedImageFormat.Png, 100, 10.0f, 10.0f);
            }

            // A new NSImage is built from the file just written, so the view shows the current
            // render.
            pbPreview_Outlet.Image = new NSImage(preview_img_path);
        }

        /// <summary>
        /// This sets selected_language first, then relabels the controls and saves the settings. It
        /// returns 0 on success and 1 on failure. If a lookup throws, the labels before it are
        /// already changed, the settings write is skipped, and selected_language still holds the
        /// new value.
        /// </summary>
        private async Task<int> SetLanguage(string f_language_set)
        {
            try
            {
                selected_language = f_language_set;

                btnExport_Outlet.Title = MyTexts.Export[selected_language];
                btnOpen_Outlet.Title = MyTexts.Open[selected_language];
                lblCutFile_Outlet.StringValue = MyTexts.FileName[selected_language];
                lblLaserParam_Outlet.StringValue = MyTexts.LaserParameter[selected_language];
                lblStep_Outlet.StringValue = MyTexts.Step[selected_language];
                lblMediaWidth_Outlet.StringValue = MyTexts.MediaWidth[selected_language];
                lblWorkingMode_Outlet.StringValue = MyTexts.WorkingMode[selected_language];
                lblCopies_Outlet.StringValue = MyTexts.CopiesToDo[selected_language];
                lblType_Outlet.StringValue = MyTexts.CodeType[selected_language];
                ClassFunc.SetAdvancedSettings(selected_language, DPI_val, laser_config_folder, cut_file_folder, svg_folder);
            }
            catch (Exception ex)
            {
                ClassFunc.ShowAlert(NSAlertStyle.Warning, "COULD NOT SET LANGUAGE: " + ex.GetType() + ex.Message, "ERROR");
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// This passes straight through to the base class and adds no behaviour.
        /// </summary>
        public override NSObject RepresentedObject {
            get {
                return base.RepresentedObject;
            }
            set {
                base.RepresentedObject = value;
            }
        }

        [Outlet]
        NSButton btnExport_Outlet { get; set; }

        [Outlet]
        NSButton btnOpen_Outlet { get; set; }

        [Outlet]
        NSButton cbUnlimited_Outlet { get; set; }

        [Outlet]
        NSComboBox cmbLaserParam_Outlet { get; set; }

        [Outlet]
        NSComboBox cmbWorkingMode_Outlet { get; set; }

        [Outlet]
        NSTextField lblCopies_Outlet { get; set; }

        [Outlet]
        NSTextField lblCutFile_Outlet { get; set; }

        /// <summary>
        /// This label shows "Code: " followed by the encoded text after each generate or open.
        /// </summary>
        [Outlet]
        NSTextField lblDmtxCode_Clicked { get; set; }

        [Outlet]
        NSTextField lblLaserParam_Outlet { get; set; }

        [Outlet]
        NSTextField lblMediaWidth_Outlet { get; set; }

        [Outlet]
        NSTextField lblStep_Outlet { get; set; }

        [Outlet]
        NSTextField lblType_Outlet { get; set; }

        [Outlet]
        NSTextField lblWorkingMode_Outlet { get; set; }

        [Outlet]
        NSView MainForm_Outlet { get; set; }

        [Outlet]
        NSImageView pbPreview_Outlet { get; set; }

        [Outlet]
        NSPopUpButton pubType_Outlet { get; set; }

        [Outlet]
        NSTextField tbCopies_Outlet { get; set; }

        [Outlet]
        NSTextField tbCutFile_Outlet { get; set; }

        [Outlet]
        NSTextField tbLaserParam_Outlet { get; set; }

        [Outlet]
        NSTextField tbLaserParametersFile_Outlet { get; set; }

        [Outlet]
        NSTextField tbMediaWidth_Outlet { get; set; }

        /// <summary>
        /// This formatter has its separators cleared in ViewDidLoad.
        /// </summary>
        [Outlet]
        NSNumberFormatter tbMediaWidthFormatter_Outlet { get; set; }

        [Outlet]
        NSTextField tbStep_Outlet { get; set; }

        [Outlet]
        NSNumberFormatter tbStepFormatter_Outlet { get; set; }

        /// <summary>
        /// This lets the user pick a PDF or DXF file. Only the name without extension goes into the
        /// field, and the file's folder is remembered for the next search.
        /// </summary>
        [Action("btnCutFileSearch_Action:")]
        void btnCutFileSearch_Action(NSObject sender)
        {
            NSOpenPanel panel = new NSOpenPanel();

            panel.AllowedFileTypes = new string[] { "pdf", "dxf" };
            
            // The stored folder is a URL string, so it is parsed with FromString rather than
            // FromFilename.
            if (cut_file_folder != "auto")
                panel.DirectoryUrl = NSUrl.FromString(cut_file_folder);

            // A result of 1 means the user confirmed the panel. Cancelling leaves the field and
            // the folder unchanged.
            if (panel.RunModal() == 1)
            {
                tbCutFile_Outlet.StringValue = Path.GetFileNameWithoutExtension(panel.Filename);
                // The folder is kept as a file URL, escaped so NSUrl.FromString accepts it.
                cut_file_folder = NSUrl.FromFilename(Path.GetDirectoryName(panel.Filename)).AbsoluteString;
                // Every change to a folder rewrites the whole settings file, carrying the other
                // four values along.
                ClassFunc.SetAdvancedSettings(selected_language, DPI_val, laser_config_folder, cut_file_folder, svg_folder);
            }
        }

        /// <summary>
        /// This validates the fields, asks for a save path, writes the SVG there, and renders the
        /// preview from that same file.
        /// </summary>
        [Action("btnExport_Click:")]
        void btnExport_Click(NSObject sender)
        {
            try
            {
                if (AreSettingsTextsEmpty())
                    return;

                NSSavePanel panel = new NSSavePanel();

                panel.AllowedFileTypes = new string[] { "svg" };

                // With no remembered folder, the panel opens on the Desktop.
                if (svg_folder != "auto")
                    panel.DirectoryUrl = NSUrl.FromString(svg_folder);
                else
                    panel.DirectoryUrl = NSUrl.FromFilename(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                
                if (panel.RunModal() == 1)
                {
                    UpdateDatamatrix(panel.Filename);
                    // The folder is remembered only after UpdateDatamatrix succeeds, because an
                    // exception jumps past this line.
                    svg_folder = NSUrl.FromFilename(Path.GetDirectoryName(panel.Filename)).AbsoluteString;
                    ClassFunc.SetAdvancedSettings(selected_language, DPI_val, laser_config_folder, cut_file_folder, svg_folder);
                }
            }
            catch (Exception ex)
            {
                // Here the heading is the alert's message text and the exception goes in the
                // informative text below it.
                ClassFunc.ShowAlert(NSAlertStyle.Warning, "DATAMATRIX EXPORT ERROR", ex.GetType() + "\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// This is the same pick-and-remember flow as btnCutFileSearch_Action, but for XML laser
        /// parameter files and their own folder setting.
        /// </summary>
        [Action("btnLaserParamSearch_Action:")]
        void btnLaserParamSearch_Action(NSObject sender)
        {
            NSOpenPanel panel = new NSOpenPanel();

            panel.AllowedFileTypes = new string[] { "xml" };

            if (laser_config_folder != "auto")
                panel.DirectoryUrl = NSUrl.FromString(laser_config_folder);

            if (panel.RunModal() == 1)
            {
                tbLaserParam_Outlet.StringValue = Path.GetFileNameWithoutExtension(panel.Filename);
                laser_config_folder = NSUrl.FromFilename(Path.GetDirectoryName(panel.Filename)).AbsoluteString;
                ClassFunc.SetAdvancedSettings(selected_language, DPI_val, laser_config_folder, cut_file_folder, svg_folder);
            }
        }

        /// <summary>
        /// This reads the code out of an existing SVG, splits it back into the form fields, and
        /// shows the file itself as the preview.
        /// </summary>
        [Action("btnOpen_Click:")]
        void btnOpen_Click(NSObject sender)
        {
            try
            {
                NSOpenPanel panel = new NSOpenPanel();

                panel.AllowedFileTypes = new string[] { "svg" };

                if (svg_folder != "auto")
                    panel.DirectoryUrl = NSUrl.FromString(svg_folder);
                else
                    panel.DirectoryUrl = NSUrl.FromFilename(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

                if (panel.RunModal() == 1)
                {
                    // The folder is saved before decoding, so it is remembered even if the file
                    // then fails to decode.
                    svg_folder = NSUrl.FromFilename(Path.GetDirectoryName(panel.Filename)).AbsoluteString;
                    ClassFunc.SetAdvancedSettings(selected_language, DPI_val, laser_config_folder, cut_file_folder, svg_folder);
                    // This fresh object supplies the one-character prefix codes used to sort the
                    // pieces below.
                    ClassDatamatrixParams to_code = new ClassDatamatrixParams();
                    ClassDatamatrixImg tmp_dmtx = FuncDmtx.ReadDatamatrix(panel.Filename);

                    // The popup title is set to the type string read from the file, so the next
                    // refresh uses that type.
                    pubType_Outlet.SetTitle(tmp_dmtx.TypeStr);
                    lblDmtxCode_Clicked.StringValue = "Code: " + tmp_dmtx.Code;
                    // The code is a comma-separated list. In each piece, the first character names
                    // the field and the rest is the value. For example, a piece whose first
                    // character equals Step.Code puts the remainder into Step. An empty piece
                    // makes p[0] throw, which aborts the whole open into the outer alert. Pieces
                    // with an unknown prefix are ignored.
                    string[] pieceOfCode = tmp_dmtx.Code.Split(',');
                    foreach (string p in pieceOfCode)
                    {
                        if (p[0] == to_code.CutFile.Code)
                            to_code.CutFile.Value = p.Remove(0, 1);
                        else if (p[0] == to_code.LaserParameters.Code)
                            to_code.LaserParameters.Value = p.Remove(0, 1);
                        else if (p[0] == to_code.Step.Code)
                            to_code.Step.Value = p.Remove(0, 1);
                        else if (p[0] == to_code.MediaWidth.Code)
                            to_code.MediaWidth.Value = p.Remove(0, 1);
                        else if (p[0] == to_code.WorkingMode.Code)
                            to_code.WorkingMode.Value = p.Remove(0, 1);
                        else if (p[0] == to_code.CopiesToDo.Code)
                            to_code.CopiesToDo.Value = p.Remove(0, 1);
                    }

                    // These text fields are overwritten outright, including with whatever value a
                    // field keeps when its piece was absent.
                    tbCutFile_Outlet.StringValue = to_code.CutFile.Value;
                    tbLaserParam_Outlet.StringValue = to_code.LaserParameters.Value;
                    tbStep_Outlet.StringValue = to_code.Step.Value;
                    tbMediaWidth_Outlet.StringValue = to_code.MediaWidth.Value;

                    try
                    {
                        // This turns the 1-based mode back into an index, so "2" selects item 1. A
                        // non-numeric value gives an alert, but loading continues.
                        cmbWorkingMode_Outlet.SelectItem(Convert.ToInt32(to_code.WorkingMode.Value) - 1);
                    }
                    catch (Exception)
                    {
                        ClassFunc.ShowAlert(NSAlertStyle.Warning, "", "WORKING MODE NOT VALID");
                    }

                    try
                    {
                        // Any value containing "u" counts as unlimited. In that case the copies
                        // field keeps its previous text, and only its enabled state changes.
                        if (to_code.CopiesToDo.Value.Contains("u"))
                        {
                            cbUnlimited_Outlet.State = NSCellStateValue.On;
                        }
                        else
                        {
                            tbCopies_Outlet.StringValue = to_code.CopiesToDo.Value;
                            cbUnlimited_Outlet.State = NSCellStateValue.Off;
                        }
                    }
                    catch (Exception)
                    {
                        ClassFunc.ShowAlert(NSAlertStyle.Warning, "", "COPIES TO DO NOT VALID");
                    }
                    // The copies field follows the unlimited state set above, as a click on it does.
                    cbUnlimited_Click(sender);


                    // The preview is rendered from the opened file as it is, not regenerated from
                    // the fields.
                    string preview_img_path = Path.Combine(Directory.GetCurrentDirectory(), "preview.png");

                    using (SKSvg svg = new SKSvg())
                    {
                        svg.Load(panel.Filename);
                        svg.Save(preview_img_path, SKColor.Empty, SKEncodedImageFormat.Png, 100, 10.0f, 10.0f);
                    }

                    pbPreview_Outlet.Image = new NSImage(preview_img_path);

                    // This only alerts on the first empty field. The result is ignored, so an
                    // incomplete code still loads.
                    AreSettingsTextsEmpty();
                }
            }
            catch (Exception ex)
            {
                ClassFunc.ShowAlert(NSAlertStyle.Warning, "DATAMATRIX OPEN ERROR", ex.GetType() + "\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// This validates the fields, then regenerates the scratch SVG and its preview.
        /// </summary>
        [Action("ButtonRefresh_Click:")]
        void ButtonRefresh_Click(NSObject sender)
        {
            try
            {
                if (AreSettingsTextsEmpty())
                    return;
                UpdateDatamatrix();
            }
            catch (Exception ex)
            {
                ClassFunc.ShowAlert(NSAlertStyle.Warning, "DATAMATRIX EXPORT ERROR", ex.GetType() + "\r\n" + ex.Message);
            }
        }

        [Action("cbUnlimited_Click:")]
        void cbUnlimited_Click(NSObject sender)
        {
            tbCopies_Outlet.Enabled = !(cbUnlimited_Outlet.State == NSCellStateValue.On);
        }

        /// <summary>
        /// Each outlet is disposed and then set to null. The null checks make repeat calls
        /// harmless.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (lblType_Outlet != null) {
                lblType_Outlet.Dispose();
                lblType_Outlet = null;
            }

            if (pubType_Outlet != null) {
                pubType_Outlet.Dispose();
                pubType_Outlet = null;
            }

            if (btnExport_Outlet != null) {
                btnExport_Outlet.Dispose();
                btnExport_Outlet = null;
            }

            if (btnOpen_Outlet != null) {
                btnOpen_Outlet.Dispose();
                btnOpen_Outlet = null;
            }

            if (cbUnlimited_Outlet != null) {
                cbUnlimited_Outlet.Dispose();
                cbUnlimited_Outlet = null;
            }

            if (cmbLaserParam_Outlet != null) {
                cmbLaserParam_Outlet.Dispose();
                cmbLaserParam_Outlet = null;
            }

            if (cmbWorkingMode_Outlet != null) {
                cmbWorkingMode_Outlet.Dispose();
                cmbWorkingMode_Outlet = null;
            }

            if (lblCopies_Outlet != null) {
                lblCopies_Outlet.Dispose();
                lblCopies_Outlet = null;
            }

            if (lblCutFile_Outlet != null) {
                lblCutFile_Outlet.Dispose();
                lblCutFile_Outlet = null;
            }

            if (lblDmtxCode_Clicked != null) {
                lblDmtxCode_Clicked.Dispose();
                lblDmtxCode_Clicked = null;
            }

            if (lblLaserParam_Outlet != null) {
                lblLaserParam_Outlet.Dispose();
                lblLaserParam_Outlet = null;
            }

            if (lblMediaWidth_Outlet != null) {
                lblMediaWidth_Outlet.Dispose();
                lblMediaWidth_Outlet = null;
            }

            if (lblStep_Outlet != null) {
                lblStep_Outlet.Dispose();
                lblStep_Outlet = null;
            }

            if (lblWorkingMode_Outlet != null) {
                lblWorkingMode_Outlet.Dispose();
                lblWorkingMode_Outlet = null;
            }

            if (MainForm_Outlet != null) {
                MainForm_Outlet.Dispose();
                MainForm_Outlet = null;
            }

            if (pbPreview_Outlet != null) {
                pbPreview_Outlet.Dispose();
                pbPreview_Outlet = null;
            }

            if (tbCopies_Outlet != null) {
                tbCopies_Outlet.Dispose();
                tbCopies_Outlet = null;
            }

            if (tbCutFile_Outlet != null) {
                tbCutFile_Outlet.Dispose();
                tbCutFile_Outlet = null;
            }

            if (tbLaserParam_Outlet != null) {
                tbLaserParam_Outlet.Dispose();
                tbLaserParam_Outlet = null;
            }

            if (tbLaserParametersFile_Outlet != null) {
                tbLaserParametersFile_Outlet.Dispose();
                tbLaserParametersFile_Outlet = null;
            }

            if (tbMediaWidth_Outlet != null) {
                tbMediaWidth_Outlet.Dispose();
                tbMediaWidth_Outlet = null;
            }

            if (tbMediaWidthFormatter_Outlet != null) {
                tbMediaWidthFormatter_Outlet.Dispose();
                tbMediaWidthFormatter_Outlet = null;
            }

            if (tbStep_Outlet != null) {
                tbStep_Outlet.Dispose();
                tbStep_Outlet = null;
            }

            if (tbStepFormatter_Outlet != null) {
                tbStepFormatter_Outlet.Dispose();
                tbStepFormatter_Outlet = null;
            }
        }
    }


    /// <summary>
    /// These helpers are shared by the controller and the preferences view.
    /// </summary>
    public static class ClassFunc
    {
        /// <summary>
        /// This blocks until the user dismisses the alert. The message text is the bold heading,
        /// and the informative text appears beneath it.
        /// </summary>
        public static void ShowAlert(NSAlertStyle f_AlertStyle, string f_MessageText, string f_InformativeText)
        {
            NSAlert alert = new NSAlert
            {
                AlertStyle = f_AlertStyle,
                MessageText = f_MessageText,
                InformativeText = f_InformativeText
            };

            alert.RunModal();
        }

        /// <summary>
        /// This truncates the file and writes all five settings as prefix-plus-value lines. For
        /// example, a DPI of 96 becomes DpiParam_string followed by "96". Every caller passes the
        /// current value of each setting, so nothing is lost. This method does not catch failures;
        /// they reach the caller.
        /// </summary>
        public static void SetAdvancedSettings(string f_selected_language, int f_DPI, string f_laser_config_folder, string f_cut_file_folder, string f_svg_folder)
        {
            using (StreamWriter writer = new StreamWriter(GlobalVar.saved_settings_path, false))
            {
                writer.WriteLine(GlobalVar.LanguageParam_string + f_selected_language);
                writer.WriteLine(GlobalVar.DpiParam_string + f_DPI.ToString());
                writer.WriteLine(GlobalVar.LaserConfigFolder_string + f_laser_config_folder);
                writer.WriteLine(GlobalVar.CutFileFolder_string + f_cut_file_folder);
                writer.WriteLine(GlobalVar.SvgFolder_string + f_svg_folder);
                writer.Close();
            }
        }
    }
}
