/*
 * A dialog that lists the dates stored on the AT-50 device and returns the record for the date the
 * user double-clicks. On load it reads the date index through RecordManager. Two radio buttons
 * switch the list between oldest-first and newest-first. Communication errors are shown with a
 * hint to return the device to its main screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalvaLia.Model;
using EvveVia.Devices.AutoStamper.AT50;

namespace RalvaLia.View
{
    /// <summary>
    /// DeviceIndexView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DeviceIndexView : Window
    {
        private class DateIndexWrapper
        {
            public DateIndex Item;

            public DateIndexWrapper(DateIndex item)
            {
                Item = item;
            }

            public override string ToString()
            {
                // Used as the list text; ddd gives the current culture's short weekday name.
                return Item.Date.ToString("yyyy년 MM월 dd일 (ddd)");
            }
        }

        internal RalvaLia.Model.IssueRecord SelectedRecord { get; private set; }
        RalvaLia.Model.RecordManager manager = new RecordManager();

        IEnumerable<DateIndexWrapper> IndexList;
        public DeviceIndexView()
        {
            InitializeComponent();

            // Set before the Checked handlers are attached, so ShowList does not run before
            // IndexList is loaded.
            rbLate.IsChecked = true;

            Loaded += DeviceIndexView_Loaded;
            rbFast.Checked += (s, e) => ShowList();
            rbLate.Checked += (s, e) => ShowList();
            lbDateList.MouseDoubleClick += lbDateList_MouseDoubleClick;
        }

        void lbDateList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.lbDateList.SelectedItem != null)
            {
                try
                {
                    var selectedItem = (DateIndexWrapper)this.lbDateList.SelectedItem;
                    // Fetches the record for the selected entry's device index. DialogResult is
                    // set only if that succeeds, so on error the dialog stays open.
                    this.SelectedRecord = manager.GetDeviceRecord(selectedItem.Item.Index, DateTime.Now);
                    this.DialogResult = true;
                }
                catch (Exception exc)
                {
                    Logger.Log(exc, true);
                    MessageBox.Show(exc.Message + "\r\nAT-50의 기능 및 메뉴등에서는 통신이 불가하오니\r\n기본화면으로 이동후 다시 시도하여 주십시오.", "통신 오류", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }
        void ShowList()
        {
            if (rbFast.IsChecked.Value)
                this.lbDateList.ItemsSource = IndexList.OrderBy(item => item.Item.Date);
            else
                this.lbDateList.ItemsSource = IndexList.OrderByDescending(item => item.Item.Date);
        }
        void DeviceIndexView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DateIndex[] index = manager.GetDeviceIndexs();
                this.IndexList = index.Select(item => new DateIndexWrapper(item));
                ShowList();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message + "\r\nAT-50의 기능 및 메뉴등에서는 통신이 불가하오니\r\n기본화면으로 이동후 다시 시도하여 주십시오.", "통신 오류", MessageBoxButton.OK, MessageBoxImage.Error);
                // Closes the dialog with a false result when the list cannot be read.
                DialogResult = false;
            }
        }
    }
}
