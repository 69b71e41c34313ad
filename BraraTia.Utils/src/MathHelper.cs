/*
 * Static numeric helpers: rounding a maximum up to a chart scale, a bracketed income tax table,
 * and an infix arithmetic evaluator. MathHelper.Eval creates a new Arithmetic for each call.
 * Arithmetic.Eval takes one token at a time from RefData and runs an operator-precedence loop over
 * a number stack and an operator stack, applying each operator through GetResult. Expression
 * errors that Eval detects are returned as double.NaN.
 */
using System;
using System.Collections;

namespace BraraTia.Utils
{
    /// <summary>
    /// Math算术运算
    /// </summary>
    public class MathHelper
    {
        #region 构造函数
        //不允许创建实例
        private MathHelper()
        {
        }
        #endregion

        #region 方法
        ///<summary>
        /// 根据最大值或最小值，返回适合于图表或进度的最佳数值。
        ///</summary> 
        ///<param name="MaxValue">图表的最大值或最大值</param>
        ///<returns>返回适合于的最佳数值。</returns>
        public static int GetFitScalarValue(int MaxValue)
        {
            //返回值
            int mReturn;

            //取得最大值的长度
            int mCount = MaxValue.ToString().Length;
            //个位数不计，取剩余位数是0的权值，比如200则为100，300则为100，比如1200，则为1000
            int mPower = (int)System.Math.Pow(10.0, mCount - 1);
            //比如300/100=3，10020/1000=10，则当前值=3*100+100=400,10020/1000*1000+1000=11000
            int mMaxValue = MaxValue / mPower * mPower + mPower;
            //比如当值是1，则值等于1*10，如果是9，则直接设置成10
            if (mMaxValue < 10)
            {
                // Results below 10 are raised to 10; for MaxValue 0 the length is 1, the power 1
                // and mMaxValue 0/1*1+1 = 1, so 10 comes back.
                mReturn = 10;
            }
            else
            {
                // An exact multiple still moves up one step: 99 gives 9*10+10 = 100, 100 gives 200
                // and 300 gives 400.
                mReturn = mMaxValue;
            }
            //返回
            return mReturn; 
        }

        ///<summary>
        /// 根据最大值或最小值，返回适合于图表或进度的最佳数值。
        ///</summary> 
        ///<param name="MaxValue">图表的最大值或最大值</param>
        ///<returns>返回适合于的最佳数值。</returns>
        public static long GetFitScalarValue(double MaxValue)
        {
            // The cast truncates toward zero, so 99.9 becomes 99 and gives 100; M is a long, so
            // the long overload is called.
            long M = (long)MaxValue;
            return MathHelper.GetFitScalarValue(M);
        }

        ///<summary>
        /// 根据最大值或最小值，返回适合于图表或进度的最佳数值。
        ///</summary> 
        ///<param name="MaxValue">图表的最大值或最大值</param>
        ///<returns>返回适合于的最佳数值。</returns>
        public static long GetFitScalarValue(long MaxValue)
        {
            //返回值
            long mReturn;

            //取得最大值的长度
            int mCount = MaxValue.ToString().Length;
            //个位数不计，取剩余位数是0的权值，比如200则为100，300则为100，比如1200，则为1000
            long mPower = (long)System.Math.Pow(10, (mCount - 1));
            //比如300/100=3，10020/1000=10，则当前值=3*100+100=400,10020/1000*1000+1000=11000
            long mMaxValue = MaxValue / mPower * mPower + mPower;
            //比如当值是1，则值等于1*10，如果是9，则直接设置成10
            if (mMaxValue < 10)
            {
                // This follows the int overload's steps on long values: 12345 has 5 digits, the
                // power is 10000, and 12345/10000*10000+10000 = 20000.
                mReturn = 10;
            }
            else
            {
                mReturn = mMaxValue;
            }
            //返回
            return mReturn;
        }

        /// <summary>
        /// 计算个人所得税（2006-2007年）
        /// </summary>
        /// <param name="IncomeMoney">收入金额</param>
        /// <param name="BasicMoney">费用扣除标准</param>
        /// <returns></returns>
        public static double GetPersonalIncomeTax(double IncomeMoney, double BasicMoney)
        {
            // The taxable amount is income minus the deduction. Each bracket applies its rate to
            // the whole amount and subtracts a constant that keeps the tax continuous at the
            // edges: at 500, 500*0.05 = 25 and 500*0.1-25 = 25.
            double Result_Money =IncomeMoney - BasicMoney;
            if (Result_Money <= 0)
            {
                return 0;
            }
            else if (Result_Money > 0 && Result_Money <= 500)
            {
                return Result_Money * 0.05;
            }
            else if (Result_Money > 500 && Result_Money <= 2000)
            {
                return Result_Money * 0.1 - 25;
            }
            else if (Result_Money > 2000 && Result_Money <= 5000)
            {
                // For a taxable 3000, the tax is 3000*0.15-125 = 325; at the 2000 edge both rows
                // give 175.
                return Result_Money * 0.15 - 125;
            }
            else if (Result_Money > 5000 && Result_Money <= 20000)
            {
                return Result_Money * 0.2 - 375;
            }
            else if (Result_Money > 20000 && Result_Money <= 40000)
            {
                return Result_Money * 0.25 - 1375;
            }
            else if (Result_Money > 40000 && Result_Money <= 60000)
            {
                return Result_Money * 0.3 - 3375;
            }
            else if (Result_Money > 60000 && Result_Money <= 80000)
            {
                return Result_Money * 0.35 - 6375;
            }
            else if (Result_Money > 80000 && Result_Money <= 100000)
            {
                 return Result_Money * 0.4 - 10375;
            }
            else if (Result_Money > 100000)
            {
               return Result_Money * 0.45 - 15375;
            }
            else
            {
                // This is reached only when Result_Money is NaN, because every comparison with NaN
                // is false.
                return 0;
            }
        }

        /// <summary>
        /// 算术表达式运算函数
        /// </summary>
        /// <param name="Express">表达式</param>
        /// <returns>计算结果</returns>
        public static double Eval(string Express)
        {
            // A fresh Arithmetic for each call means its stacks and Value are never shared between
            // calls.
            MathHelper.Arithmetic comp = new MathHelper.Arithmetic();
            double Result = comp.Eval(Express);
            return Result ;
        }

        #endregion

        #region 算术运算类
        /// <summary>
        /// 算术运算类
        /// </summary>
        public class Arithmetic
        {
            // 运算符编码常量
            private const int Pow = 1;      // 乘方
            private const int Mul = 2;      // 乘号
            private const int Div = 3;      // 除号
            private const int Add = 4;      // 加号
            private const int Sub = 5;      // 减号
            private const int Lp = 6;       // 左括号
            private const int Rp = 7;       // 右括号
            /// <summary>
            /// End is returned by RefData once the string is used up. Rp is never pushed, because
            /// its outgoing priority 1 never exceeds an in-stack priority, and End is pushed only
            /// as the loop ends. So the six-entry InPriority covers every code that Peek can return
            /// inside the loop.
            /// </summary>
            private const int End = 8;      // 串结束符
            private const int Radix = 10;   // 数值串的基数

            /// <summary>
            /// These are non-generic stacks: numbers go in as boxed doubles and operator codes as
            /// boxed ints, cast back on Pop and Peek.
            /// </summary>
            private Stack NumStack;         // 操作数栈
            private Stack OpStack;          // 操作符栈

            //表达式计算结果
            private double _Value = double.NaN;
            /// <summary>
            /// Holds the last successful result; it starts as NaN, and an error return leaves it
            /// unchanged.
            /// </summary>
            public double Value
            {
                get { return _Value; }
                set { _Value = value; }
            }

            // 设置操作符数据表
            private OpTableStruct[] OpTable = new OpTableStruct[8];
            // 输入操作符优先级
            private int[] OutPriority = new int[] { 5, 3, 3, 2, 2, 5, 1, 1 };
            // 栈内操作符优先级
            private int[] InPriority = new int[] { 4, 3, 3, 2, 2, 1 };

            /// <summary>
            /// OpTable is filled in code order, so OpTable[i].OpCode is i + 1, running from '^' as
            /// 1 to '\0' as 8; the priority arrays are indexed with code - 1.
            /// </summary>
            public Arithmetic()
            {
                char[] ops = new char[]{'^', '*', '/', '+', '-', '(', ')', '\x0'};
                // 对OpTable赋值
                for (int i = 0; i < ops.Length; i++)
                {
                    OpTable[i].OpChar = ops[i];
                    OpTable[i].OpCode = i + 1;
                }

                NumStack = new Stack();
                OpStack = new Stack();
            }

            /// <summary>
            /// 自定义函数解析
            /// </summary>
            /// <param name="Expr"></param>
            /// <returns></returns>
            public string AnalyFunction(string Expr)
            {
                return Expr;
            }

            public double Eval(string Expr)
            {
                double operand = 0;

                int opCode = 0;

                if (Expr == "") 
                {
                    return double.NaN;
                }

                /**
                 * 此处处理函数功能(自定义函数)
                 * */
                Expr = AnalyFunction(Expr);
                
                // Clearing lets one instance be reused. The Lp pushed next is a sentinel: End
                // reduces down to it, and because the while loop stops at codes above Sub, that
                // sentinel is never popped by a reduction.
                NumStack.Clear();
                OpStack.Clear();

                // 表达式开始,左括号进操作符栈
                OpStack.Push(MathHelper.Arithmetic.Lp);

                // 压入参考项:左括号
                do
                {
                    // 从数据串中提取一项
                    opCode = RefData(ref operand, ref Expr);
                    // RefData returns 0 for a number left in operand, -1 for any unknown character
                    // (spaces included), and otherwise an operator code 1..8.
                    if (opCode == 0)
                    {// 是数值则压入数值栈
                        NumStack.Push(operand);
                    }
                    else if (opCode == -1)
                    {// 不认识,出错退出
                        return double.NaN;
                    }
                    else
                    {
                        // 判断入栈条件
                        if (OutPriority[opCode - 1] > InPriority[(int)OpStack.Peek() - 1])
                        {// 直接入栈
                            OpStack.Push(opCode);
                        }
                        else
                        {
                            // 要么操作符栈不空且栈顶优先级大,运算之
                            while (OutPriority[opCode - 1] <= InPriority[(int)OpStack.Peek() - 1] && (int)OpStack.Peek() <= MathHelper.Arithmetic.Sub)
                            {
                                // 至少有两个运算数及一个操作符
                                if (NumStack.Count < 2) 
                                {
                                    return double.NaN;
                                }
                                else if (OpStack.Count < 2)
                                {
                                    return double.NaN;
                                }

                                // 执行一次计算
                                
                                //取得运算符
                                int Op;
                                //右操作数
                                double x,y;
                                
                                // y is popped first because it was pushed last, so "8-3" computes
                                // x - y = 5.
                                y = (double)NumStack.Pop();
                                x = (double)NumStack.Pop();
                                Op = (int)OpStack.Pop();
                                //执行计算
                                x = this.GetResult(x,y, Op);
                                // Any NaN from GetResult, such as a zero divisor or a fractional
                                // power of a negative base like (0-8)^0.5, aborts the whole
                                // evaluation.
                                if (double.IsNaN(x))
                                {
                                    return double.NaN;
                                }
                                NumStack.Push(x);

                            }
                            // 运算完毕或优先级小退出
                            if (opCode == MathHelper.Arithmetic.Rp)
                            {   // 是右括号
                                // After the reduction the top is taken as the matching '(' and
                                // popped without checking its code; if that was the initial
                                // sentinel, the stack empties and "1)" returns NaN.
                                OpStack.Pop();// 弹出左括号
                                if (OpStack.Count == 0) 
                                {
                                    return double.NaN;  // 缺少左括号
                                }
                            }
                            else // 运算后可继续入栈
                            {
                                OpStack.Push(opCode);
                            }
                        }// endif 入栈判断
                    }// endif opCode
                
                }while (opCode != MathHelper.Arithmetic.End);// end do-while;退出循环表示串结束
                
                // Only the top of NumStack is read as the result.
                if (NumStack.Count == 0)
                {
                    return double.NaN; //缺少右操作数
                }
                else
                {
                    Value = (double)NumStack.Pop();//读出结果果
                }
                
                return Value;
            }

            /// <summary>
            /// 执行计算
            /// </summary>
            /// <param name="x">左操作数</param>
            /// <param name="y">右操作数</param>
            /// <param name="OpCode">运算符代码</param>
            /// <returns>计算结果</returns>
            private double GetResult(double x, double y,int OpCode)
            {
                double _Result;
                switch (OpCode)
                {
                    case MathHelper.Arithmetic.Pow:					// 乘方
                        _Result = System.Math.Pow(x, y);
                        break;
                    case MathHelper.Arithmetic.Mul:					// 乘号
                        _Result = x * y;
                        break;
                    case MathHelper.Arithmetic.Div:					// 除号
                        // A divisor with magnitude at most double.Epsilon, which includes zero,
                        // gives NaN instead of an infinity.
                        if (System.Math.Abs(y) <= double.Epsilon)
                        {
                            return double.NaN;						//零异常
                        }
                        _Result = x / y;
                        break;
                    case MathHelper.Arithmetic.Add:					// 加号
                        _Result = x + y;
                        break;
                    case MathHelper.Arithmetic.Sub:					// 减号
                        _Result = x - y;
                        break;
                    default:
                        return double.NaN;							// 不认识
                } 
                return _Result;
            }

            /// <summary>
            /// 保存一个符号项或者数值项
            /// </summary>
            /// <param name="n">数值项</param>
            /// <param name="s">表达式串</param>
            /// <returns>符号项的符号编码或者括号的操作符编码</returns>
            private int RefData(ref double n, ref string s)
            {
                int i = 0;
                // Takes one token from the front of s and shortens s through ref; an empty s
                // yields End, which stops Eval's loop.
                if (s == "") {return MathHelper.Arithmetic.End;}

                int len = s.Length;
                char c;
                char[] cArr = s.ToCharArray();
                
                c = cArr[0];
                //判断是否是数字
                if (c >= '0' && c <= '9')
                {
                    // 将数字部分保存到n中,
                    //n用于保存当前最后一个数
                    n = 0;
                    // Only the first char must be an ASCII digit; later chars pass char.IsNumber
                    // and are added through char.GetNumericValue as n*10 + digit, so "12.5+1"
                    // gives 12 at this point.
                    for (;i < len && char.IsNumber(cArr[i]);i++)
                    {
                        n = n * MathHelper.Arithmetic.Radix + char.GetNumericValue(cArr[i]);//n*10+数

                    }
                    // A '.' counts as a decimal point only when a char follows it. For "12.5",
                    // Decimals becomes 0.1 and n = 12 + 5*0.1 = 12.5; for "5.", the dot stays in s
                    // and returns -1 on the next call.
                    if (i < len - 1 && cArr[i] == '.')
                    {
                        //带小数部分
                        double Decimals = 1;
                        i++;
                        for (; i < len && char.IsNumber(cArr[i]); i++)
                        {
                            Decimals /= MathHelper.Arithmetic.Radix;
                            n = n + char.GetNumericValue(cArr[i]) * Decimals;
                        }

                    }
                    if (i < len)
                    {
                        s = s.Substring(i);
                    }
                    else
                    {
                        s = "";
                    }
                    return 0;                                   // 返回0,标志是操作数
                }

                // 字符不是操作数,则必是操作符
                i = 0;
                // Only the first seven entries are searched, codes 1..7, so the '\0' End entry is
                // never matched from the text; any other char returns -1.
                for (; i < MathHelper.Arithmetic.Rp; i++)
                {
                    if (c == OpTable[i].OpChar)
                    {
                        break;
                    }
                }

                if (i >= MathHelper.Arithmetic.Rp)
                {
                    return -1;                                  // 不认识的操作符,返回-1
                }

                if (len > 1)
                {
                    s = s.Substring(1);
                }
                else
                {
                    s = "";
                }
                return OpTable[i].OpCode;						// 返回操作符编码
            }

            /// <summary>
            /// Entries are value types, so the eight-slot OpTable already holds default instances,
            /// and the constructor fills them in place.
            /// </summary>
            private struct OpTableStruct
            {
                public char OpChar;     // 操作符
                public int OpCode;      // 操作符编码
            }
        }
        #endregion
    }
}
