namespace Braranex.Aves.RemoteTasks.SharedConstants
{
    public static class Generic
    {
        /// <summary>
        /// Name of the clipboard format that carries a client request; both sides must use the same
        /// string.
        /// </summary>
        public const string CLIPBOARD_CLIENT_REQUEST_FORMAT = "ART.RQ";
    }

    /// <summary>
    /// Used as a minimum, so any buffer a transfer uses should be at least this big.
    /// </summary>
    public static class StreamingTransfer
    {
        /// <summary>
        /// Specifica il valore minimo del buffer che viene utilizzato
        /// durante uno scambio di informazioni efettuato mediante stream
        /// 
        /// Il valore e' espresso in "byte"
        /// </summary>
        public const int STREAM_BUFFER_SIZE = 10 * 1024;
    }
}
