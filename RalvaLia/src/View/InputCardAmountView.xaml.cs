/*
 * A dialog for editing the credit and T-card amounts of a card record. The view model works on an
 * XML deep copy, so the caller's record changes only when OK is pressed with different amounts.
 * The dialog then returns true; otherwise it returns false.
 */
using RalvaLia.Model;
using System;
using System.Windows;
using RalvaLia.ViewModel;
using System.Windows.Controls;

namespace RalvaLia.View
{
    /// <summary>
    /// InputCardAmountView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class InputCardAmountView : Window
    {
        TableCard CardRecord;
        InputCardAmountViewModel vm;
        internal InputCardAmountView(TableCard cardRecord)
        {
            CardRecord = cardRecord;
            this.vm = new InputCardAmountViewModel(cardRecord.DeepCopyUsingXml());
            this.DataContext = vm;
            InitializeComponent();

            this.btnConfirm.Click += new RoutedEventHandler(btnConfirm_Click);
            this.btnCancel.Click += new RoutedEventHandler(btnCancel_Click);
        }

        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A negative CashAmount rejects the input and keeps the dialog open.
                if (vm.CardRecord.CashAmount < 0)
                {
                    MessageBox.Show("카드 금액은 총발행금액보다 작아야 합니다.", "입력 오류", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }
                // Only the two card amounts are copied back. If neither changed, the result is
                // false even though OK was pressed.
                if (CardRecord.CreditAmount != vm.CardRecord.CreditAmount || CardRecord.TCardAmount != vm.CardRecord.TCardAmount)
                {
                    CardRecord.CreditAmount = vm.CardRecord.CreditAmount;
                    CardRecord.TCardAmount = vm.CardRecord.TCardAmount;

                    this.DialogResult = true;
                }
                else
                {
                    this.DialogResult = false;
                }

            }
            catch(Exception exc)
            {
                // Errors while checking or copying the amounts are shown, and the dialog stays
                // open.
                MessageBox.Show(this, exc.Message, "입력오류", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
    }
}
