/*
 * A settings window that saves through its view model's SaveCommand whenever it closes, whether by
 * the close button or any other way.
 */
using RalvaLia.ViewModel;
using System.Windows;

namespace RalvaLia.View
{
    /// <summary>
    /// SettingView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SettingView : Window
    {
        public SettingView()
        {
            InitializeComponent();
            SettingViewModel vm = new SettingViewModel(this);
            this.DataContext = vm;
            Closing += (s, e) => 
            {
                vm.SaveCommand.Execute(null);
            };

            btnClose.Click += (s, e) => Close();
        }
    }
}
