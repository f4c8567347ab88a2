/*
 * Fills the primary screen by passing 0, 0 and the primary screen's width and height to the base
 * dialog with the configured addr; type copies App.type once, at class initialization.
 */
using System.Configuration;
using System.Windows;

namespace WpfApplication2
{
    /// <summary>
    /// 主窗口：主屏上的 WebBrowerDialog，打开 App.config 中 addr 的网页
    /// </summary>
    public class MainWindow : WebBrowerDialog
    {
        public static int type = App.type;

        public MainWindow()
            : base(ConfigurationManager.AppSettings["addr"], 0, 0, SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight)
        {
        }
    }
}
