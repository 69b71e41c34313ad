namespace obsaNo.WorkFlow
{
    /// <summary>
    /// Outcome of sending a mail: Result is false by default and Message is null until set.
    /// </summary>
    public class MailResult
    {
        /// <summary>
        /// 处理结果
        /// </summary>
        public bool Result;
        /// <summary>
        /// 消息
        /// </summary>
        public string Message;
    }
}
