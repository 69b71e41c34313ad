/*
 * Shortens a company name by removing quotes, spaces and corporate suffix words, then a leading
 * province name with its 省 and a leading city name with its 市. The constructor fills the suffix
 * list. GetShortName applies that list and then checks candidates through IsProvince and IsCity,
 * which search AppObjects.AreaTable. That table is loaded from the database on first use.
 */
using DevExpress.XtraEditors;
using BraraTia.Utils;
using System;
using System.Data;

namespace obsaNo.WorkFlow
{
    public class ShortNameClass
    {
        /// <summary>
        /// Each word is removed everywhere in the name, in array order, so 有限公司 is removed whole
        /// before 公司 could leave 有限 behind.
        /// </summary>
        string[] filterWords; 
        public ShortNameClass()
        {
            string words = "有限公司,有限责任公司,总公司,股份,分公司,公司,集团,机构,直营店,服务部,服务中心,办事处";
            this.filterWords = words.Split(','); 
        }

        //判断是否为省份
        private Boolean IsProvince(string str)
        {
            if (str.Length <= 1) return false;
            // Like '%str%' matches when str appears anywhere in a top-level area's Text, not only
            // when it equals it.
            DataRow[] drs = AppObjects.AreaTable.Select(string.Format("ParentId=0 And Text Like '%{0}%' ", str));
            if (drs != null && drs.Length > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断是否为城市
        /// </summary>
        /// <param name="str">城市名称</param>
        /// <returns></returns>
        private Boolean IsCity(string str)
        {
            if (str.Length <= 1) return false;
            DataRow[] drs = AppObjects.AreaTable.Select(string.Format("ParentId>0 And Text Like '%{0}%' ", str));
            if (drs != null && drs.Length > 0)
            {
                return true;
            }
            return false;
        }

        public string GetShortName(string name, Boolean NoBracket)
        {
            // Removing apostrophes also keeps them out of the filter strings that IsProvince and
            // IsCity build from parts of the name.
            name = name.Replace("'", "");
            //去除空格大小写括号
            name = name.Replace(" ", "");
            name = name.Replace("（", "(");
            name = name.Replace("）", ")");

            string newStr = name;

            //先全部进行处理
            for (int i = 0; i < this.filterWords.Length; i++)
            {
                if (this.filterWords[i] != "")
                {
                    newStr = newStr.Replace(this.filterWords[i], "");
                }
            }

            // A name of two characters or fewer after stripping is returned unchanged.
            if (newStr.Length <= 2) return newStr;

            int index = newStr.IndexOf("省");
            //如果有省，判断省前面的字是否为省份名称
            if (index > 0)
            {
                // Only the first 省 is considered. Candidates run from the whole text before it to
                // shorter tails, and any text before the match stays. For "广东省XX" with index 2, i
                // 0 tests "广东" and leaves "XX".
                for (int i = 0; i < index; i++)
                {
                    var temp = newStr.Substring(i, index - i);
                    if (IsProvince(temp))
                    {
                        // The province name goes with its 省.
                        newStr = newStr.Substring(0, i) + newStr.Substring(index + 1);
                        break;
                    }
                }
            }

            if (newStr.Length <= 2) return newStr;

            //判断市
            int indexS = newStr.IndexOf("市");
            //如果有市，判断市前面的字是否为城市名称
            if (indexS > 0)
            {
                // The same search runs for the first 市. For "深圳市XX科技", "深圳" at i 0 is tested
                // first, and the result is "XX科技".
                for (int i = 0; i < indexS; i++)
                {
                    var temp = newStr.Substring(i, indexS - i);
                    if (IsCity(temp))
                    {
                        if (newStr.Length < indexS + 1) break;
                        // The city name goes with the first 市.
                        newStr = newStr.Substring(0, i) + newStr.Substring(indexS + 1);
                        break;
                    }
                }
            }

            return newStr;
        }
    }
}
