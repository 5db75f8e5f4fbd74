/*
 * Shows live camera frames full screen; UpdateLiveImageSource may be called from any thread
 * because it sets the image through the dispatcher. Moving the mouse shows a popup and a minimize
 * button and restarts a one-shot timer. When the timer elapses on its own thread, it hides both
 * again through the dispatcher. Escape or the minimize button closes the window.
 */
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace GenICamDriverModule.Mvvm.Views
{
    /// <summary>
    /// Interaction logic for FullScreenLiveView.xaml
    /// </summary>
    public partial class FullScreenLiveView : Window
    {

        private readonly Timer _timer;

        public FullScreenLiveView()
        {
            InitializeComponent();

            // AutoReset false makes the timer fire once per start, so the controls hide 2500 ms
            // after the last mouse move.
            _timer = new Timer(2500) { AutoReset = false };
            _timer.Elapsed += TimerElapsed;
        }

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                ScreenPopup.IsOpen = false;
                MinimizeButton.Visibility = Visibility.Hidden;
            });
        }

        public void UpdateLiveImageSource(BitmapSource bitmapSource)
        {
            Dispatcher.Invoke(() =>
            {
                FullScreenImage.Source = bitmapSource;
            });
        }

        private void FullScreenLiveView_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void FullScreenLiveView_OnMouseMove(object sender, MouseEventArgs e)
        {
            // Reset timer
            _timer.Stop();
            // Stopping before starting restarts the full 2500 ms countdown on every move.
            _timer.Start();

            Dispatcher.Invoke(() =>
            {
                ScreenPopup.IsOpen = true;
                MinimizeButton.Visibility = Visibility.Visible;
            });
        }

        private void MinimizeButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
