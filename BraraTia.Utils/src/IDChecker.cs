/*
 * Validates an 18-character ID string in stages and returns the first stage that fails. CheckCode
 * runs the prefix, date and serial checks as soon as the string is long enough to hold each part,
 * and checks the length only afterwards, so a short string with a bad prefix reports that error
 * rather than LENGTH_ERROR.
 */
using System;
namespace BraraTia.Utils
{
	/// <summary>
	/// IDChecker 的摘要说明。
	/// </summary>
	public class IDChecker
	{
		/// <summary>
		/// Must stay sorted ascending, because CheckAddr binary-searches it for the first two
		/// digits of the prefix.
		/// </summary>
		private static  int[] addrList = {11,12,13,14,15,21,22,23,
											31,32,33,34,35,36,37,
											41,42,43,44,45,46,
											50,51,52,53,54,61,62,63,64,65,
											71,81,82};
		/// <summary>
		/// Weight for each of the first 17 digits in CheckSum.
		/// </summary>
		private static  int[] Wi = {7, 9, 10,5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2, 1};
		/// <summary>
		/// Indexed by the weighted sum modulo 11, so it needs exactly 11 entries.
		/// </summary>
		private static  string[] CheckCodeArray = {"1","0","x","9","8","7","6","5","4","3","2"};
		public static IdCheckResult CheckCode( string value)
		{
			
			//            1         2
			//   012345678901234567
			//   ²é¿´³¤¶È 
			int ValueLen = value.Length ; 
			//   ¼ì²éÇ°6Î»    
			if(ValueLen >= 6)
			{
				if(CheckAddr(value.Substring(0,6)) == false)
				{
					return IdCheckResult.ADD_CODE_ERROR ;
				}
			} 
			if(ValueLen >= 14)
			{
				if(!CheckBirth(value.Substring(6,8)))
				{
					return IdCheckResult.BIRTH_CODE_ERROR ;
				}
			}
			// Positions 14 to 16 must parse as a nonzero integer, so "000" gives SERIAL_ERROR.
			if(ValueLen >= 17)
			{  
				string serialCode = value.Substring(14,3) ; 
				int numSerial = 0 ;
				if(int.TryParse(serialCode,out numSerial))
				{
					if(numSerial == 0)
					{
						return IdCheckResult.SERIAL_ERROR ;
					}
				}
				else
				{
					return IdCheckResult.SERIAL_ERROR ;
				}
			}
			// A string of 17, or of 19 or more characters, that passes the earlier stages ends
			// here as LENGTH_ERROR.
			if(ValueLen == 18)
			{
				if(!CheckSum(value))
				{
					return IdCheckResult.CHECK_CODE_ERROR ;
				}
				else
				{
					return IdCheckResult.ID_OK ;
				} 
			}
			else
			{
				return IdCheckResult.LENGTH_ERROR ; 
			} 
             
		}
		/// <summary>
		/// ¼ì²éµØÇøÂëÊÇ·ñ´æÔÚ µØÇøÂë¼´Ç°6Î»
		/// </summary>
		/// <param name="addr_value"></param>
		/// <returns></returns>
		static bool CheckAddr(string addr_value)
		{
			//µØÇøÂë
			int addr;
			if(!int.TryParse(addr_value,out addr))
			{
				return false ; 
			}
			//ÅÐ¶ÏµØÇøÂëÇ°4Î»ÊÇ·ñÇ¡ÈçÂÛ¶þ·ÖËÑË÷·¨ÅÅÐò(µü´ú)
			addr /= 10000 ;  
			// For "110105", addr is 11 after the division; with 34 entries, high starts at 33 and
			// middle at 16.
			int high = addrList.Length - 1 ;
			int low = 0 ;
			int middle = (high - low) / 2 ; 
			while(high >= low)
			{
				if(addr > addrList[middle])
				{
					low = middle + 1 ; 
				}
				else if(addr < addrList[middle])
				{
					high = middle - 1 ;
				}
				else
				{
					return true ; 
				}
				// Recomputed from the narrowed bounds; once high drops below low, the loop ends
				// without a match.
				middle = (high - low ) / 2 + low ;
			} 
			return false ;
		} 
		/// <summary>
		/// ¼ì²éÉúÈÕÊÇ·ñºÏ·¨
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		static bool CheckBirth(string value)
		{
			
			DateTime birthTime ;
			// Rebuilt as year-month-day, so an impossible month or day fails to parse.
			string birth = value.Substring(0,4) + "-" + value.Substring(4,2) + "-" + value.Substring(6,2) ; 
			if(DateTime.TryParse(birth,out birthTime))
			{
				DateTime startBirth = new DateTime(1870,1,1) ; 
				// Birth dates after today are rejected.
				DateTime endBirth = DateTime.Today ; 
				// Both bounds are inclusive, so the start date and today both pass.
				if(birthTime < startBirth || birthTime > endBirth)
				{
					return false ; 
				} 
				return true ;
			}
			else
			{
				return false ; 
			}
           
		}
		/// <summary>
		/// ÑéÖ¤Ð£ÑéÎ»
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		static bool CheckSum(string value)
		{
			string checkSum = value.Substring(17,1) ;
			System.Char[] valueArray = value.ToCharArray() ; 
			int sum = 0 ; 
			for(int i=0;i<17;i++)
			{ 
				// Subtracting 48 turns a digit character into its value, since '0' is code 48.
				sum += Wi[i] * ((int) valueArray[i]-48) ;
			}
			// The check character is lowercased, so "X" matches "x"; a sum of 26 gives 26 % 11 =
			// 4, which requires "8".
			if(checkSum.ToLower() != CheckCodeArray[sum % 11] )
			{
				return false ; 
			} 
			return true;
		}
	}

	/// <summary>
	/// 身份证号码的检查结果
	/// </summary>
	public enum IdCheckResult
	{
		ID_OK,
		LENGTH_ERROR,
		ADD_CODE_ERROR,
		BIRTH_CODE_ERROR,
		SERIAL_ERROR,
		CHECK_CODE_ERROR
	}
}
