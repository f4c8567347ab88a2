// Stand-in for CefSharp and CefSharp.Wpf (the embedded Chromium), which the package registry here does not serve.
// It holds only the members WebBrowerControl calls and renders nothing; a real browser needs the CefSharp.Wpf package in its place.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CefSharp
{
    public class CefSettings
    {
        public string CachePath { get; set; }
        public string UserAgent { get; set; }
        public Dictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
    }

    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Ignores the settings and always reports success, whereas CefSharp's Initialize starts
        /// Chromium with them and can return false.
        /// </summary>
        public static bool Initialize(CefSettings settings)
        {
            IsInitialized = true;
            return true;
        }
    }

    public static class CefSharpSettings
    {
        public static bool LegacyJavascriptBindingEnabled { get; set; }
    }

    public enum CefMenuCommand
    {
    }

    public enum CefEventFlags
    {
    }

    public interface IWebBrowser
    {
    }

    public interface IBrowserHost
    {
        void SendKeyEvent(int message, int wParam, int lParam);
    }

    public interface IBrowser
    {
        IBrowserHost GetHost();
    }

    public interface IFrame
    {
    }

    public interface IContextMenuParams
    {
    }

    public interface IRunContextMenuCallback
    {
    }

    public interface IMenuModel
    {
        bool Clear();
    }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);
        bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);
        void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame);
        bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
    }
}

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control, IWebBrowser, IDisposable
    {
        private readonly Browser mBrowser = new Browser();

        public string Address { get; set; }
        public IContextMenuHandler MenuHandler { get; set; }

        public void RegisterJsObject(string name, object objectToBind)
        {
        }

        /// <summary>
        /// Runs nothing here; in CefSharp it runs the script in the browser's main frame.
        /// </summary>
        public void ExecuteScriptAsync(string script)
        {
        }

        public IBrowser GetBrowser()
        {
            return mBrowser;
        }

        public void Stop()
        {
        }

        public void Dispose()
        {
        }

        private class Browser : IBrowser, IBrowserHost
        {
            public IBrowserHost GetHost()
            {
                return this;
            }

            /// <summary>
            /// Drops the key event; CefSharp's host passes it on to the browser.
            /// </summary>
            public void SendKeyEvent(int message, int wParam, int lParam)
            {
            }
        }
    }
}
