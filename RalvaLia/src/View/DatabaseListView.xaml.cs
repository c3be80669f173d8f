/*
 * A dialog that closes with the record chosen in its view model. The caller reads SelectedRecord
 * after ShowDialog returns true.
 */
using RalvaLia.Model;
using System;
using System.Windows;
using System.Windows.Controls;
using RalvaLia.ViewModel;

namespace RalvaLia.View
{
    /// <summary>
    /// DatabaseList.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DatabaseListView : Window
    {
        internal IssueRecord SelectedRecord { get; private set; }

        private DatabaseListViewModel viewModel;

        public DatabaseListView()
        {
            viewModel = new DatabaseListViewModel(this);
            viewModel.OnRecordSelected += new EventHandler(vm_OnRecordSelected);
            this.DataContext = viewModel;
            // DataContext is assigned first, so bindings created in InitializeComponent already
            // see the view model.
            InitializeComponent();
        }

        void vm_OnRecordSelected(object sender, EventArgs e)
        {
            // A selection event with no record leaves the dialog open.
            if (viewModel.SelectedRecord != null)
            {
                SelectedRecord = viewModel.SelectedRecord;
                DialogResult = true;
            }
        }
    }
}
