/*
 * Enumerations selecting FTP connection mode and file transfer type.
 */
#region Namespaces


#endregion

namespace BraraTia.Utils.FtpClient
{
    #region Enumerations

    /// <summary>
    /// Numbering starts at 1, so a default zero value names no member.
    /// </summary>
    public enum FTPMode { Passive = 1, Active };

    public enum FTPFileTransferType { ASCII = 1, Binary };

    #endregion
}
