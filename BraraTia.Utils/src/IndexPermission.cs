/*
 * Holds permission flags as a string in which the character at each index is '0' or '1', and lets
 * callers set, clear and test single flags by index. Every change goes back through the Value
 * setter, and an index outside the string is ignored, so the string's length fixes how many
 * permissions exist.
 */
#region 引用
using System;
#endregion
namespace BraraTia.Utils
{
    [Serializable]
    public class IndexPermission
    {
        #region 属性
        /// <summary>
        /// 权限值
        /// 如果权限的第Index位为0则表示无权限，为1则表示有权限
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set
            {
                // Null or empty assignments keep the previous value, so Value is never null and
                // the index methods read Length without a null check.
                if ((value != null) && (value != ""))
                {
                    _Value = value;
                }
            }
        }
        #endregion

        #region 变量
        private string _Value = "";
        #endregion

        #region 方法
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="Value"></param>
        public IndexPermission(string Value)
        {
            // Goes through the setter, so a null or empty argument leaves Value empty and every
            // CanDo call returns false.
            this.Value = Value;
        }
        /// <summary>
        /// 添加权限
        /// </summary>
        /// <param name="Index"></param>
        public virtual void Add(int Index)
        {
            if (Index >= 0 && Index < this.Value.Length)
            {
                // Only a '0' is replaced; a '1' or any other character at that position stays
                // unchanged.
                if (this.Value[Index] == '0')
                {
                    this.Value = StringHelper.Replace(this.Value, Index, 1, "1");
                }
            }
        }
        /// <summary>
        /// 移除权限
        /// </summary>
        /// <param name="Index"></param>
        public virtual void Remove(int Index)
        {
            if (Index >= 0 && Index < this.Value.Length)
            {
                if (this.Value[Index] == '1')
                {
                    this.Value = StringHelper.Replace(this.Value, Index, 1, "0");
                }
            }
        }
        /// <summary>
        /// 是否有权限
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public virtual bool CanDo(int Index)
        {
            // For Value "0101", CanDo(1) and CanDo(3) are true, CanDo(0) is false, and CanDo(4) or
            // CanDo(-1) is false because the index is outside the string.
            return (Index >= 0 && Index < this.Value.Length && this.Value[Index] == '1');
        }
        #endregion
    }
}
