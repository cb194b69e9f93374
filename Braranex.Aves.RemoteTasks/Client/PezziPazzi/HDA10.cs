/*
 * Opens a maximized, topmost limited browser on the help desk page, handing it the given user name
 * and password, and waits until the user closes it. The dialog runs on its own STA thread that the
 * caller joins, so Execute blocks for the browser's whole lifetime. An exception on that thread is
 * carried back in a captured variable and rethrown, so the outer handler turns it into an
 * Exception result.
 */
namespace Braranex.Aves.RemoteTasks.Client.PezziPazzi
{
    using System;
    using System.Globalization;
    using Braranex.Aves.RemoteTasks.TasksModules;
    using System.Threading;
    using Braranex.Aves.RemoteTasks.ClientTasksModules.Basic.UI.View;
    using Braranex.Aves.RemoteTasks.ClientTasksModules.Basic.UI;

    public class HDA10
    {
        public static ClientTaskModuleOperationResult Execute(string userName, string password)
        {
            CultureInfo _culture = CultureInfo.InvariantCulture;
            try
            {
                // An exception escaping the thread's delegate would not reach the catch below, so
                // it is stored here instead.
                Exception _threadEx = null;
                Thread _createBrowser = new Thread(() =>
                {
                    try
                    {
                        using (LimitedBrowser lb = new LimitedBrowser(LimitedBrowserNavigationsTypes.HelpDesk,
                                                @"http://hda.example/iweb/?hdaUpdated=true","Aves HelpDesk", userName, password)
                        {
                            BackField = { Image = ARTUIResources.Previous.ToBitmap() },
                            forwardField = { Image = ARTUIResources.Next.ToBitmap() },
                            stopField = { Image = ARTUIResources.Stop.ToBitmap() },
                            refreshField = { Image = ARTUIResources.Refresh.ToBitmap() },
                            printField = { Image = ARTUIResources.Printer.ToBitmap() },
                            TopMost = true,
                            WindowState = System.Windows.Forms.FormWindowState.Maximized
                        })
                            lb.ShowDialog();
                    }
                    catch (Exception _ex)
                    {
                        _threadEx = _ex;
                    }
                });

                // Windows Forms UI expects a single-threaded apartment, and the state must be set
                // before Start or the call throws.
                _createBrowser.SetApartmentState(ApartmentState.STA);
                _createBrowser.Start();
                // Join returns only after the dialog closes, so the check below reads the thread's
                // final value of _threadEx.
                _createBrowser.Join();
                if (_threadEx != null)
                    throw _threadEx;
                // Success is a result built from null, unlike the code-and-message result used on
                // failure.
                ClientTaskModuleOperationResult _endResult = new ClientTaskModuleOperationResult(null);
                return _endResult;
            }
            catch (Exception _ex)
            {
                // Errors raised while creating or starting the thread, or while building or
                // showing the dialog on it, are reported by their message.
                ClientTaskModuleOperationResult _endResult = new ClientTaskModuleOperationResult(TaskModuleOperationResultCodes.Exception, _ex.Message);
                return _endResult;
            }
        }
    }
}
