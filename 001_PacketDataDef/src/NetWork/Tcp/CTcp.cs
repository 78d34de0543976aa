namespace NetWork.Tcp
{
    /// <summary>
    /// Sizes shared by the socket and its buffers.
    /// </summary>
    public static class CTcp
    {
        /// <summary>
        /// Bytes asked for by one receive; the receive buffer holds twice this.
        /// </summary>
        public const int SOCKET_BUFF_SIZE = 65536;
    }
}
