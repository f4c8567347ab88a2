/*
 * Window that hosts a WebBrowerControl for a given address on a chosen screen. It is placed at
 * that screen's origin and maximized on load so it fills the screen. As the control's
 * WebControlListener, it closes itself on closeWind or webExit and ignores join, reject and leave.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WpfApplication2
{
    /// <summary>
    /// WebBrowerDialog.xaml 的交互逻辑
    /// </summary>
    public partial class WebBrowerDialog : Window, WebControlListener
    {

       
        private double mLeft;
        private double mTop;

        double width;
        double height;

        string url;

        public WebBrowerDialog(string url, double Left, double Top, double width, double height)
        {
            InitializeComponent();
            this.Left = Left;
            // Left and Top are set before maximizing so that the window maximizes on the screen
            // that holds that point.
            this.Top = Top;
            mLeft = Left;
            mTop = Top;

            this.url = url;

            this.width = width;
            this.height = height;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The control's call dialog position is offset from the centre of the screen size; for
            // 1920x1080 it gets x = 460 and y = 340.
            mUserControl.Content = new WebBrowerControl(url, (int)width / 2 - 500, (int)height / 2 - 200, this);
            this.WindowState = WindowState.Maximized;
        }

        public void invitationJoin()
        {

        }

        public void rejectJoin()
        {

        }
        public void leaveRoom()
        {

        }
        public void closeWind()
        {
            try
            {
                Close();  
            }
            catch (Exception)
            {

                
            }
        }

        public void webExit()
        {
            try
            {
                Close();
            }
            catch (Exception e)
            {

            }

        }
    }

}
