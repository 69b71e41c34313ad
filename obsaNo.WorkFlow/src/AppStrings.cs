using BraraTia.Utils;

namespace obsaNo.WorkFlow
{
    /// <summary>
    /// 定义全局变量和字符串
    /// </summary>
    public class AppStrings
    {
        //数据文件存放目录
        public static string DataPath = FileHelper.CurrentProcessDirectory + @"Data\";
        //默认头像
        public static string DefaultPhoto = FileHelper.CurrentProcessDirectory + @"Data\DefaultPhoto.png";
    }
}
