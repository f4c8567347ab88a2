/*
 * Fills the title, message and button captions from the constructor arguments and sends each
 * button's click to the matching listener callback, then closes the window.
 */
using System.Windows;
using TheatreSys.Interface;

namespace TheatreSys.view.util
{
    /// <summary>
    /// MyDialog.xaml 的交互逻辑：标题、消息和两个按钮
    /// </summary>
    public partial class MyDialog : Window
    {
        private myDialogListrner mListener;

        public MyDialog(string title, string message, string btn1Text, string btn2Text, myDialogListrner mListener)
        {
            // This must run first, so that message, btn_1 and btn_2 exist before they are set.
            InitializeComponent();
            Title = title;
            this.message.Text = message;
            btn_1.Content = btn1Text;
            btn_2.Content = btn2Text;
            this.mListener = mListener;
        }

        private void btn_1_Click(object sender, RoutedEventArgs e)
        {
            mListener.btn_1_click();
            // Close runs after the callback, so the callback still runs while the dialog is open.
            Close();
        }

        private void btn_2_Click(object sender, RoutedEventArgs e)
        {
            mListener.btn_2_click();
            Close();
        }
    }
}
