using System;
using System.Management;
using System.ServiceProcess;
using System.Net.Sockets;

namespace BraraTia.Utils
{
    public class SystemHelper
    {
        /// <summary>
        ///  检查操作结果，并且抛出异常
        /// </summary>
        /// <param name="result"></param>
        /// <param name="AssertMessage"></param>
        public static void Assert(bool result, string AssertMessage)
        {
            // Throws a plain Exception whose message is AssertMessage.
            if (!result)
                throw new Exception(AssertMessage);
        }

        /// <summary>
        ///  获取机器码
        /// </summary>
        /// <returns></returns>
        public static string GetMachineCode()
        {
            return SystemProbe.GetCpuId();
        }

        /// <summary>
        /// 使用本类库可以把IIS的匿名用户加入到用户组中去
        /// </summary>
        /// <param name="GroupName">用户组名</param>
        /// <param name="UserName">用户名</param>
        /// <returns>成功返回true,失败返回false</returns>
        public static bool AddUserToGroup(string GroupName, string UserName)
        {
            // Level 3 and a count of 1 below must match this single struct. A null server name
            // targets the local machine.
            Api.LOCALGROUP_MEMBERS_INFO_3 myMembersInfo;

            // Level 3 takes one domain-and-name string, so UserName may be a plain name or
            // "DOMAIN\name".
            myMembersInfo.Domain = UserName;

            // Errors found:
            //	 - ERROR_ACCESS_DENIED(5) – A domain controller returned this error when the calling process does not have permission to modify the local group.
            //	 - ERROR_INVALID_PARAMETER(87) – The number of members parameter is not valid.This error can occur if you call the function with TotalEntries == 0.
            //	 - ERROR_MEMBER_IN_GROUP(1320) – This error can occur if you are a member of the Server Operators group and you try to promote your own local account to the Administrators group.	LocalGroup is a member of the local group passed in the GroupName parameter.
            //	 - ERROR_NO_SUCH_MEMBER(1387) – At least one account or security principal in the array was not found.
            //	 - ERROR_NO_SUCH_ALIAS(1376) – The account specified in the GroupName parameter does not exist.
            //	 - ERROR_NO_SUCH_DOMAIN(1356) – The specified domain does not exist or could not be contacted.
            //	 - ERROR_ACCOUNT_NAME_NOT_FOUND(1332) – The name is not found in the security database.
            //	 - ERROR_INVALID_MEMBER(1388) – You cannot add a security principal with the sidusage of SidInvalid or SidUnknown.
            //	 - ERROR_INVALID_LEVEL(124) – The value of Level is invalid.
            if (Api.NetLocalGroupAddMembers(null, GroupName, 3u, ref myMembersInfo, 1u) != 0)
                return false;

            return true;
        }

        /// <summary>
        /// 使用该方法把UserName加入指定路径访问
        /// </summary>
        /// <param name="Path">指定路径</param>
        /// <param name="UserName">用户名</param>
        /// <param name="Password">密码</param>
        /// <param name="Comment">描述</param>
        /// <returns>成功为true,失败则为false</returns>
        /// <remarks>
        /// 参数Path暂时无用
        /// </remarks>
        public static bool AddUserAccess(string Path, string UserName, string Password, string Comment)
        {
            // Level 1 in the NetUserAdd call must match this USER_INFO_1 layout.
            Api.NetUserInfo users = new Api.NetUserInfo();
            users.usri1_name = UserName;
            users.usri1_password = Password;
            users.usri1_comment = Comment;
            users.usri1_password_age = 0;
            // NetUserAdd accepts only user privilege (1) for a new account at level 1. The other
            // privilege values make the call fail.
            users.usri1_priv = 1;
            users.usri1_home_dir = null;
            users.usri1_script_path = null;
            // 65600 is 0x10040. Under the Win32 user flags, 0x10000 keeps the password from
            // expiring and 0x40 keeps the user from changing it.
            users.usri1_flags = 65600;

            //	Errors found:
            //	 - ERROR_ACCESS_DENIED(5) – The caller does not have access to create the user account.
            //	 - NERR_PasswordTooShort(2245) – The password is shorter than required. (The password could also be longer than the maximum length or does not meet other password policy requirements.).
            //	 - ERROR_INVALID_PARAMETER(87) – One of the parameters contains an invalid value.
            //	 - NERR_UserExists(2224) – The user account already exists.
            //	 - NERR_GroupExists(2223) – A group exists that has the same name as the user account to be created.
            //	 - NERR_InvalidComputer(2351) – The computer name specification is invalid.
            //	 - NERR_UserLimitExceeded(2226) – Either the number of user accounts cannot exceed 2,048 with the local user accounts database or the domain controller is already liscensed for the maximum number of users.
            //	 - NERR_TooManyUserConnections(2141) – There are too many user accounts on the specified computer.
            //	 - NERR_BadUsername(2242) – Invalid user account name or the account name has been used.
            //	 - NERR_UserExists(2224) – The account has already been shared.
            //	 - NERR_BadUserName(2242) – The account name is invalid.
            //	 - NERR_BadPasswordName(2243) – The password is invalid or the account name is the same as the password.
            //	 - NERR_BadUasConfig(2246) – The security database configuration is corrupt.
            //	 - NERR_BadPassword(2203) – Either the old password specification is invalid or the role is ROLE_PRIMARY but there is no primary user.
            //	 - NERR_Success(0) – Success.
            //	 - NERR_InternalError(2140) – There occurred an unexpected condition in the account database.
            //	 - NERR_UserNotFound(2221) – The user name could not be found.
            //	 - ERROR_NOT_SUPPORTED(50) – This operation is not supported when the server is configured in standalone mode (not in a domain).
            //	 - ERROR_INVALID_LEVEL(124) – This parameter is invalid.
            int ret_val = Api.NetUserAdd(null, 1, ref users, 0);
            // Any nonzero status collapses to false, so the specific error code is lost to the
            // caller.
            if (ret_val != 0)
                return false;

            // The account already exists at this point. A false result from the group step leaves
            // it in place, and the caller cannot tell which step failed.
            if (!AddUserToGroup("Guests", UserName))
                return false;

            return true;
        }

        /// <summary>
        /// 删除用户权限
        /// </summary>
        /// <param name="UserName">指定用户</param>
        /// <returns>成功为true,失败则为false</returns>
        public static bool RemoveUserAccess(string UserName)
        {
            // A null server name deletes the account on the local machine. Any nonzero status maps
            // to false.
            if (Api.NetUserDel(null, UserName) != 0)
                return false;

            return true;
        }


        /// <summary>
        /// 产生一个随机数
        /// </summary>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public static int GetRandomValue(int maxValue)
        {
            Random rd = new Random();
            // This draw only seeds the second generator. The first generator takes its own seed
            // from the clock.
            int RandSeek = rd.Next(0, int.MaxValue);
            int RetVal;
            {
                System.Random ro = new System.Random(RandSeek);
                // Next(1, maxValue) throws when maxValue is below 1, so callers must pass at least
                // 1. With maxValue 1 it always returns 1, and the remainder then gives 0. The
                // product is taken as a long without its sign, so the remainder is never negative.
                RetVal = (int)(System.Math.Abs((long)ro.Next(1, maxValue) * System.Environment.TickCount) % maxValue);
                RetVal = RetVal % maxValue;
            }
            return RetVal;
        } 
    }

}
