/*
 * Server kinds numbered 0 to 2, with SERVER_TYPE_UNKNOWN last at 3.
 */
namespace PacketDataDef
{
    public enum ESERVER_TYPE
    {
        SERVER_TYPE_ENTRY,
        SERVER_TYPE_SESSION,
        SERVER_TYPE_REALY,

        SERVER_TYPE_UNKNOWN
    };
}
