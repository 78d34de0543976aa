/*
 * Three load levels numbered 0 to 2, with aliases that share the same numbers, so HIGH equals
 * SERVER_ENTROPY_FULL (2).
 */
namespace PacketDataDef
{
    public enum ESERVER_ENTROPY
    {
        SERVER_ENTROPY_NORMAL,
        SERVER_ENTROPY_BUSY,
        SERVER_ENTROPY_FULL,

        /// <summary>
        /// Equals 3, the number of levels declared before it.
        /// </summary>
        SERVER_ENTROPY_NUM,
        SERVERGROUPENTROPY_GENERAL = SERVER_ENTROPY_NORMAL,
        SERVERGROUPENTROPY_BUSY = SERVER_ENTROPY_BUSY,
        SERVERGROUPENTROPY_SUPER_BUSY = SERVER_ENTROPY_FULL,
        LOW = SERVER_ENTROPY_NORMAL,
        MEDIUM = SERVER_ENTROPY_BUSY,
        HIGH = SERVER_ENTROPY_FULL,
    };
}
