/*
 * A modal dialog that asks for one name, for adding or changing an item. Show opens it over the
 * owner. On OK it returns true with the typed text in name; on cancel or close it returns false
 * and clears name. Confirm refuses blank input unless empty input is allowed.
 */
using System.Windows;
using System.Windows.Controls;
using EvveVia.Hangul;

namespace RalvaLia.View
{
    /// <summary>
    /// AddNameDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddNameDialog : Window
    {
        bool AllowEmpty = false;
        //name은 출력시 출력이름,입력시 입력받을 변수임
        public static bool Show(Window owner, Modes mode, string titleName, bool allowEmpty, ref string name)
        {
            var wnd = new AddNameDialog(mode, titleName, allowEmpty, name) { Owner = owner };


            // ShowDialog returns false when the window is closed without a result, e.g. by the
            // title-bar close button.
            if ((bool)wnd.ShowDialog())
            {
                name = wnd.tbName.Text;
                return true;
            }
            else
            {
                name = string.Empty;
                return false;
            }
        }

        public enum Modes { Add = 0, Edit }

        public AddNameDialog(Modes mode, string titleName, bool allowEmpty, string name)
        {
            InitializeComponent();
            Confirm.Click += new RoutedEventHandler(Confirm_Click);
            Cancel.Click += new RoutedEventHandler(Cancel_Click);
            this.Title = titleName + (mode == Modes.Add ? " 추가" : " 변경");
            this.tbName.Text = name;
            this.lbTitle.Text = titleName;
            this.AllowEmpty = allowEmpty;
        }

        void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // Blank or whitespace-only text keeps the dialog open with a prompt built from the
            // label text, unless allowEmpty was passed.
            if (string.IsNullOrWhiteSpace(this.tbName.Text) && !AllowEmpty)
            {
                var josa = this.lbTitle.Text.KAppendJosa(JosaType.img);
                MessageBox.Show(this, josa + " 입력하여 주십시오.", "알림", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                return;
            }
            this.DialogResult = true;
        }

        void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
