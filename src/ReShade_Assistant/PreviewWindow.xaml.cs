// Stand-in for the native preview renderer that ReShade hooks (the reason why the callers refuse
// to preview while a d3d9.dll lies beside the Assistant): it draws the scene with WPF shapes and
// shows the image as it is, so no ReShade effect is applied to either.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ReShade_Assistant
{
    /// <summary>
    /// Interaction logic for PreviewWindow.xaml
    /// </summary>
    public partial class PreviewWindow : Window
    {
        public PreviewWindow(Color background, Color foreground, Color highlight)
        {
            InitializeComponent();

            Background = new SolidColorBrush(background);
            titlebar.Background = new SolidColorBrush(foreground);
            close.Foreground = new SolidColorBrush(highlight);
            debug.Foreground = new SolidColorBrush(highlight);
        }

        private void close_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        // mode 1: scene of width x height, a cube face (foreground fr, fg, fb) on the background (br, bg, bb)
        // mode 0: the image file source at width x height, its backslashes doubled
        // flags: for the native renderer, unused here
        public void initEx(int width, int height, int mode, int flags, string source, int fr, int fg, int fb, int br, int bg, int bb)
        {
            Dispatcher.Invoke(() =>
            {
                if (mode == 1)
                {
                    scene.Width = width;
                    scene.Height = height;
                    scene.Background = new SolidColorBrush(Color.FromRgb((byte)br, (byte)bg, (byte)bb));
                    cube.Width = Math.Min(width, height) / 2;
                    cube.Height = cube.Width;
                    cube.Fill = new SolidColorBrush(Color.FromRgb((byte)fr, (byte)fg, (byte)fb));
                    scene.Visibility = Visibility.Visible;
                    debug.Content = "Scene " + width + "x" + height;
                }
                else
                {
                    string file = source.Replace("\\\\", "\\");
                    image.Source = new BitmapImage(new Uri(file));
                    image.Width = width;
                    image.Height = height;
                    image.Visibility = Visibility.Visible;
                    debug.Content = System.IO.Path.GetFileName(file);
                }
            });
        }

        public void YoutubePreview(string html)
        {
            browser.Visibility = Visibility.Visible;
            browser.NavigateToString(html);
        }
    }
}
