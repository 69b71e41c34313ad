using System.Net.Mail;

namespace obsaNo.WorkFlow
{
    /// <summary>
    /// Plain data holder for one outgoing message; every string defaults to empty rather than null.
    /// </summary>
    public class Mail
    {
        /// <summary>
        /// 邮件ID
        /// </summary>
        public string Id = "";
        /// <summary>
        /// 发件人邮箱地址
        /// </summary>
        public string From = "";
        /// <summary>
        /// 发件人名称（显示用）
        /// </summary>
        public string FromName = "";
        /// <summary>
        /// 收件人邮箱地址
        /// </summary>
        public string To = "";
        /// <summary>
        /// 邮件标题
        /// </summary>
        public string Subject = "";
        /// <summary>
        /// 邮件正文内容
        /// </summary>
        public string Body = "";

        /// <summary>
        /// 编码类型
        /// </summary>
        public string Charset = "GB2312";
        /// <summary>
        /// 邮件优先级
        /// </summary>
        public MailPriority Priority = MailPriority.Normal;

        /// <summary>
        /// 附件（路径支持多文件，路径逗号分割）
        /// </summary>
        public string AttachmentFile = "";
        /// <summary>
        /// 是否返回邮件
        /// </summary>
        public bool Notification = true;
        /// <summary>
        /// 抄送
        /// </summary>
        public string CC = "";
    }
}
