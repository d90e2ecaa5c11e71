/*
 * Drives the built app end to end by starting it as a child process for each run, with HOME and
 * the working folder pointing at fresh temporary folders. Commands such as type, pick, click, menu
 * and show go in on standard input. Each test then checks the printed window state and alerts, the
 * settings file, and the SVG files, which it decodes with FuncDmtx.ReadDatamatrix. A test may call
 * Run twice, and the second start sees what the first left in the same folders.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DmtxLib;
using Xunit;

namespace TaurusDatamatrixGenerator.Tests
{
    /// <summary>
    /// Each job of shared/jobs.md as a user does it: the built app in its own process, with its own home and
    /// working folders, the user's commands on its standard input.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// These fill the five text fields. With the default working mode 1 and type QR Code, they
        /// encode "Fpart1,Lsteel,S10,W300,M1,C5".
        /// </summary>
        const string Fields = "type tbCutFile_Outlet part1\ntype tbLaserParam_Outlet steel\ntype tbStep_Outlet 10\n"
            + "type tbMediaWidth_Outlet 300\ntype tbCopies_Outlet 5\n";
        readonly string home = Directory.CreateTempSubdirectory().FullName;
        readonly string work = Directory.CreateTempSubdirectory().FullName;
        /// <summary>
        /// This matches GlobalVar.saved_settings_path, because on Linux .NET takes the user profile
        /// folder from HOME, which Run sets to this test's folder.
        /// </summary>
        string SettingsPath => Path.Combine(home, ".TaurusDatamatrixGenerator.txt");
        string Settings => File.ReadAllText(SettingsPath);
        /// <summary>
        /// This is the SVG the app writes on each refresh, in its working folder.
        /// </summary>
        string Preview => Path.Combine(work, "refresh preview .svg");

        /// <summary>
        /// A newline is added so the last command is a complete line. Closing input ends the app's
        /// read loop; with endInput false, the app must quit by itself.
        /// </summary>
        string Run(string input, bool endInput = true)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "TaurusDatamatrixGenerator.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = work
            };
            start.Environment["HOME"] = home;
            using Process app = Process.Start(start);
            // Output is read before any input is written, so a full output pipe cannot stall the
            // child while the test waits.
            Task<string> output = app.StandardOutput.ReadToEndAsync();
            app.StandardInput.Write(input + "\n");
            if (endInput)
                app.StandardInput.Close();
            // A hung app fails the test after 60 seconds instead of blocking the run.
            Assert.True(app.WaitForExit(60000), "the app did not end");
            return output.Result;
        }

        [Fact]
        public void StartShowsTheMainWindowInEnglish()
        {
            string output = Run("show");
            Assert.Contains("lblCutFile_Outlet: \"Cut file\"", output);
            Assert.Contains("btnExport_Outlet: \"Export\"", output);
            Assert.StartsWith("LANGUAGE=English", Settings);
        }

        [Fact]
        public void RefreshWritesAndPreviewsTheSymbol()
        {
            string output = Run(Fields + "pick pubType_Outlet DATAMATRIX\nclick ButtonRefresh_Click:\nshow");
            // The label shows "Code: " followed by the joined text that the symbol holds.
            Assert.Contains("lblDmtxCode_Clicked: \"Code: Fpart1,Lsteel,S10,W300,M1,C5\"", output);
            Assert.Contains("pbPreview_Outlet: image " + Path.Combine(work, "preview.png"), output);
            Assert.True(File.Exists(Path.Combine(work, "preview.png")));
            ClassDatamatrixImg symbol = FuncDmtx.ReadDatamatrix(Preview);
            Assert.Equal(("DATAMATRIX", "Fpart1,Lsteel,S10,W300,M1,C5"), (symbol.TypeStr, symbol.Code));
        }

        [Fact]
        public void TheFirstEmptyFieldAlertsInTheChosenLanguageAndNothingIsWritten()
        {
            File.WriteAllText(SettingsPath, "LANGUAGE=Italiano\n");
            // A command ending in a space sets the field to empty, because Split(' ', 3) gives an
            // empty third word. Step and Copies are both emptied, but one alert is expected, for
            // Step, the earlier field.
            string output = Run(Fields + "type tbStep_Outlet \ntype tbCopies_Outlet \nclick ButtonRefresh_Click:");
            Assert.Single(Regex.Matches(output, "ALERT"));
            Assert.Contains("ALERT Critical: Il passo è vuoto | Errore", output);
            Assert.False(File.Exists(Preview));
        }

        [Fact]
        public void ExportWritesTheSvgAndRemembersItsFolder()
        {
            string path = Path.Combine(work, "out", "job.svg");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The line after the click answers the save panel with the path.
            Run(Fields + "click btnExport_Outlet\n" + path);
            Assert.Equal("QR CODE", FuncDmtx.ReadDatamatrix(path).TypeStr);
            Assert.Contains("SVG_FOLDER=file://" + Path.GetDirectoryName(path), Settings);
        }

        [Fact]
        public void CancelledPanelsChangeNothing()
        {
            Run("show");
            string before = Settings;
            // Each empty line cancels its panel. The settings file stays the same, and no file
            // appears in the working folder, not even a preview.
            string output = Run(Fields + "click btnExport_Outlet\n\nclick btnCutFileSearch_Action:\n\nshow");
            Assert.Equal(before, Settings);
            Assert.Contains("tbCutFile_Outlet: \"part1\"", output);
            Assert.Empty(Directory.GetFiles(work));
        }

        [Fact]
        public void OpenLoadsTypeFieldsAndPreviewFromTheSymbol()
        {
            string path = Path.Combine(work, "job.svg");
            // The first run exports a Data Matrix with mode 2. The second starts fresh, turns
            // Unlimited on, and then opens the file, which must turn it back off because the code
            // holds C5.
            Run(Fields + "pick cmbWorkingMode_Outlet 2\npick pubType_Outlet DATAMATRIX\nclick btnExport_Outlet\n" + path);
            string output = Run("click cbUnlimited_Outlet\nclick btnOpen_Outlet\n" + path + "\nshow");
            Assert.DoesNotContain("ALERT", output);
            Assert.Contains("pubType_Outlet: \"DATAMATRIX\"", output);
            Assert.Contains("cmbWorkingMode_Outlet: \"2\" selected 1", output);
            Assert.Contains("cbUnlimited_Outlet: \"Unlimited\" Off", output);
            // The trailing newline makes this match "5" exactly, not a value that starts with 5.
            Assert.Contains("tbCopies_Outlet: \"5\"\n", output);
            Assert.Contains("tbMediaWidth_Outlet: \"300\"", output);
            Assert.Contains("lblDmtxCode_Clicked: \"Code: Fpart1,Lsteel,S10,W300,M2,C5\"", output);
            Assert.True(File.Exists(Path.Combine(work, "preview.png")));
        }

        /// <summary>
        /// Mode "x" gives an alert with empty message text, yet copies still load. Copies "u" turns
        /// Unlimited on. The other items are left empty in the code.
        /// </summary>
        [Theory]
        [InlineData("x", "5", "ALERT Warning:  | WORKING MODE NOT VALID", "tbCopies_Outlet: \"5\"\n")]
        [InlineData("3", "u", "cmbWorkingMode_Outlet: \"3\" selected 2", "cbUnlimited_Outlet: \"Unlimited\" On")]
        public void OpenOfAnOddCodeLoadsWhatItCan(string workingMode, string copies, string shown, string alsoShown)
        {
            var code = new ClassDatamatrixParams();
            code.CutFile.Value = "part1";
            code.WorkingMode.Value = workingMode;
            code.CopiesToDo.Value = copies;
            string path = Path.Combine(work, "odd.svg");
            // The symbol is made directly through the library at 96 DPI, so the app only reads it.
            FuncDmtx.CreateDatamatrixImage("QR CODE", 96, code, FuncDmtx.TAURUS_MODEL, path);
            string output = Run("click btnOpen_Outlet\n" + path + "\nshow");
            Assert.Contains(shown, output);
            Assert.Contains(alsoShown, output);
            Assert.Contains("tbCutFile_Outlet: \"part1\"", output);
        }

        /// <summary>
        /// The field shows the file name without its extension. The remembered folder is a URI, so
        /// the space in "my cuts" becomes %20.
        /// </summary>
        [Theory]
        [InlineData("btnCutFileSearch_Action:", "[pdf, dxf]", "my cuts/part 2.dxf", "tbCutFile_Outlet: \"part 2\"", "CUT_FILE_FOLDER=")]
        [InlineData("btnLaserParamSearch_Action:", "[xml]", "params/steel.xml", "tbLaserParam_Outlet: \"steel\"", "LASER_CONFIG_FOLDER=")]
        public void PickingAFileSetsItsNameAndRemembersItsFolder(string action, string types, string file, string shown, string key)
        {
            string output = Run("click " + action + "\n" + Path.Combine(work, file) + "\nshow");
            Assert.Contains("NSOpenPanel " + types, output);
            Assert.Contains(shown, output);
            Assert.Contains(key + "file://" + Path.GetDirectoryName(Path.Combine(work, file)).Replace(" ", "%20"), Settings);
        }

        [Fact]
        public void UnlimitedDisablesCopiesAndPutsUInTheCode()
        {
            // Once Unlimited is on, the copies field is disabled and the stub refuses to type into
            // it, so the code ends in "Cu".
            string output = Run(Fields + "click cbUnlimited_Outlet\ntype tbCopies_Outlet 9\nclick ButtonRefresh_Click:\nshow");
            Assert.Contains("tbCopies_Outlet is disabled", output);
            Assert.Contains("Code: Fpart1,Lsteel,S10,W300,M1,Cu\"", output);
        }

        [Fact]
        public void PreferencesRelabelAtOnceAndSizeTheNextSymbol()
        {
            File.WriteAllText(SettingsPath, "LANGUAGE=English\nDPI=120\n");
            // Preferences opens as a second window holding the loaded values. Choosing Italiano
            // relabels the main window at once, and DPI 150 sizes the next preview. The settings
            // file is rewritten with LANGUAGE first, then DPI.
            string output = Run(Fields + "menu Preferences\nshow\npick cmbLanguage_Outlet Italiano\ntype tbDPI_Outlet 150\nshow\nclick ButtonRefresh_Click:");
            Assert.Contains("cmbLanguage_Outlet: \"English\"", output);
            Assert.Contains("tbDPI_Outlet: \"120\"", output);
            Assert.Contains("btnExport_Outlet: \"Esporta\"", output);
            Assert.Contains("viewBox=\"0 0 150 150\"", File.ReadAllText(Preview));
            Assert.StartsWith("LANGUAGE=Italiano\nDPI=150\n", Settings);
        }

        [Fact]
        public void SettingsComeBackAtTheNextStart()
        {
            Run("menu Preferences\npick cmbLanguage_Outlet Italiano\ntype tbDPI_Outlet 150\n"
                + "click btnCutFileSearch_Action:\n/a/b.pdf\nclick btnLaserParamSearch_Action:\n/c/d.xml\nclick btnOpen_Outlet\n/e/f.svg");
            string output = Run("show\nmenu Preferences\nshow\nclick btnCutFileSearch_Action:\n\nclick btnLaserParamSearch_Action:\n\nclick btnOpen_Outlet\n");
            Assert.Contains("lblStep_Outlet: \"Passo\"", output);
            Assert.Contains("tbDPI_Outlet: \"150\"", output);
            Assert.Contains("[pdf, dxf] in file:///a\n", output);
            Assert.Contains("[xml] in file:///c\n", output);
            Assert.Contains("[svg] in file:///e\n", output);
        }

        [Theory]
        [InlineData("LANGUAGE=Italiano\nDPI=abc\n", "ALERT Warning: ADVANCED SETTINGS STARTUP FAILED: System.FormatException")]
        [InlineData("LANGUAGE=Klingon\n", "ALERT Warning: COULD NOT SET LANGUAGE")]
        public void ABadSettingsFileAlertsAndKeepsTheDefaults(string file, string alert)
        {
            File.WriteAllText(SettingsPath, file);
            string output = Run(Fields + "click ButtonRefresh_Click:");
            Assert.Contains(alert, output);
            Assert.Contains("viewBox=\"0 0 96 96\"", File.ReadAllText(Preview));
        }

        [Fact]
        public void ReopenFromTheDockBringsTheMainWindowBack()
        {
            // After close, the first show prints no window. The single "window" line must
            // therefore come from the show after reopen.
            string output = Run("close\nshow\nreopen\nshow");
            Assert.Single(Regex.Matches(output, "window TaurusDatamatrixGenerator"));
        }

        [Fact]
        public void QuitEndsTheApp()
        {
            // Input is left open, so the app can end only through the Quit item, and the show
            // after it must never run.
            Assert.DoesNotContain("window", Run("menu Quit\nshow", endInput: false));
        }
    }
}
