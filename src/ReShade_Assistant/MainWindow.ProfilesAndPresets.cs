/*
 * Builds the assistant's main window and keeps its lists of application profiles, presets and
 * shaders in step with folders and text files on disk. The constructor reads "ReShade
 * Assistant.ini" once for software rendering, builds the UI, and then loads profiles from
 * ReShade\Profiles and settings plus preset names through initialize_assistant. Picking a profile
 * selects its preset. Picking a preset runs load_shader, which parses Pipeline.cfg and the
 * preset's other .cfg files into shaderList and rebuilds the Pipeline list from it. Add, update
 * and remove handlers put the window into a confirm state through the shared state field, so save
 * and reset act as Confirm and Cancel until the action ends. shaderList, state, newAppProfile and
 * preset_folder_location are shared between these handlers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Threading;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace ReShade_Assistant
{
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Float dependency property registered under the name "_s00", with a default of 0.5.
        /// </summary>
        public static readonly DependencyProperty s00 = DependencyProperty.Register("_s00", typeof(float), typeof(MainWindow),
new FrameworkPropertyMetadata(0.5f));
        /// <summary>
        /// The five color properties default to the same RGB triples that the constructor writes
        /// into the c0R..c4B sliders, so the properties and sliders agree before any settings are
        /// loaded. For example, c00 defaults to (219, 216, 215) and c0R/c0G/c0B start at
        /// 219/216/215.
        /// </summary>
        public static readonly DependencyProperty c00 = DependencyProperty.Register("_c00", typeof(System.Windows.Media.Color), typeof(MainWindow),
new FrameworkPropertyMetadata(System.Windows.Media.Color.FromRgb(219, 216, 215)));
        public static readonly DependencyProperty c01 = DependencyProperty.Register("_c01", typeof(System.Windows.Media.Color), typeof(MainWindow),
new FrameworkPropertyMetadata(System.Windows.Media.Color.FromRgb(227, 224, 223)));
        public static readonly DependencyProperty c02 = DependencyProperty.Register("_c02", typeof(System.Windows.Media.Color), typeof(MainWindow),
new FrameworkPropertyMetadata(System.Windows.Media.Color.FromRgb(64, 17, 27)));
        public static readonly DependencyProperty c03 = DependencyProperty.Register("_c03", typeof(System.Windows.Media.Color), typeof(MainWindow),
new FrameworkPropertyMetadata(System.Windows.Media.Color.FromRgb(215, 174, 171)));
        public static readonly DependencyProperty c04 = DependencyProperty.Register("_c04", typeof(System.Windows.Media.Color), typeof(MainWindow),
new FrameworkPropertyMetadata(System.Windows.Media.Color.FromRgb(188, 167, 174)));

        /// <summary>
        /// CLR wrappers only forward to GetValue/SetValue. WPF bindings and animations on these
        /// properties go straight to the dependency property and do not call these accessors, so
        /// extra logic placed here would be skipped by them.
        /// </summary>
        public float _s00
        {
            get { return (float)GetValue(s00); }
            set { SetValue(s00, value); }
        }
        public System.Windows.Media.Color _c00
        {
            get { return (System.Windows.Media.Color)GetValue(c00); }
            set { SetValue(c00, value); }
        }
        public System.Windows.Media.Color _c01
        {
            get { return (System.Windows.Media.Color)GetValue(c01); }
            set { SetValue(c01, value); }
        }
        public System.Windows.Media.Color _c02
        {
            get { return (System.Windows.Media.Color)GetValue(c02); }
            set { SetValue(c02, value); }
        }
        public System.Windows.Media.Color _c03
        {
            get { return (System.Windows.Media.Color)GetValue(c03); }
            set { SetValue(c03, value); }
        }
        public System.Windows.Media.Color _c04
        {
            get { return (System.Windows.Media.Color)GetValue(c04); }
            set { SetValue(c04, value); }
        }

        /// <summary>
        /// Startup order matters: the render mode is set before InitializeComponent, settings and
        /// profiles are loaded before the layout and tutorial checks, and firstExe is read before
        /// it is cleared.
        /// </summary>
        public MainWindow()
        {
            // Changes the default IsTabStop for every Control in the process, so Tab key focus
            // skips controls that do not set it themselves. WPF allows metadata for a given type
            // to be overridden only once.
            Control.IsTabStopProperty.OverrideMetadata(
            typeof(Control),
            new FrameworkPropertyMetadata(false));

            // Scans every line of the settings file for "SoftRender:true" and sets the process
            // render mode before any window content is created. A missing or unreadable file is
            // ignored, and rendering stays hardware-accelerated.
            try { using (StreamReader sr = new StreamReader("ReShade Assistant.ini"))
                {
                    while (!sr.EndOfStream)
                    {
                        // software rendering only (might not be required by user)
                        if (sr.ReadLine().Contains("SoftRender:true"))
                            RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
                    }
                }
            } catch
            {

            }

            // Creates the named XAML controls. Everything below relies on them existing.
            InitializeComponent();

            // start default colors
            c0R.Value = 219; c0G.Value = 216; c0B.Value = 215; c1R.Value = 227; c1G.Value = 224; c1B.Value = 223;
            // The slider values here are only startup defaults. load_app_presets overwrites them
            // from the settings file if that file parses.
            c2R.Value = 64; c2G.Value = 17; c2B.Value = 27; c3R.Value = 215; c3G.Value = 174; c3B.Value = 171;
            c4R.Value = 188; c4G.Value = 167; c4B.Value = 174;

            // Starts idle, so the hover texts of save and reset describe saving and resetting
            // rather than confirming and cancelling.
            stateChanger(states.idle);

            // From here on, a profile selection loads its globals and selects its preset.
            app_profiles.SelectionChanged += new SelectionChangedEventHandler(app_profiles_SelectionChanged);
            // Profiles are loaded first, then settings and preset names. Reading the settings also
            // sets firstExe, which the first-run check below depends on.
            initialize_assistant();

            contextMenuDummy.Visibility = Visibility.Collapsed;

            customizationChange();  // placed ahead of EULA generation, so it does not blur EULA.txt window

            bottomBorder.CornerRadius = new CornerRadius(0);
            window_border.Padding = new Thickness(0, 0, 0, 0);

            // filler layout if application is launch for the first time
            if (firstExe && File.Exists("EULA.txt")) 
            {
                // The first column gets 1.0 star and the six others 0.1 star each, for 1.6 stars
                // in all. The first column therefore takes 1 / 1.6 = 62.5% of the width, and each
                // of the others takes 6.25%.
                ColumnDefinition col_0 = new ColumnDefinition(), col_1 = new ColumnDefinition(), col_2 = new ColumnDefinition(), col_3 = new ColumnDefinition(), col_4 = new ColumnDefinition(), col_5 = new ColumnDefinition(), col_6 = new ColumnDefinition();
                col_0.Width = new GridLength(1.0, GridUnitType.Star); col_1.Width = new GridLength(0.1, GridUnitType.Star); col_2.Width = new GridLength(0.1, GridUnitType.Star);
                col_3.Width = new GridLength(0.1, GridUnitType.Star); col_4.Width = new GridLength(0.1, GridUnitType.Star); col_5.Width = new GridLength(0.1, GridUnitType.Star);
                col_6.Width = new GridLength(0.1, GridUnitType.Star);

                // Focus moves to dock_0 for the first-run layout. It stays 0, so the presets
                // tutorial check below hides that tutorial.
                dock_focus = 0;
                dockPosChange(new List<DockPanel> { dock_0, dock_1, dock_2, dock_3, dock_4, dock_5, dock_6 }, dock_focus);
                MainGrid.ColumnDefinitions.Clear();
                MainGrid.ColumnDefinitions.Add(col_0); MainGrid.ColumnDefinitions.Add(col_1); MainGrid.ColumnDefinitions.Add(col_2); MainGrid.ColumnDefinitions.Add(col_3); MainGrid.ColumnDefinitions.Add(col_4); MainGrid.ColumnDefinitions.Add(col_5);
                MainGrid.ColumnDefinitions.Add(col_6);

                // Opens the file through the shell with whatever program is associated with .txt
                // files.
                Process.Start(".\\EULA.txt"); // display EULA
            }
            // Cleared right after the check, so the first-run layout is applied at most once per
            // start.
            firstExe = false;
            // These panels stay hidden until a selection handler shows them again: dock_2 on
            // profile selection, dock_5 on preset selection, and dock_6 on Pipeline selection.
            dock_toggle(new string[] { "dock_2", "dock_5", "dock_6" }, false);

            // Fewer than two profiles (none, or a single one) counts as a fresh setup and shows
            // the profile tutorial.
            if (app_profiles.Items.Count < 2) app_profiles_tutorial.Visibility = Visibility.Visible;
            else app_profiles_tutorial.Visibility = Visibility.Hidden;
            // The presets tutorial needs both fewer than two presets and the preset dock in focus.
            if (app_presets.Items.Count < 2 && dock_focus == 4) app_presets_tutorial.Visibility = Visibility.Visible;
            else app_presets_tutorial.Visibility = Visibility.Hidden;

            // information on currently used ReShade.dll version
            info_box.Text = "Welcome to the ReShade Assistant" + Environment.NewLine;
            // The version text comes from each DLL's file version resource, and only DLLs found in
            // the working directory are listed.
            if (File.Exists("ReShade32.dll"))
                info_box.Text += "ReShade32.dll Version: " + FileVersionInfo.GetVersionInfo("ReShade32.dll").FileVersion + Environment.NewLine;
            if (File.Exists("ReShade64.dll"))
                info_box.Text += "ReShade64.dll Version: " + FileVersionInfo.GetVersionInfo("ReShade64.dll").FileVersion;
        }

        /// <summary>
        /// Profiles are loaded before presets. Both fill their lists from disk.
        /// </summary>
        private void initialize_assistant() // first loading of assistant
        { 
            load_app_profiles(); load_app_presets(); 
        }

        /// <summary>
        /// Rebuilds the profile list from one Profile.ini per subfolder. Each key fills a fixed
        /// slot of the six-element attribute array: 0 path, 1 name, 2 DLL, 3 module, 4 preset, 5
        /// display name. Empty strings are passed for the slots a line does not set.
        /// </summary>
        private void load_app_profiles()    // load all app profiles
        {
            // If the profiles folder is missing, it is created and the list is left as it was. Any
            // other failure is swallowed.
            try { if (Directory.Exists(".\\ReShade\\Profiles\\")) {
                app_profiles.Items.Clear();
                foreach (string dir in Directory.EnumerateDirectories(".\\ReShade\\Profiles\\"))
                {
                    // Each folder has its own try, so a missing or unreadable Profile.ini skips
                    // only that profile.
                    try { using (StreamReader sr = new StreamReader(dir + "\\Profile.ini", System.Text.Encoding.UTF8))
                        {         
                            // c counts matching key lines, not distinct keys. A profile is listed
                            // only when exactly six key lines were seen. A repeated key still adds
                            // to the count, and the later value is passed last.
                            AppProfile temp = new AppProfile(); int c = 0;
                            while (!sr.EndOfStream) 
                            {
                                string temp_str = sr.ReadLine();
                                // Each Substring length is the length of its key prefix, e.g.
                                // "ProfileName:" has 12 characters.
                                if (temp_str.StartsWith("ProfileName:")) { temp.set_attribute(new string[] { "", temp_str.Substring(12), "", "", "", "" }); c++; }
                                if (temp_str.StartsWith("ProfileModule:")) { temp.set_attribute(new string[] { "", "", "", temp_str.Substring(14), "", "" }); c++; }
                                if (temp_str.StartsWith("ProfilePath:")) { temp.set_attribute(new string[] { temp_str.Substring(12), "", "", "", "", "" }); c++; }
                                if (temp_str.StartsWith("ProfileDll:")) { temp.set_attribute(new string[] { "", "", temp_str.Substring(11), "", "", "" }); c++; }
                                if (temp_str.StartsWith("ProfilePreset:")) { temp.set_attribute(new string[] { "", "", "", "", temp_str.Substring(14), "" }); c++; }
                                if (temp_str.StartsWith("ProfileDisplay:")) { temp.set_attribute(new string[] { "", "", "", "", "", temp_str.Substring(15) }); c++; }
                            }
                            if(c==6) app_profiles.Items.Add(temp);
                            
                        } 
                    } catch { }
                }
            } else Directory.CreateDirectory(".\\ReShade\\Profiles\\"); } catch { }     
        }

        /// <summary>
        /// Reads the settings file positionally: each ReadLine expects a fixed key in a fixed
        /// order, and Substring skips that key's prefix length. A missing line, a short line or a
        /// number that does not parse throws, and control goes to the catch. Settings applied
        /// before the failing line keep their new values.
        /// </summary>
        private void load_app_presets()  // load all app presets
        {
            try
            {
                using (StreamReader sr = new StreamReader("ReShade Assistant.ini"))
                {                 
                    // Only the exact text "true" after the prefix counts as set. Any other text,
                    // including a different case, reads as false.
                    firstExe = sr.ReadLine().Substring(9).CompareTo("true") == 0;
                    softRender.IsChecked = sr.ReadLine().Substring(11).CompareTo("true") == 0;
                    // The navHelp handler is called directly so the loaded value takes effect at
                    // once.
                    navHelp.IsChecked = sr.ReadLine().Substring(15).CompareTo("true") == 0; navHelp_Checked(this, new RoutedEventArgs()); 
                    // Numeric settings are clamped to their slider ranges, e.g. a stored depth of
                    // 12 becomes 9 and a stored shadow of -0.5 becomes 0. double.Parse uses the
                    // current culture, so the decimal separator must match it.
                    navDelaySlider.Value = Math.Max(0, Math.Min(10, double.Parse(sr.ReadLine().Substring(16))));
                    autoSave.IsChecked = sr.ReadLine().Substring(9).CompareTo("true") == 0;
                    depth.Value = Math.Max(1, Math.Min(9, double.Parse(sr.ReadLine().Substring(9))));
                    trans.Value = Math.Max(0, Math.Min(2, double.Parse(sr.ReadLine().Substring(9))));
                    shadow.Value = Math.Max(0, Math.Min(1, double.Parse(sr.ReadLine().Substring(12))));
                    backlight.Value = Math.Max(0, Math.Min(1, double.Parse(sr.ReadLine().Substring(12))));
                    // Height and Width are applied without a range check.
                    Height = double.Parse(sr.ReadLine().Substring(7)); Width = double.Parse(sr.ReadLine().Substring(6));

                    // Each color line is a 3-character prefix followed by three space-separated
                    // numbers for red, green and blue. A line with fewer than three numbers
                    // throws.
                    string temp = sr.ReadLine().Substring(3);
                    c0R.Value = Convert.ToDouble(temp.Split(' ')[0]);
                    c0G.Value = Convert.ToDouble(temp.Split(' ')[1]);
                    c0B.Value = Convert.ToDouble(temp.Split(' ')[2]);
                    temp = sr.ReadLine().Substring(3);
                    c1R.Value = Convert.ToDouble(temp.Split(' ')[0]);
                    c1G.Value = Convert.ToDouble(temp.Split(' ')[1]);
                    c1B.Value = Convert.ToDouble(temp.Split(' ')[2]);
                    temp = sr.ReadLine().Substring(3);
                    c2R.Value = Convert.ToDouble(temp.Split(' ')[0]);
                    c2G.Value = Convert.ToDouble(temp.Split(' ')[1]);
                    c2B.Value = Convert.ToDouble(temp.Split(' ')[2]);
                    temp = sr.ReadLine().Substring(3);
                    c3R.Value = Convert.ToDouble(temp.Split(' ')[0]);
                    c3G.Value = Convert.ToDouble(temp.Split(' ')[1]);
                    c3B.Value = Convert.ToDouble(temp.Split(' ')[2]);
                    temp = sr.ReadLine().Substring(3);
                    c4R.Value = Convert.ToDouble(temp.Split(' ')[0]);
                    c4G.Value = Convert.ToDouble(temp.Split(' ')[1]);
                    c4B.Value = Convert.ToDouble(temp.Split(' ')[2]);
                }

                // Each preset is a subfolder of the preset folder, and its list label is the
                // folder name.
                foreach (string dir in System.IO.Directory.EnumerateDirectories(preset_folder_location))
                {
                    ListViewItem temp = new ListViewItem();
                    temp.Content = Path.GetFileName(dir);
                    app_presets.Items.Add(temp);
                }
            }
            catch
            {
                // On any settings failure the preset folder falls back to ReShade\Presets under
                // the application's base directory. Presets are listed only if that folder exists.
                preset_folder_location = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + "\\ReShade\\Presets\\";
                if (Directory.Exists(".\\ReShade\\Presets\\"))
                    foreach (string dir in System.IO.Directory.EnumerateDirectories(preset_folder_location))
                    {
                        ListViewItem temp = new ListViewItem();
                        temp.Content = Path.GetFileName(dir);
                        app_presets.Items.Add(temp);
                        navHelp_Checked(this, new RoutedEventArgs());  
                    }
            }
        }
        /// <summary>
        /// Loads a preset in three stages, each run only if the one before succeeded: read
        /// Pipeline.cfg into temporary entries, parse every other .cfg into shaderList, then
        /// rebuild Pipeline with one checkbox per shader that matches an entry. A failure writes a
        /// message to info_box and stops the later stages. The filter is still reapplied at the
        /// end.
        /// </summary>
        private void load_shader(string presetName) // load pipeline.cfg from preset
        {
            // load pipeline.cfg from preset
            bool loaded = false;
            // The variable panel is cleared first, so it never shows a shader from the previous
            // preset.
            dock_6_1.Children.Clear();
            Pipeline.Items.Clear();
            try { using (StreamReader sr = new StreamReader(preset_folder_location + presetName+@"\Pipeline.cfg"))
                {
                    while (!sr.EndOfStream)
                    {
                        CheckBox temp_check = new CheckBox();
                        // All spaces are removed before parsing. For a made-up line "X(A,B)", the
                        // part before the first ')' is "X(A,B" and its second comma field is "B".
                        // The part after the first '(' is "A,B)" and its first comma field is "A".
                        // The label becomes "B - A". A line without '(' or ',' throws, and the
                        // whole load stops.
                        temp_check.Content = sr.ReadLine().Replace(" ", "");
                        temp_check.Content = temp_check.Content.ToString().Split(')')[0].Split(',')[1] + " - " + temp_check.Content.ToString().Split('(')[1].Split(',')[0];
                        Pipeline.Items.Add(temp_check);
                    }
                }
                loaded = true;
            }
            catch { info_box.Text = "Cannot read from Pipeline.cfg in "+ preset_folder_location + presetName; loaded = false; }

            // catch all possible preset-shader-files
            if (loaded) { try
                {
                    // Reset so that a failure while parsing the shader files blocks the pipeline
                    // build.
                    loaded = false;
                    shaderList.Clear();
                    // Every .cfg in the preset folder except Pipeline.cfg is read as a shader
                    // suite. The name comparison is exact, including case.
                    foreach (string file in System.IO.Directory.EnumerateFiles(preset_folder_location + presetName,"*.cfg"))
                        if (Path.GetFileName(file).CompareTo("Pipeline.cfg") != 0)
                        {
                            //setup cfg-file reader
                            StreamReader sr_file = new StreamReader(file);
                            // The using block closes the reader even when parsing throws partway
                            // through a file.
                            using (sr_file)
                            {
                                // elements all shaders shall always be read from file until EOS
                                bool initProcessed = false;
                                // The first line is read ahead. initProcessed then decides whether
                                // the loop reads a new line or reuses one already in hand.
                                string currentFileLine = sr_file.ReadLine();

                                // create common ShaderList template for each shader suite
                                while (!sr_file.EndOfStream)
                                {
                                    // When the inner loop stops at the next "#define USE_" line,
                                    // initProcessed is false. The outer loop then parses that same
                                    // line instead of skipping past it.
                                    if (initProcessed) currentFileLine = sr_file.ReadLine();
                                    initProcessed = true;
                                    
                                    // shader initialization definition
                                    RegexOptions options = RegexOptions.None;
                                    // Tabs become spaces and runs of two or more spaces collapse
                                    // to one, so the Split(' ') indexes below are stable. For
                                    // example, "#define\tUSE_X  1" becomes "#define USE_X 1".
                                    Regex regex = new Regex("\\t", options);
                                    currentFileLine = regex.Replace(currentFileLine, " ");
                                    regex = new Regex("[ ]{2,}", options);
                                    currentFileLine = regex.Replace(currentFileLine, " ");

                                    // detect USE_
                                    if (currentFileLine.StartsWith("#define USE_"))
                                    {
                                        // The suite name is the file name up to its first '.',
                                        // with "Shaders_by_" removed.
                                        string suite = Path.GetFileName(file).Split('.')[0];
                                        suite = suite.Replace("Shaders_by_","");
                                        // For a made-up line "#define USE_FOO 1 //[Bar] //-Text",
                                        // this gives name "FOO", state "1", source "Bar" and
                                        // overview "Text". A line without '[' or "//-" throws, and
                                        // the whole preset load fails.
                                        string name = currentFileLine.Split(new string[] { "USE_" }, StringSplitOptions.None)[1];
                                        name = name.Split(' ')[0];
                                        string state = currentFileLine.Split(' ')[2];
                                        string source = currentFileLine.Split('[')[1];
                                        source = source.Split(']')[0];
                                        string overview = currentFileLine.Split(new string[] { "//-"}, StringSplitOptions.None)[1];

                                        Shader temp = new Shader(suite, name, state, source, overview);
                                        
                                        // Variables get this tag until a "//>" line names a
                                        // subcategory.
                                        string temp_tag = name + " Parameters";
                                        while (!sr_file.EndOfStream)
                                        {
                                            currentFileLine = sr_file.ReadLine();
                                            regex = new Regex("\\t", options);
                                            currentFileLine = regex.Replace(currentFileLine, " ");
                                            regex = new Regex("[ ]{2,}", options);
                                            currentFileLine = regex.Replace(currentFileLine, " ");

                                            // The next shader's USE_ line ends this shader's
                                            // variables and is handed back to the outer loop.
                                            if (currentFileLine.StartsWith("#define USE_")) { initProcessed = false; break; }
                                            // The tag is the text between the first '>' and the
                                            // following '<'.
                                            if (currentFileLine.StartsWith("//>")) { temp_tag = currentFileLine.Split('>')[1]; temp_tag = temp_tag.Split('<')[0]; } // subcategory
                                            if (currentFileLine.StartsWith("#define")) // #define ... // Overview
                                            {
                                                string name_var = currentFileLine.Split(' ')[1];
                                                string default_val = currentFileLine.Split(' ')[2];
                                                string range_val = currentFileLine.Split('[')[1];
                                                range_val = range_val.Split(']')[0];
                                                string overview_var = currentFileLine.Split(new string[] { "//-" }, StringSplitOptions.None)[1];
                                                // Each variable keeps its default twice, once as the
                                                // default and once as its starting value.
                                                temp.AddVariable(new ShaderVariable(temp_tag, name_var, default_val, range_val, overview_var, default_val));
                                            }
                                        }
                                        // The shader is added only after all its variables are
                                        // collected.
                                        shaderList.Add(temp);
                                    }
                                }
                            }
                        }
                    loaded = true; 
                } catch (Exception e) { info_box.Text = "Cannot read from *.cfg in " + preset_folder_location + presetName + "due to error: " + e; loaded = false; }
            }

            // build parameters for each shader found in Pipeline.cfg
            if (loaded) { try
                {
                    // The temporary "source - suite" labels are saved, then Pipeline is cleared
                    // and refilled with real shader checkboxes in Pipeline.cfg order.
                    List<string> currentPipeline = new List<string>();
                    foreach (CheckBox entry in Pipeline.Items.SourceCollection) currentPipeline.Add(entry.Content.ToString());
                    Pipeline.Items.Clear();

                    // detect asisgned shaders and collect their data
                    foreach (string currentPipeline_entry in currentPipeline)
                    {
                        // interpret data
                        string currentPipeline_entry_source = currentPipeline_entry.Split(' ')[0];
                        // Splitting "B - A" on spaces gives "B", "-", "A", so index 0 is the
                        // source and index 2 is the suite.
                        string currentPipeline_entry_suite = currentPipeline_entry.Split(' ')[2];

                        // A pipeline entry matching no parsed shader is dropped. One matching
                        // several shaders adds a checkbox for each.
                        foreach (Shader shader in shaderList)
                            if (currentPipeline_entry_source.CompareTo(shader.GetSource()) == 0 && currentPipeline_entry_suite.CompareTo(shader.GetSuite()) == 0)
                            {   // create items accordingly

                                System.Windows.Controls.CheckBox temp_check = new CheckBox();
                                temp_check.Height = 20; temp_check.Background = MainGrid.Background; 
                                temp_check.BorderThickness = shader_filter.BorderThickness; temp_check.BorderBrush = MainGrid.Background;
                                temp_check.Content = shader.GetName() + " - " + shader.GetSuite();
                                // Any state other than "0" counts as enabled.
                                if(shader.GetState().CompareTo("0") != 0) temp_check.IsChecked = true;
                                // The handlers are attached after IsChecked is set, so building
                                // the list does not fire shader_Checked or an auto-save.
                                temp_check.Checked += new RoutedEventHandler(shader_Checked);
                                temp_check.Unchecked += new RoutedEventHandler(shader_Checked);
                                
                                Pipeline.Items.Add(temp_check);
                            }
                    }
                }
                catch (Exception e) { info_box.Text = "Cannot complete Pipeline build due to error: " + e; loaded = false; }
            }
            // Null event args are accepted here because the filter handler does not read them.
            shader_filter_TextChanged(this, null); // keep the filter on the new list
        }
        /// <summary>
        /// Shaders are matched by their "name - suite" label, and every match gets the new state:
        /// "1" when checked, "0" otherwise.
        /// </summary>
        private void shader_Checked(object sender, RoutedEventArgs e)
        {
            // update shader state
            try { foreach(Shader shader in shaderList)
                    if (((CheckBox)sender).Content.ToString().CompareTo(shader.GetName() + " - " + shader.GetSuite())==0)
                        shader.SetState((((CheckBox)sender).IsChecked == true) ? "1" : "0");
            } catch { }
            
            // With auto-save on, the state is set to confirm_saveChanges before save_Click is
            // called, so save_Click runs under that state.
            if (autoSave.IsChecked == true) { state = states.confirm_saveChanges; save_Click(sender, e); }
        }
        /// <summary>
        /// Fills dock_6_1 with the variables of every shader whose label matches the selected
        /// checkbox.
        /// </summary>
        private void Pipeline_SelectionChanged(object sender, SelectionChangedEventArgs e) // show the variables of the selected shader
        {
            // A cleared list raises this event with nothing selected.
            if (Pipeline.SelectedItem == null) return;
            foreach (Shader shader in shaderList)
                if (((CheckBox)Pipeline.SelectedItem).Content.ToString().CompareTo(shader.GetName() + " - " + shader.GetSuite()) == 0)
                    fillVariables(shader, dock_6_1);
            dock_toggle(new string[] { "dock_6" }, true);
        }
        /// <summary>
        /// The match is case-sensitive. An empty filter shows every entry, since every string
        /// contains the empty string.
        /// </summary>
        private void shader_filter_TextChanged(object sender, TextChangedEventArgs e) // show only the shaders that contain the filter
        {
            foreach (CheckBox entry in Pipeline.Items)
                entry.Visibility = entry.Content.ToString().Contains(shader_filter.Text) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// loadStatics runs first because the preset match below compares against globalPreset.
        /// </summary>
        private void app_profiles_SelectionChanged(object sender, SelectionChangedEventArgs e) // load globals and preset of the selected profile
        {
            loadStatics();
            if (app_profiles.SelectedItem != null)
                foreach (ListViewItem preset in app_presets.Items)
                    if (preset.Content.ToString().CompareTo(globalPreset) == 0) app_presets.SelectedItem = preset;
            dock_toggle(new string[] { "dock_2" }, true);
        }
        /// <summary>
        /// Builds a pending profile for the chosen executable and waits for the user to confirm.
        /// </summary>
        private void profile_add_Click(object sender, RoutedEventArgs e)
        {
            openFileDialog.Filter = "Application (*.exe)|*.exe";
            openFileDialog.FileName = "";
            if (openFileDialog.ShowDialog() != true) return;

            // ReShade64.dll is the default, and only a 32-bit executable switches it.
            string exe = openFileDialog.FileName, name = Path.GetFileNameWithoutExtension(exe), dll = "ReShade64.dll", preset = "Default";
            try { using (BinaryReader br = new BinaryReader(File.OpenRead(exe)))
                {   // PE header: machine field 0x14c is a 32-bit application
                    // Offset 0x3C of a PE file holds the offset of the "PE\0\0" signature, and the
                    // machine field follows those 4 bytes. If the stored offset is 0x80, for
                    // example, the reader seeks to 0x84.
                    br.BaseStream.Seek(0x3C, SeekOrigin.Begin); br.BaseStream.Seek(br.ReadInt32() + 4, SeekOrigin.Begin);
                    // Other machine values, such as 0x8664 for x64, keep the 64-bit DLL.
                    if (br.ReadUInt16() == 0x14c) dll = "ReShade32.dll";
                }
            } catch (Exception f) { info_box.Text = "Could not read the application " + exe + " due to the following error: " + f.Message; return; }
            // The new profile takes the selected preset, or "Default" when none is selected.
            if (app_presets.SelectedItem != null) preset = (app_presets.SelectedItem as ListViewItem).Content.ToString();

            newAppProfile = new AppProfile();
            // Slots: executable path, name, full DLL path under the application folder, module
            // (empty until confirmed), preset, and display name (initially the executable name).
            newAppProfile.set_attribute(new string[] { exe, name, Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + "\\" + dll, "", preset, name });
            // Clears the selection, so no existing profile stays selected while the new one is
            // pending.
            app_profiles.SelectedItem = null;
            d3d9.IsChecked = true;
            profile_confirm(states.confirm_addProfile);
        }
        private void profile_update_Click(object sender, RoutedEventArgs e)
        {
            // The "Default" profile, matched on its name slot, cannot be updated.
            if (app_profiles.SelectedItem == null || ((AppProfile)app_profiles.SelectedItem).get_attribute()[1].CompareTo("Default") == 0)
            { info_box.Text = "Please select an application profile other than Default to update"; return; }

            // The selected profile becomes the pending profile that the confirm step works on.
            newAppProfile = (AppProfile)app_profiles.SelectedItem;
            string module = newAppProfile.get_attribute()[3];
            // The module buttons mirror slot 3. An unrecognised module leaves all five unchecked.
            d3d8.IsChecked = module == "d3d8.dll"; d3d9.IsChecked = module == "d3d9.dll"; d3d11.IsChecked = module == "d3d11.dll"; dxgi.IsChecked = module == "dxgi.dll"; opengl.IsChecked = module == "opengl32.dll";
            profile_confirm(states.confirm_updateProfile);
        }
        /// <summary>
        /// Puts the window into a profile confirm state: module choices visible, save relabelled
        /// Confirm, reset relabelled Cancel, and only dock_3 shown.
        /// </summary>
        private void profile_confirm(states newState) // show the modules and wait for confirm or cancel
        {
            d3d8.Visibility = Visibility.Visible; d3d9.Visibility = Visibility.Visible; d3d11.Visibility = Visibility.Visible;
            dxgi.Visibility = Visibility.Visible; opengl.Visibility = Visibility.Visible;
            save.Content = "⛔ Confirm ⛔"; reset.Content = "Cancel";
            dock_toggle(null, false); dock_toggle(new string[] { "dock_3" }, true);
            stateChanger(newState);
            info_box.Text = "Choose the module that the application loads, then press confirm";
        }
        private void profile_remove_Click(object sender, RoutedEventArgs e)
        {
            // The "Default" profile cannot be removed.
            if (app_profiles.SelectedItem == null || ((AppProfile)app_profiles.SelectedItem).get_attribute()[1].CompareTo("Default") == 0)
            { info_box.Text = "Please select an application profile other than Default to remove"; return; }

            AppProfile profile = (AppProfile)app_profiles.SelectedItem;
            // Deletes the folder named by the profile's name slot, with all its contents. If
            // deletion fails, the profile stays in the list.
            try { Directory.Delete(@".\ReShade\Profiles\" + profile.get_attribute()[1], true); }
            catch (Exception f) { info_box.Text = "Application profile removal failed due to the following error: " + f.Message; return; }
            app_profiles.Items.Remove(profile);
            // The message uses the display name slot, which may differ from the folder name.
            info_box.Text = "Removed application profile \"" + profile.get_attribute()[5] + "\"";
        }

        private void app_presets_SelectionChanged(object sender, SelectionChangedEventArgs e) // load the selected preset
        {
            // Removing or clearing presets raises this event with no selection.
            if (app_presets.SelectedItem == null) return;
            load_shader((app_presets.SelectedItem as ListViewItem).Content.ToString());
            dock_toggle(new string[] { "dock_5" }, true);
        }
        /// <summary>
        /// Opens the name box with placeholder text for a new preset.
        /// </summary>
        private void preset_add_Click(object sender, RoutedEventArgs e)
        {
            preset_confirm(states.confirm_addPreset, "Preset Name");
        }
        private void preset_update_Click(object sender, RoutedEventArgs e)
        {
            // The "Default" preset cannot be renamed.
            if (app_presets.SelectedItem == null || (app_presets.SelectedItem as ListViewItem).Content.ToString().CompareTo("Default") == 0)
            { info_box.Text = "Please select a preset other than Default to rename"; return; }

            preset_confirm(states.confirm_updatePreset, (app_presets.SelectedItem as ListViewItem).Content.ToString());
        }
        /// <summary>
        /// The state is changed first, then the name box is shown, save and reset are relabelled,
        /// and only dock_4 is shown.
        /// </summary>
        private void preset_confirm(states newState, string presetName) // show the preset name box and wait for confirm or cancel
        {
            stateChanger(newState);
            preset_box.Visibility = Visibility.Visible; preset_box.Text = presetName;
            save.Content = "⛔ Confirm ⛔"; reset.Content = "Cancel";
            dock_toggle(null, false); dock_toggle(new string[] { "dock_4" }, true);
        }
        private void preset_remove_Click(object sender, RoutedEventArgs e)
        {
            // The "Default" preset cannot be deleted.
            if (app_presets.SelectedItem == null || (app_presets.SelectedItem as ListViewItem).Content.ToString().CompareTo("Default") == 0)
            { info_box.Text = "Please select a preset other than Default to delete"; return; }

            string presetName = (app_presets.SelectedItem as ListViewItem).Content.ToString();
            // The preset folder and its files are deleted recursively. On failure the list keeps
            // the entry.
            try { Directory.Delete(preset_folder_location + presetName, true); }
            catch (Exception f) { info_box.Text = "Preset deletion failed due to the following error: " + f.Message; return; }
            app_presets.Items.Remove(app_presets.SelectedItem);
            // The pipeline and variable panels are cleared in every case, not only when they
            // showed the deleted preset.
            Pipeline.Items.Clear(); dock_6_1.Children.Clear();
            info_box.Text = "Deleted preset " + presetName;
        }

        /// <summary>
        /// One dialog is reused, so Filter and FileName are reset before each use.
        /// </summary>
        private Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();

        /// <summary>
        /// GetDirectoryName drops the trailing separator of the base directory, e.g. "C:\app\"
        /// becomes "C:\app". The trailing backslash added here is required because preset names are
        /// appended directly.
        /// </summary>
        private string preset_folder_location = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + "\\ReShade\\Presets\\";

        /// <summary>
        /// Values are explicit for some members: busy is 1, confirm_addProfile to
        /// confirm_updatePreset run 5 to 8, and the label_anim members 10 to 13.
        /// </summary>
        private enum states { idle = 0, busy, confirm_saveChanges = 3, confirm_resetChanges = 4, confirm_addProfile, confirm_updateProfile, confirm_addPreset, confirm_updatePreset, label_anim_busy = 10, label_anim0 = 11, label_anim1 = 12, label_anim2 = 13 }
        /// <summary>
        /// Shared mode of the window: the confirm handlers set it, and the save and reset hover
        /// texts read it.
        /// </summary>
        private states state;

        /// <summary>
        /// Stays true when the settings file cannot be read, so a missing file counts as a first
        /// run.
        /// </summary>
        private bool firstExe = true;
        private Shader globalSettings;
        /// <summary>
        /// Compared by exact name against each preset label when a profile is selected.
        /// </summary>
        private string globalPreset = ""; // RESHADE_PRESET of the profile's Global.cfg
        /// <summary>
        /// Rebuilt for each preset load, and searched by "name - suite" labels when checkboxes
        /// change or are selected.
        /// </summary>
        private List<Shader> shaderList = new List<Shader>();

        private CheckBox pipeMarked;

        private bool changedPos = false;
        /// <summary>
        /// The profile awaiting confirmation: a new object on add, or the selected list item on
        /// update.
        /// </summary>
        private AppProfile newAppProfile;
        private int direction = 0;
        private int leavePos = 3;
        private DispatcherTimer navTimer;
        private bool navSet = false, clickBlock = false, autoFocusBlock = false;
        private int navDelay = 0;
        private DockPanel navSource;
        private ContextMenu contextMenuDummy = new ContextMenu();
        /// <summary>
        /// Index of the focused dock panel. The constructor sets it to 0 on first run, and the
        /// presets tutorial check compares it with 4.
        /// </summary>
        private int dock_focus = 3;
        private bool navBlock = true;

        private void softRender_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Forces software rendering of the ReShade Assistant (requires restart of the Assistant)"; }
        private void navHelp_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Overlays topic markers to help navigation through the Assistant"; }
        private void autoSave_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Enables automatic save of changes to the currently selected preset configuration"; }
        private void navTraditional_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Allows to navigate to a tab by clicking on it and therefore disables multi-tab usability"; }
        private void depth_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Allows to adjust the depth/blur effect on non-active tabs"; }
        private void trans_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Allows to adjust the transparency effect on non-active tabs"; }
        private void shadow_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Allows to adjust the shadow depth effect on affected UI elements"; }
        private void backlight_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Allows to adjust the transparency of the backlight effect"; }
        private void profile_add_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Press to add a new application profile to the Assistant"; }
        private void profile_update_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Press to update existing application profile and/or restore the active link between ReShade Assistant and the application"; }
        private void profile_remove_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Press to remove the selected application profile"; }
        private void preset_add_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Press to add new configuration preset profile"; }
        private void preset_update_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Press to change the preset name"; }
        private void preset_remove_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Press to delete the selected preset profile"; }
        private void floater_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Press to toggle \"float on top\" feature for the ReShade Assistant"; }
        private void close_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Press to close the ReShade Assistant"; }
        private void image_border_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "Press to open the preview window which will render the chosen image."; }
        private void youtube_border_MouseEnter(object sender, MouseEventArgs e) { info_box.Text = "This feature is currently unavailable"; }
        /// <summary>
        /// The text depends on state: normal wording when idle, confirm wording during any pending
        /// action.
        /// </summary>
        private void save_MouseEnter(object sender, MouseEventArgs e) { if (state == states.idle) info_box.Text = "Press to save changes"; else info_box.Text = "Press again to confirm current action"; }
        private void reset_MouseEnter(object sender, MouseEventArgs e) { if (state == states.idle) info_box.Text = "Press to reset applied changes"; else info_box.Text = "Press to cancel current action"; }

        /// <summary>
        /// Captures the value of a "v" query parameter that follows '?' or '&amp;', up to the next
        /// '&amp;'. For example, "watch?v=abc&amp;t=1" gives v = "abc".
        /// </summary>
        private Regex YouTubeURLIDRegex = new Regex(@"[\?&]v=(?<v>[^&]+)");
	}
}
