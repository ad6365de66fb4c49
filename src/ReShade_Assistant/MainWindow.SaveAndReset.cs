/*
 * Handles the window's close, pin and Save/Reset actions, with the Save and Reset buttons acting
 * by the current value of `state`. Closing writes the window settings as key:value lines to
 * ReShade Assistant.ini and then shuts down. Save either completes a pending profile or preset
 * confirmation, or arms and performs a two-click save that rewrites Pipeline.cfg and the per-suite
 * Shaders_by_*.cfg files of the selected preset. Global settings go through write_to_global. Reset
 * cancels a pending confirmation or reloads the selected preset, and every path ends back in
 * states.idle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Shell;

namespace ReShade_Assistant
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Saving happens before Application.Current.Shutdown, and a failure only shows a message
        /// box, so the app still closes without the settings being stored.
        /// </summary>
        private void close_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The relative file name resolves against the current working directory, and `false`
            // truncates any existing file instead of appending.
            try { using (StreamWriter outputFile = new StreamWriter("ReShade Assistant.ini", false, Encoding.ASCII)) {
                    outputFile.WriteLine("FirstExe:" + (firstExe ? "true" : "false"));
                    outputFile.WriteLine("SoftRender:" + (softRender.IsChecked == true ? "true" : "false"));
                    outputFile.WriteLine("NavigationHelp:" + (navHelp.IsChecked == true ? "true" : "false"));
                    outputFile.WriteLine("NavigationDelay:" + navDelaySlider.Value.ToString());
                    outputFile.WriteLine("AutoSave:" + (autoSave.IsChecked == true ? "true" : "false"));
                    outputFile.WriteLine("TabDepth:" + depth.Value.ToString());
                    outputFile.WriteLine("TabTrans:" + trans.Value.ToString());
                    outputFile.WriteLine("ShadowDepth:" + shadow.Value.ToString());
                    outputFile.WriteLine("BLightTrans:" + backlight.Value.ToString());
                    outputFile.WriteLine("Height:" + this.Height);
                    outputFile.WriteLine("Width:" + this.Width);
                    // Convert.ToInt32 rounds each slider value to the nearest integer with ties
                    // going to the even value, so 127.5 is stored as 128 and 126.5 as 126; each
                    // color line holds three space-separated channels.
                    outputFile.WriteLine("c0:" + Convert.ToInt32(c0R.Value) + " " + Convert.ToInt32(c0G.Value) + " " + Convert.ToInt32(c0B.Value));
                    outputFile.WriteLine("c1:" + Convert.ToInt32(c1R.Value) + " " + Convert.ToInt32(c1G.Value) + " " + Convert.ToInt32(c1B.Value));
                    outputFile.WriteLine("c2:" + Convert.ToInt32(c2R.Value) + " " + Convert.ToInt32(c2G.Value) + " " + Convert.ToInt32(c2B.Value));
                    outputFile.WriteLine("c3:" + Convert.ToInt32(c3R.Value) + " " + Convert.ToInt32(c3G.Value) + " " + Convert.ToInt32(c3B.Value));
                    outputFile.WriteLine("c4:" + Convert.ToInt32(c4R.Value) + " " + Convert.ToInt32(c4G.Value) + " " + Convert.ToInt32(c4B.Value));
                }
            }
            catch (Exception e1) { MessageBox.Show("The settings could not be saved to ReShade Assistant.ini due to the following error: " + e1.Message); }
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Toggles the window's always-on-top mode and swaps the glyph and alignment of the floater
        /// label to match.
        /// </summary>
        private void floater_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (Topmost) { Topmost = false; floater.Content = " ⍊ "; floater.VerticalAlignment = VerticalAlignment.Top; } else { Topmost = true; floater.Content = " ⍑ "; floater.VerticalAlignment = VerticalAlignment.Bottom; }
        }

        /// <summary>
        /// Moving the pointer off the armed Save button disarms the two-click save, so a
        /// confirmation needs two clicks without leaving the button.
        /// </summary>
        private void save_MouseLeave(object sender, MouseEventArgs e)
        {
            if (state == states.confirm_saveChanges) { stateChanger(states.idle); save.Content = "Save"; }
        }

        /// <summary>
        /// Hides whichever label raised the right-click; the handler only works when it is attached
        /// to a Label, because a different sender makes the `as` cast yield null.
        /// </summary>
        private void label_mouseRightClick(object sender, MouseButtonEventArgs e)
        {
            (sender as Label).Visibility = System.Windows.Visibility.Hidden;
        }

        private void save_Click(object sender, RoutedEventArgs e)
        {
            // Completes an add or update of an application profile. Every branch here ends in
            // stateChanger(states.idle), including failures.
            if (state == states.confirm_addProfile || state == states.confirm_updateProfile)
            {
                // When no new profile is pending, the selected profile is the one being updated.
                if (newAppProfile == null && app_profiles.SelectedItem != null) { newAppProfile = app_profiles.SelectedItem as AppProfile; }
                // The API choice buttons are hidden before the checked one is read; hiding does
                // not clear IsChecked.
                d3d8.Visibility = System.Windows.Visibility.Hidden; d3d9.Visibility = System.Windows.Visibility.Hidden; d3d11.Visibility = System.Windows.Visibility.Hidden;
                dxgi.Visibility = System.Windows.Visibility.Hidden; opengl.Visibility = System.Windows.Visibility.Hidden; dock_toggle(null, true);
                save.Content = "Save"; reset.Content = "Reset";
                try {
                    string module = "opengl32.dll", linkError = "";
                    // Falls back to opengl32.dll when none of the other four module options is
                    // checked.
                    if (d3d8.IsChecked == true) { module = "d3d8.dll"; } else if (d3d9.IsChecked == true) { module = "d3d9.dll"; } else if (d3d11.IsChecked == true) { module = "d3d11.dll"; } else if (dxgi.IsChecked == true) { module = "dxgi.dll"; }
                    // Index 3 still holds the previous module name at this point, because
                    // set_attribute runs further down, so switching from d3d9.dll to dxgi.dll
                    // removes the old d3d9.dll beside the executable before the new copy is made.
                    string m = Path.Combine(Path.GetDirectoryName(newAppProfile.get_attribute()[0]), newAppProfile.get_attribute()[3]); if (File.Exists(m)) { File.Delete(m); }
                    // Copies the DLL at index 2 into the executable's folder under the chosen
                    // module name, overwriting any file already there.
                    m = Path.Combine(Path.GetDirectoryName(newAppProfile.get_attribute()[0]), module); File.Copy(newAppProfile.get_attribute()[2], m, true);
                    try { //Try to have admin privileges to make a symlink due to certain apps being unable to find files in symlinks without privileges
                        ProcessStartInfo action = new ProcessStartInfo(); action.UseShellExecute = true; action.WindowStyle = ProcessWindowStyle.Hidden; action.FileName = "cmd";
                        // BaseDirectory normally ends in a separator, so GetDirectoryName only
                        // trims that separator here. Both paths are quoted so that folders
                        // containing spaces reach mklink as single arguments.
                        string destination_File = "\"" + Path.GetDirectoryName(newAppProfile.get_attribute()[0]) + "\\ReShade.fx\"", source_File = "\"" + Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory) + "\\ReShade.fx\"", symLink = "mklink " + destination_File + " " + source_File;
                        action.Arguments = "/c " + symLink; action.Verb = "runas";
                        // mklink refuses to create a link over an existing file, so any ReShade.fx
                        // in the target folder is removed first.
                        if (File.Exists(Path.GetDirectoryName(newAppProfile.get_attribute()[0]) + "\\ReShade.fx")) { File.Delete(Path.GetDirectoryName(newAppProfile.get_attribute()[0]) + "\\ReShade.fx"); }
                        // The runas verb asks for elevation, and declining the prompt makes
                        // Process.Start throw; the error only fills linkError, and the profile is
                        // still written and reported as saved.
                        try { Process.Start(action); } catch (Exception e0) { linkError = " but ReShade.fx could not be linked due to the following error: " + e0.Message; } //There is no direct way to check if the link was actually created
                    } catch (Exception e1) { linkError = " but ReShade.fx could not be linked due to the following error: " + e1.Message; }
                    // Puts the chosen module at index 3, the slot that is written out below as
                    // ProfileModule.
                    newAppProfile.set_attribute(new string[] { "", "", "", module, "", "" });
                    // Index 1 names the profile folder. CreateDirectory does nothing if that
                    // folder already exists.
                    m = newAppProfile.get_attribute()[1]; Directory.CreateDirectory(@".\ReShade\Profiles\" + m);
                    // Profile.ini is rewritten on every add or update, and the unnumbered copy
                    // after this block overwrites the profile's Global.cfg with the default one
                    // each time.
                    using (StreamWriter outputFile = new StreamWriter(@".\ReShade\Profiles\" + m + "\\Profile.ini", false, Encoding.UTF8)) {
                        outputFile.WriteLine("ProfileName:" + m);
                        outputFile.WriteLine("ProfileModule:" + newAppProfile.get_attribute()[3]);
                        outputFile.WriteLine("ProfilePath:" + newAppProfile.get_attribute()[0]);
                        outputFile.WriteLine("ProfileDll:" + newAppProfile.get_attribute()[2]);
                        outputFile.WriteLine("ProfilePreset:" + newAppProfile.get_attribute()[4]);
                        outputFile.WriteLine("ProfileDisplay:" + newAppProfile.get_attribute()[5]);
                    } File.Copy(@".\ReShade\Profiles\Default\Global.cfg", @".\ReShade\Profiles\" + m + "\\Global.cfg", true);
                    // Only a new profile is added to the list and selected. If any presets are
                    // listed, the first one is then selected.
                    if (state == states.confirm_addProfile) {
                        app_profiles.Items.Add(newAppProfile); app_profiles.SelectedItem = newAppProfile;
                        info_box.Text = "Created application profile \"" + newAppProfile.get_attribute()[5] + "\" successfully in \"" + @".\ReShade\Profiles\" + m + "\\\"" + linkError;
                        if (app_presets.Items.Count > 0) { app_presets.SelectedIndex = 0; }
                    } else { info_box.Text = "Updated application profile \"" + newAppProfile.get_attribute()[5] + "\" successfully in \"" + @".\ReShade\Profiles\" + m + "\\\"" + linkError; }
                } catch (Exception e2) { if (state == states.confirm_addProfile) { info_box.Text = "Application profile creation failed due to the following error: " + e2.Message; } else { info_box.Text = "Application profile update failed due to the following error: " + e2.Message; } }
                stateChanger(states.idle); return;
            }
            else if (state == states.confirm_addPreset || state == states.confirm_updatePreset)
            {
                // Spaces become underscores before validation, so "My Preset 2" is checked as
                // "My_Preset_2".
                preset_box.Text = preset_box.Text.Replace(' ', '_');
                // The name must be non-empty and must not start with a digit. It may contain only
                // letters, digits and underscores, and it may not be the placeholder text. It
                // later appears as the token after #define RESHADE_PRESET in write_to_global.
                // "2nd" fails here and "Night_2" passes.
                if (preset_box.Text.Length == 0 || Char.IsDigit(preset_box.Text[0].ToString(), 0) == true || preset_box.Text.CompareTo("Preset Name") == 0 || !preset_box.Text.All(c => Char.IsLetterOrDigit(c) || c == '_'))
                { info_box.Text = "The preset could not be created due to having an valid preset name"; }
                else if (!Directory.Exists(preset_folder_location))
                { info_box.Text = "The preset could not be created due to the preset folder location not being a valid/existing location"; }
                else if (Directory.Exists(preset_folder_location + preset_box.Text))
                { info_box.Text = "The preset could not be created due to an existing preset under the same name"; }
                else if (app_presets.SelectedItem != null && Directory.Exists(preset_folder_location + (app_presets.SelectedItem as ListViewItem).Content.ToString()))
                {
                    // The new preset copies only the .cfg files of the selected preset; other
                    // files and subfolders are not carried over.
                    Directory.CreateDirectory(preset_folder_location + preset_box.Text);
                    foreach (string f in Directory.EnumerateFiles(preset_folder_location + (app_presets.SelectedItem as ListViewItem).Content.ToString()))
                    { if (f.EndsWith(".cfg")) { File.Copy(f, preset_folder_location + preset_box.Text + @"\" + Path.GetFileName(f), true); } }
                    ListViewItem t = new ListViewItem();
                    t.Content = preset_box.Text;
                    app_presets.Items.Add(t);
                    // Adding keeps the source preset. Updating acts as a rename: it copies the
                    // files and then deletes the old folder recursively.
                    if (state == states.confirm_addPreset)
                    { info_box.Text = "Created preset based on existing preset " + (app_presets.SelectedItem as ListViewItem).Content.ToString(); }
                    else
                    {
                        Directory.Delete(preset_folder_location + (app_presets.SelectedItem as ListViewItem).Content.ToString(), true);
                        // The old name is read from SelectedItem before the item is removed on the
                        // next line; swapping these two lines would lose it.
                        info_box.Text = "Updated preset name from " + (app_presets.SelectedItem as ListViewItem).Content.ToString() + " to " + preset_box.Text;
                        app_presets.Items.Remove(app_presets.SelectedItem); app_presets.SelectedItem = t;
                    }
                }
                else if (state == states.confirm_addPreset && Directory.Exists(preset_folder_location + "Default"))
                {
                    Directory.CreateDirectory(preset_folder_location + preset_box.Text);
                    foreach (string f in Directory.EnumerateFiles(preset_folder_location + "Default"))
                    { if (f.EndsWith(".cfg")) { File.Copy(f, preset_folder_location + preset_box.Text + @"\" + Path.GetFileName(f), true); } }
                    ListViewItem t = new ListViewItem(); t.Content = preset_box.Text; app_presets.Items.Add(t);
                    info_box.Text = "Created preset based on default preset";
                } else { info_box.Text = "There is no preset selected and no default preset exists which could be used to create a new preset"; }
                // Runs after validation failures too, so an invalid name closes the name box and
                // the user has to start the action again.
                preset_box.Visibility = System.Windows.Visibility.Hidden; dock_toggle(null, true);
                save.Content = "Save"; reset.Content = "Reset"; stateChanger(states.idle); return;
            }
            else if (state == states.idle)
            {
                // With a preset selected, the first click only arms the save. Without a preset,
                // the global settings are saved at once, without confirmation.
                if (app_presets.SelectedItem != null)
                { save.Content = "⛔ Confirm ⛔"; info_box.Text = "Press again to confirm current action"; stateChanger(states.confirm_saveChanges); }
                else
                {
                    try { if (globalSettings != null) { write_to_global(); info_box.Text = "Saved applied global configuration changes"; } else { info_box.Text = "Nothing to save"; } }
                    catch (Exception f) { info_box.Text = "Saving applied global configuration failed due to the following error: " + f; }
                }
            }
            else if (state == states.confirm_saveChanges && app_presets.SelectedItem != null)
            { try {
                    // The preset folder is the preset's name appended to preset_folder_location.
                    string presetLocation = preset_folder_location + (app_presets.SelectedItem as ListViewItem).Content;
                    if (globalSettings != null) { write_to_global(); }
                    // Walks the pipeline in its displayed order. Each entry is a CheckBox whose
                    // text reads "Name - Suite".
                    var iterator = Pipeline.Items.SourceCollection.GetEnumerator();
                    using (StringWriter PipeOut = new StringWriter()) { //Pipeline
                        string lastSource = "";
                        while (iterator.MoveNext())
                        {
                            string shaderSource = "";
                            // Turning " - " into ":" and splitting gives the name at index 0 and
                            // the suite at index 1, so "Bloom - Core" yields "Bloom" and "Core".
                            string currentShader = (iterator.Current as CheckBox).Content.ToString().Replace(" - ", ":").Split(':')[0];
                            string currentSuite = (iterator.Current as CheckBox).Content.ToString().Replace(" - ", ":").Split(':')[1];
                            // Finds the first shader with both that name and that suite. The
                            // source stays empty when no shader matches, and no include is written
                            // for it.
                            foreach (Shader testShader in shaderList)
                            { if (testShader.GetName().CompareTo(currentShader) == 0 && testShader.GetSuite().CompareTo(currentSuite) == 0)
                                { shaderSource = testShader.GetSource(); break; } }
                            // Only neighbouring entries with the same source file are merged into
                            // one include. Sources x, x, y, x produce the includes x, y, x. An
                            // unmatched entry resets lastSource to empty, so the next source is
                            // always written.
                            if (shaderSource.Length > 0 && lastSource != shaderSource)
                            { PipeOut.WriteLine("#include EFFECT(" + currentSuite + ", " + shaderSource + ")"); }
                            lastSource = shaderSource;
                        }
                        // The file is rewritten only when its text changes. Pipeline.cfg must
                        // already exist, because otherwise the read throws and the whole save is
                        // reported as failed.
                        if (File.ReadAllText(presetLocation + "\\Pipeline.cfg", Encoding.ASCII).CompareTo(PipeOut.ToString()) != 0) { File.WriteAllText(presetLocation + "\\Pipeline.cfg", PipeOut.ToString(), Encoding.ASCII); }
                    } //Pipeline
                    // Collects the text for each suite from neighbouring shaders and flushes it to
                    // Shaders_by_<suite>.cfg when the suite changes. A suite that appears in two
                    // separate runs of shaderList gets written once per run, and the last run's
                    // text remains.
                    string currentSource = "", suiteNow = "";
                    foreach (Shader s in shaderList)
                    { string testSuite = s.GetSuite(), testName = s.GetName(), addToWrite = "";
                        using (StringWriter shaderWriteOut = new StringWriter()) {
                            shaderWriteOut.WriteLine();
                            string perpendicularLine = "";
                            // The dash run matches the name's length so that all three header
                            // lines have equal width. For "Bloom", each of the three lines is 15
                            // characters long.
                            for(int i = 0; i < testName.Length; i++) { perpendicularLine += "-"; }
                            shaderWriteOut.WriteLine("////--" + perpendicularLine + "--//");
                            shaderWriteOut.WriteLine("///**" + testName + "**///");
                            shaderWriteOut.WriteLine("//--" + perpendicularLine + "--////");
                            // The USE_ define carries the shader's state, with its source in
                            // brackets and its comment after //-.
                            shaderWriteOut.WriteLine("#define USE_" + testName + " " + s.GetState() + " //[" + s.GetSource() + "] //-" + s.GetComment());
                            // A group header is written whenever a variable's group differs from
                            // the previous one, so variables are expected to arrive grouped.
                            // Variables whose group is empty get no header before them.
                            string std_group = ""; foreach (ShaderVariable sv in s.GetVariables())
                            { if (sv.Group.CompareTo(std_group) != 0) { shaderWriteOut.WriteLine(); shaderWriteOut.WriteLine("//>" + sv.Group + "<\\\\"); std_group = sv.Group; }
                                shaderWriteOut.WriteLine("#define " + sv.Name + " " + sv.Value + " //[" + sv.Range + "] //-" + sv.Comment); }
                            shaderWriteOut.WriteLine(); addToWrite = shaderWriteOut.ToString();
                        }
                        // On the first shader suiteNow is empty and currentSource has no text, so
                        // nothing is flushed before the first suite begins.
                        if (testSuite == suiteNow) { currentSource += addToWrite; }
                        else { if (currentSource.Length > 0 && File.ReadAllText(presetLocation + "\\Shaders_by_" + suiteNow + ".cfg", Encoding.ASCII).CompareTo(currentSource) != 0)
                            { File.WriteAllText(presetLocation + "\\Shaders_by_" + suiteNow + ".cfg", currentSource, Encoding.ASCII); } currentSource = addToWrite; suiteNow = testSuite; }
                    }
                    // Writes the final suite's text, which the loop never flushes.
                    if (suiteNow.Length > 0 && File.ReadAllText(presetLocation + "\\Shaders_by_" + suiteNow + ".cfg", Encoding.ASCII).CompareTo(currentSource) != 0)
                    { File.WriteAllText(presetLocation + "\\Shaders_by_" + suiteNow + ".cfg", currentSource, Encoding.ASCII); }
                    // Only reached without an exception. After a failure the state stays
                    // confirm_saveChanges and the button keeps its Confirm label.
                    save.Content = "Save"; stateChanger(states.idle); info_box.Text = "Saved applied configuration changes to the selected preset";
                }
                catch (Exception e3) { info_box.Text = "Configuration could not be saved due to the following error: " + e3; } } }

        /// <summary>
        /// Writes globalSettings to Global.cfg in the selected profile's folder, or to the Default
        /// folder when no profile is selected. It builds the same header and group layout as the
        /// shader files.
        /// </summary>
        private void write_to_global()
        {
            using (StringWriter globalWriteOut = new StringWriter()) { string globName = globalSettings.GetName();
                string selectedProfile = "Default";
                if (app_profiles.SelectedItem != null) { selectedProfile = (app_profiles.SelectedItem as AppProfile).get_attribute()[1]; }
                // The selected preset's name becomes the value of RESHADE_PRESET, with Default
                // used when no preset is selected.
                string selectedPreset = "Default"; if (app_presets.SelectedItem != null) { selectedPreset = (app_presets.SelectedItem as ListViewItem).Content.ToString(); }
                globalWriteOut.WriteLine();
                string perpendicularLine = "";
                for (int i = 0; i < globName.Length; i++) { perpendicularLine += "-"; }
                globalWriteOut.WriteLine("////--" + perpendicularLine + "--//");
                globalWriteOut.WriteLine("///**" + globName + "**///");
                globalWriteOut.WriteLine("//--" + perpendicularLine + "--////");
                globalWriteOut.WriteLine("#define RESHADE_PRESET " + selectedPreset);
                string std_group = ""; 
                foreach (ShaderVariable sv in globalSettings.GetVariables())
                {
                    if (sv.Group.CompareTo(std_group) != 0)
                    { globalWriteOut.WriteLine(); globalWriteOut.WriteLine("//>" + sv.Group + "<\\\\"); std_group = sv.Group; }
                    globalWriteOut.WriteLine("#define " + sv.Name + " " + sv.Value + " //[" + sv.Range + "] //-" + sv.Comment);
                }
                globalWriteOut.WriteLine();
                // An existing file is rewritten only if its text differs. A missing file is
                // created, but the profile folder itself must already exist, because WriteAllText
                // does not create directories.
                if (File.Exists(@".\ReShade\Profiles\" + selectedProfile + "\\Global.cfg"))
                {
                    if (File.ReadAllText(@".\ReShade\Profiles\" + selectedProfile + "\\Global.cfg", Encoding.ASCII).CompareTo(globalWriteOut.ToString()) != 0)
                    { File.WriteAllText(@".\ReShade\Profiles\" + selectedProfile + "\\Global.cfg", globalWriteOut.ToString(), Encoding.ASCII); }
                } else { File.WriteAllText(@".\ReShade\Profiles\" + selectedProfile + "\\Global.cfg", globalWriteOut.ToString(), Encoding.ASCII); }
            }
        }

        /// <summary>
        /// Undoes or cancels whatever action is pending, and always finishes by returning the state
        /// to idle.
        /// </summary>
        private void reset_Click(object sender, RoutedEventArgs e)
        {
            if (state == states.confirm_addProfile || state == states.confirm_updateProfile)
            {
                d3d8.Visibility = System.Windows.Visibility.Hidden; d3d9.Visibility = System.Windows.Visibility.Hidden; d3d11.Visibility = System.Windows.Visibility.Hidden;
                dxgi.Visibility = System.Windows.Visibility.Hidden; opengl.Visibility = System.Windows.Visibility.Hidden; dock_toggle(null, true);
                save.Content = "Save"; reset.Content = "Reset";
                // Cancelling an add removes whatever item is currently selected in app_profiles.
                if (state == states.confirm_addProfile) { app_profiles.Items.Remove(app_profiles.SelectedItem); }
            }
            else if (state == states.confirm_updatePreset)
            {
                info_box.Text = "Preset update canceled"; preset_box.Visibility = System.Windows.Visibility.Hidden; dock_toggle(null, true);
                // Cancelling a preset action also makes the Save button visible again.
                save.Content = "Save"; save.Visibility = System.Windows.Visibility.Visible; reset.Content = "Reset";
            }
            else if (state == states.confirm_addPreset)
            {
                info_box.Text = "Preset creation canceled"; preset_box.Visibility = System.Windows.Visibility.Hidden; dock_toggle(null, true);
                save.Content = "Save"; save.Visibility = System.Windows.Visibility.Visible; reset.Content = "Reset";
            }
            else if (state == states.idle && app_presets.SelectedItem != null)
            {
                // With no pending action, the selected preset is reloaded through load_shader. The
                // pipeline selection is remembered by its label text, so it can be restored
                // afterwards.
                string selectedNow = ""; if (Pipeline.SelectedItem != null) { selectedNow = (Pipeline.SelectedItem as CheckBox).Content.ToString(); }
                load_shader((app_presets.SelectedItem as ListViewItem).Content.ToString());
                // Reselects the first pipeline entry whose label matches the remembered text. If
                // no entry matches, nothing is selected.
                if (selectedNow.CompareTo("") != 0) { var iterator = Pipeline.Items.SourceCollection.GetEnumerator(); while (iterator.MoveNext())
                    { if ((iterator.Current as CheckBox).Content.ToString().CompareTo(selectedNow) == 0) { Pipeline.SelectedItem = iterator.Current; break; } } }
            } stateChanger(states.idle);
        }
    }
}
