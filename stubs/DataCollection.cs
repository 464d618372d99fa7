// Stand-in for the usage telemetry service (ClientDataCollectionLibrary): instead of sending each
// user action to the server it appends it to log\DataCollection.log beside the program.
using System;
using System.IO;

namespace ClientDataCollectionLibrary
{
    public enum OperationType
    {
        Click,
        Login,
        WebPage,
        OpenPlugin,
        Add,
        ClickMask,
        CloseMask,
        单击,
        查看
    }

    public enum BusinessType
    {
        ImportantNotice,
        ShortMessage,
        Advertisement,
        AccountLogin,
        InformationCenter,
        InformationService,
        InformationCourseEn,
        InformationEn,
        InformationNews,
        MaskUCCtrl,
        查看资源详情,
        查看消息详情,
        快速导航,
        自定义添加,
        广告页,
        精选应用购买,
        外部应用
    }

    public class DataCollection
    {
        private static readonly DataCollection instance = new DataCollection();
        private readonly object lockObj = new object();

        public static DataCollection Instance
        {
            get { return instance; }
        }

        public string LogPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", "DataCollection.log"); }
        }

        /// <summary>
        /// 记录用户行为
        /// </summary>
        public void GetClientUserBehaviorData(string userName, OperationType operationType, BusinessType businessType, int id, params string[] extra)
        {
            string line = string.Join("\t", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), userName, operationType, businessType, id,
                string.Join("|", extra ?? new string[0])) + Environment.NewLine;
            try
            {
                lock (lockObj)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogPath));
                    File.AppendAllText(LogPath, line);
                }
            }
            catch (IOException)
            {
                // 行为记录失败不影响调用方
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
