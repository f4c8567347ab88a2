/*
 * Hosts a CefSharp Chromium browser that loads a base address and exposes this control to page
 * script as "jsCall" through JsEvent. The control implements jsListener for calls from the page
 * and myDialogListrner for the answer/reject dialog. An incoming call starts a 3-second
 * DispatcherTimer that replays a ring sound. On non-phone types it also shows MyDialog, and it
 * rejects the call after about twelve unanswered ticks. Answering, rejecting and leaving each run
 * a script function in the page and then notify the WebControlListener owner. vRoom and vClient
 * either navigate this browser or open a WebBrowerDialog on a secondary screen. Methods reached
 * from script run their work through Dispatcher.Invoke so that UI objects are used on the
 * control's own thread.
 */
using CefSharp;
using CefSharp.Wpf;
using TheatreSys.Interface;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Media;
using System.Windows.Threading;
using Newtonsoft.Json;
using TheatreSys;
using TheatreSys.ptz;
using TheatreSys.util;

namespace WpfApplication2
{
    /// <summary>
    /// WebBrowerControl.xaml 的交互逻辑
    /// </summary>
    public partial class WebBrowerControl : UserControl, jsListener, myDialogListrner
    {
        /// <summary>
        /// Win32 character message number, passed to SendKeyEvent so each typed character reaches
        /// the page as a char event.
        /// </summary>
        private const int WM_CHAR = 0x0102;

        /// <summary>
        /// Loaded first by initweb; vRoom and vClient append their page paths to it.
        /// </summary>
        private string addr;
        private ChromiumWebBrowser mychrome;
        private SoundPlayer mSoundPlayer;
        DispatcherTimer mTimer; //消息提示
        /// <summary>
        /// Holds the tick count: startTimer and cancel reset it to 0, and each ringing tick while
        /// the dialog is enabled adds 1 up to 11.
        /// </summary>
        int time = 0;//用来判断通话时间;
        /// <summary>
        /// Created by call() on non-phone types; cancel and the timer tick close it.
        /// </summary>
        TheatreSys.view.util.MyDialog mMyDialog;

        /// <summary>
        /// Both are built by setRoomName, but loading() only navigates to answerurl.
        /// </summary>
        private string answerurl, callurl;
        /// <summary>
        /// Screen position given to MyDialog in call().
        /// </summary>
        private int x, y;
        /// <summary>
        /// Holds at most one secondary-screen window; vRoom and vClient close the previous one
        /// before opening a new one.
        /// </summary>
        private WebBrowerDialog mWebBrowerDialog;
        /// <summary>
        /// Owner notified of answer, reject, leave, close and exit; may be null, and every use
        /// checks for that.
        /// </summary>
        private WebControlListener mWebControlListener;


  
        public WebBrowerControl(string addr, int x, int y, WebControlListener mWebControlListener)
        {
            InitializeComponent();
            this.addr = addr;
           
            // The ring file is chosen once here, from the application base directory, based on
            // App.type.
            if (App.type == (int)TheatreSys.Model.ResType.COMMAND_PHONE)
            {
               
                mSoundPlayer = new SoundPlayer(AppDomain.CurrentDomain.BaseDirectory + "call.wav");
            }
            else
            {
                mSoundPlayer = new SoundPlayer(AppDomain.CurrentDomain.BaseDirectory + "dodo.wav");
            }
            this.x = x;
            this.y = y;

            BorderThickness = new Thickness(0, 0, 0, 0);
            this.mWebControlListener = mWebControlListener;
        }

        /// <summary>
        /// The browser is built on Loaded, not in the constructor, so that gride.ActualWidth read
        /// by initweb has a laid-out value.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            initweb();
        }
        /// <summary>
        /// Empties the menu model before display, so right-clicking shows no menu. The other
        /// members return false or do nothing, leaving the rest to CEF's default handling.
        /// </summary>
        public class MenuHandler : IContextMenuHandler
        {
            public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
            {
                model.Clear();
            }

            public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
            {
                return false;
            }

            public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
            {

            }

            public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
            {
                return false;
            }
        }

        public void setRoomName(string url)
        {
            // Both URLs are built from the same room value, but only the answer page is loaded;
            // exceptions are swallowed.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {

                    answerurl = "https://rtc.example/zroom.html?room=" + url;
                    callurl = "https://rtc.example/clients.html?room=" + url;
                    loading();
                }
                catch (Exception e)
                {

                }
            }));


        }

        public void loading()
        {
            if (mychrome != null)
            {
                // Comparing first avoids reloading the page when the same room is set again.
                if (!mychrome.Address.Equals(answerurl))
                {
                    mychrome.Address = answerurl;
                }

            }


        }

        private void initweb()
        {
            try
            {
                CefSettings settings = new CefSettings();
                // Relative cache path, resolved against the process's working directory.
                settings.CachePath = "testcache";
                // Allows the loaded pages to use camera and microphone streams.
                settings.CefCommandLineArgs.Add("enable-media-stream", "1");
                settings.CefCommandLineArgs.Add("disable-gpu", "0");
                settings.CefCommandLineArgs.Add("ppapi-flash-path", AppDomain.CurrentDomain.BaseDirectory + @"plugins\pepflashplayer64_28_0_0_126.dll");
                settings.CefCommandLineArgs.Add("ppapi-flash-version", "64_28_0_0_126");

                settings.UserAgent = "galvanix ";
                // Cef.Initialize may run only once per process. When another control has already
                // initialized it, the settings built above are not applied.
                if (!Cef.IsInitialized)
                {
                    Cef.Initialize(settings);
                }

                mychrome = new ChromiumWebBrowser();
                mychrome.MenuHandler = new MenuHandler();

                webbrowser.Content = mychrome;
                // WPF text input is not passed to the browser on its own here. Each character is
                // sent as a WM_CHAR event, so "ab" sends 'a' then 'b', and the event is marked
                // handled.
                mychrome.PreviewTextInput += (o, e) =>
                {
                    for (int i = 0; i < e.Text.Length; i++)
                    {
                        mychrome.GetBrowser().GetHost().SendKeyEvent(WM_CHAR, e.Text[i], 0);
                    }
                    e.Handled = true;
                };

                // RegisterJsObject needs legacy binding turned on to expose jsCall to the page.
                CefSharpSettings.LegacyJavascriptBindingEnabled = true;
                mychrome.RegisterJsObject("jsCall", new JsEvent(this));
                webbrowser.Width = gride.ActualWidth;
                // The address is set only after jsCall is registered, so the first page load can
                // already see it.
                mychrome.Address = addr;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }


     

        /// <summary>
        /// Runs the page's invitationJoin() first, then tells the owner; refuse and endcall follow
        /// the same order with rejectJoin() and leaveRoom().
        /// </summary>
        private void answer()
        {

            if (mychrome != null)
            {
                mychrome.ExecuteScriptAsync("invitationJoin()");
            }
            if (mWebControlListener != null)
            {
                mWebControlListener.invitationJoin();
            }
            
        }

        private void refuse()
        {
            if (mychrome != null)
            {
                mychrome.ExecuteScriptAsync("rejectJoin()");
            }
            if (mWebControlListener != null)
            {
                mWebControlListener.rejectJoin();
            }
         
        }

        private void endcall()
        {
           
            if (mychrome != null)
            {
                mychrome.ExecuteScriptAsync("leaveRoom()");
            }
            if (mWebControlListener != null)
            {
                mWebControlListener.leaveRoom();
            }
        }

        private void answer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            answer();
            // Stopping the timer ends the repeated ringing; btn_2_click does the same work for the
            // dialog.
            if (mTimer != null)
            {
                mTimer.Stop();
            }

        }

        private void endcall_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            endcall();
        }

        private void refuse_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            refuse();
            if (mTimer != null)
            {
                mTimer.Stop();
            }
        }

        //截断弹窗提示
        public void cancel()
        {
            try
            {
                // Closes the dialog if it is enabled, stops ringing, and resets the tick count so
                // the next call starts counting from zero.
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        if (mMyDialog != null && mMyDialog.IsEnabled)
                        {
                            mMyDialog.Close();
                        }
                        if (mTimer != null)
                        {
                            mTimer.Stop();
                        }
                        this.time = 0;
                    }
                    catch (Exception e)
                    {

                    }
                }));




            }
            catch (Exception e)
            {

            }
        }

        //退出清理资源
        public void exit()
        {


            try
            {
                // The timer is stopped before the owner is told to exit, so no further ring ticks
                // follow.
                if (mTimer != null)
                {
                    mTimer.Stop();
                }

                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        if (mWebControlListener != null)
                        {
                            // WebBrowerDialog handles this by closing itself.
                            mWebControlListener.webExit();
                        }
                    }
                    catch (Exception e)
                    {

                    }
                }));
            }
            catch (Exception e)
            {

            }

        }

        private void SetResource()
        {
            try
            {
                // Builds a fixed resource list of two inputs and two outputs, each with an id. It
                // sends the list to the page's setResource() as one JSON string argument and then
                // shows the same JSON in a message box.
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        ResourceObj resource = new ResourceObj();
                        resource.input.Add(new ResourceObj.Config("手术摄像头", 1));
                        resource.input.Add(new ResourceObj.Config("摄像头", 2));
                        resource.output.Add(new ResourceObj.Config("会议室", 1));
                        resource.output.Add(new ResourceObj.Config("监视器", 2));
                        string str = JsonConvert.SerializeObject(resource);
                        // The JSON is placed inside single quotes, so the page receives it as text
                        // to parse.
                        mychrome.ExecuteScriptAsync("setResource('" + str + "')");
                        MessageBox.Show("设置资源成功：" + str);
                    }
                    catch (Exception e)
                    {

                    }
                }));
            }
            catch (Exception e)
            {

            }
        }

        private void setview(int inid, int outid)
        {
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {

                        // setView from the page only displays the two ids here.
                        MessageBox.Show("输入："+ inid+ "   输出："+ outid);
                    }
                    catch (Exception e)
                    {

                    }
                }));
            }
            catch (Exception e)
            {

            }
        }
        public void call(string message)
        {
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        // Both branches start the timer and ring at once; only the non-phone
                        // branch also opens the dialog with the page's message.
                        if (App.type == (int)TheatreSys.Model.ResType.COMMAND_PHONE)
                        {
                            startTimer();
                        }
                        else
                        {

                            startTimer();
                            // Button captions mean reject and answer; this control is passed as
                            // the dialog's listener.
                            mMyDialog = new TheatreSys.view.util.MyDialog("通话", message, "拒接", "接通", this);
                            mMyDialog.Top = y;
                            mMyDialog.Left = x;
                            mMyDialog.Show();
                        }
                    }
                    catch (Exception e)
                    {

                    }
                }));
            }
            catch (Exception e)
            {

            }
        }


       


        private void startTimer()
        {
            try
            {
                time = 0;
                // Stopping the old timer before replacing it keeps two timers from ringing at the
                // same time on a repeated call.
                if (mTimer != null)
                {
                    mTimer.Stop();
                }
                mTimer = new DispatcherTimer();
                mTimer.Tick += new EventHandler(ShowCurTimer);
                // A tick every 3 seconds, on the dispatcher thread.
                mTimer.Interval = new TimeSpan(0, 0, 0, 3, 0); //3秒 
                mTimer.Start();
                // The first ring plays at once instead of waiting for the first tick.
                playsound();
            }
            catch (Exception e)
            {
            }

        }

        public void ShowCurTimer(object sender, EventArgs e)
        {
            try
            {
                  // Phone type rings on every tick with no limit, until something stops the timer,
                  // for example answer, refuse, cancel, exit or unload.
                  if (App.type == (int)TheatreSys.Model.ResType.COMMAND_PHONE)
                {
                    playsound();
                }
                else
                {
                    // Example: time is 0 at start, and ticks at 3 s to 33 s raise it to 11 and
                    // ring. At the 36 s tick the check fails and the call is rejected. If the
                    // dialog is no longer enabled, the next tick rejects at once.
                    if (time < 11 && mMyDialog.IsEnabled)
                    {
                        time++;
                        playsound();
                    }
                    else
                    {
                        // Rejecting tells both the page and the owner, and then the dialog is
                        // closed and the timer stopped.
                        refuse();
                        if (mMyDialog != null && mMyDialog.IsEnabled)
                        {
                            mMyDialog.Close();
                        }
                        if (mTimer != null)
                        {
                            mTimer.Stop();
                        }
                    }
                }
              


            }
            catch (Exception ex)
            {
               
            }

        }

        private void playsound()
        {

            // SoundPlayer.Play does not block, and starting a new Play stops the sound already
            // playing.
            mSoundPlayer.Play();
        }




        /// <summary>
        /// Stops ringing and releases the sound and the browser. Setting mychrome to null makes
        /// loading, vRoom and vClient skip navigation afterwards.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (mTimer != null)
            {
                mTimer.Stop();
            }
            if (mSoundPlayer != null)
            {
                mSoundPlayer.Dispose();
            }
            if (mychrome != null)
            {
                // The browser is detached from the visual tree before it is stopped and disposed.
                webbrowser.Content = null;
                mychrome.Stop();
                mychrome.Dispose();
                mychrome = null;
            }
        }



        /// <summary>
        /// Same work as answer_MouseLeftButtonDown, called through the dialog listener.
        /// </summary>
        public void btn_2_click()
        {
            answer();
            if (mTimer != null)
            {
                mTimer.Stop();
            }
        }

        /// <summary>
        /// Same work as refuse_MouseLeftButtonDown, called through the dialog listener.
        /// </summary>
        public void btn_1_click()
        {
            refuse();
            if (mTimer != null)
            {
                mTimer.Stop();
            }
        }

        public void sendtocamera(string ip, string action, int value, int nChanel)
        {
            // Runs on the calling thread without Dispatcher.Invoke and passes the values straight
            // to CameraService.
            CameraService.sendtocamera(ip,action,value, nChanel);
            
        }

        public void vRoom(string id)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    System.Windows.Forms.Screen[] AllScreens = System.Windows.Forms.Screen.AllScreens;
                    // && binds tighter than ||, so this reads as one screen, or type
                    // COMMAND_PLAYM; for example, two screens with COMMAND_PLAYM still navigate
                    // this browser.
                    if (AllScreens != null && AllScreens.Count() == 1 || MainWindow.type == (int)TheatreSys.Model.ResType.COMMAND_PLAYM)
                    {
                        string url = addr + "/m/vRoom.html?csId="+id;
                        if (mychrome != null)
                        {
                            mychrome.Address = url;
                        }
                            

                    }
                    else if (AllScreens != null && AllScreens.Count() > 1)
                    {
                        // With several secondary screens, each pass closes the dialog from the
                        // previous pass, so the window that remains is on the last non-primary
                        // screen.
                        foreach (var screen in System.Windows.Forms.Screen.AllScreens)
                        {
                            if (!screen.Primary)
                            {
                                if (mWebBrowerDialog != null)
                                {
                                    mWebBrowerDialog.Close();
                                    mWebBrowerDialog = null;
                                }
                                                              
                                    // The dialog is placed at the screen's origin and maximizes
                                    // itself when it loads.
                                    mWebBrowerDialog = new WebBrowerDialog(addr+"/m/room.html?csId=" + id, screen.Bounds.Left, screen.Bounds.Top, screen.Bounds.Width, screen.Bounds.Height);
                         
                                mWebBrowerDialog.Show();

                            }
                        }


                    }
                }
                catch (Exception e)
                {

                }
            }));
        }

        public void closeWind()
        {
            // Only forwards to the owner; WebBrowerDialog closes itself in response.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    if (mWebControlListener != null)
                    {
                        mWebControlListener.closeWind();
                    }
                        
                    
                }
                catch (Exception e)
                {

                }
            }));
        }

        public void vClient(string id)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    System.Windows.Forms.Screen[] AllScreens = System.Windows.Forms.Screen.AllScreens;
                    // Same screen rule as vRoom, but it loads the clients pages instead of the
                    // room pages.
                    if (AllScreens != null && AllScreens.Count() == 1 || MainWindow.type == (int)TheatreSys.Model.ResType.COMMAND_PLAYM)
                    {
                        string url = addr + "/m/vClients.html?csId=" + id;
                        if (mychrome != null)
                        {
                            mychrome.Address = url;
                        }


                    }
                    else if (AllScreens != null && AllScreens.Count() > 1)
                    {
                        foreach (var screen in System.Windows.Forms.Screen.AllScreens)
                        {
                            if (!screen.Primary)
                            {
                                if (mWebBrowerDialog != null)
                                {
                                    mWebBrowerDialog.Close();
                                    mWebBrowerDialog = null;
                                }

                                mWebBrowerDialog = new WebBrowerDialog(addr + "/m/clients.html?csId=" + id, screen.Bounds.Left, screen.Bounds.Top, screen.Bounds.Width, screen.Bounds.Height);

                                mWebBrowerDialog.Show();

                            }
                        }


                    }
                }
                catch (Exception e)
                {

                }
            }));
        }

        public void getResource()
        {
            SetResource();
        }

        public void setView(int inid, int outid)
        {
            setview(inid, outid);
        }

        public  void download(string url, string name)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // A null or empty folder, for example when no folder is chosen, ends the
                    // download before anything is requested.
                    string saveurl = HttpUtil.SelectPath();///<  第一个Path为文件保存路径，来自HttpUtil.cs文件的方法
                    if (saveurl == null || saveurl.CompareTo("") == 0)
                    {
                        return;
                    }
                    string savefolder = saveurl;
                    saveurl = saveurl + "/" + name; //填写文件名字 转格子.pdf;
                    // The name comes from the page, so a name such as "../x.pdf" that resolves
                    // outside the chosen folder is not downloaded.
                    if (!IsInsideFolder(savefolder, saveurl))
                    {
                        return;
                    }
                    RequestHttpUtil temphttp = new RequestHttpUtil();
                    // The callback reports the result through mResponseResult only when it is set;
                    // its exceptions are swallowed.
                    temphttp.downLoadfile(url, saveurl, new RequestHttpUtil.finishListenner(() =>
                    {
                        try
                        {
                        
                        if (temphttp.mResponseResult != null)
                        {
                            temphttp.mResponseResult.istrue();
                        }
                        }
                        catch (Exception e)
                        {
                           
                        }
                    }));
                }
                catch (Exception e)
                {

                }
            }));

        }

        private static bool IsInsideFolder(string folder, string file)
        {
            // Appending a separator after trimming makes the root end in exactly one separator, so
            // "C:\data" does not match a file under "C:\data2". Example: folder "C:\d" with name
            // "..\x" resolves to "C:\x", which does not start with "C:\d\", so the result is
            // false.
            string root = System.IO.Path.GetFullPath(folder).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(file);
            // The comparison ignores case, matching how Windows treats path names.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        public void sendInfo(string str)
        {
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        //将URl编码
                        str = UtfToUrl(str);
                        // The text is URL-encoded before it goes inside the quoted script
                        // argument, so "a b" reaches sendInfo() as "a+b" and the page must decode
                        // it.
                        mychrome.ExecuteScriptAsync("sendInfo('" + str + "')");
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }));
            }
            catch (Exception e)
            {

            }
        }

        /// <summary> 
        /// utf8转换URL编码 decode
        /// </summary> 
        public string UrlToUtf(string str)
        {
            // Turns "+" back into a space and %XX sequences into UTF-8 characters.
            return System.Web.HttpUtility.UrlDecode(str, Encoding.UTF8);
        }

        /// <summary> 
        /// utf8转换URL编码 encode
        /// </summary> 
        public string UtfToUrl(string str)
        {
            return System.Web.HttpUtility.UrlEncode(str, Encoding.UTF8);
        }

        public void getInfo(string str)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    //解码
                    str = UrlToUtf(str);
                    // datas is kept as a plain object. Only code 1 reaches the action switch.
                    // Malformed JSON throws and is swallowed silently here, while getControl shows
                    // the error text.
                    WebMessage<object> webMessage = JsonConvert.DeserializeObject<WebMessage<object>>(str);
                    if (webMessage.code == 1)
                    {
                        switch (webMessage.action)
                        {
                            case "VideoMode":
                                break;
                                    
                                    case "VideoShow":
                                break;

                            case "CameraControl":
                                break;

                            
                        }
                        
                    }


                }
                catch (Exception e)
                {

                }
            }));
        }

        public void getControl(string str)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    //解码
                    str = UrlToUtf(str);
                    WebMessage<object> webMessage = JsonConvert.DeserializeObject<WebMessage<object>>(str);
                    if (webMessage.code == 1)
                    {
                        switch (webMessage.action)
                        {
                            case "VideoMode":
                                break;

                            case "VideoShow":
                                break;

                            case "CameraControl":
                                break;


                        }

                    }


                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }));
        }


        public void sendControl(string str)
        {
            try
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        //将URl编码
                        str = UtfToUrl(str);

                        // Same encoding as sendInfo; the page's sendControl() receives URL-encoded
                        // text.
                        mychrome.ExecuteScriptAsync("sendControl('" + str + "')");
                    }
                    catch (Exception e)
                    {

                    }
                }));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
    }


}
