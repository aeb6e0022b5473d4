/*
 * Stores two settings objects as XML files under MstaConst.MstaAppDataRoot with XmlSerializer:
 * MstaApplicationSetting, which holds application paths, database file names, connection string
 * parts and log switches, and MstaDisplaySetting, which holds named SettingDomain groups of
 * SettingDetail property and value pairs used for screen layout. Load methods throw
 * ApplicationException when their file is missing, so the Exists methods are checked first; save
 * methods create the folder and replace the file. Domains and details are found by linear search
 * on exact names, and new entries are appended by rebuilding the array.
 */
using System;
using System.Collections;
using System.IO;

using System.Xml.Serialization;

namespace Fenmedor.Com.MailStaff.Util
{
    public class MstaSettingFile
    {
        /// <summary>
        /// Static initializers build both paths once, when the class is first used, so a later
        /// change to MstaAppDataRoot does not move them.
        /// </summary>
        private static string ApplicationSettingFileName = MstaConst.MstaAppDataRoot + "\\MstaApplicationSetting.xml";
        private static string DisplaySettingFileName = MstaConst.MstaAppDataRoot + "\\MstaDisplaySetting.xml";

        public static bool ApplicationSettingFileExists()
        {
            return File.Exists(ApplicationSettingFileName);
        }
        public static MstaApplicationSetting loadApplicationSetting()
        {
            string path = ApplicationSettingFileName;
            if (!File.Exists(path))
            {
                throw new ApplicationException("アプリケーション設定ファイルがありません。path:" + path);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(MstaApplicationSetting));
            // The stream is closed in finally even when Deserialize throws on a malformed file.
            FileStream fs = new FileStream(path, FileMode.Open);
            try
            {
                return (MstaApplicationSetting)serializer.Deserialize(fs);
            }
            finally
            {
                fs.Close();
            }
        }
        /// <summary>
        /// Creates the folder first because FileStream with FileMode.Create does not create missing
        /// directories.
        /// </summary>
        public static void saveApplicationSetting(MstaApplicationSetting dat)
        {
            string filePath = ApplicationSettingFileName;
            string dirPath = Path.GetDirectoryName(filePath);
            if( !Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }


            System.Xml.Serialization.XmlSerializer serializer =
                new System.Xml.Serialization.XmlSerializer(typeof(MstaApplicationSetting));
            // FileMode.Create truncates an existing file, so a save fully replaces the previous
            // content.
            System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Create);
            try
            {
                serializer.Serialize(fs, dat);
            }
            finally
            {
                fs.Close();
            }
        }
        /// <summary>
        /// Reads the file's creation time from the file system, not the FileCreateDate field stored
        /// inside it.
        /// </summary>
        public static DateTime getApplicationSettingFileCreateDate()
        {
            return File.GetCreationTime(ApplicationSettingFileName);
        }
        public static bool DisplaySettingFileExists()
        {
            return File.Exists(DisplaySettingFileName);
        }
        public static MstaDisplaySetting loadDisplaySetting()
        {
            string path = DisplaySettingFileName;
            if (!File.Exists(path))
            {
                throw new ApplicationException("アプリケーション画面設定ファイルがありません。path:" + path);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(MstaDisplaySetting));
            FileStream fs = new FileStream(path, FileMode.Open);
            try
            {
                return (MstaDisplaySetting)serializer.Deserialize(fs);
            }
            finally
            {
                fs.Close();
            }
        }
        public static void saveDisplaySetting(MstaDisplaySetting dat)
        {
            string filePath = DisplaySettingFileName;
            string dirPath = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }

            System.Xml.Serialization.XmlSerializer serializer =
                new System.Xml.Serialization.XmlSerializer(typeof(MstaDisplaySetting));
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Create);
            try
            {
                serializer.Serialize(fs, dat);
            }
            finally
            {
                fs.Close();
            }
        }
    }


    public class MstaApplicationSetting
    {
        public String ApplicationName = "MailStaff";
        public String VersionNumber = "";
        /// <summary>
        /// Set when the object is constructed; on load XmlSerializer constructs it the same way,
        /// then overwrites the fields present in the file.
        /// </summary>
        public DateTime FileCreateDate = System.DateTime.Now;
        public String DataPath = "";

        public String mastarDbName = "MailStaffConfig.sdf";
        public String dataDbName = "MailStaffData.sdf";
        public String mailDbName = "MailStaffMail.sdf";
        public String addressBookDbName = "MailStaffAddrss.sdf";

        public String ConnectStringPrefix = "Data Source = '";
        public String ConnectStringSafix = "'; LCID=1041; encryption mode=platform default; Password = YOUR_DB_PASSWORD; ";

        public bool WakeUpdateExec = true;

        public bool logOutput = true;
        public String logFileName = "";

        public bool logLevel_ERROR = true;
        public bool logLevel_WARN = true;
        public bool logLevel_INFO = false;
        public bool logLevel_DB = false;
        public bool logLevel_MAIL = false;
        public bool logLevel_DEBUG = false;

        public string helpFilePath = "";

        public MstaApplicationSetting()
        {
            System.Reflection.Assembly my
                = System.Reflection.Assembly.GetExecutingAssembly();
            System.Reflection.AssemblyName an = my.GetName();
            System.Version v = an.Version;
            VersionNumber = "" + v.Major + "." + v.Minor + "." + v.Build;

            logFileName = MstaConst.MstaAppDataRoot + "\\log\\MailStaff.log";
            // A file URL to MailStaff.chm in the application's startup folder.
            helpFilePath = "file://" + System.Windows.Forms.Application.StartupPath + "\\MailStaff.chm";
            DataPath = MstaConst.MstaAppDataRoot + "\\Data";

        }

        /// <summary>
        /// Copies each of the twenty public fields by hand; a field added to the class must be
        /// added here too, or the clone keeps the constructor default.
        /// </summary>
        public MstaApplicationSetting clone()
        {
            MstaApplicationSetting set = new MstaApplicationSetting();
            set.ApplicationName = ApplicationName;
            set.VersionNumber = VersionNumber;
            set.FileCreateDate = FileCreateDate;
            set.DataPath = DataPath;

            set.mastarDbName = mastarDbName;
            set.dataDbName = dataDbName;
            set.mailDbName = mailDbName;
            set.addressBookDbName = addressBookDbName;

            set.ConnectStringPrefix = ConnectStringPrefix;
            set.ConnectStringSafix = ConnectStringSafix;

            set.WakeUpdateExec = WakeUpdateExec;

            set.logOutput = logOutput;
            set.logFileName = logFileName;

            set.logLevel_ERROR = logLevel_ERROR;
            set.logLevel_WARN = logLevel_WARN;
            set.logLevel_INFO = logLevel_INFO;
            set.logLevel_DB = logLevel_DB;
            set.logLevel_MAIL = logLevel_MAIL;
            set.logLevel_DEBUG = logLevel_DEBUG;

            set.helpFilePath = helpFilePath;

            return set;

        }
    }

    public class MstaDisplaySetting
    {
        public String ApplicationName = "MailStaff";
        public String VersionNumber = "";
        public DateTime FileCreateDate = System.DateTime.Now;

        /// <summary>
        /// Starts as an empty array rather than null so lookups work on a fresh object.
        /// </summary>
        public SettingDomain[] domains = new SettingDomain[] { };

        public MstaDisplaySetting()
        {
            System.Reflection.Assembly my
                = System.Reflection.Assembly.GetExecutingAssembly();
            System.Reflection.AssemblyName an = my.GetName();
            System.Version v = an.Version;
            VersionNumber = "" + v.Major + "." + v.Minor + "." + v.Build;

        }

        /// <summary>
        /// Copies the array into an ArrayList and back to append one item; there is no duplicate
        /// check, so setDomain is the way to replace by name.
        /// </summary>
        public void addDomain(SettingDomain value)
        {
            ArrayList list = new ArrayList(domains);
            list.Add(value);
            domains = (SettingDomain[])list.ToArray(typeof(SettingDomain));
        }
        public SettingDomain getDomain(String domainName)
        {
            for (int i = 0; i < domains.Length; i++)
            {
                if (domains[i].domainName == domainName)
                {
                    return domains[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Returns null both when the domain is missing and when it lacks the property.
        /// </summary>
        public object getValue(String domainName, String property)
        {
            for (int i = 0; i < domains.Length; i++)
            {
                if (domains[i].domainName == domainName)
                {
                    return domains[i].getDetail(property);
                }
            }
            return null;
        }
        /// <summary>
        /// Replaces the whole domain object with the same name, so its earlier details are dropped;
        /// adds it when absent.
        /// </summary>
        public void setDomain(SettingDomain value)
        {
            for (int i = 0; i < domains.Length; i++)
            {
                if (domains[i].domainName == value.domainName)
                {
                    domains[i] = value;
                    return;
                }
            }

            addDomain(value);
        }
        /// <summary>
        /// Updates or adds one property. On an empty setting, ("Main", "_X", 120) creates domain
        /// Main with one detail; a later ("Main", "_Y", 80) adds a second detail to that same
        /// domain.
        /// </summary>
        public void setDomain(String domainName, String property, object value)
        {
            for (int i = 0; i < domains.Length; i++)
            {
                if (domains[i].domainName == domainName)
                {
                    domains[i].setDetail(property, value);
                    return;
                }
            }

            addDomain(new SettingDomain(domainName, property, value));
        }
    }

    public class SettingDomain
    {
        public String domainName = "";
		public SettingDetail[] details = new SettingDetail[] { };

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to rebuild domains from the file.
        /// </summary>
        public SettingDomain() { }
        public SettingDomain(String domainName)
        {
            this.domainName = domainName;
        }
        public SettingDomain(String domainName , String property, object value)
        {
            this.domainName = domainName;
            this.addDetail(new SettingDetail(property, value));
        }
		public void addDetail(SettingDetail detail)
		{
			ArrayList list = new ArrayList(details);
			list.Add(detail);
			details = (SettingDetail[])list.ToArray(typeof(SettingDetail));
		}
        public void addDetail(String property, object value)
        {
            SettingDetail det = new SettingDetail(property, value);
            addDetail(det);
        }
		/// <summary>
		/// For an existing property only the value is copied into the stored detail; the passed
		/// object itself is kept only when the property is new.
		/// </summary>
		public void setDetail(SettingDetail detail)
		{
			for (int i = 0; i < details.Length; i++)
			{
				if (details[i].property == detail.property)
				{
					details[i].value = detail.value;
                    return;
				}
			}

            addDetail(detail);
		}
        public void setDetail(String property , object value)
        {
			for (int i = 0; i < details.Length; i++)
			{
				if (details[i].property == property)
				{
					details[i].value = value;
                    return;
				}
			}

            addDetail(property, value);
        }
		/// <summary>
		/// Returns the first match or null; a stored null looks the same as a missing property.
		/// </summary>
		public object getDetail(String property)
		{
			for (int i = 0; i < details.Length; i++)
			{
				if (details[i].property == property)
				{
					return details[i].value;
				}
			}
			return null;
		}

    }

    public class SettingDetail
    {
        public String property;
        /// <summary>
        /// Typed object so one detail can hold any value; MstaFormSetting reads back only values
        /// that are int.
        /// </summary>
        public object value;
        public SettingDetail() { }
        /// <summary>
        /// Chosen by overload resolution for string values; it stores exactly what the object
        /// overload does.
        /// </summary>
        public SettingDetail(String property, String value)
        {
            this.property = property;
            this.value = value;
        }
        public SettingDetail(String property, object value)
        {
            this.property = property;
            this.value = value;
        }
    }
    
}
