/*
 * Static base for legacy tool programs. Initialize sets the title, derives the program, log and
 * temp folders from the entry assembly's location, and replaces the starting logger with a verbose
 * file logger; Logs and the message box helpers read this shared static state. Until Initialize
 * runs, the paths and the title are null and Logs is a NullLoggingService. Dispose releases the
 * logger and leaves Logs null.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Braranex.SDK.Logging;
using Braranex.SDK.CommonsUtils;

namespace Braranex.Aves.RemoteTasks.LegacyTools
{
    public abstract class BasicMyApp 
    {
        /// <summary>
        /// Becomes true only after Initialize has run all its steps.
        /// </summary>
        static protected bool _initialized = false;

        /// <summary>
        /// Starts as a NullLoggingService so that Logs is not null before Initialize runs.
        /// </summary>
        protected static ILoggingService _logs =new NullLoggingService();

        static protected string _applicationTitle;
        static public string ApplicationTitle
        {
            get { return BasicMyApp._applicationTitle; }
        }

        static protected string _avesProgDirectoryPath;
        static public string AvesProgDirectoryPath
        {
            get { return BasicMyApp._avesProgDirectoryPath; }
        }

        static protected string _appLogsDirectoryPath;
        static public string AppLogsDirectoryPath
        {
            get { return BasicMyApp._appLogsDirectoryPath; }
        }

        static protected string _avesTempDirectoryPath;
        static public string AvesTempDirectoryPath
        {
            get { return BasicMyApp._avesTempDirectoryPath; }
        }

        static public ILoggingService Logs
        {
            get { return BasicMyApp._logs; }
        }

        static public void Initialize(string applicationTitle)
        {
            BasicMyApp._applicationTitle = applicationTitle;

            // The program folder is the directory that holds the entry assembly; GetEntryAssembly
            // returns null when the process was started from unmanaged code, and then this line
            // throws.
            BasicMyApp._avesProgDirectoryPath = new FileInfo(Assembly.GetEntryAssembly().Location).DirectoryName;
            // The log folder is built inside the program folder, under Log and LegacyTools.
            BasicMyApp._appLogsDirectoryPath = PathsUtils.CombineWinPath(_avesProgDirectoryPath, "Log", "LegacyTools");
            // The temp folder is built from the parent of the program folder, so it sits beside
            // that folder; if the program folder is a drive root, GetParent returns null and this
            // line throws.
            BasicMyApp._avesTempDirectoryPath = PathsUtils.CombineWinPath(Directory.GetParent(BasicMyApp._avesProgDirectoryPath).FullName, "Temp");

            // The log file name is fixed, so every tool that uses this class writes to the same
            // file in the same folder.
            IndentedTabbedFileLogAppender logAppender = IndentedTabbedFileLogAppender.GetNew(
                BasicMyApp._appLogsDirectoryPath, "ArchiviaDoc.log");
            BasicMyApp._logs = LoggingService.GetNew(LogVerbosityLevels.Verbose);
            BasicMyApp._logs.AddAppender(logAppender);

            // Set last, so it is true only if every earlier step finished without throwing.
            _initialized = true; 
        }


        /// <summary>
        /// The message box uses ApplicationTitle as its caption, which Initialize sets; before it,
        /// the caption is null.
        /// </summary>
        public static void ShowAlertMessage(string message)
        {
            MessageBox.Show(message, BasicMyApp.ApplicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        }
        /// <summary>
        /// Same caption and OK button as the alert, but with the information icon.
        /// </summary>
        public static void ShowInfoMessage(string message)
        {
            MessageBox.Show(message, BasicMyApp.ApplicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
        }
        public static void ShowErrorMessage(string message)
        {
            MessageBox.Show(message, BasicMyApp.ApplicationTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
        }

        /// <summary>
        /// After this call Logs returns null, so nothing may log through it afterwards; a second
        /// call does nothing because of the null check.
        /// </summary>
        static public void Dispose()
        {
            if (_logs != null) 
            {
                _logs.Dispose();
                _logs = null;
            }
        }
    }
}
