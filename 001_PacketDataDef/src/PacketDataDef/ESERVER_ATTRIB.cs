/*
 * Bit values that can be combined with OR; SERVER_ATTRIB_ALL (65535) sets the low 16 bits and so
 * covers every listed bit.
 */
namespace PacketDataDef
{
    public enum ESERVER_ATTRIB
    {
        SERVER_ATTRIB_FIELD = 1,
        SERVER_ATTRIB_INDUN = 2,
        SERVERGROUPATTRIB_FORCE_CONNECT = 4,
        SERVER_ATTRIB_NEW = 256,
        SERVER_ATTRIB_REC = 512,
        SERVER_ATTRIB_HIDE = 1024,
        SERVER_ATTRIB_MAIN = 2048,

        SERVER_ATTRIB_ALL = 65535
    };
}
