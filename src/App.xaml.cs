/*
 * Lets only one copy of the program run. On startup it looks for other processes with the same
 * process name. If one exists, it maximizes and shows that process's main window and tries to
 * bring it to the front. When that works, this instance exits. When it fails, the other copies are
 * killed and this instance opens its own MainWindow. Dispatcher exceptions that nothing else
 * handles are shown in a message box and then marked handled. The static type field is read by
 * WebBrowerControl to choose the ring sound and the call dialog behaviour.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;

namespace WpfApplication2
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        Mutex mutex;

        public const Int32 WM_SYSCOMMAND = 0x0112;

        public const Int32 SC_MAXIMIZE = 0xF030;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool IsIconic(IntPtr hWnd);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public extern static Boolean PostMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, Int32 lParam);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public extern static IntPtr FindWindow(String strclassName, String strWindowName);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public extern static Int32 SendMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, Int32 lParam);








        /// <summary>
        /// Read by WebBrowerControl: COMMAND_PHONE selects call.wav and ringing with no dialog,
        /// while any other value selects dodo.wav and the answer/reject dialog.
        /// </summary>
        public static int type = (int)TheatreSys.Model.ResType.COMMAND_MONITOR;
        public void StartupEventArgs()
        {
        }
        void Application_Startup(Object sender, StartupEventArgs e)
        {
            try
            {
            System.Diagnostics.Process current = System.Diagnostics.Process.GetCurrentProcess();
            // Matching by name but excluding this process's Id leaves only other running copies,
            // so an empty array means no other copy runs and leads to the final else.
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(current.ProcessName).Where(p => p.Id != current.Id).ToArray();
                //如果进程已启动  
                if (processes.Length > 0)  
                {  
                    //取得第一个已启动的进程的窗体句柄  
                    IntPtr ptrWnd = processes[0].MainWindowHandle;  
                    //使其显示出来   
                    SendMessage(ptrWnd, WM_SYSCOMMAND, SC_MAXIMIZE, 0);
                    // ShowWindowAsync returns without waiting for the other window's thread to
                    // handle the request.
                    ShowWindowAsync(ptrWnd,1);
                    //将窗口带到前端  
                    if (!SetForegroundWindow(ptrWnd))  
                    {  
                        //如果程序无法置为前端窗口，说明程序已卡住  
                        //这时将进程结束  
                        for (int i = 0; i < processes.Length; i++)  
                        {  
                            //忽略当前进程  
                            if (processes[i].Id != current.Id)  
                            {  
                                // Every other copy with the same process name is ended before this
                                // instance shows its own window.
                                processes[i].Kill();  
                            }  
                        }  
                        //打开另一个进程   
                        MainWindow mainWindow = new MainWindow();
                        mainWindow.Show();
                    }  
                    else  
                    {  
                        // Exits with code 0 at once, because the existing copy is now in front and
                        // this one must not open a second window.
                        Environment.Exit(0);  
                    }  
                }  
                else  
                {  
                    //如果该进程没有启动  
                    //打开另一个进程  
                    MainWindow mainWindow = new MainWindow();  
                    mainWindow.Show();  
                }  
            }
            catch (Exception ex)
            {
                // Startup errors are only reported; the text joins the exception message and its
                // stack trace.
                MessageBox.Show(ex.Message+ex.StackTrace);
            }
        }

        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show("我们很抱歉，当前应用程序遇到一些问题.." + e.Exception, "意外的操作", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            // Marking the exception handled stops WPF from ending the application after the
            // message box closes.
            e.Handled = true;
        }

    }
}
