/*
 * Holds a success flag fixed when the object is built, which istrue returns.
 */
namespace TheatreSys.util
{
    public class ResponseResult
    {
        private bool mSuccess;

        public ResponseResult(bool success)
        {
            mSuccess = success;
        }

        public bool istrue()
        {
            return mSuccess;
        }
    }
}
