/*
 * Loads the active profile's Global.cfg into a Shader held in globalSettings, then builds a WPF
 * grid of name labels and value boxes for each of its variable groups. Each value box carries a
 * name made of its variable, suite and shader, separated by "_n_split_", and findVariable splits
 * that name to route edits, hover text and right-click resets back to the matching ShaderVariable
 * in shaderList or globalSettings. The rest of the window logic shares fields such as state,
 * dock_focus, trans, depth and the nav flags: the state changes swap visible rows, dock
 * hit-testing is toggled, preset names are checked, and seven docks rotate through grid columns
 * with blur and opacity set by their distance from dock_focus. Keyboard and mouse handlers map
 * shortcuts onto save, reset, update and navigation. loadStatics has to finish before the global
 * values can be found, because findVariable searches globalSettings.
 */
using System;
using System.CodeDom;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;


namespace ReShade_Assistant
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Definitions
        //Global Settings
        private void loadStatics()
        {
            // Any failure below, such as a missing Global.cfg or a #define line without the
            // expected parts, is caught and written to info_box. globalSettings is only replaced
            // after the whole file has been parsed, so a failed load leaves the previous shader in
            // place.
            try
            {
                //Load Global settings
                string line;

                //Select profile name
                string profile_name = "Default";
                // The folder name is element 1 of the selected AppProfile's attributes. The code
                // falls back to the Default folder when no profile is selected or when that folder
                // has no Global.cfg. All paths are relative to the working directory.
                if (app_profiles.SelectedItem != null)
                { 
                    // File.Exists checks the same path that the StreamReader below opens, so a
                    // selected profile can only be used if its Global.cfg is present.
                    if (File.Exists(".\\ReShade\\Profiles\\" + ((AppProfile)app_profiles.SelectedItem).get_attribute()[1] + "\\Global.cfg"))
                        profile_name = ((AppProfile)app_profiles.SelectedItem).get_attribute()[1];
                    else
                        profile_name = "Default";
                }

                //Defining the globalSettings shader
                using (StreamReader globalfile = new StreamReader(@".\ReShade\Profiles\" + profile_name + "\\Global.cfg"))
                {
                    // Reads lines until one starts with "//-" or the stream ends, so everything up
                    // to and including that marker line is skipped as header. On an empty file
                    // line is null and StartsWith throws, which the catch reports.
                    line = globalfile.ReadLine();

                    //Avoid the header
                    while (!globalfile.EndOfStream && !line.StartsWith(@"//-"))
                        line = globalfile.ReadLine();

                    //Replace the tabstart with a space
                    var tabStart = new Regex(@"\t");
                    line = tabStart.Replace(line, " ");
                    tabStart = new Regex(@"[ ]{2,}");
                    line = tabStart.Replace(line, " ");

                    //Name the global shader <Global>
                    string globalName = "Global";
                    // Group, attribute, path and comment are fixed for the global shader. Its name
                    // "Global" becomes the last segment of every control name, and findVariable
                    // matches on that segment.
                    string globalGroup = "Global";
                    string globalAttr = "0";
                    // This path is built from the same profile_name as the reader above, so the
                    // shader records the file it was actually read from.
                    string globalPath = @".\ReShade\Profiles\" + profile_name + @"\Global.cfg";
                    string globalComm = "ReShade Global Setting";

                    //Declare Global Shader
                    Shader gs = new Shader(globalName, globalGroup, globalAttr, globalPath, globalComm);

                    //Set the group to a standard value
                    string group = globalGroup + " Parameters";
                    // Clearing this first means a profile whose file has no RESHADE_PRESET line
                    // leaves globalPreset empty rather than keeping the previous profile's preset.
                    globalPreset = "";

                    // Each remaining line is read, normalized and then tested against three
                    // patterns in turn: a "//>" group marker, the RESHADE_PRESET define, and any
                    // other #define. Lines that match none of them are ignored.
                    while (!globalfile.EndOfStream)
                    {
                        // A group marker such as "//>Color Options<" sets group to "Color
                        // Options". Every later define takes the most recent group, and defines
                        // before any marker take "Global Parameters".
                        line = globalfile.ReadLine();

                        //Replace the tabstart with a space
                        tabStart = new Regex(@"\t");
                        // Tabs become spaces and runs of spaces collapse to one, so splitting on a
                        // single space lands on fixed positions. For example, "#define\tFOO\t\t1
                        // //[0:1] //-Strength" becomes "#define FOO 1 //[0:1] //-Strength", giving
                        // Name FOO, Value 1, range 0:1 and comment "Strength". The value is also
                        // stored as the default.
                        line = tabStart.Replace(line, " ");
                        tabStart = new Regex(@"[ ]{2,}");
                        line = tabStart.Replace(line, " ");

                        //Check for the preprocessor definitions for group descriptions.
                        if (line.StartsWith(@"//>"))
                        {
                            //String = description
                            group = line.Split('>')[1].Split('<')[0];
                        }

                        //Keep the preset of the profile
                        if (line.StartsWith("#define RESHADE_PRESET"))
                            globalPreset = line.Split(' ')[2];

                        //Only checks for preprocessor definitions that are mutable
                        if (line.StartsWith("#define") && !line.StartsWith("#define RESHADE_PRESET"))
                        {
                            //Save define name
                            string Name = line.Split(' ')[1];

                            //Save default value
                            string Value = line.Split(' ')[2];

                            //Save the distribution [minimum - maximum]
                            string Distr = line.Split('[')[1].Split(']')[0];

                            //Save the comment following "//-"
                            string Comment = line.Split(new string[] { @"//-" }, StringSplitOptions.None)[1];

                            //Add declared ShaderVariable to ShaderVariables
                            gs.AddVariable(new ShaderVariable(@group, Name, Value, Distr, Comment, Value));
                        }
                    }

                    //Declare global settings shader
                    globalSettings = gs;
                }



                //Add comment of selected
                info_box.Text = globalSettings.GetComment();

                //Fill the global shader
                fillVariables(globalSettings, dock_2_1);
            }
            catch (Exception e)
            {
                // The message includes the whole exception text, stack trace included, in place of
                // the info box content.
                info_box.Text = "Loading global settings failed due to error: " + e;
            }
        }

        //Fills a panel with the variables of a shader: a group box per group, a label and a value box per variable
        private void fillVariables(Shader shader, StackPanel panel)
        {
            // Any exception while building controls, including an invalid WPF element name built
            // from a variable or shader name, is reported in info_box. Groups that were already
            // added stay in the panel.
            try
            {
                // Clearing first lets repeated calls replace the panel's content instead of
                // appending to it. A shader with no variables leaves the panel empty.
                panel.Children.Clear();
                {
                    //This should fill in the global settings with the following information: 
                    //Description as name of Frame/GroupBox
                    GroupBox tempGroup = new GroupBox();
                    // An empty header only acts as a placeholder: the first variable always
                    // creates a fresh group box because var_counter is 0.
                    tempGroup.Header = "";

                    //Label <Left Colomn> TextBox <Right Colomn> - Darkened rows
                    Grid group_grid = new Grid();
                    ColumnDefinition col = new ColumnDefinition();
                    ColumnDefinition col2 = new ColumnDefinition();
                    col.Width = new GridLength(1.0, GridUnitType.Star);
                    col2.Width = new GridLength(0.5, GridUnitType.Star);
                    // row_counter is the row inside the current group's grid, and it resets to 0
                    // when a group box is added. var_counter is the index of sv in the shader's
                    // variable list and is used to look at the next variable.
                    int row_counter = 0;
                    int var_counter = 0;
                    foreach (ShaderVariable sv in shader.GetVariables())
                    {
                        // A new box starts when the group name changes between neighbours.
                        // Variables of one group must therefore be adjacent, or the group appears
                        // as several boxes with the same header.
                        if (var_counter == 0 || tempGroup.Header.ToString().CompareTo(shader.GetVariables()[var_counter].Group) != 0)
                        {
                            tempGroup = new GroupBox();
                            tempGroup.Header = sv.Group;
                            tempGroup.Padding = new Thickness(0, 3, 0, 0);
                            group_grid = new Grid();
                            col = new ColumnDefinition();
                            col2 = new ColumnDefinition();
                            // A star ratio of 1.0 to 0.5 gives the name column two thirds of the
                            // width and the value column one third.
                            col.Width = new GridLength(1.0, GridUnitType.Star);
                            col2.Width = new GridLength(0.5, GridUnitType.Star);
                            group_grid.ColumnDefinitions.Add(col);
                            group_grid.ColumnDefinitions.Add(col2);
                        }

                        // Each variable gets its own star-height row, so the rows in a group share
                        // the box height equally.
                        RowDefinition r2 = new RowDefinition();
                        r2.Height = new GridLength(1.0, GridUnitType.Star);
                        group_grid.RowDefinitions.Add(r2);

                        TextBlock newVarBoxGridComponent = new TextBlock();
                        TextBox newVarBoxGridTextBox = new TextBox();
                        // Every value box shares the single contextMenuDummy instead of the
                        // TextBox's built-in menu.
                        newVarBoxGridTextBox.ContextMenu = contextMenuDummy;

                        newVarBoxGridTextBox.HorizontalContentAlignment = HorizontalAlignment.Center;
                        newVarBoxGridTextBox.VerticalContentAlignment =  VerticalAlignment.Center;
                        // Foreground, background and selection brushes are copied from
                        // shader_filter, so the value boxes follow that control's colours.
                        newVarBoxGridTextBox.Foreground               = shader_filter.Foreground;
                        newVarBoxGridTextBox.Background               = shader_filter.Background;
                        newVarBoxGridTextBox.SelectionBrush           = shader_filter.SelectionBrush;
                        newVarBoxGridTextBox.CaretBrush =               new SolidColorBrush(_c02);
                        newVarBoxGridTextBox.BorderThickness =          new Thickness(0.6);
                        newVarBoxGridTextBox.BorderBrush =              new SolidColorBrush(_c02);
                        newVarBoxGridTextBox.ClipToBounds             = true;
                        newVarBoxGridTextBox.SnapsToDevicePixels      = true;


                        newVarBoxGridComponent.Text = sv.Name;
                        newVarBoxGridComponent.Foreground = new SolidColorBrush(_c02);

                        // Text is set before the TextChanged handler is attached further down.
                        // Filling the box therefore does not write the value back or trigger
                        // auto-save.
                        newVarBoxGridTextBox.Text = sv.Value;

                        newVarBoxGridComponent.MouseMove += newVarBoxGridComponent_MouseMove;
                        newVarBoxGridTextBox.MouseMove += newVarBoxGridComponent_MouseMove;

                        // The border colour uses the same rule as
                        // newVarBoxGridTextBox_TextChanged: _c03 when the value counts as changed
                        // from its default, _c02 otherwise.
                        if (differsFromDefault(sv))
                        {
                            newVarBoxGridTextBox.BorderBrush = new SolidColorBrush(_c03);
                        }
                        else
                        {
                            newVarBoxGridTextBox.BorderBrush = new SolidColorBrush(_c02);
                        }

                        //-Controll naming-
                        newVarBoxGridComponent.Name = "Label_n_split_" + sv.Name + "_n_split_" + shader.GetSuite() + "_n_split_" + shader.GetName();
                        // For example, variable FOO of the global shader gives
                        // "Box_n_split_FOO_n_split_<suite>_n_split_Global". findVariable splits
                        // this name and reads segments 1 to 3. WPF rejects names that are not
                        // valid identifiers, so a name containing a space throws here.
                        newVarBoxGridTextBox.Name = "Box_n_split_" + sv.Name + "_n_split_" + shader.GetSuite() + "_n_split_" + shader.GetName();

                        //-Default events-
                        newVarBoxGridTextBox.MouseEnter += newVarBoxGridTextBox_MouseEnter;

                        newVarBoxGridTextBox.SelectionChanged += newVarBoxGridTextBox_SelectionChanged;
                        newVarBoxGridTextBox.PreviewMouseRightButtonDown += newVarBoxGridTextBox_PreviewMouseRightButtonDown;
                        newVarBoxGridTextBox.PreviewMouseRightButtonUp += newVarBoxGridTextBox_PreviewMouseRightButtonUp;
                        newVarBoxGridTextBox.PreviewMouseLeftButtonDown += newVarBoxGridTextBox_PreviewMouseLeftButtonDown;
                        newVarBoxGridTextBox.PreviewKeyDown += newVarBoxGridTextBox_PreviewKeyDown;
                        newVarBoxGridComponent.MouseEnter += newVarBoxGridLabel_MouseEnter;

                        // TextChanged is the handler that writes edits into the ShaderVariable
                        // and, when auto-save is on, saves them.
                        newVarBoxGridTextBox.TextChanged += newVarBoxGridTextBox_TextChanged;


                        //Load Variables to Grid
                        group_grid.Children.Add(newVarBoxGridComponent);
                        // Both controls go into the current group's grid. The label is placed in
                        // column 0 and the box in column 1 of the row row_counter.
                        group_grid.Children.Add(newVarBoxGridTextBox);
                        newVarBoxGridComponent.SetValue(Grid.ColumnProperty, 0);
                        newVarBoxGridComponent.SetValue(Grid.RowProperty, row_counter);
                        newVarBoxGridTextBox.SetValue(Grid.ColumnProperty, 1);
                        newVarBoxGridTextBox.SetValue(Grid.RowProperty, row_counter);

                        // Content and styling are reassigned on every variable. Only the values in
                        // place when the box is added to the panel matter.
                        tempGroup.Content = group_grid;
                        tempGroup.Foreground = new SolidColorBrush(_c02);
                        tempGroup.BorderThickness = new Thickness(0, 0, 0, 0);
                        // var_counter now points at the next variable. If that variable is in the
                        // same group, the row advances and the box stays open. Otherwise the box
                        // is added to the panel. For groups A, A, B: A opens a box, the next A
                        // goes to row 1, then box A is added, B opens a new box, and the end of
                        // the list adds box B.
                        var_counter++;
                        if (shader.GetVariables().Count > var_counter && tempGroup.Header.ToString().CompareTo(shader.GetVariables()[var_counter].Group) == 0)
                        {
                            row_counter++;
                            continue;
                        }
                        else
                        {
                            panel.Children.Add(tempGroup);
                            row_counter = 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The error names the shader whose panel failed to build.
                info_box.Text = "Loading the variables of " + shader.GetName() + " failed due to error: " + e;
            }
        }

        //Compare value and default without digits, or without letters if the default holds no digits
        private bool differsFromDefault(ShaderVariable sv)
        {
            // The Default value, as set at load time, is the reference.
            string value = sv.Value;
            string defaultValue = sv.Default;

            RegexOptions options = RegexOptions.None;
            Regex regex = new Regex("[0-9]", options);
            // If the default contains a digit, digits are stripped from both strings; otherwise
            // letters are stripped. Only the leftover characters are compared. For example, "0.75"
            // against a default of "0.5" leaves "." for both and counts as equal, "1.0" against
            // "1" leaves "." against "" and differs, and "false" against "true" leaves "" for
            // both.
            if (!regex.IsMatch(defaultValue))
                regex = new Regex("[a-zA-Z]", options);
            value = regex.Replace(value, "");
            defaultValue = regex.Replace(defaultValue, "");

            // An empty value always counts as different, even when the default also reduces to an
            // empty string.
            return value.CompareTo(defaultValue) != 0 || sv.Value.Length == 0;
        }

        //Color configurator
        private void customizationChange()
        {
            //Wait for initialized flag
            if (IsInitialized)
            {
                //Sets the opacity to transparent automaticly if opacity is at value zero
                if (trans.Value == 0)
                {
                    // With trans at 0, only the backlight colour is applied and the existing
                    // border opacity is kept.
                    colorBalancer();
                }
                //Else set the background to __opacity-factorized__ backlight value
                else
                {
                    colorBalancer();
                    m_window.Background             = new SolidColorBrush(Colors.Transparent);
                    // Border and background opacity fall linearly with trans: trans 0.5 gives (2 -
                    // 0.5) / 2 = 0.75, and trans 1 gives 0.5. The window background is made
                    // transparent, so only the border's brushes show the backlight.
                    window_border.Background.Opacity = ((2 - trans.Value) / 2);
                    window_border.BorderBrush       = new SolidColorBrush(_c02);
                    // After this, dockPosChange runs with a shift of 0, which keeps every dock in
                    // its column but recomputes blur, opacity and z-order for the new trans and
                    // depth values.
                    window_border.BorderBrush.Opacity = ((2 - trans.Value) / 2);
                }

                //Refreshes the window to update the dock positions.
                dockPosChange(new List<DockPanel>() { dock_0, dock_1, dock_2, dock_3, dock_4, dock_5, dock_6 }, 0);
            }

            
        }

        //Finds the correct backlight setting
        private void colorBalancer()
        {
            //Balance the colors to act like a lightbulb
            float red, white;

            //Balance the colors
            red = float.Parse(backlight.Value.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture.NumberFormat);
            // The double slider values are converted to float through an invariant-culture string.
            // red is the backlight share and white is the rest, so backlight 0.25 blends 25% of
            // _c02 with 75% of _c00.
            white = float.Parse((1 - backlight.Value).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture.NumberFormat);

            //Adapt to color temperature
            m_window.Background = new SolidColorBrush((_c02 * red) + (_c00 * white));
            // The window and its border each get their own brush instance with the same blended
            // colour.
            window_border.Background = new SolidColorBrush((_c02 * red) + (_c00 * white));
        }

        //Changes the window status and related gui elements
        private void stateChanger(states newState)
        {
            //Introduce debugger
            debug.Content = "ϫ" + ((int)state).ToString() + "ϫ" + ((int)newState).ToString() + "ϫ";

            //Change mode
            state = newState;

            //UI changes per state
            if (state == states.idle)
            {
                //Change title-count back to idle color
                shaderCount.Foreground = new SolidColorBrush(_c02);
                // In each dock grid, rows 2 and 3 take turns: idle collapses row 2 and gives row 3
                // the full star height, and the confirm states do the reverse. Idle resets both
                // dock_3_grid and dock_4_grid.
                dock_3_grid.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Star);
                dock_3_grid.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);

                dock_4_grid.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Star);
                dock_4_grid.RowDefinitions[3].Height = new GridLength(1, GridUnitType.Star);
            }
            else if (state == states.confirm_addProfile || state == states.confirm_updateProfile)
            {
                // Profile confirmations only change dock_3_grid. dock_4_grid keeps whatever
                // heights it had.
                dock_3_grid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
                dock_3_grid.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Star);
            }
            else if (state == states.confirm_addPreset || state == states.confirm_updatePreset)
            {
                // Preset confirmations only change dock_4_grid, in the same way.
                dock_4_grid.RowDefinitions[2].Height = new GridLength(1, GridUnitType.Star);
                dock_4_grid.RowDefinitions[3].Height = new GridLength(0, GridUnitType.Star);
            }
            else
            {
                //Set title-count color
                shaderCount.Foreground = new SolidColorBrush(_c02);
            }
        }

        //Toggles All Docks to be hit-testable, or if specification is given, tests per dock
        private void dock_toggle(string[] docks, bool toggle)
        {
            //Set all to modify
            if (docks == null)
            {
                // With docks set to null every panel is switched, but dock_2 only changes when a
                // profile is selected, dock_5 only when a preset is selected, and dock_6 only when
                // both a preset and a Pipeline item are selected. A dock whose condition fails
                // keeps its current hit-test setting.
                dock_0.IsHitTestVisible = toggle;
                dock_1.IsHitTestVisible = toggle;
                if (app_profiles.SelectedItem != null) dock_2.IsHitTestVisible = toggle;

                dock_3.IsHitTestVisible = toggle;
                dock_4.IsHitTestVisible = toggle;

                if (app_presets.SelectedItem != null) dock_5.IsHitTestVisible = toggle;
                if (app_presets.SelectedItem != null && Pipeline.SelectedItem != null) dock_6.IsHitTestVisible = toggle;

                dock_3_menu.IsHitTestVisible = toggle;
                dock_4_menu.IsHitTestVisible = toggle;
            }
            //If specs are given, switch per spec
            else
            {
                // Each entry is compared exactly against the nine known names. Unknown names are
                // ignored, and a name listed twice is simply applied twice.
                foreach (string n in docks)
                {
                    if (n.CompareTo("dock_0") == 0) dock_0.IsHitTestVisible = toggle;
                    if (n.CompareTo("dock_1") == 0) dock_1.IsHitTestVisible = toggle;
                    if (n.CompareTo("dock_2") == 0) dock_2.IsHitTestVisible = toggle;

                    if (n.CompareTo("dock_3") == 0) dock_3.IsHitTestVisible = toggle;
                    if (n.CompareTo("dock_4") == 0) dock_4.IsHitTestVisible = toggle;
                    if (n.CompareTo("dock_5") == 0) dock_5.IsHitTestVisible = toggle;
                    if (n.CompareTo("dock_6") == 0) dock_6.IsHitTestVisible = toggle;

                    if (n.CompareTo("dock_3_menu") == 0) dock_3_menu.IsHitTestVisible = toggle;
                    if (n.CompareTo("dock_4_menu") == 0) dock_4_menu.IsHitTestVisible = toggle;
                }
            }
        }
        #endregion Definitions

        #region Events
        // Check for invalid preset name input and existing preset name
        private void preset_box_TextChanged(object sender, TextChangedEventArgs e)
        {
            //Only while adding or updating a preset
            if (state == states.confirm_addPreset || state == states.confirm_updatePreset)
            {
                //Hide the save button
                save.Visibility = Visibility.Hidden;

                //Default to red
                preset_box.BorderBrush = new SolidColorBrush(_c03);

                //Check if the preset name 1-is empty 2-starts with an integer 3-is 'Preset Name' (default value) 4-contains bad characters
                if (preset_box.Text.Length == 0 || preset_box.Text[0].ToString().All(c => char.IsDigit(c)) || preset_box.Text.CompareTo("Preset Name") == 0 || !preset_box.Text.All(c => char.IsLetterOrDigit(c) || c == '_'))
                {
                    // A name is rejected when it is empty, when it starts with a digit, when it
                    // equals the placeholder "Preset Name", or when it contains anything other
                    // than letters, digits and underscores. For example, "1st", "my preset" and
                    // "a-b" fail, while "my_preset" passes. On rejection the save button stays
                    // hidden and the border stays _c03.
                    info_box.Text = "Please enter a valid preset name";
                    return;
                }

                //Check if bad directory
                else if (!Directory.Exists(preset_folder_location))
                {
                    // The preset folder has to exist before a name can be checked against it.
                    info_box.Text = "Please change your preset folder location to a valid/existing location";
                    return;
                }
                
                //Check if the name already exists
                else if (Directory.Exists(preset_folder_location + preset_box.Text))
                {
                    // The folder and the name are joined without a separator, so this check only
                    // finds existing presets when preset_folder_location ends with a path
                    // separator.
                    info_box.Text = "A preset under the defined name already exists. Please change it to a different name.";
                    return;
                }

                //Unhide the save button
                save.Visibility = Visibility.Visible;

                //Highlight border green
                preset_box.BorderBrush = new SolidColorBrush(_c02);

                // This point is reached only after all three checks pass, which is the only case
                // that shows the save button with a _c02 border.
                info_box.Text = "Press confirm to accept the defined preset name";
            }
        }

        //Finds the variable of a value box or label by its name: <Box|Label>_n_split_<variable>_n_split_<suite>_n_split_<shader>
        private ShaderVariable findVariable(string controlName)
        {
            // Segment 0 is the Box or Label prefix, which is ignored, so labels and boxes of the
            // same variable resolve to the same variable. A name with fewer than three separators
            // makes the indexing below throw.
            string[] names = controlName.Split(new string[] { "_n_split_" }, StringSplitOptions.None);
            // shaderList is searched before globalSettings, and null entries are skipped. The
            // first shader whose suite and name match decides the result, even if its Find returns
            // null.
            foreach (Shader shader in shaderList.Concat(new Shader[] { globalSettings }))
            {
                if (shader != null && shader.GetSuite().CompareTo(names[2]) == 0 && shader.GetName().CompareTo(names[3]) == 0)
                    return shader.GetVariables().Find(sv => sv.Name.CompareTo(names[1]) == 0);
            }
            // null means no shader matched. Every caller checks for null and then does nothing.
            return null;
        }

        //Writes the edited value into its variable
        private void newVarBoxGridTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // sender must be a value box named by fillVariables, otherwise findVariable cannot
            // split the name into its segments.
            TextBox box = (TextBox)sender;
            ShaderVariable sv = findVariable(box.Name);
            if (sv == null)
                return;

            //An empty value or one with a space would not read back: mark it and keep the last value
            if (box.Text.Length == 0 || box.Text.Any(char.IsWhiteSpace))
            {
                // An empty or whitespace-containing entry is marked with _c03 and not stored, so
                // the variable keeps its last accepted value.
                box.BorderBrush = new SolidColorBrush(_c03);
                return;
            }

            // This is the only place in this file where an edit is stored into the variable. The
            // border is then recomputed with the same rule fillVariables uses.
            sv.Value = box.Text;
            box.BorderBrush = new SolidColorBrush(differsFromDefault(sv) ? _c03 : _c02);

            // With auto-save on, every accepted keystroke sets state to confirm_saveChanges before
            // calling save_Click, the same order the Ctrl+S shortcut uses.
            if (autoSave.IsChecked == true) { state = states.confirm_saveChanges; save_Click(sender, e); }
        }

        //Shows comment and range of the variable
        private void newVarBoxGridTextBox_MouseEnter(object sender, MouseEventArgs e)
        {
            // sender can be a label or a value box, since both names resolve to the same variable.
            // The hover text is the variable's comment followed by its range in brackets.
            ShaderVariable sv = findVariable(((FrameworkElement)sender).Name);
            if (sv != null)
                info_box.Text = sv.Comment + " [" + sv.Range + "]";
        }

        private void newVarBoxGridLabel_MouseEnter(object sender, MouseEventArgs e)
        {
            // Label hover reuses the box handler, which works because findVariable ignores the
            // Label or Box prefix.
            newVarBoxGridTextBox_MouseEnter(sender, e);
        }

        //Right click restores the default value
        private void newVarBoxGridTextBox_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Setting Text to the default raises TextChanged, which stores the default and resets
            // the border. An empty default is refused there, so the old value is kept.
            ShaderVariable sv = findVariable(((TextBox)sender).Name);
            if (sv != null)
                ((TextBox)sender).Text = sv.Default;
        }

        private void newVarBoxGridTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
        }

        private void newVarBoxGridTextBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void newVarBoxGridTextBox_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void newVarBoxGridTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void newVarBoxGridComponent_MouseMove(object sender, MouseEventArgs e)
        {
        }
        #endregion Events

        #region Navigation
        //Executes interactive panel switching, puts panels in/out of focus 
        //and changes navigation links
        private void dockPosChange(List<DockPanel> dockList, int posChange)
        {
            //On initiate
            coverDockContent();

            // Positive shifts move each dock right and wrap past column 6; for example column 5 +
            // 3 = 8 becomes 1. Zero and negative shifts take the other branch. Only one wrap is
            // applied, so the shift has to stay within seven columns.
            if (posChange > 0)
            {
                foreach(DockPanel d in dockList)
                {
                    //Change x-position
                    int newPos = int.Parse(d.GetValue(Grid.ColumnProperty).ToString()) + posChange;
                    // Seven columns, 0 to 6, form a ring, so subtracting 7 keeps the position
                    // inside it.
                    if (newPos > 6) newPos -= 7;
                    d.SetValue(Grid.ColumnProperty, newPos);

                    //Set depth effect
                    BlurEffect be = new BlurEffect();
                    // Blur grows with column distance from dock_focus: distance 2 at depth 3 gives
                    // a radius of 6. The focused dock, or any dock when depth is 1, has its blur
                    // removed.
                    be.Radius = Math.Abs(newPos - dock_focus) * depth.Value;
                    if (depth.Value != 1 && newPos != dock_focus)
                        d.Effect = be;
                    else
                        d.Effect = null;

                    //Set transparency
                    if (trans.Value != 0 && newPos != dock_focus)
                        d.Opacity = (2 - trans.Value) - (Math.Abs((newPos - dock_focus)) / 3d);
                    else
                        d.Opacity = 1;
                    // Z-index equals the distance from focus, so the focused dock gets 0 and each
                    // step away adds 1, up to 6.
                    Panel.SetZIndex(d, Math.Abs(newPos - dock_focus));

                    //Controll dock content
                    if (d.GetValue(Grid.ColumnProperty).ToString().CompareTo("3") == 0 && posChange != 0)
                    {
                        // When a dock lands in column 3 and the shift is not 0, all seven labels
                        // are renamed from a fixed table. label_3 gets the centred dock's own
                        // title, for example "Profiles" for dock_3.
                        switch(d.Name)
                        {
                            case "dock_0":
                                label_0.Content = "Presets";
                                label_1.Content = "Shaders";
                                label_2.Content = "Values";
                                label_4.Content = "Tools";
                                label_5.Content = "Globals";
                                label_6.Content = "Profiles";
                                label_3.Content = "Assistant";
                                break;
                            case "dock_1":
                                label_0.Content = "Shaders";
                                label_1.Content = "Values";
                                label_2.Content = "Assistant";
                                label_4.Content = "Globals";
                                label_5.Content = "Profiles";
                                label_6.Content = "Presets";
                                label_3.Content = "Tools";
                                break;
                            case "dock_2":
                                label_0.Content = "Values";
                                label_1.Content = "Assistant";
                                label_2.Content = "Tools";
                                label_4.Content = "Profiles";
                                label_5.Content = "Presets";
                                label_6.Content = "Shaders";
                                label_3.Content = "Globals";
                                break;
                            case "dock_3":
                                label_0.Content = "Assistant";
                                label_1.Content = "Tools";
                                label_2.Content = "Globals";
                                label_4.Content = "Presets";
                                label_5.Content = "Shaders";
                                label_6.Content = "Values";
                                label_3.Content = "Profiles";
                                break;
                            case "dock_4":
                                label_0.Content = "Tools";
                                label_1.Content = "Globals";
                                label_2.Content = "Profiles";
                                label_4.Content = "Shaders";
                                label_5.Content = "Values";
                                label_6.Content = "Assistant";
                                label_3.Content = "Presets";
                                break;
                            case "dock_5":
                                label_0.Content = "Globals";
                                label_1.Content = "Profiles";
                                label_2.Content = "Presets";
                                label_4.Content = "Values";
                                label_5.Content = "Assistant";
                                label_6.Content = "Tools";
                                label_3.Content = "Shaders";
                                break;
                            case "dock_6":
                                label_0.Content = "Profiles";
                                label_1.Content = "Presets";
                                label_2.Content = "Shaders";
                                label_4.Content = "Assistant";
                                label_5.Content = "Tools";
                                label_6.Content = "Globals";
                                label_3.Content = "Values";
                                break;
                        }
                    }

                    //Controll dock label
                    label_0.LayoutTransform = dock_focus == 0 ? null :  new RotateTransform(-90, 0, 0);
                    label_1.LayoutTransform = dock_focus == 1 ? null : new RotateTransform(-90, 0, 0);
                    label_2.LayoutTransform = dock_focus == 2 ? null : new RotateTransform(-90, 0, 0);
                    label_3.LayoutTransform = dock_focus == 3 ? null : new RotateTransform(-90, 0, 0);
                    label_4.LayoutTransform = dock_focus == 4 ? null : new RotateTransform(-90, 0, 0);
                    label_5.LayoutTransform = dock_focus == 5 ? null : new RotateTransform(-90, 0, 0);
                    label_6.LayoutTransform = dock_focus == 6 ? null : new RotateTransform(-90, 0, 0);

                    label_0.VerticalAlignment = dock_focus == 0 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
                    label_1.VerticalAlignment = dock_focus == 1 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
                    label_2.VerticalAlignment = dock_focus == 2 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
                    label_3.VerticalAlignment = dock_focus == 3 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
                    label_4.VerticalAlignment = dock_focus == 4 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
                    label_5.VerticalAlignment = dock_focus == 5 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
                    label_6.VerticalAlignment = dock_focus == 6 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
                    // A z-index of 10 is higher than any dock z-index set here (at most 6).
                    Panel.SetZIndex(label_0, 10);
                    Panel.SetZIndex(label_1, 10);
                    Panel.SetZIndex(label_2, 10);
                    Panel.SetZIndex(label_4, 10);
                    Panel.SetZIndex(label_5, 10);
                    Panel.SetZIndex(label_6, 10);
                    Panel.SetZIndex(label_3, 10);
                }
            }
            else
            {
                foreach (DockPanel d in dockList)
                {
                    //Change x-position
                    int newPos = int.Parse(d.GetValue(Grid.ColumnProperty).ToString()) + posChange;
                    // A zero or negative shift wraps below column 0: for example column 1 - 3 = -2
                    // becomes 5. A shift of 0 leaves every column unchanged and only refreshes the
                    // effects.
                    if (newPos < 0) newPos = 7 + newPos;
                    d.SetValue(Grid.ColumnProperty, newPos);

                    //Set depth effect
                    BlurEffect be = new BlurEffect();
                    // Blur and opacity use the same distance rules as the positive branch.
                    be.Radius = Math.Abs(newPos - dock_focus) * depth.Value;
                    if (depth.Value != 1 && newPos != dock_focus)
                        d.Effect = be;
                    else
                        d.Effect = null;

                    //Set transparency
                    if (trans.Value != 0 && newPos != dock_focus)
                        d.Opacity = (2 - trans.Value) - (Math.Abs((newPos - dock_focus)) / 3d);
                    else
                        d.Opacity = 1;
                    // Uses the same distance-based z-index as the positive branch.
                    Panel.SetZIndex(d, Math.Abs(newPos - dock_focus));

                    //Controll dock content
                    if (d.GetValue(Grid.ColumnProperty).ToString().CompareTo("3") == 0 && posChange != 0)
                    {
                        // The label table matches the positive branch. It is skipped when the
                        // shift is 0, because the condition checks posChange != 0.
                        switch (d.Name)
                        {
                            case "dock_0":
                                label_0.Content = "Presets";
                                label_1.Content = "Shaders";
                                label_2.Content = "Values";
                                label_4.Content = "Tools";
                                label_5.Content = "Globals";
                                label_6.Content = "Profiles";
                                label_3.Content = "Assistant";
                                break;
                            case "dock_1":
                                label_0.Content = "Shaders";
                                label_1.Content = "Values";
                                label_2.Content = "Assistant";
                                label_4.Content = "Globals";
                                label_5.Content = "Profiles";
                                label_6.Content = "Presets";
                                label_3.Content = "Tools";
                                break;
                            case "dock_2":
                                label_0.Content = "Values";
                                label_1.Content = "Assistant";
                                label_2.Content = "Tools";
                                label_4.Content = "Profiles";
                                label_5.Content = "Presets";
                                label_6.Content = "Shaders";
                                label_3.Content = "Globals";
                                break;
                            case "dock_3":
                                label_0.Content = "Assistant";
                                label_1.Content = "Tools";
                                label_2.Content = "Globals";
                                label_4.Content = "Presets";
                                label_5.Content = "Shaders";
                                label_6.Content = "Values";
                                label_3.Content = "Profiles";
                                break;
                            case "dock_4":
                                label_0.Content = "Tools";
                                label_1.Content = "Globals";
                                label_2.Content = "Profiles";
                                label_4.Content = "Shaders";
                                label_5.Content = "Values";
                                label_6.Content = "Assistant";
                                label_3.Content = "Presets";
                                break;
                            case "dock_5":
                                label_0.Content = "Globals";
                                label_1.Content = "Profiles";
                                label_2.Content = "Presets";
                                label_4.Content = "Values";
                                label_5.Content = "Assistant";
                                label_6.Content = "Tools";
                                label_3.Content = "Shaders";
                                break;
                            case "dock_6":
                                label_0.Content = "Profiles";
                                label_1.Content = "Presets";
                                label_2.Content = "Shaders";
                                label_4.Content = "Assistant";
                                label_5.Content = "Tools";
                                label_6.Content = "Globals";
                                label_3.Content = "Values";
                                break;
                        }
                    }

                    //Controll dock label
                    label_0.LayoutTransform = dock_focus == 0 ? null : new RotateTransform(-90, 0, 0);
                    label_1.LayoutTransform = dock_focus == 1 ? null : new RotateTransform(-90, 0, 0);
                    label_2.LayoutTransform = dock_focus == 2 ? null : new RotateTransform(-90, 0, 0);
                    label_3.LayoutTransform = dock_focus == 3 ? null : new RotateTransform(-90, 0, 0);
                    label_4.LayoutTransform = dock_focus == 4 ? null : new RotateTransform(-90, 0, 0);
                    label_5.LayoutTransform = dock_focus == 5 ? null : new RotateTransform(-90, 0, 0);
                    label_6.LayoutTransform = dock_focus == 6 ? null : new RotateTransform(-90, 0, 0);

                    label_0.VerticalAlignment = dock_focus == 0 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
                    label_1.VerticalAlignment = dock_focus == 1 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
                    label_2.VerticalAlignment = dock_focus == 2 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
                    label_3.VerticalAlignment = dock_focus == 3 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
                    label_4.VerticalAlignment = dock_focus == 4 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
                    label_5.VerticalAlignment = dock_focus == 5 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
                    label_6.VerticalAlignment = dock_focus == 6 ? VerticalAlignment.Bottom : VerticalAlignment.Center;
                    Panel.SetZIndex(label_0, 10);
                    Panel.SetZIndex(label_1, 10);
                    Panel.SetZIndex(label_2, 10);
                    Panel.SetZIndex(label_4, 10);
                    Panel.SetZIndex(label_5, 10);
                    Panel.SetZIndex(label_6, 10);
                    Panel.SetZIndex(label_3, 10);
                }
            }
        }

        //Mouse wheel scrolls the info box while right control is held
        private void Global_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The info box scrolls only while right Ctrl is held. A positive delta scrolls up, a
            // negative one scrolls down, and 0 does nothing.
            if (Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (e.Delta > 0)
                    info_box.LineUp();
                else if (e.Delta < 0)
                    info_box.LineDown();
            }
        }

        //Keyboard event for special keys
        private void Global_KeyUp(object sender, KeyEventArgs e)
        {
            //Removes toggle-mode [Navigation]
            if (Keyboard.IsKeyUp(Key.RightCtrl) && label_3.Content.ToString().CompareTo("Pipeline") != 0)
            {
                // Releasing right Ctrl ends the mouse capture and restores the arrow cursor,
                // unless label_3 reads "Pipeline". The same check in Global_KeyDown guards
                // starting the mode.
                Mouse.Capture(null);
                Cursor = Cursors.Arrow;
            }
        }

        //Keyboard event for special keys
        private void Global_KeyDown(object sender, KeyEventArgs e)
        {
            //Disables alt-button menu
            if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                e.Handled = true;

            //Key combination for saving
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.S))
            {
                // The state is set to confirm_saveChanges before save_Click runs, the same order
                // the auto-save path uses.
                state = states.confirm_saveChanges;
                save_Click(sender, e);
            }
            //Key combination for resetting
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.R))
                reset_Click(sender, e);
            //Updates focused profile or preset
            if (Keyboard.IsKeyDown(Key.F2))
            {
                // F2 acts on the focused list: with dock 4 in focus it updates the selected
                // preset, with dock 3 in focus it updates the selected profile. Items named
                // "Default" are never updated.
                if (dock_focus == 4 && app_presets.SelectedItem != null && ((ListViewItem)app_presets.SelectedItem).Content.ToString().CompareTo("Default") != 0)
                { 
                    preset_update_Click(sender, e);
                }
                else if (dock_focus == 3 && app_profiles.SelectedItem != null && ((AppProfile)app_profiles.SelectedItem).get_attribute()[1].CompareTo("Default") != 0)
                { 
                    profile_update_Click(sender, e);
                }
            }

            //Enables toggle-mode [Navigation]
            if (Keyboard.IsKeyDown(Key.RightCtrl) && label_3.Content.ToString().CompareTo("Pipeline") != 0)
            {
                // Holding right Ctrl focuses the window, sends all mouse input to it and shows a
                // vertical scroll cursor, until Global_KeyUp releases it.
                this.Focus();
                Mouse.Capture(this);
                this.Cursor = Cursors.ScrollNS;
                e.Handled = true;
            }
        }

        //Global mouseup event
        private void Global_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        //Global mousedown event
        private void Global_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.RightButton == MouseButtonState.Pressed)
            {
                // A right mouse press clears autoFocusBlock. Other buttons leave it unchanged.
                autoFocusBlock = false;
            }
        }

        private void dock_MouseEnter(object sender, MouseEventArgs e)
        {
            //Initialize navigation settings
            navSource = (DockPanel)sender;
            // Each hover creates and wires a new timer. The interval is 10 ms per unit of navDelay
            // below 10 and 5 ms per unit from 10 on, so 8 gives 80 ms, 10 gives 50 ms and 20 gives
            // 100 ms.
            navTimer = new DispatcherTimer();
            navTimer.Tick += new EventHandler(navTimer_Tick);
            // navDelay 0 gives a zero interval here, but that case never starts the timer, because
            // navigation is called directly below.
            if (navDelay >= 10)
                navTimer.Interval = new System.TimeSpan(0, 0, 0, 0, 5 * navDelay);
            else
                navTimer.Interval = new System.TimeSpan(0, 0, 0, 0, 10 * navDelay);

            //Click navigation => no navigation on hover
            if (navTraditional.IsChecked == true) return;

            //if disabled delay => instant
            if (navDelay == 0) navigation();
            //else => start processtime
            else { navSet = true; clickBlock = true; navTimer.Start(); }
        }

        //Global mousemove event
        private void Global_MouseMove(object sender, MouseEventArgs e)
        {
            // Every mouse move over the window sets navBlock. Nothing in this handler clears it.
            navBlock = true;
        }
        #endregion Navigation
    }
}
