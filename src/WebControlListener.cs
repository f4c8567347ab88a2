/*
 * Declares five callbacks with no parameters that an implementer must provide.
 */
namespace WpfApplication2
{
    public interface WebControlListener
    {
        void invitationJoin();
        void rejectJoin();
        void leaveRoom();
        void closeWind();
        void webExit();
    }
}
