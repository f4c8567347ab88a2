/*
 * Starts a WebClient download without blocking, then replaces mResponseResult and calls the
 * listener when it ends; mResponseResult stays null until the first download ends.
 */
using System;
using System.Net;

namespace TheatreSys.util
{
    public class RequestHttpUtil
    {
        public delegate void finishListenner();

        public ResponseResult mResponseResult;

        /// <summary>
        /// 异步下载 url 到 path，完成或失败后设置 mResponseResult 并回调
        /// </summary>
        public void downLoadfile(string url, string path, finishListenner listener)
        {
            WebClient client = new WebClient();
            client.DownloadFileCompleted += (o, e) =>
            {
                client.Dispose();
                // Both an error and a cancellation count as failure; e.g. a 404 sets e.Error, so
                // the result is false.
                mResponseResult = new ResponseResult(e.Error == null && !e.Cancelled);
                if (listener != null)
                {
                    listener();
                }
            };
            client.DownloadFileAsync(new Uri(url), path);
        }
    }
}
