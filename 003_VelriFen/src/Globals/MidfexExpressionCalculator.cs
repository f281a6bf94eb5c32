/*
 * Evaluates an infix arithmetic string to a double using an operand stack and an operator stack.
 * Split first cleans the text, breaks it into number and operator tokens and appends the '#' end
 * marker. Calculate then reduces operators by priority. A '#' pushed at the bottom of the operator
 * stack acts as a floor, and the trailing '#' token flushes everything above it. Supported
 * operators are + - * / % ^ and &, where & is integer division with a rounding special case.
 */
using System;
using System.Collections.Generic;

namespace VelriFen.Globals
{
    public class MidfexExpressionCalculator
    {
        private const int PLUS_PRIORITY = 1;
        private const int MULTIPLY_PRIORITY = 2;
        private const int POWER_PRIORITY = 3;
        private const int OPEN_PARENTHESES_PRIORITY = 0;
        private const int SIGN_PRIORITY = -1;
        private const string SIGN_CHAR = "#";

        /// <summary>
        /// Worked trace for "2*(3+4)": the tokens are 2 * ( 3 + 4 ) #. '*' (2) beats '#' (-1) and
        /// is pushed. '(' is pushed. '+' (1) beats '(' (0) and is pushed. ')' reduces 3+4 to 7 and
        /// drops '('. '#' reduces 2*7, giving 14.
        /// </summary>
        public static double Calculate(string expression)
        {
            //分解后的命令队列
            Queue<string> cmdQueue = Split(expression);
            //操作数栈，暂存操作数（数值）
            Stack<double> opdStack = new Stack<double>();
            //操作符栈，暂存操作符（符号）
            Stack<string> oprtStack = new Stack<string>();

            //符号优先级最低，保证最后会执行剩下的操作
            oprtStack.Push(SIGN_CHAR);

            //直到命令队列处理结束后处理结束
            while (cmdQueue.Count != 0)
            {
                //从队列头部当前读取一个命令
                string cmd = cmdQueue.Dequeue();
                double d = -1;

                //尝试解析命令为浮点数，当命令为浮点数拿命令放入操作数栈中（这时候命令一定是数值）
                if (double.TryParse(cmd, out d))
                {
                    // A negative number arrives as one token such as "-3", because Split keeps a
                    // sign joined to its digits. A lone "-" fails to parse and is treated as an
                    // operator.
                    opdStack.Push(d);
                    //否则，命令是操作符（不会存在其它情况）
                }
                else
                {
                    //由于命令队列使用 ( 表示优先级提升（括号开始），在命令队列中还会遇到 )（括号结束）
                    //如果当前命令为左括号，无论如何都不该从命令队列中取出一个操作符执行
                    if (cmd.Equals("("))
                        oprtStack.Push(cmd);

                    //当遇到右括号时，认为将栈中的左括号之前的操作都执行再放入结果可以最先得到结果
                    //因此将左括号问道操作符栈顶，结束循环
                    else if (cmd.Equals(")"))
                    {
                        //当操作符栈顶不是左括号时，应当开始操作
                        while (!oprtStack.Peek().Equals("("))
                        {
                            //ouupps，通知应该是后放进去的先出来，从栈中弹出数据计算后放回栈中
                            double dd2 = opdStack.Pop();
                            // The right operand is popped first, so for "8-3" dd1 is 8 and dd2 is
                            // 3, giving 5.
                            double dd1 = opdStack.Pop();
                            double result = Calculate(dd1, dd2, oprtStack.Pop());
                            opdStack.Push(result);
                        }
                        // Drops the matching '(' so it never reaches the arithmetic.
                        oprtStack.Pop();
                    }
                    //当前命令为#时，结束该循环，把运算符栈中的数据全部计算出来
                    else if (cmd.Equals(SIGN_CHAR))
                    {
                        // Reduces everything above the floor '#' pushed at the start. The floor
                        // itself stays, and the outer loop ends because '#' is always the last
                        // token.
                        while (!oprtStack.Peek().Equals(SIGN_CHAR))
                        {
                            double dd2 = opdStack.Pop();
                            double dd1 = opdStack.Pop();
                            double result = Calculate(dd1, dd2, oprtStack.Pop());
                            opdStack.Push(result);
                        }
                    }
                    //知道目前操作符优先级大于操作符栈的操作符，因此需要立即放进操作符栈中
                    else if (PriorityOf(cmd) > PriorityOf(oprtStack.Peek()))
                        oprtStack.Push(cmd);
                    //否则，从操作符栈弹出一个操作符
                    else
                    {
                        //弹出操作符栈中的第一个操作符进行计算，直到当前操作符优先级大于栈操作符优先级
                        while (!(PriorityOf(cmd) > PriorityOf(oprtStack.Peek())))
                        {
                            double dd2 = opdStack.Pop();
                            double dd1 = opdStack.Pop();
                            double result = Calculate(dd1, dd2, oprtStack.Pop());
                            opdStack.Push(result);
                        }
                        //将当前操作符放进操作符栈中
                        oprtStack.Push(cmd);
                    }
                }
            }

            // After the '#' flush, the top of the operand stack holds the result of the whole
            // expression.
            return opdStack.Pop();
        }

        /// <summary>
        /// Applies one binary operator; an unknown operator throws a plain Exception.
        /// </summary>
        private static double Calculate(double o1, double o2, string oprt)
        {
            double result;
            switch (oprt)
            {
                case "+": result = o1 + o2; break;
                case "-": result = o1 - o2; break;
                case "*": result = o1 * o2; break;
                case "/": result = o1 / o2; break;
                case "%": result = o1 % o2; break;
                case "&":
                    // With a right operand of 1, '&' rounds the left operand using Math.Round's
                    // default to-even rule (2.5 gives 2). Otherwise both operands are truncated to
                    // long and divided as integers, so 7.9 & 2 gives 7/2 = 3. A zero divisor here
                    // throws DivideByZeroException, while '/' on doubles yields infinity.
                    if (o2 == 1)
                    {
                        result = Math.Round(o1);
                    }
                    else
                        result = (long)o1 / (long)o2;
                    break;
                case "^": result = Math.Pow(o1, o2); break;
                default: throw new Exception();
            }
            return result;
        }

        #region 把一个表达式分割为一个队列，队列中基本的数据单元为运算符或者操作数（设计命令）
        /// <summary>
        /// 去除表达式中的空格和等号，并为未闭合的左括号补充右括号
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        private static string Trim(string expression)
        {
            // Removing '=' lets input such as "1+2=" be evaluated. Missing closing brackets are
            // appended, so "(1+2" becomes "(1+2)".
            expression = expression.Replace(" ", "").Replace("=", "");
            //统计左右括号的个数，看看需不需要补充右括号
            int left = 0, right = 0;
            foreach (char c in expression)
            {
                if (c == '(') left++;
                if (c == ')') right++;
            }
            if (left > right)
                expression += new string(')', left - right);

            return expression;
        }

        private static Queue<string> Split(string expression)
        {
            //这里把负号看作是一个命令，因为负号跟数据没有办法区别
            string[] signs = new string[] { "+", "*", "&", "/", "%", "^", 
                "(", ")"};
            // Trim runs first so the regexes below never see spaces. A '-' after ')' or between
            // two digits is then spaced out as a binary minus. Any other '-' only gets a leading
            // space, so it stays joined to the number after it: "3*-2" yields the tokens 3, *, -2.
            expression = Trim(expression);

            //右括号后的'-'作为减号分割
            expression = System.Text.RegularExpressions.Regex.Replace(expression, @"(?<=\))\-", " - ");
            //数字之间的'-'作为减号分割，4-5 转换为 4 - 5
            expression = System.Text.RegularExpressions.Regex.Replace(expression, @"(?<=\d)\-(?=\d)", " - ");
            //数据前的负号与数据分割
            expression = expression.Replace("-", " -");

            // "-" is not in this list, so a sign left attached by the steps above is never split
            // from its number.
            foreach (string ch in signs)
                expression = expression.Replace(ch, " " + ch + " ");

            // Splitting on runs of whitespace leaves empty strings at the ends, which the filter
            // below drops.
            string[] tmp = System.Text.RegularExpressions.Regex.Split(expression, @"\s+");
            Queue<string> cmdQueue = new Queue<string>();
            foreach (string token in tmp)
                if (token.Length > 0)
                    cmdQueue.Enqueue(token);

            // This end marker is what makes Calculate flush the remaining operators.
            cmdQueue.Enqueue("#");
            return cmdQueue;
        }

        /// <summary>
        /// '#' has the lowest priority so nothing ever reduces past it. '(' sits just above '#' so
        /// reductions inside brackets stop at it. An unknown token throws.
        /// </summary>
        private static int PriorityOf(string oprt)
        {
            switch (oprt)
            {
                case "+": case "-": return 1;
                case "*": case "/": case "%": case "&": return 2;
                case "(": return 0;
                case "^": return 3;
                case "#": return -1;
                default: throw new Exception();
            }
        }
        #endregion
    }
}
