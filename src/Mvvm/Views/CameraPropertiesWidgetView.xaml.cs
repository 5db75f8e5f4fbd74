using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace GenICamDriverModule.Mvvm.Views
{
    /// <summary>
    /// Interaction logic for CameraPropertiesWidgetView.xaml
    /// </summary>
    public partial class CameraPropertiesWidgetView : UserControl
    {
        public CameraPropertiesWidgetView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A number box hands its text to the view model, then runs its focus-lost command, kept in its Tag.
        /// </summary>
        private void NumberBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
            var numberBox = (TextBox)sender;
            // Pushed before the command runs so the command sees the edited text, not the last
            // committed value; a box without a Text binding skips this.
            numberBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            ((ICommand)numberBox.Tag).Execute(null);
        }
    }
}
