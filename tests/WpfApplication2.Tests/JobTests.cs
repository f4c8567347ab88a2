/*
 * Tests CameraService and RequestHttpUtil against a local HttpListener, which logs each request as
 * method, path and body on a background thread and lets each test choose the reply. Download
 * blocks until the completion callback fires and then returns the stored success flag. The camera
 * tests compare the logged PUT with the expected XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TheatreSys.ptz;
using TheatreSys.util;
using Xunit;

namespace WpfApplication2.Tests
{
    public class JobTests
    {
        // 在 127.0.0.1 上启动 HttpListener，依次记录收到的请求（方法 路径 正文），由 respond 作答
        private static HttpListener Listen(List<string> received, Action<HttpListenerContext> respond, out string host)
        {
            // Binding to port 0 lets the system pick a free port, which is read and then released
            // so that HttpListener can take it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            host = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://" + host + "/");
            listener.Start();
            new Thread(() =>
            {
                // The loop ends only when GetContext throws, which happens once the test's using
                // block disposes the listener; the empty catch absorbs that.
                try
                {
                    while (true)
                    {
                        HttpListenerContext context = listener.GetContext();
                        using (StreamReader reader = new StreamReader(context.Request.InputStream))
                        {
                            // The list is added to from this background thread, so each add takes
                            // a lock on it.
                            lock (received)
                            {
                                received.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + reader.ReadToEnd());
                            }
                        }
                        // The request is logged before the reply is closed, and the client waits
                        // for that reply, so the entry exists by the time the client call returns;
                        // an empty respond leaves the default status 200.
                        respond(context);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void ServeFile(HttpListenerContext context)
        {
            // Only this path is served; any other path gets 404, which WebClient treats as an
            // error, so downloading missing.pdf gives false.
            if (context.Request.Url.AbsolutePath != "/files/report.pdf")
            {
                context.Response.StatusCode = 404;
                return;
            }
            byte[] data = Encoding.UTF8.GetBytes("report body");
            context.Response.OutputStream.Write(data, 0, data.Length);
        }

        private static bool Download(string url, string path)
        {
            RequestHttpUtil http = new RequestHttpUtil();
            ManualResetEvent finished = new ManualResetEvent(false);
            http.downLoadfile(url, path, new RequestHttpUtil.finishListenner(() => finished.Set()));
            // Waits up to 20 seconds, so a callback that never fires fails the test instead of
            // hanging it.
            Assert.True(finished.WaitOne(20000), "finishListenner was not called");
            // mResponseResult is set before the listener runs, so it is ready once the event is
            // signalled.
            return http.mResponseResult.istrue();
        }

        [Fact]
        public void DownloadSavesFileAndCallsListener()
        {
            string host;
            // A GUID file name in the temp folder keeps test runs from using the same file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            using (HttpListener listener = Listen(new List<string>(), ServeFile, out host))
            {
                Assert.True(Download("http://" + host + "/files/report.pdf", path));
                Assert.Equal("report body", File.ReadAllText(path));
                // The file is removed before the second download, which uses the same path.
                File.Delete(path);
                Assert.False(Download("http://" + host + "/files/missing.pdf", path));
            }
        }

        /// <summary>
        /// Each row gives an action, a channel and the pan, tilt and zoom expected at speed 5; e.g.
        /// left on channel 3 gives pan -5 in the channel 3 URL.
        /// </summary>
        [Theory]
        [InlineData("left", 3, -5, 0, 0)]
        [InlineData("right", 1, 5, 0, 0)]
        [InlineData("up", 1, 0, 5, 0)]
        [InlineData("down", 1, 0, -5, 0)]
        [InlineData("zoomin", 1, 0, 0, 5)]
        [InlineData("zoomout", 1, 0, 0, -5)]
        public void CameraActionSendsContinuousMove(string action, int nChanel, int pan, int tilt, int zoom)
        {
            string host;
            List<string> received = new List<string>();
            using (HttpListener listener = Listen(received, context => { }, out host))
            {
                // This returns only after the listener has replied, which it does after logging,
                // so received is complete when the assert runs.
                CameraService.sendtocamera(host, action, 5, nChanel);
                Assert.Equal(new[] { "PUT /ISAPI/PTZCtrl/channels/" + nChanel + "/continuous <PTZData><pan>" + pan + "</pan><tilt>" + tilt + "</tilt><zoom>" + zoom + "</zoom></PTZData>" }, received);
            }
        }

        [Fact]
        public void CameraStopSendsZerosAndUnknownActionSendsNothing()
        {
            string host;
            List<string> received = new List<string>();
            using (HttpListener listener = Listen(received, context => { }, out host))
            {
                // spin is not a known action and sends nothing, so the one logged request comes
                // from stop.
                CameraService.sendtocamera(host, "spin", 5, 1);
                CameraService.sendtocamera(host, "stop", 5, 1);
                Assert.Equal(new[] { "PUT /ISAPI/PTZCtrl/channels/1/continuous <PTZData><pan>0</pan><tilt>0</tilt><zoom>0</zoom></PTZData>" }, received);
            }
        }
    }
}
