/*
 * Turns a direction word and a speed into one continuous-move PUT to a camera's PTZ channel, with
 * pan, tilt and zoom in an XML body and at most one of them nonzero.
 */
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;

namespace TheatreSys.ptz
{
    public class CameraService
    {
        /// <summary>
        /// 通过网络摄像机的 HTTP 云台接口（ISAPI）发送连续移动命令，value 为速度
        /// </summary>
        public static void sendtocamera(string ip, string action, int value, int nChanel)
        {
            // All axes start at zero, so "stop" sends an all-zero body; e.g. "down" with value 5
            // gives pan 0, tilt -5, zoom 0.
            int pan = 0, tilt = 0, zoom = 0;
            switch (action)
            {
                case "left":
                    pan = -value;
                    break;
                case "right":
                    pan = value;
                    break;
                case "up":
                    tilt = value;
                    break;
                case "down":
                    tilt = -value;
                    break;
                case "zoomin":
                    zoom = value;
                    break;
                case "zoomout":
                    zoom = -value;
                    break;
                case "stop":
                    break;
                default:
                    // Any other action word returns here, before a request is built, so nothing is
                    // sent.
                    return;
            }
            byte[] body = Encoding.UTF8.GetBytes("<PTZData><pan>" + pan + "</pan><tilt>" + tilt + "</tilt><zoom>" + zoom + "</zoom></PTZData>");
            // ip goes into the URL as given, so a host:port string also works, as the tests use.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://" + ip + "/ISAPI/PTZCtrl/channels/" + nChanel + "/continuous");
            request.Method = "PUT";
            request.ContentType = "application/xml";
            // The user name and password come from the cameraUser and cameraPassword app settings.
            request.Credentials = new NetworkCredential(ConfigurationManager.AppSettings["cameraUser"], ConfigurationManager.AppSettings["cameraPassword"]);
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }
            // The call waits for the reply, and closing it releases the connection; an error
            // status makes GetResponse throw a WebException, which reaches the caller.
            request.GetResponse().Close();
        }
    }
}
