/*
 * Clears the client clipboard by overwriting it with the text "empty" under the shared client
 * request format, so the previous data is replaced, not removed.
 */
namespace Braranex.Aves.RemoteTasks.Client
{
    using System;
    using System.Windows.Forms;
    using Braranex.Aves.RemoteTasks.SharedConstants;

    public static class ClientTasksServicesUtils
    {
        /// <summary>
        /// Svuota la Clipboard: imposta il contenuto in "empty".
        /// </summary>
        public static void FreeClipboard()
        {
            try
            {
                // Any exception thrown while setting the data is swallowed, so callers get no sign
                // that clearing failed.
                Clipboard.SetData(Generic.CLIPBOARD_CLIENT_REQUEST_FORMAT, "empty");
            }
            catch (Exception)
            { }
        }
        
    }
}
