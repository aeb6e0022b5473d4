/*
 * Holds the application-wide settings, data paths and database file names as static members. The
 * static constructor runs on first use of the class: it loads the application and display settings
 * files, or writes fresh defaults when a file is absent. It then copies paths and database names
 * out of the application setting and creates any missing data folder and database files.
 * AppSetting hands out copies, while the log and update properties read the stored instance
 * directly, so they follow each assignment through the setter.
 */
using System;
using System.IO;

namespace Fenmedor.Com.MailStaff.Util
{
    public class MstaConst
    {
        public const string MailRecvFolderName = "受信";
        public const string MailSendFolderName = "送信待ち";
        public const string MailSendFinFolderName = "送信済み";
        public const string MailSendWaitFolderName = "下書き";
        public const string JobLogFolderName = "ジョブ履歴";

        public const string refTableNamePrefix = "";
        public const string refTableNameSafix = "_REF";

        public static string ProductPage_Licence = "http://www.vendor.example/mailstaff/";
        public static string ProductPage_Download = "http://www.vendor.example/mailstaff/download.html#download";

        public static string DoMstaUpdate = @"MstaUpdate.exe";
        public static string DoMstaUpdate_Arg_auto = @"auto";
        public static string DoMstaUpdate_Arg_Manual = @"manual";

        public static string MstaAppDataRoot = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\fenmedor\MailStaff";

        private static MstaApplicationSetting _appSetting;
        public static MstaApplicationSetting AppSetting
        {
            get
            {
                // Returns a copy, so edits to the result change nothing here until the copy is
                // assigned back through the setter.
                return _appSetting.clone();
            }
            set
            {
                _appSetting = value;
                // Each assignment is written to the settings file at once. DataPath, the database
                // names and HelpFilePath were copied in the static constructor, and this setter
                // does not recompute them.
                MstaSettingFile.saveApplicationSetting(_appSetting);
            }
        }

        /// <summary>
        /// Like the other log properties below, this reads the current stored setting on each call
        /// rather than a cached copy.
        /// </summary>
        public static bool logOutput
        {
            get
            {
                return _appSetting.logOutput;
            }
        }
        public static string logFile
        {
            get
            {
                return _appSetting.logFileName;
            }
        }
        public static bool logLevel_ERROR
        {
            get
            {
                return _appSetting.logLevel_ERROR;
            }
        }
        public static bool logLevel_WARN
        {
            get
            {
                return _appSetting.logLevel_WARN;
            }
        }
        public static bool logLevel_INFO
        {
            get
            {
                return _appSetting.logLevel_INFO;
            }
        }
        public static bool logLevel_DB
        {
            get
            {
                return _appSetting.logLevel_DB;
            }
        }
        public static bool logLevel_MAIL
        {
            get
            {
                return _appSetting.logLevel_MAIL;
            }
        }
        public static bool logLevel_DEBUG
        {
            get
            {
                return _appSetting.logLevel_DEBUG;
            }
        }

        /// <summary>
        /// The fields from here to DispSetting are filled once, in the static constructor.
        /// </summary>
        public static string DataPath;
        public static string mastarDbName;
        public static string mastarDbName_fnm;
        public static string dataDbName;
        public static string mailDbName;
        public static string addressBookDbName;
        public static string addressBookDbName_fnm;
        public static string ConnectStringPrefix;
        public static string ConnectStringSafix;

        public static string HelpFilePath;

        public static MstaDisplaySetting DispSetting;

        /// <summary>
        /// Application settings come first because every path below is derived from them.
        /// checkDataBase runs last because it needs DataPath and the file names.
        /// </summary>
        static MstaConst()
        {
            if (MstaSettingFile.ApplicationSettingFileExists())
            {
                _appSetting = MstaSettingFile.loadApplicationSetting();
            }
            else
            {
                _appSetting = new MstaApplicationSetting();
                MstaSettingFile.saveApplicationSetting(_appSetting);
            }
            if (MstaSettingFile.DisplaySettingFileExists())
            {
                // If the display settings file exists but fails to load, it is overwritten with
                // defaults instead of stopping startup.
                try
                {
                    DispSetting = MstaSettingFile.loadDisplaySetting();
                }
                catch (Exception)
                {
                    DispSetting = new MstaDisplaySetting();
                    MstaSettingFile.saveDisplaySetting(DispSetting);
                }
            }
            else
            {
                DispSetting = new MstaDisplaySetting();
                MstaSettingFile.saveDisplaySetting(DispSetting);
            }

            DataPath = _appSetting.DataPath;
            // mastarDbName and addressBookDbName hold full paths, while the _fnm fields,
            // dataDbName and mailDbName hold bare file names. For example, DataPath "C:\d" and a
            // setting of "m.mdb" give "C:\d\m.mdb" here and "m.mdb" in mastarDbName_fnm.
            mastarDbName = DataPath + "\\" + _appSetting.mastarDbName;
            mastarDbName_fnm = _appSetting.mastarDbName;
            dataDbName = _appSetting.dataDbName;
            mailDbName = _appSetting.mailDbName;
            addressBookDbName = DataPath + "\\" + _appSetting.addressBookDbName;
            addressBookDbName_fnm = _appSetting.addressBookDbName;
            ConnectStringPrefix = _appSetting.ConnectStringPrefix;
            ConnectStringSafix = _appSetting.ConnectStringSafix;

            HelpFilePath = _appSetting.helpFilePath;

            checkDataBase();
        }

        public static Forms.MainForm ApplicationForm
        {
            get;
            set;
        }

        public static bool WakeUpdateExec
        {
            get
            {
                return _appSetting.WakeUpdateExec;
            }
        }


        /// <summary>
        /// Creates the data folder and each of the four database files only when it is missing, so
        /// existing data is left untouched. Every path is built by joining DataPath and a bare file
        /// name with a backslash.
        /// </summary>
        private static void checkDataBase()
        {
            if (!Directory.Exists(DataPath))
            {
                Directory.CreateDirectory(DataPath);
            }

            if (!File.Exists(DataPath + "\\" + mastarDbName_fnm))
            {
                MstaDB.createMastarDb(DataPath + "\\" + mastarDbName_fnm);
            }

            if (!File.Exists(DataPath + "\\" + dataDbName))
            {
                MstaDB.createDataDb(DataPath + "\\" + dataDbName);
            }

            if (!File.Exists(DataPath + "\\" + mailDbName))
            {
                MstaDB.createMailDb(DataPath + "\\" + mailDbName);
            }

            if (!File.Exists(DataPath + "\\" + addressBookDbName_fnm))
            {
                MstaDB.createAddressBookDb(DataPath + "\\" + addressBookDbName_fnm);
            }
        }
    }
}
