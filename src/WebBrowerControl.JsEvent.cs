/*
 * Registered with the browser under the name "jsCall", so page scripts can call these methods.
 * Each method forwards its arguments to the jsListener given to the constructor and does nothing
 * when that listener is null. WebBrowerControl passes itself as the listener, so every script call
 * ends up in that control. cameraControl is the one method that converts its arguments, parsing
 * two numeric strings before it forwards them.
 */
namespace WpfApplication2
{
    public partial class WebBrowerControl
    {
        public class JsEvent
        {
            /// <summary>
            /// Public and mutable: if it is replaced or set to null after construction, later
            /// script calls go to the new listener or become no-ops.
            /// </summary>
            public jsListener mjsListener;

            public string message = string.Empty;
            public JsEvent(jsListener mjsListener)
            {
                this.mjsListener = mjsListener;
            }

            public void sendInfo(string str)
            {
                if (mjsListener != null)
                {
                    mjsListener.sendInfo(str);
                }           
            }

            public void getInfo(string str)
            {
                if (mjsListener != null)
                {
                    mjsListener.getInfo(str);
                }
            }

            public void getControl(string str)
            {
                if (mjsListener != null)
                {
                    mjsListener.getControl(str);
                }
            }

            public void sendControl(string str)
            {
                if (mjsListener != null)
                {
                    mjsListener.sendControl(str);
                }
            }

            public void download(string url,string name)
            {
                if (mjsListener!=null)
                {
                    mjsListener.download(url,name);
                }
            }

            public void getResource()
            {
                if (mjsListener != null)
                {
                    mjsListener.getResource();
                }
            }

            public void setView(int inid, int outid)
            {
                if (mjsListener != null)
                {
                    mjsListener.setView(inid, outid);
                }
            }
            /// <summary>
            /// A call from the page reaches WebBrowerControl.call, which starts ringing and, on
            /// non-phone types, opens the answer/reject dialog.
            /// </summary>
            public void call(string msg)
            {
                if (mjsListener != null)
                {
                    mjsListener.call(msg);
                }
            }

            public void closeWind()
            {
                if (mjsListener != null)
                {
                    mjsListener.closeWind();
                }
            }

            public void vRoom(string id)
            {
                if (mjsListener != null)
                {

                    mjsListener.vRoom(id);
                }
            }

            public void vClient(string id)
            {
                if (mjsListener != null)
                {
                    mjsListener.vClient(id);
                }
            }

            public void cancel()
            {
                if (mjsListener != null)
                {
                    mjsListener.cancel();
                }
            }


            /// <summary>
            /// The script passes all four values as strings. value and nChanel must be integer text
            /// before they reach sendtocamera.
            /// </summary>
            public void cameraControl(string ip, string action, string value,string nChanel)
            {
                if (mjsListener != null)
                {
                    try
                    {
                        // Example: value "5" and nChanel "1" become sendtocamera(ip, action, 5,
                        // 1). Text such as "" or "2.5" makes int.Parse throw; the catch below
                        // swallows that, so no camera command is sent. Exceptions from
                        // sendtocamera itself are swallowed the same way.
                        mjsListener.sendtocamera(ip, action,int.Parse(value),int.Parse(nChanel));
                    }
                    catch (System.Exception e)
                    {
                    
                    }
               
                }
            }

            /// <summary>
            /// Reaches WebBrowerControl.exit, which stops ringing and tells the owner to tear down.
            /// </summary>
            public void exit()
            {
                if (mjsListener != null)
                {
                    mjsListener.exit();
                }
            }
        }
    }
}
