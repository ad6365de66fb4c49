/*
 * Handles the main window's column navigation, color sliders, preview launchers and hover hints. A
 * dock is chosen by a click in traditional mode or through navTimer_Tick; navigation() then reads
 * that dock's Grid column, widens the matching MainGrid column, shrinks the other six, records the
 * index in dock_focus and calls dockPosChange. The navSet, navBlock and clickBlock flags are
 * shared by the timer, mouse handlers and window preview handler, and they decide whether a
 * pending tick navigates, is skipped, or is cancelled. The RGB sliders fill _c00 to _c04 and call
 * customizationChange, and those colors are passed to the preview, TransMod and text box border
 * code. If a d3d9.dll exists beside the relative path, previews are refused and the window
 * switches to software rendering on load.
 */
using Forms = System.Windows.Forms;
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Interop;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Drawing;
using System.Windows.Input;
using System.Globalization;
using System.Runtime.InteropServices;

namespace ReShade_Assistant
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sets child visibility inside the seven docks from dock_focus, but only when navDelay
        /// equals 10; for any other navDelay every child of every dock is made visible. Hidden,
        /// unlike Collapsed, keeps each child's layout space, so the columns keep their sizes while
        /// the content is covered.
        /// </summary>
        private void coverDockContent()
        {
            // Only a navDelay of exactly 10 takes the per-dock branch, for example after
            // navDelaySlider_ValueChanged rounds 9.6 up to 10.
            if (navDelay == 10)
            {
                // Each dock is matched by looking for its digit in dock_focus's text. For example,
                // with dock_focus 3 the text is "3", so only dock_3's children stay visible and
                // docks 0, 1, 2, 4, 5 and 6 are hidden. The same test repeats below for each dock
                // from 0 through 6.
                if (!dock_focus.ToString().Contains('0'))
                {
                    foreach (FrameworkElement item in dock_0.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    foreach (FrameworkElement item in dock_0.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Visible;
                    }
                }

                if (!dock_focus.ToString().Contains('1'))
                {
                    foreach (FrameworkElement item in dock_1.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    foreach (FrameworkElement item in dock_1.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Visible;
                    }
                }

                if (!dock_focus.ToString().Contains('2'))
                {
                    foreach (FrameworkElement item in dock_2.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    foreach (FrameworkElement item in dock_2.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Visible;
                    }
                }

                if (!dock_focus.ToString().Contains('3'))
                {
                    foreach (FrameworkElement item in dock_3.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    foreach (FrameworkElement item in dock_3.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Visible;
                    }
                }

                if (!dock_focus.ToString().Contains('4'))
                {
                    foreach (FrameworkElement item in dock_4.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    foreach (FrameworkElement item in dock_4.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Visible;
                    }
                }

                if (!dock_focus.ToString().Contains('5'))
                {
                    foreach (FrameworkElement item in dock_5.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    foreach (FrameworkElement item in dock_5.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Visible;
                    }
                }

                if (!dock_focus.ToString().Contains('6'))
                {
                    foreach (FrameworkElement item in dock_6.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    foreach (FrameworkElement item in dock_6.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Visible;
                    }
                }
            }
            else
            {
                // Outside the navDelay 10 case, children of all seven docks are shown, whatever
                // dock_focus holds.
                foreach (DockPanel dock in new DockPanel[] { dock_0, dock_1, dock_2, dock_3, dock_4, dock_5, dock_6 })
                {
                    foreach (FrameworkElement item in dock.Children.OfType<FrameworkElement>())
                    {
                        item.Visibility = Visibility.Visible;
                    }
                }
            }
        }
        /// <summary>
        /// Moves focus to the dock in navSource. It rebuilds all seven MainGrid column definitions
        /// so the focused column takes the largest share, records the new dock_focus, and calls
        /// dockPosChange. navSource must already be set, either by dock_MouseLeftButtonDown or by
        /// code that arms navTimer.
        /// </summary>
        private void navigation()
        {
            // The index is the column in which navSource sits in its Grid. The attached value is
            // turned into text and parsed back, so a non-numeric value would throw here before any
            // layout changes.
            int index = int.Parse(navSource.GetValue(Grid.ColumnProperty).ToString());

            // Both tutorial overlays are hidden first. Only cases 3 and 4 below can show one of
            // them again, so switching to any other column always removes them.
            app_profiles_tutorial.Visibility = Visibility.Hidden;
            app_presets_tutorial.Visibility = Visibility.Hidden;

            #region New Column Widths

            // Fresh ColumnDefinitions default to a width of one star. If the index matches none of
            // the cases, all seven columns end up equal, and dock_focus and dockPosChange are left
            // untouched.
            var column_0_new = new ColumnDefinition();
            var column_1_new = new ColumnDefinition();
            var column_2_new = new ColumnDefinition();
            var column_3_new = new ColumnDefinition();
            var column_4_new = new ColumnDefinition();
            var column_5_new = new ColumnDefinition();
            var column_6_new = new ColumnDefinition();

            // The chosen column gets 1 star and the other six get 0.1 star each, 1.6 stars in
            // total. The focused column therefore receives 1/1.6 = 62.5% of the grid width, and
            // each other column receives 0.1/1.6 = 6.25%. On a 1600 pixel wide grid that is 1000
            // pixels and 100 pixels.
            switch (index)
            {
                case 0:
                    {
                        column_0_new.Width = new GridLength(1, GridUnitType.Star);
                        column_1_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_2_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_3_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_4_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_5_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_6_new.Width = new GridLength(0.1, GridUnitType.Star);

                        // dock_focus is set before dockPosChange runs, and coverDockContent and
                        // the mouse handlers later read it as the index of the open column.
                        dock_focus = 0;
                        dockPosChange(new System.Collections.Generic.List<DockPanel> { dock_0, dock_1, dock_2, dock_3, dock_4, dock_5, dock_6 }, 0);
                    }
                    break;

                case 1:
                    {
                        column_0_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_1_new.Width = new GridLength(1, GridUnitType.Star);
                        column_2_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_3_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_4_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_5_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_6_new.Width = new GridLength(0.1, GridUnitType.Star);

                        dock_focus = 1;
                        dockPosChange(new System.Collections.Generic.List<DockPanel> { dock_0, dock_1, dock_2, dock_3, dock_4, dock_5, dock_6 }, 0);
                    }
                    break;

                case 2:
                    {
                        column_0_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_1_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_2_new.Width = new GridLength(1, GridUnitType.Star);
                        column_3_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_4_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_5_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_6_new.Width = new GridLength(0.1, GridUnitType.Star);

                        dock_focus = 2;
                        dockPosChange(new System.Collections.Generic.List<DockPanel> { dock_0, dock_1, dock_2, dock_3, dock_4, dock_5, dock_6 }, 0);
                    }
                    break;

                case 3:
                    {
                        column_0_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_1_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_2_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_3_new.Width = new GridLength(1, GridUnitType.Star);
                        column_4_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_5_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_6_new.Width = new GridLength(0.1, GridUnitType.Star);

                        dock_focus = 3;
                        dockPosChange(new System.Collections.Generic.List<DockPanel> { dock_0, dock_1, dock_2, dock_3, dock_4, dock_5, dock_6 }, 0);

                        // With fewer than two entries in app_profiles, the profiles tutorial
                        // overlay is shown over column 3. With two or more entries it stays
                        // hidden.
                        if (app_profiles.Items.Count < 2)
                        {
                            app_profiles_tutorial.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            app_profiles_tutorial.Visibility = Visibility.Hidden;
                        }
                    }
                    break;

                case 4:
                    {
                        column_0_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_1_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_2_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_3_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_4_new.Width = new GridLength(1, GridUnitType.Star);
                        column_5_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_6_new.Width = new GridLength(0.1, GridUnitType.Star);

                        dock_focus = 4;
                        dockPosChange(new System.Collections.Generic.List<DockPanel> { dock_0, dock_1, dock_2, dock_3, dock_4, dock_5, dock_6 }, 0);

                        // Same rule as column 3, applied to app_presets and its tutorial overlay
                        // for column 4.
                        if (app_presets.Items.Count < 2)
                        {
                            app_presets_tutorial.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            app_presets_tutorial.Visibility = Visibility.Hidden;
                        }
                    }
                    break;

                case 5:
                    {
                        column_0_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_1_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_2_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_3_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_4_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_5_new.Width = new GridLength(1, GridUnitType.Star);
                        column_6_new.Width = new GridLength(0.1, GridUnitType.Star);

                        dock_focus = 5;
                        dockPosChange(new System.Collections.Generic.List<DockPanel> { dock_0, dock_1, dock_2, dock_3, dock_4, dock_5, dock_6 }, 0);
                    }
                    break;

                case 6:
                    {
                        column_0_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_1_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_2_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_3_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_4_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_5_new.Width = new GridLength(0.1, GridUnitType.Star);
                        column_6_new.Width = new GridLength(1, GridUnitType.Star);

                        dock_focus = 6;
                        dockPosChange(new System.Collections.Generic.List<DockPanel> { dock_0, dock_1, dock_2, dock_3, dock_4, dock_5, dock_6 }, 0);
                    }
                    break;
            }
            #endregion

            // The old definitions are cleared and the new ones are added in order 0 to 6, so each
            // definition's position lines up with the Grid.Column values of the docks.
            MainGrid.ColumnDefinitions.Clear();

            MainGrid.ColumnDefinitions.Add(column_0_new);
            MainGrid.ColumnDefinitions.Add(column_1_new);
            MainGrid.ColumnDefinitions.Add(column_2_new);
            MainGrid.ColumnDefinitions.Add(column_3_new);
            MainGrid.ColumnDefinitions.Add(column_4_new);
            MainGrid.ColumnDefinitions.Add(column_5_new);
            MainGrid.ColumnDefinitions.Add(column_6_new);
        }
        /// <summary>
        /// Runs a pending navigation once. A tick that finds navBlock set only clears it and
        /// returns, which makes it a skipped tick. Otherwise, if navSet is armed, the flags are
        /// reset, navigation runs and the timer stops, so one armed request causes at most one
        /// navigation.
        /// </summary>
        private void navTimer_Tick(object sender, EventArgs e)
        {
            // navBlock is set by dock_MouseMove when the cursor is over a dock that is not
            // focused, by dock_MouseLeave, and by a successful tick. Its effect lasts for one
            // tick.
            if (navBlock == true)
            {
                navBlock = false;
                return;
            }

            // The flags are cleared before navigation() runs. navBlock is set so the next tick, if
            // the timer is restarted, is skipped, and clickBlock is released so
            // m_window_PreviewMouseLeftButtonDown lets clicks through again.
            if (navSet == true)
            {
                navSet = false;
                navBlock = true;
                clickBlock = false;

                navigation();

                navTimer.Stop();
            }
        }

        /// <summary>
        /// Builds _c00 from the c0R, c0G and c0B sliders, writes the channel values into info_box
        /// and calls customizationChange. The handler can be raised by any of the three sliders, so
        /// all three are read each time.
        /// </summary>
        private void c0_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            byte r = 0;
            byte g = 0;
            byte b = 0;

            // A slider field that is still null, as can happen while the XAML is being loaded,
            // leaves its channel at 0.
            if (c0R != null)
            {
                // Convert.ToInt32 rounds a half to the even neighbor, so 127.5 becomes 128 and
                // 126.5 becomes 126.
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c0R.Value));

                // BitConverter returns bytes in machine order. On big-endian machines they are
                // reversed so that bytes[0] is always the least significant byte.
                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                // Only the low byte is kept, so a non-negative value is reduced modulo 256. For
                // example, 255 stays 255, 256 becomes 0 and 300 becomes 44.
                r = bytes[0];
            }

            if (c0G != null)
            {
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c0G.Value));

                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                g = bytes[0];
            }

            if (c0B != null)
            {
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c0B.Value));

                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                b = bytes[0];
            }

            if (info_box != null)
            {
                this.info_box.Text = "c0R: " + r.ToString() + " c0G: " + g.ToString() + " c0B: " + b.ToString();
            }

            // The stored color is opaque, because FromRgb sets alpha to 255. customizationChange
            // is called after the field is updated so that it sees the new color.
            _c00 = System.Windows.Media.Color.FromRgb(r, g, b);

            customizationChange();
        }
        /// <summary>
        /// Same conversion as c0_ValueChanged, reading the c1 sliders and storing the result in
        /// _c01.
        /// </summary>
        private void c1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            byte r = 0;
            byte g = 0;
            byte b = 0;

            if (c1R != null)
            {
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c1R.Value));

                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                r = bytes[0];
            }

            if (c1G != null)
            {
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c1G.Value));

                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                g = bytes[0];
            }

            if (c1B != null)
            {
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c1B.Value));

                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                b = bytes[0];
            }

            if (info_box != null)
            {
                this.info_box.Text = "c1R: " + r.ToString() + " c1G: " + g.ToString() + " c1B: " + b.ToString();
            }

            _c01 = System.Windows.Media.Color.FromRgb(r, g, b);

            customizationChange();
        }
        /// <summary>
        /// Same conversion as c0_ValueChanged, reading the c2 sliders and storing the result in
        /// _c02. That color is used as the scene foreground in cube_border_MouseUp and as the
        /// cube_box border when the size text is valid.
        /// </summary>
        private void c2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            byte r = 0;
            byte g = 0;
            byte b = 0;

            if (c2R != null)
            {
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c2R.Value));

                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                r = bytes[0];
            }

            if (c2G != null)
            {
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c2G.Value));

                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                g = bytes[0];
            }

            if (c2B != null)
            {
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c2B.Value));

                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                b = bytes[0];
            }

            if (info_box != null)
            {
                this.info_box.Text = "c2R: " + r.ToString() + " c2G: " + g.ToString() + " c2B: " + b.ToString();
            }

            _c02 = System.Windows.Media.Color.FromRgb(r, g, b);

            customizationChange();
        }
        /// <summary>
        /// Same conversion as c0_ValueChanged, reading the c3 sliders and storing the result in
        /// _c03. That color is also the cube_box border when the size text has no "x".
        /// </summary>
        private void c3_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            byte r = 0;
            byte g = 0;
            byte b = 0;

            if (c3R != null)
            {
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c3R.Value));

                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                r = bytes[0];
            }

            if (c3G != null)
            {
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c3G.Value));

                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                g = bytes[0];
            }

            if (c3B != null)
            {
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c3B.Value));

                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                b = bytes[0];
            }

            if (info_box != null)
            {
                this.info_box.Text = "c3R: " + r.ToString() + " c3G: " + g.ToString() + " c3B: " + b.ToString();
            }

            _c03 = System.Windows.Media.Color.FromRgb(r, g, b);

            customizationChange();
        }
        /// <summary>
        /// Same conversion as c0_ValueChanged, reading the c4 sliders and storing the result in
        /// _c04.
        /// </summary>
        private void c4_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            byte r = 0;
            byte g = 0;
            byte b = 0;

            if (c4R != null)
            {
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c4R.Value));

                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                r = bytes[0];
            }

            if (c4G != null)
            {
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c4G.Value));

                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                g = bytes[0];
            }

            if (c4B != null)
            {
                var bytes = BitConverter.GetBytes(Convert.ToInt32(c4B.Value));

                if (!BitConverter.IsLittleEndian) // for the sake of consistency
                    Array.Reverse(bytes);

                b = bytes[0];
            }

            if (info_box != null)
            {
                this.info_box.Text = "c4R: " + r.ToString() + " c4G: " + g.ToString() + " c4B:" + b.ToString();
            }

            _c04 = System.Windows.Media.Color.FromRgb(r, g, b);

            customizationChange();
        }

        /// <summary>
        /// On hover, shows the stored _c00 channels rather than reading the sliders, so the text
        /// matches the color last built by c0_ValueChanged.
        /// </summary>
        private void c0_MouseEnter(object sender, MouseEventArgs e)
        {
            if (info_box != null)
            {
                this.info_box.Text = "c0R: " + _c00.R.ToString() + " c0G: " + _c00.G.ToString() + " c0B: " + _c00.B.ToString();
            }
        }
        /// <summary>
        /// Shows the stored _c01 channels, like c0_MouseEnter.
        /// </summary>
        private void c1_MouseEnter(object sender, MouseEventArgs e)
        {
            if (info_box != null)
            {
                this.info_box.Text = "c1R: " + _c01.R.ToString() + " c1G: " + _c01.G.ToString() + " c1B: " + _c01.B.ToString();
            }
        }
        /// <summary>
        /// Shows the stored _c02 channels, like c0_MouseEnter.
        /// </summary>
        private void c2_MouseEnter(object sender, MouseEventArgs e)
        {
            if (info_box != null)
            {
                this.info_box.Text = "c2R: " + _c02.R.ToString() + " c2G: " + _c02.G.ToString() + " c2B: " + _c02.B.ToString();
            }
        }
        /// <summary>
        /// Shows the stored _c03 channels, like c0_MouseEnter.
        /// </summary>
        private void c3_MouseEnter(object sender, MouseEventArgs e)
        {
            if (info_box != null)
            {
                this.info_box.Text = "c3R: " + _c03.R.ToString() + " c3G: " + _c03.G.ToString() + " c3B: " + _c03.B.ToString();
            }
        }
        /// <summary>
        /// Shows the stored _c04 channels, like c0_MouseEnter.
        /// </summary>
        private void c4_MouseEnter(object sender, MouseEventArgs e)
        {
            if (info_box != null)
            {
                this.info_box.Text = "c4R: " + _c04.R.ToString() + " c4G: " + _c04.G.ToString() + " c4B: " + _c04.B.ToString();
            }
        }

        /// <summary>
        /// Opens a PreviewWindow for the 3D scene at the size typed into cube_box, using _c02 for
        /// the foreground channels and _c00 for the background channels.
        /// </summary>
        private void cube_border_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The relative path is resolved against the process's current directory. When a
            // d3d9.dll is found there, no preview is opened.
            if (File.Exists(@".\d3d9.dll"))
            {
                this.info_box.Text = "Could not render preview. Please remove the d3d9.dll from your ReShade Assistant folder.";
            }
            else
            {
                try
                {
                    // The window is created and shown before the size text is parsed. A parse
                    // failure therefore happens after Show and lands in the catch below.
                    PreviewWindow preview = new PreviewWindow(_c00, _c02, _c03);
                    preview.Show();

                    // The color channels are copied into locals before the continuation is
                    // created, so the lambda captures these values.
                    int fr = _c02.R;
                    int fg = _c02.G;
                    int fb = _c02.B;
                    int br = _c00.R;
                    int bg = _c00.G;
                    int bb = _c00.B;
                    // cube_box text must have the form WIDTHxHEIGHT, for example "800x600", which
                    // gives 800 and 600. Text such as "800" has no second part, so indexing [1]
                    // throws, and non-numeric parts make Convert throw. Both errors are caught
                    // below.
                    int cubeWidth = Convert.ToInt32(cube_box.Text.Split('x')[0]);
                    int cubeHeight = Convert.ToInt32(cube_box.Text.Split('x')[1]);

                    // ContinueWith runs initEx after this handler returns, through the current
                    // task scheduler. Exceptions thrown inside initEx are stored in that task and
                    // do not reach the catch block here.
                    Task.Delay(0).ContinueWith(_ => preview.initEx(cubeWidth, cubeHeight, 1, 0, "", fr, fg, fb, br, bg, bb));
                }
                catch
                {
                    this.info_box.Text = "Could not render scene preview. Please, make sure that the preview executable is installed and that the defined size is supported.";
                }
            }
        }
        /// <summary>
        /// Lets the user pick an image, reads its pixel size, and opens a PreviewWindow whose
        /// initEx receives that size and the escaped path, with all color channels set to 0.
        /// </summary>
        private void image_border_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (File.Exists(@".\d3d9.dll"))
            {
                this.info_box.Text = "Could not render preview. Please remove the d3d9.dll from your ReShade Assistant folder.";
            }
            else
            {
                try
                {
                    // The shared openFileDialog is fully reconfigured on each use, so settings
                    // left by other callers do not carry over. The dialog allows one existing file
                    // with a valid name.
                    openFileDialog.Filter = "Preview Image (*.jpg, *.png, *.bmp, *.tga, *.dds, .*ppm, *.dip)|*.jpg; *.png; *.bmp; *.tga; *.dds; *.ppm; *.dip";
                    openFileDialog.FileName = "";
                    openFileDialog.ShowReadOnly = false;
                    openFileDialog.Multiselect = false;
                    openFileDialog.ValidateNames = true;
                    openFileDialog.RestoreDirectory = true;
                    openFileDialog.DereferenceLinks = false;
                    openFileDialog.CheckPathExists = true;
                    openFileDialog.CheckFileExists = true;
                    openFileDialog.AddExtension = true;

                    // ShowDialog returns a nullable bool, and only an explicit true continues.
                    // Cancelling the dialog does nothing.
                    if (openFileDialog.ShowDialog() == true)
                    {
                        string source = openFileDialog.FileName;
                        System.Drawing.Size sourceSize;
                        // System.Drawing reads the image only to get its size, and disposing it
                        // releases the file. A file GDI+ cannot decode throws here and is caught
                        // below.
                        using (var sourceImage = System.Drawing.Image.FromFile(source)) { sourceSize = sourceImage.Size; }
                        // Every backslash in the path is doubled, so C:\img\a.png becomes
                        // C:\\img\\a.png before it is handed to initEx.
                        source = source.Replace("\\", "\\\\");
                        
                        PreviewWindow preview = new PreviewWindow(_c00, _c02, _c03);
                        preview.Show();

                        // As in cube_border_MouseUp, initEx runs in a continuation, so its
                        // exceptions do not reach this catch.
                        Task.Delay(0).ContinueWith(_ => preview.initEx(sourceSize.Width, sourceSize.Height, 0, 0, source, 0, 0, 0, 0, 0, 0));
                    }
                }
                catch
                {
                    this.info_box.Text = "Could not render image preview. Please, make sure that the preview executable is installed and that the image format is supported.";
                }
            }
        }
        /// <summary>
        /// Builds preview markup from the text on the clipboard and passes it to a new
        /// PreviewWindow. If the clipboard holds no text, nothing happens, and this handler has no
        /// try/catch.
        /// </summary>
        private void youtube_border_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (File.Exists(@".\d3d9.dll"))
            {
                this.info_box.Text = "Could not render preview. Please remove the d3d9.dll from your ReShade Assistant folder.";
            }
            else
            {
                string webText = "";

                if (System.Windows.Clipboard.ContainsText())
                {
                    webText = System.Windows.Clipboard.GetText();
                    // The raw clipboard text is written into info_box before it is parsed, so the
                    // user can see what was read.
                    this.info_box.Text = webText;

                    webText = DisplayYoutubePreview(webText);

                    PreviewWindow preview = new PreviewWindow(_c00, _c02, _c03);
                    preview.Show();
                    preview.YoutubePreview(webText);
                }
            }
        }

        /// <summary>
        /// Extracts the video id from the "v" named group of YouTubeURLIDRegex and wraps the embed
        /// markup from GetYouTubeScript in a complete HTML page with no margins or scrollbars.
        /// </summary>
        public string DisplayYoutubePreview(string url)
        {
            Match m1 = YouTubeURLIDRegex.Match(url);
            string video = m1.Groups["v"].Value;

            string s = "<!DOCTYPE html PUBLIC \" -//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\" >\r\n" +
                       "<!-- saved from url=(0022)http://www.youtube.com -->\r\n" +
                       "<html><body scroll=\"no\" leftmargin=\"0px\" topmargin=\"0px\" marginwidth=\"0px\" marginheight=\"0px\" >\r\n" +
                       "<param name='allowscriptaccess' value='always'></param> \r\n" +
                        GetYouTubeScript(video) +
                       "</body></html>\r\n";

            return s;
        }

        /// <summary>
        /// Returns an object element with an embed fallback for the given id, fixed at 320 by 240
        /// pixels. The id is concatenated into the attribute values as it is.
        /// </summary>
        private string GetYouTubeScript(string id)
        {
            var html = "<object width='320' height='240'> \r\n";
            html += "<param name='movie' value='http://www.youtube.com/v/" + id + "'></param> \r\n";
            html += "<param name='allowFullScreen' value='true'></param> \r\n";
            html += "<param name='allowscriptaccess' value='always'></param> \r\n";

            html += "<embed src='http://www.youtube.com/v/" + id + "' ";
            html += "type='application/x-shockwave-flash' allowscriptaccess='always' ";
            html += "allowfullscreen='true' width='320' height='240'> \r\n";
            html += "</embed></object>\r\n";

            return html;
        }

        /// <summary>
        /// Carries no value of its own; it only calls customizationChange so the change is applied.
        /// </summary>
        private void backlight_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            customizationChange();
        }
        private void shadow_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider's double is turned into text and then into a float, using the invariant
            // culture in both steps so the decimal separator matches. For example, 0.5 becomes
            // "0.5" and then 0.5f.
            _s00 = Convert.ToSingle(shadow.Value.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            customizationChange();
        }
        /// <summary>
        /// navDelay takes the slider value rounded half to even, so 9.5 and 10.5 both give 10. That
        /// is the value coverDockContent checks for.
        /// </summary>
        private void navDelaySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            navDelay = Convert.ToInt32(e.NewValue);
        }

        /// <summary>
        /// Reveals the size box, gives it keyboard focus and selects its text, so typing while
        /// hovering replaces the whole size string.
        /// </summary>
        private void cube_border_MouseEnter(object sender, MouseEventArgs e)
        {
            cube_box.Visibility = Visibility.Visible;
            cube_box.Focus();
            cube_box.SelectAll();

            this.info_box.Text = "Press to open the preview window which will render a 3D scene. You can adjust the render resolution while your mouse is hovering over this element.";
        }
        /// <summary>
        /// The size box is hidden again when the cursor leaves, and its text is kept for the next
        /// cube preview.
        /// </summary>
        private void cube_border_MouseLeave(object sender, MouseEventArgs e)
        {
            cube_box.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Colors the size box border as a quick validity hint. Any text containing "x" gets _c02,
        /// so "800x600" and "axb" look alike, and text without "x" gets _c03.
        /// </summary>
        private void cube_box_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (cube_box.Text.Contains("x"))
            {
                cube_box.BorderBrush = new SolidColorBrush(_c02);
            }
            else
            {
                cube_box.BorderBrush = new SolidColorBrush(_c03);
            }
        }

        /// <summary>
        /// When the relative d3d9.dll exists at load, the whole process is switched to software
        /// rendering. If that setting throws, the user is told to remove the file and the
        /// application shuts down.
        /// </summary>
        private void m_window_Loaded(object sender, RoutedEventArgs e)
        {
            if (File.Exists(@".\d3d9.dll"))
            {
                try
                {
                    RenderOptions.ProcessRenderMode = RenderMode.SoftwareOnly;
                }
                catch
                {
                    MessageBox.Show("Please remove the d3d9.dll from the ReShade Assistant folder");
                    Application.Current.Shutdown();
                }
            }
        }

        private void transmod_border_MouseEnter(object sender, MouseEventArgs e)
        {
            this.info_box.Text = "Press to open the TransMod tool which allows to import any current or previous configuration files";
        }
        /// <summary>
        /// TransModWindow receives all five current colors, c0 through c4, as they are at the
        /// moment of the click.
        /// </summary>
        private void transmod_border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            TransModWindow window = new TransModWindow(_c00, _c01, _c02, _c03, _c04);
            window.Show();
        }

        /// <summary>
        /// Hover logic for the docks. Over the focused dock it sets the navigation timer interval
        /// to zero and fades or restores label hints depending on cursor height. Over any other
        /// dock it sets navBlock, so the next navTimer tick is skipped.
        /// </summary>
        private void dock_MouseMove(object sender, MouseEventArgs e)
        {
            var dock = sender as DockPanel;

            // The dock is treated as focused when its name contains the dock_focus digit, for
            // example "dock_3" with dock_focus 3.
            if (dock.Name.Contains(dock_focus.ToString()))
            {
                navTimer.Interval = new TimeSpan(0, 0, 0, 0, 0);

                // The bottom third of the focused dock counts as the lower region. For a dock 600
                // pixels tall, Y above 400 fades out the labels whose names contain the focus
                // digit. label_0 and label_1 are never faded here.
                if (Mouse.GetPosition(dock).Y > 2 * dock.ActualHeight / 3)
                {
                    if (label_2.Name.Contains(dock_focus.ToString()))
                    {
                        label_2.Opacity = 0.0d;
                    }
                    if (label_3.Name.Contains(dock_focus.ToString()))
                    {
                        label_3.Opacity = 0.0d;
                    }
                    if (label_4.Name.Contains(dock_focus.ToString()))
                    {
                        label_4.Opacity = 0.0d;
                    }
                    if (label_5.Name.Contains(dock_focus.ToString()))
                    {
                        label_5.Opacity = 0.0d;
                    }
                    if (label_6.Name.Contains(dock_focus.ToString()))
                    {
                        label_6.Opacity = 0.0d;
                    }
                }
                else
                {
                    // In the upper two thirds, label hints come back only when navHelp is checked.
                    // label_1 always reappears, labels 2, 5 and 6 need a selection in their
                    // matching list, and labels 3 and 4 need the focus digit in their names.
                    if (navHelp.IsChecked == true)
                    {
                        label_1.Opacity = 1.0d;

                        if (app_profiles.SelectedItem != null)
                        {
                            label_2.Opacity = 1.0d;
                        }
                        if (label_3.Name.Contains(dock_focus.ToString()))
                        {
                            label_3.Opacity = 1.0d;
                        }
                        if (label_4.Name.Contains(dock_focus.ToString()))
                        {
                            label_4.Opacity = 1.0d;
                        }
                        if (app_presets.SelectedItem != null)
                        {
                            label_5.Opacity = 1.0d;
                        }
                        if (Pipeline.SelectedItem != null)
                        {
                            label_6.Opacity = 1.0d;
                        }
                    }
                }
            }
            else
            {
                // Hovering a dock other than the focused one sets navBlock, so the next navTimer
                // tick clears the flag without navigating.
                navBlock = true;
            }
        }
        /// <summary>
        /// Leaving a dock stops the timer and cancels any armed navigation. navBlock is set so a
        /// restarted timer skips its first tick, and clickBlock is released so clicks pass again.
        /// </summary>
        private void dock_MouseLeave(object sender, MouseEventArgs e)
        {
            navTimer.Stop();
            navSet = false;
            navBlock = true;
            clickBlock = false;

            // Unlike dock_MouseMove, labels 3 and 4 are restored whatever the focus is. label_0 is
            // not changed here.
            if (navHelp.IsChecked == true)
            {
                label_1.Opacity = 1.0d;

                if (app_profiles.SelectedItem != null)
                {
                    label_2.Opacity = 1.0d;
                }

                label_3.Opacity = 1.0d;
                label_4.Opacity = 1.0d;

                if (app_presets.SelectedItem != null)
                {
                    label_5.Opacity = 1.0d;
                }
                if (Pipeline.SelectedItem != null)
                {
                    label_6.Opacity = 1.0d;
                }
            }
        }
        /// <summary>
        /// Only in traditional mode does a click on a dock navigate at once, without the timer. The
        /// clicked panel becomes navSource, whose Grid.Column decides the new focus.
        /// </summary>
        private void dock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (navTraditional.IsChecked == true)
            {
                navSource = sender as DockPanel;
                navigation();
            }
        }
        private void navHelp_Checked(object sender, RoutedEventArgs e)
        {
            foreach (Label label in new Label[] { label_0, label_1, label_2, label_3, label_4, label_5, label_6 })
            {
                // Opacity follows IsChecked rather than assuming true, so all seven labels match
                // the check box state whenever this runs.
                label.Opacity = navHelp.IsChecked == true ? 1.0d : 0.0d;
            }
        }

        /// <summary>
        /// Preview events tunnel from the window before child controls see the click. While
        /// clickBlock is set, marking the event handled stops the click from reaching controls
        /// inside the docks, and the navigation timer interval is set to zero.
        /// </summary>
        private void m_window_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (clickBlock == true)
            {
                e.Handled = true;
                navTimer.Interval = new TimeSpan(0, 0, 0, 0, 0);
            }
        }
    }
}
