using System.Windows.Controls;
using System.Windows.Controls.Primitives;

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
    }
}
