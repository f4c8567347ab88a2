/*
 * Contract that JsEvent forwards page calls to, implemented by WebBrowerControl. Each method
 * matches a jsCall method name except sendtocamera, which JsEvent.cameraControl calls after it
 * parses two integers.
 */
namespace WpfApplication2
{
    public interface jsListener
    {
        void sendInfo(string str);
        void getInfo(string str);
        void getControl(string str);
        void sendControl(string str);
        void download(string url, string name);
        void getResource();
        void setView(int inid, int outid);
        void call(string msg);
        void closeWind();
        void vRoom(string id);
        void vClient(string id);
        void cancel();
        void sendtocamera(string ip, string action, int value, int nChanel);
        void exit();
    }
}
