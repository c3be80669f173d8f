using RalvaLia.ViewModel;
using System.Windows;

namespace RalvaLia.View
{
    /// <summary>
    /// MainView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class MainView : Window
    {
        public MainView()
        {
            // DataContext is set before InitializeComponent so bindings see the view model from
            // the start.
            this.DataContext = new RalvaLia.ViewModel.MainViewModel(this);
            InitializeComponent();
        }
    }
}
