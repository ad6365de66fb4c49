/*
 * Implements a three-step WPF window that copies #define values from a source config file into a
 * target config file. Each press of the main button advances a state machine: pick the input, pick
 * the output, then run the transfer and return to the start. The transfer rewrites the target line
 * by line into a temp file next to it. For every target #define, it looks up the same name in the
 * input and adopts that value, checked against any [min:max] range and padded or trimmed to the
 * range's decimal places. Then it can back up the target to .bak and replaces it with the temp
 * file. Mouse-enter and mouse-leave handlers share one saved status string, so hover hints can be
 * shown and the real status restored.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;

namespace ReShade_Assistant
{
    /// <summary>
    /// Interaktionslogik für TransModWindow.xaml
    /// </summary>
    public partial class TransModWindow : Window
    {
        /// <summary>
        /// Colour registered as a dependency property so it takes part in WPF binding and change
        /// notification. This default, and those of the four siblings, only holds until the
        /// constructor assigns the caller's colour.
        /// </summary>
        public static readonly DependencyProperty c00 = DependencyProperty.Register("_c00", typeof(Color), typeof(TransModWindow),
new FrameworkPropertyMetadata(Color.FromArgb(255, 215, 214, 211)));

        /// <summary>
        /// CLR wrapper that routes reads and writes through GetValue and SetValue, so setting it in
        /// the constructor notifies anything observing the dependency property.
        /// </summary>
        public Color _c00
        {
            get { return (Color)GetValue(c00); }
            set { SetValue(c00, value); }
        }

        public static readonly DependencyProperty c01 = DependencyProperty.Register("_c01", typeof(Color), typeof(TransModWindow),
new FrameworkPropertyMetadata(Color.FromArgb(255, 215, 214, 211)));

        public Color _c01
        {
            get { return (Color)GetValue(c01); }
            set { SetValue(c01, value); }
        }

        public static readonly DependencyProperty c02 = DependencyProperty.Register("_c02", typeof(Color), typeof(TransModWindow),
new FrameworkPropertyMetadata(Color.FromRgb(223, 222, 219)));

        public Color _c02
        {
            get { return (Color)GetValue(c02); }
            set { SetValue(c02, value); }
        }

        /// <summary>
        /// Unlike the other four colours, this default is a dark tone rather than a light grey.
        /// </summary>
        public static readonly DependencyProperty c03 = DependencyProperty.Register("_c03", typeof(Color), typeof(TransModWindow),
new FrameworkPropertyMetadata(Color.FromRgb(53, 17, 94)));

        public Color _c03
        {
            get { return (Color)GetValue(c03); }
            set { SetValue(c03, value); }
        }

        public static readonly DependencyProperty c04 = DependencyProperty.Register("_c04", typeof(Color), typeof(TransModWindow),
new FrameworkPropertyMetadata(Color.FromArgb(255, 215, 214, 211)));

        public Color _c04
        {
            get { return (Color)GetValue(c04); }
            set { SetValue(c04, value); }
        }

        /// <summary>
        /// Steps of the main button. Each transfer click goes openInput, then openOutput, then
        /// transfer, and back to openInput. The field starts at openInput because that is the
        /// enum's zero value.
        /// </summary>
        private enum statusEnum { openInput, openOutput, transfer };

        /// <summary>
        /// Paths and results of one transfer run. It is kept as a field and changed in place
        /// through transMeta, so assignments persist between clicks.
        /// </summary>
        private struct transStruct
        {
            public string inFullPath;
            public string inFileName;
            public string outFullPath;
            public string outFileName;
            /// <summary>
            /// Intermediate file written by transferExe in the output file's folder, then copied
            /// over the output and deleted.
            /// </summary>
            public string tempFullPath;
            public string tempFileName;
            /// <summary>
            /// Backup location: the output path with its extension replaced by .bak.
            /// </summary>
            public string bakFullPath;
            public string bakFileName;
            /// <summary>
            /// Counters reset at the start of every transferExe run. matchCount counts target
            /// #defines that got an input value, noMatchCount those that did not, and shaderCount
            /// the matched names starting with USE_.
            /// </summary>
            public int matchCount;
            public int noMatchCount;
            public int shaderCount;
            /// <summary>
            /// Text appended to unresolved lines. It is the tab-prefixed marker when Debug is
            /// checked and empty otherwise.
            /// </summary>
            public string debugMessage;

        }

        private statusEnum status;
        /// <summary>
        /// Coarse progress: 10 after the input is chosen, 20 after the output, 100 after a
        /// successful transfer. The editor handlers use 100 to allow opening files after a finished
        /// run.
        /// </summary>
        private int progress;
        private Brush statusTextBrush;
        /// <summary>
        /// Last real status text. Hover handlers save lStatus into it and restore from it, and
        /// every status change also writes it so a mouse-leave does not bring back an outdated
        /// message.
        /// </summary>
        private string statusText;
        private transStruct transMeta;
        /// <summary>
        /// Takes the five theme colours from the caller and stores them in the dependency
        /// properties.
        /// </summary>
        public TransModWindow(Color _c0, Color _c1, Color _c2, Color _c3, Color _c4)
        {
            // Runs before the colour assignments, so while the XAML loads the registered defaults
            // are in effect.
            InitializeComponent();

            _c00 = _c0;
            _c01 = _c1;
            _c02 = _c2;
            _c03 = _c3;
            _c04 = _c4;

        }

        private void close_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Toggles always-on-top and swaps the button glyph and alignment to show the current mode.
        /// </summary>
        private void floater_MouseDown(object sender, MouseButtonEventArgs e)
        {

            if (Topmost)
            {
                Topmost = false;
                floater.Content = " ⍊ ";
                floater.VerticalAlignment = VerticalAlignment.Top;
            }
            else
            {
                Topmost = true;
                floater.Content = " ⍑ ";
                floater.VerticalAlignment = VerticalAlignment.Bottom;
            }
        }

        /// <summary>
        /// Runs one step of the state machine per click. A cancelled dialog leaves status
        /// unchanged, so the same step is offered again.
        /// </summary>
        private void bTransfer_Click(object sender, RoutedEventArgs e)
        {
            if (status == statusEnum.openInput)
            {
                OpenFileDialog of = new OpenFileDialog();
                of.Filter = "Cfg Source|*.cfg;*.txt";

                // ShowDialog returns a nullable bool, which is cast here; only an explicit OK
                // advances the step.
                if ((bool)of.ShowDialog())
                {
                    transMeta.inFullPath = of.FileName;
                    transMeta.inFileName = System.IO.Path.GetFileName(of.FileName);

                    lInputFile.Text = transMeta.inFileName + " ✓";
                    lInputFile.TextDecorations = System.Windows.TextDecorations.Underline;

                    // Choosing a new input starts a fresh run, so the output and backup labels go
                    // back to their placeholder texts, which the hover handlers test for.
                    lOutputFile.Text = "OutputFile";
                    lOutputFile.TextDecorations = null;

                    lBackupFile.Text = "BackupFile";
                    lBackupFile.TextDecorations = null;

                    bTransfer.Content = "SelectOutput";
                    status = statusEnum.openOutput;
                    lStatus.Text = "Status: Select Output File";
                    // Keeps the saved status in step with the label, because this click happens
                    // while the mouse is over the button and its MouseLeave restores statusText.
                    statusText = lStatus.Text;
                    progress = 10;
                }
            }
            else if (status == statusEnum.openOutput)
            {
                OpenFileDialog of = new OpenFileDialog();
                of.Filter = "Cfg Target|*.cfg;*.txt";

                if ((bool)of.ShowDialog())
                {
                    transMeta.outFullPath = of.FileName;
                    transMeta.outFileName = System.IO.Path.GetFileName(of.FileName);
                    // For example, an output of C:\g\a.cfg gives C:\g\TransMod.temp and, on the
                    // next line, C:\g\a.bak.
                    transMeta.tempFullPath = System.IO.Path.GetDirectoryName(of.FileName) + "\\TransMod.temp";
                    transMeta.tempFileName = "TransMod.temp";
                    transMeta.bakFullPath = System.IO.Path.GetDirectoryName(of.FileName) + "\\" + System.IO.Path.GetFileNameWithoutExtension(of.FileName) + ".bak";
                    transMeta.bakFileName = System.IO.Path.GetFileNameWithoutExtension(of.FileName) + ".bak";

                    lOutputFile.Text = transMeta.outFileName + " ✓";
                    lOutputFile.TextDecorations = System.Windows.TextDecorations.Underline;

                    bTransfer.Content = "Transfer";
                    status = statusEnum.transfer;
                    lStatus.Text = "Status: Transfer File Content";
                    statusText = lStatus.Text;
                    progress = 20;
                }
            }
            else if (status == statusEnum.transfer)
            {
                // The backup label is marked before the transfer runs, whatever its outcome.
                if ((bool)cBackup.IsChecked)
                {
                    lBackupFile.Text = transMeta.bakFileName + " ✓";
                    lBackupFile.TextDecorations = System.Windows.TextDecorations.Underline;
                }

                bTransfer.Content = "SelectInput";
                // Reset before transferExe, so even after a failure the next click starts again
                // with choosing the input.
                status = statusEnum.openInput;

                if (transferExe())
                {
                    // Variables are derived as matches minus shaders: 12 matches with 4 USE_ names
                    // shows Shader ~ 4 and Variables ~ 8.
                    lStatus.Text = "Status: Resolved - " + transMeta.matchCount + " (Shader ~ " + transMeta.shaderCount + " ; Variables ~ " + (transMeta.matchCount - transMeta.shaderCount) + ") ; Unresolved - " + transMeta.noMatchCount;
                    statusText = lStatus.Text;
                    progress = 100;

                    try
                    {
                        // The backup is copied from the untouched output before the temp file
                        // overwrites it. Reversing the two copies would back up the new content.
                        if ((bool)cBackup.IsChecked)
                        {
                            System.IO.File.Copy(transMeta.outFullPath, transMeta.bakFullPath, true);
                        }

                        // Copy, thereby overwriting, and close file after beeing done
                        System.IO.File.Copy(transMeta.tempFullPath, transMeta.outFullPath, true);

                        // Clean up stuff
                        System.IO.File.Delete(transMeta.tempFullPath);
                    }
                    catch (Exception exp)
                    {
                        // A copy or delete failure replaces the summary, although progress has
                        // already been set to 100.
                        lStatus.Text = "Status: Transfer Failed due to \"" + exp.Message + "\" Please Try Again!";
                        statusText = lStatus.Text;
                    }
                }
            }
        }


        /// <summary>
        /// Opens the input in Notepad once an input has been chosen (openOutput or transfer) or
        /// after a finished run. Any start failure is swallowed.
        /// </summary>
        private void InputFileEditorDialog(object sender, MouseButtonEventArgs e)
        {
            if (status == statusEnum.transfer || status == statusEnum.openOutput || progress == 100)
            {
                try
                {
                    // The path is wrapped in quotes so paths with spaces reach Notepad as one
                    // argument.
                    Process.Start("notepad.exe", "\"" + transMeta.inFullPath + "\"");
                }
                catch { }
            }
        }

        /// <summary>
        /// Allowed only once an output has been chosen (transfer step) or after a finished run.
        /// </summary>
        private void OutputFileEditorDialog(object sender, MouseButtonEventArgs e)
        {
            if (status == statusEnum.transfer || progress == 100)
            {
                try
                {
                    Process.Start("notepad.exe", "\"" + transMeta.outFullPath + "\"");
                }
                catch { }
            }
        }

        /// <summary>
        /// Also requires Backup to be checked, since otherwise no .bak path is expected to hold a
        /// copy.
        /// </summary>
        private void BackupFileEditorDialog(object sender, MouseButtonEventArgs e)
        {
            if ((status == statusEnum.transfer || progress == 100) && (bool)cBackup.IsChecked)
            {

                try
                {
                    Process.Start("notepad.exe", "\"" + transMeta.bakFullPath + "\"");
                }
                catch { }
            }
        }

        private void cBackup_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Unchecking clears the backup label back to its placeholder, which also disables its
        /// hover hint.
        /// </summary>
        private void cBackup_Unchecked(object sender, RoutedEventArgs e)
        {
            lBackupFile.Text = "BackupFile";
            lBackupFile.TextDecorations = null;
        }

        private void cDebug_Unchecked(object sender, RoutedEventArgs e)
        {

        }

        private void cDebug_Checked(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Builds the temp file from the output file, substituting input values. It returns false
        /// and writes the error to the status if any exception occurs. It reads the checkbox states
        /// directly, so it must run on the UI thread.
        /// </summary>
        private bool transferExe()
        {
            bool ret;

            transMeta.matchCount = 0;
            transMeta.noMatchCount = 0;
            transMeta.shaderCount = 0;

            // With Debug on, unresolved lines get the marker appended; with it off, nothing is
            // appended.
            if ((bool)cDebug.IsChecked)
            {
                transMeta.debugMessage = "\t>>- NO - TRANS - MATCH -<<";
            }
            else
            {
                transMeta.debugMessage = "";
            }

            try
            {
                // The target file is the template: every one of its lines is written to the temp
                // file, changed or not, so its layout and comments are kept.
                using (StreamWriter fw = new StreamWriter(transMeta.tempFullPath))
                using (StreamReader fr = new StreamReader(transMeta.outFullPath))        // read (override) output from there for new variables
                {
                    while (!fr.EndOfStream)
                    {
                        string fwLine = fr.ReadLine();
                        // With Debug off, markers left by earlier debug runs are removed from
                        // every line before any other handling.
                        if (!(bool)cDebug.IsChecked)
                        {
                            fwLine = fwLine.Replace(">>- NO - TRANS - MATCH -<<", "");
                        }

                        if (fwLine.StartsWith("#define"))
                        {
                            // Tabs become spaces and runs of spaces collapse to one, so
                            // "#define\tX   1" becomes "#define X 1" and Split(' ')[1] is the
                            // name, matching how input lines are normalised.
                            fwLine = Regex.Replace(Regex.Replace(fwLine, @"\t", " "), @"[ ]{2,}", " ");     // same spacing as the input lines
                            // Shows the name being processed; after a successful run the caller
                            // overwrites it with the summary.
                            lStatus.Text = fwLine.Split(' ')[1];

                            // The input file is reopened and scanned from the top for every target
                            // #define, so names can appear in any order in the two files.
                            using (StreamReader fr_i = new StreamReader(transMeta.inFullPath))     // read input from there for new variables
                            {
                                bool noMatch = true;
                                // The scan stops at the first input #define whose name matches and
                                // passes the range check.
                                while (!fr_i.EndOfStream && noMatch != false)
                                {
                                    string fr_iLine = fr_i.ReadLine();

                                    if (fr_iLine.StartsWith("#define"))
                                    {
                                        RegexOptions options = RegexOptions.None;
                                        Regex regex = new Regex(@"\t", options);
                                        fr_iLine = regex.Replace(fr_iLine, " ");

                                        regex = new Regex(@"[ ]{2,}", options);
                                        fr_iLine = regex.Replace(fr_iLine, " ");

                                        string define_i = fr_iLine.Split(' ')[1];

                                        // Names are compared whole and case-sensitively, so X and
                                        // X_2 do not match.
                                        if (define_i.CompareTo(fwLine.Split(' ')[1]) == 0)    // value contains input defines shader value
                                        {
                                            // Third token of the normalised input line: a scalar
                                            // like 0.5, or the start of a vector such as
                                            // "float3(1," when the components are separated by
                                            // spaces.
                                            string value_i = fr_iLine.Split(' ')[2];

                                            string[] values;
                                            int len;
                                            string definition;

                                            // Treated as a vector only when the token starts with
                                            // float and contains "(" and ",", and the line has a
                                            // ")". A one-component float1(...) stays a single
                                            // value.
                                            if (value_i.StartsWith("float") && value_i.Contains("(")
                                                && fr_iLine.Contains(")")
                                                && value_i.Contains(","))
                                            {
                                                // The whole bracket content is taken from the full
                                                // line with spaces removed: "float3(1, 0.5, 2)"
                                                // becomes "float3(1,0.5,2)" and values becomes
                                                // {"1","0.5","2"}.
                                                value_i = value_i.Split('(')[0]
                                                    + "("
                                                     + fr_iLine.Split('(')[1].Split(')')[0].Replace(" ", "")
                                                    + ")";
                                                string x = value_i.Split('(')[1];

                                                x = x.Split(')')[0];
                                                values = x.Split(',');
                                            }
                                            else
                                            {
                                                values = new string[] { value_i };
                                            }

                                            // The prefix is rebuilt from the component count, so
                                            // three components always give "float3(".
                                            if (values.Length > 1)
                                            {
                                                value_i = "float" + values.Length + "(";
                                            }
                                            else
                                            {
                                                value_i = "";
                                            }

                                            // Counts down so a comma follows every component but
                                            // the last.
                                            len = values.Length;

                                            bool limitBroken = false;

                                            foreach (string v in values)
                                            {
                                                value_i += v;

                                                // check if shader is range shader / if shader value is slider range
                                                if (fwLine.Split(' ').Length > 3 && fwLine.Split(' ')[3].Contains(':'))
                                                {
                                                    // check if limits in edited section are kept
                                                    string left = fwLine.Split('[')[1].Split(':')[0];
                                                    // With a range comment such as //[0.0:1.0] as the
                                                    // fourth token, left is "0.0" (between '[' and ':')
                                                    // and right is "1.0" (between ':' and the first
                                                    // ']').
                                                    string right = fwLine.Split(']')[0].Split(':')[1];

                                                    float f;
                                                    // Every component must parse with the invariant
                                                    // culture, so "0,5" is not read as one half.
                                                    if (float.TryParse(v, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture, out f))      // check if it's a numeric value
                                                    {
                                                        if (float.Parse(v, CultureInfo.InvariantCulture) >= float.Parse(left, CultureInfo.InvariantCulture)
                                                            && float.Parse(v, CultureInfo.InvariantCulture) <= float.Parse(right, CultureInfo.InvariantCulture))
                                                        {

                                                        }
                                                        else
                                                        {
                                                            // A component outside [left, right] rejects this
                                                            // input value as a whole.
                                                            limitBroken = true;
                                                            break;
                                                        }
                                                    }
                                                    else    // it's not a numeric value
                                                    {
                                                        limitBroken = true;
                                                        break;
                                                    }

                                                    // correct extended digits
                                                    int rightExtLen = right.Contains('.') == true ? right.Split('.')[1].Length : 0; // get count of digits after floating point
                                                    int actExtLen = v.Contains('.') == true ? v.Split('.')[1].Length : 0;  // get count of digits after floating point
                                                    // Matches the decimal places of the upper bound.
                                                    // With right "1.000" and v "0.5", correct is 2,
                                                    // giving "0.500"; v "1" gets "." then "000".
                                                    int correct = rightExtLen - actExtLen;

                                                    if (correct > 0)
                                                    {
                                                        if (!v.Contains('.'))
                                                        {
                                                            value_i += ".";     // append the floating point
                                                        }
                                                        for (int i = 0; i < correct; i++)
                                                        {
                                                            value_i += "0";     // append additional 0s
                                                        }
                                                    }
                                                    else if (correct < 0)
                                                    {
                                                        // A negative difference trims the just-appended
                                                        // component: v "0.12345" with right "1.00" has
                                                        // correct -3 and becomes "0.12".
                                                        value_i = value_i.Substring(0, value_i.Length + correct);    // cut off additional digits
                                                    }
                                                }

                                                // Last component: vectors get the closing ")",
                                                // scalars get nothing.
                                                if (len > 1)
                                                {
                                                    value_i += ",";
                                                    len--;
                                                }
                                                else
                                                {
                                                    if (values.Length > 1)
                                                    {
                                                        value_i += ")";
                                                    }
                                                }
                                            }

                                            // This break leaves the input scan with noMatch still
                                            // true, so the target line is written unchanged, apart
                                            // from any marker, and counted as unresolved.
                                            if (limitBroken)
                                            {
                                                break;  // Check next match
                                            }

                                            // Everything before the first '/', i.e. the #define
                                            // without its trailing comment.
                                            definition = fwLine.Split('/')[0];
                                            // Only that prefix is replaced, so "#define X 0.2
                                            // //[0.0:1.0]" with input value 0.5 becomes "#define X
                                            // 0.5 //[0.0:1.0]", keeping the range comment.
                                            fwLine = fwLine.Replace(definition, "#define " + definition.Split(' ')[1] + " " + value_i + " ");
                                            fw.WriteLine(fwLine);

                                            noMatch = false;

                                            transMeta.matchCount++;

                                            // Matched names starting with USE_ are counted as
                                            // shaders, the rest as variables in the caller's
                                            // summary.
                                            if (fr_iLine.Split(' ')[1].StartsWith("USE_"))
                                            {
                                                transMeta.shaderCount++;
                                            }

                                        }
                                    }
                                }
                                // Either no input #define had this name or its value failed the
                                // range check.
                                if (noMatch)
                                {
                                    fw.WriteLine(fwLine + transMeta.debugMessage);
                                    transMeta.noMatchCount++;
                                }
                            }
                        }
                        else
                        {
                            // Lines that are not #defines pass through unchanged, apart from the
                            // marker removal above.
                            fw.WriteLine(fwLine);
                        }
                    }
                }
                ret = true;
            }
            catch (Exception exp)
            {
                // The temp file may be partly written; the caller skips the copy step because this
                // returns false.
                lStatus.Text = "Status: Transfer Failed due to \"" + exp.Message + "\" Please Try Again!";
                statusText = lStatus.Text;
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Hover hint pattern used by all the MouseEnter handlers below: save the current status,
        /// show a hint; MouseLeave writes the saved text back.
        /// </summary>
        private void cDebug_MouseEnter(object sender, MouseEventArgs e)
        {
            statusText = lStatus.Text;
            lStatus.Text = "Adds \">>- NO - TRANS - MATCH -<<\" comment to unresolved shader/variables";
        }

        private void cDebug_MouseLeave(object sender, MouseEventArgs e)
        {
            lStatus.Text = statusText;
        }

        private void cBackup_MouseEnter(object sender, MouseEventArgs e)
        {
            statusText = lStatus.Text;
            lStatus.Text = "Backs up the .cfg file to .bak before applying the transformation";
        }

        private void cBackup_MouseLeave(object sender, MouseEventArgs e)
        {
            lStatus.Text = statusText;
        }

        /// <summary>
        /// The hint depends on whether the last run finished, which is what progress 100 records.
        /// </summary>
        private void bTransfer_MouseEnter(object sender, MouseEventArgs e)
        {
            statusText = lStatus.Text;

            if (progress < 100)
            {
                lStatus.Text = "Press to continue the transformation process";
            }
            else
            {
                lStatus.Text = "Press to beginn new transformation process";
            }
        }

        private void bTransfer_MouseLeave(object sender, MouseEventArgs e)
        {
            lStatus.Text = statusText;
        }

        private void lInputFile_MouseEnter(object sender, MouseEventArgs e)
        {
            statusText = lStatus.Text;

            // No hint while the label still shows its placeholder, i.e. before a file is chosen.
            if (lInputFile.Text.CompareTo("InputFile") != 0)
            {
                lStatus.Text = "Press to open the input file in an editor";
            }
        }

        private void lInputFile_MouseLeave(object sender, MouseEventArgs e)
        {
            lStatus.Text = statusText;
        }

        private void lOutputFile_MouseEnter(object sender, MouseEventArgs e)
        {
            statusText = lStatus.Text;

            // Same check for the output label, which is reset to its placeholder whenever a new
            // input is picked.
            if (lOutputFile.Text.CompareTo("OutputFile") != 0)
            {
                lStatus.Text = "Press to open the output file in an editor";
            }
        }

        private void lOutputFile_MouseLeave(object sender, MouseEventArgs e)
        {
            lStatus.Text = statusText;
        }

        private void lBackupFile_MouseEnter(object sender, MouseEventArgs e)
        {
            statusText = lStatus.Text;

            // The backup label leaves its placeholder only when a transfer runs with Backup
            // checked, and unchecking resets it.
            if (lBackupFile.Text.CompareTo("BackupFile") != 0)
            {
                lStatus.Text = "Press to open the backup file in an editor";
            }
        }

        private void lBackupFile_MouseLeave(object sender, MouseEventArgs e)
        {
            lStatus.Text = statusText;
        }
    }
}
