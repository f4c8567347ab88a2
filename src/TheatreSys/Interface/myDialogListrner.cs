/*
 * Callbacks MyDialog calls for its two buttons, each just before the dialog closes.
 */
namespace TheatreSys.Interface
{
    public interface myDialogListrner
    {
        void btn_1_click();
        void btn_2_click();
    }
}
