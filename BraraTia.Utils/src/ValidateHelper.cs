/*
 * Instance wrapper that passes an ID string unchanged to IDChecker.CheckCode.
 */
namespace BraraTia.Utils
{
	/// <summary>
	/// ValidateHelper 的摘要说明。
	/// </summary>
	public class ValidateHelper    
	{
		public ValidateHelper()
		{
		}
		public IdCheckResult CheckId(string Id)
		{
			return IDChecker.CheckCode(Id);
		}
	}
}
