/*
 * Three command kinds with no explicit values, so they are 0 to 2.
 */
namespace TheatreSys.Model
{
    public enum ResType
    {
        COMMAND_MONITOR,
        COMMAND_PHONE,
        COMMAND_PLAYM
    }
}
