/*
 * Fixes the live image at 600 wide when the view model raises WidgetOpened, then returns it to
 * automatic width on the first dock panel resize to any other width.
 */
using System.Windows;
using System.Windows.Controls;
using GenICamDriverModule.Mvvm.ViewModels;

namespace GenICamDriverModule.Mvvm.Views
{
    /// <summary>
    /// Interaction logic for LiveViewWidgetView.xaml
    /// </summary>
    public partial class LiveViewWidgetView : UserControl
    {
        public LiveViewWidgetView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext != null)
            {
                ((LiveViewWidgetViewModel)DataContext).WidgetOpened += WidgetOpened;
                // The handler detaches after the first non-null data context, so WidgetOpened is
                // subscribed only once and later data contexts are ignored.
                DataContextChanged -= OnDataContextChanged;
            }
        }

        private void WidgetOpened()
        {
            LiveViewImage.Width = 600;
            LiveViewDockPanel.SizeChanged += LiveViewDockPanel_OnSizeChanged;
        }

        private void LiveViewDockPanel_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A resize that leaves the panel exactly 600 wide keeps the fixed width; NaN restores
            // automatic sizing.
            if (e.NewSize.Width == 600)
            {
                return;
            }

            LiveViewImage.Width = double.NaN;
            LiveViewDockPanel.SizeChanged -= LiveViewDockPanel_OnSizeChanged;
        }
    }
}
