/*
 * Reads the program's settings from setting.ini in the application folder into public string
 * fields. Database connection and backup entries come from the Database section; file paths, image
 * folders and the MaxTime entries come from the Path section. The constructor opens the file and
 * loads every field at once, and GetSetting can be called again to reload them from the same file.
 * DBHelper builds a new instance, and so rereads the file, for each connection.
 */
using System.IO;
using System.Windows.Forms;

namespace Mydb
{
    public class SettingManager
    {
        /// <summary>
        /// The ini reader from which GetSetting takes every value.
        /// </summary>
        public iniFile ProfileFile;
        /// <summary>
        /// These four fill the host, service name and login of the connect descriptor in
        /// DBHelper.GetConnection.
        /// </summary>
        public string ServerIP;
        public string ServerName;
        public string UserName;
        public string UserPass;

        public string BackUpUserNames;
        public string BackUpFileName;
        public string BackUpExe;

        public string FfmpegPath;

        public string FileBranchPath;
        public string FileChanpinPath;
        public string FileAllInfoPath;
        public string FileGardenPath;
        public string FileProductPath;
        public string ImageGardenProductPath;
        public string ImageSPPath;
        public string ImageRefundPath;
        public string ImageEvelatePath;

        /// <summary>
        /// The MaxTime entries stay as the raw text from the file; nothing here parses or checks
        /// them.
        /// </summary>
        public string MaxTimeImageEvelate;
        public string MaxTimeBranch;
        public string MaxTimeChanPin;
        public string MaxTimeAllInfo;
        public string MaxTimeGarden;
        public string MaxTimeProduct;
        public string MaxTimeImageGardenProduct;
        public string MaxTimeImageSP;
        public string MaxTimeImageRefund;

        public string SSLCERT_Path;

        public SettingManager()
        {
            // Application.StartupPath is the folder of the executable, not the current directory,
            // so the file is found the same way however the program was started.
            ProfileFile = new iniFile(Application.StartupPath + "\\setting.ini");
            GetSetting();            
        }
         

        /// <summary>
        /// Each field is set straight from GetValue with no default or check, so it holds whatever
        /// the reader returns for a missing key.
        /// </summary>
        public void GetSetting()
        {
            ServerIP = ProfileFile.GetValue("Database", "ServerIP");
            ServerName = ProfileFile.GetValue("Database", "ServerName");
            UserName = ProfileFile.GetValue("Database", "UserName");
            UserPass = ProfileFile.GetValue("Database", "UserPass");

            BackUpUserNames = ProfileFile.GetValue("Database", "BackUpUserNames");
            BackUpFileName = ProfileFile.GetValue("Database", "BackUpFileName");
            BackUpExe = ProfileFile.GetValue("Database", "BackUpExe");

            FfmpegPath = ProfileFile.GetValue("Path", "FfmpegPath");

            FileBranchPath = ProfileFile.GetValue("Path", "FileBranchPath");
            FileChanpinPath = ProfileFile.GetValue("Path", "FileChanpinPath");
            FileAllInfoPath = ProfileFile.GetValue("Path", "FileAllInfoPath"); 
            FileGardenPath = ProfileFile.GetValue("Path", "FileGardenPath");
            FileProductPath = ProfileFile.GetValue("Path", "FileProductPath");

            MaxTimeBranch = ProfileFile.GetValue("Path", "MaxTimeBranch");
            MaxTimeChanPin = ProfileFile.GetValue("Path", "MaxTimeChanPin");
            MaxTimeAllInfo = ProfileFile.GetValue("Path", "MaxTimeAllInfo");
            MaxTimeGarden = ProfileFile.GetValue("Path", "MaxTimeGarden");
            MaxTimeProduct = ProfileFile.GetValue("Path", "MaxTimeProduct");

            ImageGardenProductPath = ProfileFile.GetValue("Path", "ImageGardenProductPath");
            ImageSPPath = ProfileFile.GetValue("Path", "ImageSPPath");
            MaxTimeImageGardenProduct = ProfileFile.GetValue("Path", "MaxTimeImageGardenProduct");
            MaxTimeImageSP = ProfileFile.GetValue("Path", "MaxTimeImageSP");

            ImageRefundPath = ProfileFile.GetValue("Path", "ImageRefundPath");
            MaxTimeImageRefund = ProfileFile.GetValue("Path", "MaxTimeImageRefund");

            ImageEvelatePath = ProfileFile.GetValue("Path", "ImageEvelatePath");
            MaxTimeImageEvelate = ProfileFile.GetValue("Path", "MaxTimeImageEvelate");

            SSLCERT_Path = ProfileFile.GetValue("Path", "SSLCERT_Path");
        }        
    }
}
