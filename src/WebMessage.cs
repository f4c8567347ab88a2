/*
 * Shape of the JSON messages from the page: a status code, an action name and a payload of type T.
 * getInfo and getControl parse it with T as object and act only when code is 1.
 */
namespace WpfApplication2
{
    public class WebMessage<T>
    {
        private int _code;

        public int code
        {
            get { return _code; }
            set { _code = value; }
        }

        private string _action;

        public string action
        {
            get { return _action; }
            set { _action = value; }
        }

        private T _datas;

        public T datas
        {
            get { return _datas; }
            set { _datas = value; }
        }


    }
}
