/*
 * Supplies fixed values for the installer: a marker file name, a lazily built folder for unpacked
 * update data under the user's roaming application-data folder, and a set of placeholder tokens
 * for path locations.
 */
using System;
using Braranex.SDK.CommonsUtils;

namespace Braranex.DeployingKit.SupportLibrary.Constants
{
    public static class Installer
    {
        public const string DIR_DELETION_MARKER_FILE_NAME = "~TODELETE";

        private static string _TempInstallationDataDirPath;
        public static string TempInstallationDataDirPath
        {
            get
            {
                // The path is built on first read and cached, so the folder location is resolved
                // once per process, and a later change of the user profile path is not picked up.
                if (_TempInstallationDataDirPath == null)
                {
                    _TempInstallationDataDirPath = PathsUtils.CombineWinPath(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Braranex\Updates\Unpack");
                }

                return _TempInstallationDataDirPath;
            }
        }

        /// <summary>
        /// Each token is wrapped in '?', a character Windows does not allow in file or folder
        /// names, so a token cannot be mistaken for real path text.
        /// </summary>
        public static class PathMarkers
        {
            public const string DESTINATION_DIR = "?DESTINATION_DIR_PATH?";
            public const string PACKAGE_DIR = "?PACKAGE_DIR?";
            public const string APPLICATION_DATA = "?APPLICATION_DATA?";
            public const string COMMON_APPLICATION_DATA = "?COMMON_APPLICATION_DATA?";
            public const string COMMON_PROGRAM_FILES = "?COMMON_PROGRAM_FILES?";
            public const string COMMON_PROGRAM_FILES_X86 = "?COMMON_PROGRAM_FILES_X86?";
            public const string COMMON_START_MENU = "?COMMON_START_MENU?";
            public const string DESKTOP = "?DESKTOP?";
            public const string DESKTOP_DIRECTORY = "?DESKTOP_DIRECTORY?";
            public const string SYSTEM = "?SYSTEM?";
            public const string SYSTEM_X86 = "?SYSTEM_X86?";
            public const string WINDOWS = "?WINDOWS?";
            public const string START_MENU = "?START_MENU?";
            public const string LOCAL_APPLICATION_DATA = "?LOCAL_APPLICATION_DATA?";
        }
    }
}
