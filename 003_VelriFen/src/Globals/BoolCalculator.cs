/*
 * Evaluates infix boolean expressions built from numbers, comparisons, && and ||, negation and
 * parentheses, and returns a caller-chosen fallback when evaluation fails. Split first runs the
 * text through Trim and cuts it into a token queue that ends with the # sentinel. The public
 * Calculate then evaluates by operator precedence, with one stack for operands and one for
 * operators, ranking operators through PriorityOf. Each reduction goes to the protected Calculate
 * overload, which converts between doubles and bools and applies one operator. Cleanup,
 * tokenizing, ranking and operator semantics are all virtual, so a subclass can replace any of
 * them.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace VelriFen.Globals
{
    public class BoolCalculator
    {
        /// <summary>
        /// Sentinel that sits at the bottom of the operator stack and is appended as the last
        /// token; reaching it forces every pending operator to be applied.
        /// </summary>
        protected const string SIGN_CHAR = "#";
        /// <summary>
        /// Operators the tokenizer pads with spaces. The two-character ones &lt;=, &gt;= and != go
        /// through placeholders in Split, so their one-character prefixes are not split apart.
        /// </summary>
        private List<string> oprt = new List<string> {">", "<", ">=", "<=","!", "==", "!=", "&&", "||", "(", ")", "#" };

        /// <summary>
        /// Returns the truth value of expression, or bNoParse when the expression is empty, holds
        /// an unknown token, lacks operands or leaves a number instead of a boolean. Example:
        /// 1&gt;0&amp;&amp;!(2&lt;1) gives true. &amp;&amp; arrives while &gt; is on top, so 1&gt;0
        /// is reduced first; ! and ( are pushed; ) reduces 2&lt;1 to false; the final # reduces !
        /// to true and then true &amp;&amp; true.
        /// </summary>
        public bool Calculate(string expression,bool bNoParse)
        {
            try
            {
                Queue<string> tokenQueue = Split(expression);
                Stack<object> operandStack = new Stack<object>();
                Stack<string> operatorStack = new Stack<string>();
                // Seeding the sentinel gives PriorityOf something to peek at from the first token
                // on, and tells the final # token where to stop unwinding.
                operatorStack.Push(SIGN_CHAR);

                while (tokenQueue.Count != 0)
                {
                    string token = tokenQueue.Dequeue();
                    double opvalue=-1;
                    // Any token that parses as a number is an operand; everything else is treated
                    // as an operator, and an unknown one makes PriorityOf throw, which the catch
                    // turns into bNoParse.
                    if (double.TryParse(token,out opvalue ))
                        operandStack.Push(opvalue);
                    else if (token.Equals("("))
                        operatorStack.Push(token);
                    else if (token.Equals(")"))
                    {
                        // Applies operators until the matching open parenthesis. ! takes one
                        // operand and every other operator takes two, the right operand popped
                        // first. If no ( is on the stack, the loop reaches the sentinel and trying
                        // to apply it throws, which ends in bNoParse.
                        while (!operatorStack.Peek().Equals("("))
                        {
                            if (operatorStack.Peek().Equals("!"))
                            {
                                object o1 = operandStack.Pop();
                                bool result= Calculate(operatorStack.Pop(),o1);
                                operandStack.Push(result);
                            }
                            else
                            {
                                object o2 = operandStack.Pop();
                                object o1 = operandStack.Pop();
                                bool result = Calculate(operatorStack.Pop(), o1, o2);
                                operandStack.Push(result);
                            }
                        }
                        // Discards the ( itself so it never reaches a reduction.
                        operatorStack.Pop();
                    }
                    else if (token.Equals(SIGN_CHAR))
                    {
                        // End of input: every operator above the sentinel is applied, leaving the
                        // result on the operand stack.
                        while (!operatorStack.Peek().Equals(SIGN_CHAR))
                        {
                            if (operatorStack.Peek().Equals("!"))
                            {
                                object o1 = operandStack.Pop();
                                bool result = Calculate(operatorStack.Pop(), o1);
                                operandStack.Push(result);
                            }
                            else
                            {
                                object o2 = operandStack.Pop();
                                object o1 = operandStack.Pop();
                                bool result = Calculate(operatorStack.Pop(), o1, o2);
                                operandStack.Push(result);
                            }
                        }
                    }
                    else if (PriorityOf(token) > PriorityOf(operatorStack.Peek()))
                        operatorStack.Push(token);
                    else
                    {
                        // Equal or lower rank reduces the top first, so operators of one rank
                        // group left to right. ( and # rank below every operator, so the loop
                        // stops at them.
                        while (!(PriorityOf(token) > PriorityOf(operatorStack.Peek())))
                        {
                            if (operatorStack.Peek().Equals("!"))
                            {
                                object o1 = operandStack.Pop();
                                bool result = Calculate(operatorStack.Pop(), o1);
                                operandStack.Push(result);
                            }
                            else
                            {
                                object o2 = operandStack.Pop();
                                object o1 = operandStack.Pop();
                                bool result = Calculate(operatorStack.Pop(), o1, o2);
                                operandStack.Push(result);
                            }
                        }
                        operatorStack.Push(token);
                    }
                }

                // The cast throws if the top operand is still a number, as for the input 5, and
                // the catch returns bNoParse. An empty operand stack, as for empty input, also
                // yields bNoParse.
                if (operandStack.Count > 0) return (bool)operandStack.Pop();
                else return bNoParse;
            }
            catch
            {
                return bNoParse;
            }
        }

        /// <summary>
        /// Applies one operator to already evaluated operands. &amp;&amp; and || read a double as
        /// true when it is nonzero. Comparisons read a bool as 1 or 0, so true==1 is true. ! on a
        /// double is true only for 0. Any other operator string, the sentinel included, throws.
        /// </summary>
        protected virtual bool Calculate(String oprt, object o1 = null, object o2 = null)
        {
            bool boResult;
            switch (oprt)
            {
                case "&&":
                    if (o1 is double) o1 = (double)o1 != 0;
                    if (o2 is double) o2 = (double)o2 != 0;
                    boResult = (bool)o1 && (bool)o2;
                    break;
                case "||":
                    if (o1 is double) o1 = (double)o1 != 0;
                    if (o2 is double) o2 = (double)o2 != 0;
                    boResult = (bool)o1 || (bool)o2;
                    break;
                case ">":
                    if (o1 is bool) o1 = (double)((bool)o1 ? 1 : 0);
                    if (o2 is bool) o2 = (double)((bool)o2 ? 1 : 0);
                    boResult = (double)o1 > (double)o2;
                    break;
                case "<":
                    if (o1 is bool) o1 = (double)((bool)o1 ? 1 : 0);
                    if (o2 is bool) o2 = (double)((bool)o2 ? 1 : 0);
                    boResult = (double)o1 < (double)o2;
                    break;
                case ">=":
                    if (o1 is bool) o1 = (double)((bool)o1 ? 1 : 0);
                    if (o2 is bool) o2 = (double)((bool)o2 ? 1 : 0);
                    boResult = (double)o1 >= (double)o2;
                    break;
                case "<=":
                    if (o1 is bool) o1 = (double)((bool)o1 ? 1 : 0);
                    if (o2 is bool) o2 = (double)((bool)o2 ? 1 : 0);
                    boResult = (double)o1 <= (double)o2;
                    break;
                case "==":
                    if (o1 is bool) o1 = (double)((bool)o1 ? 1 : 0);
                    if (o2 is bool) o2 = (double)((bool)o2 ? 1 : 0);
                    boResult = (double)o1 == (double)o2;
                    break;
                case "!=":
                    if (o1 is bool) o1 = (double)((bool)o1 ? 1 : 0);
                    if (o2 is bool) o2 = (double)((bool)o2 ? 1 : 0);
                    boResult = (double)o1 != (double)o2;
                    break;
                case "!":
                    if (o1 is bool) boResult = !(bool)o1;
                    else boResult = (double)o1 == 0 ? true : false;
                    break;
                default:
                    throw new Exception();
            }

            return boResult;
        }

        /// <summary>
        /// Removes spaces and closes unmatched open parentheses at the end, so
        /// (1&gt;0&amp;&amp;(2&gt;1 becomes (1&gt;0&amp;&amp;(2&gt;1)). Surplus closing parentheses
        /// are left as they are.
        /// </summary>
        protected virtual string Trim(string expression)
        {
            expression = expression.Replace(" ", "");
            int opsn = 0;
            int cpsn = 0;
            foreach (char c in expression)
            {
                if (c == '(') opsn++;
                else if (c == ')') cpsn++;
            }
            if (opsn > cpsn) expression += new string(')', opsn - cpsn);

            return expression;
        }

        protected virtual Queue<string> Split(string expression)
        {
            expression = Trim(expression);
            // Two-character operators become letter placeholders first, so padding < or ! in the
            // loop below cannot cut <= or != in two.
            expression = expression.Replace("<=", "kk").Replace(">=", "dd").Replace("!=", "cc");

            foreach (string op in oprt)
            {
                if (op == "<=") expression = expression.Replace("kk", " kk ");
                else if (op == ">=") expression = expression.Replace("dd", " dd ");
                else if (op == "!=") expression = expression.Replace("cc", " cc ");
                else expression = expression.Replace(op, " " + op + " ");
            }

            // After padding, splitting on whitespace yields operators and operands as separate
            // tokens. Empty pieces from leading or doubled spaces are dropped, and the
            // placeholders are mapped back.
            string[] tokens = Regex.Split(expression, "\\s+");
            Queue<string> tokenQueue = new Queue<string>();
            foreach (string token in tokens)
                if (token.Length > 0)
                {
                    if (token == "kk") tokenQueue.Enqueue("<=");
                    else if (token == "dd") tokenQueue.Enqueue(">=");
                    else if (token == "cc") tokenQueue.Enqueue("!=");
                    else tokenQueue.Enqueue(token);
                }
            // The trailing sentinel triggers the final unwinding in Calculate.
            tokenQueue.Enqueue(SIGN_CHAR);
            return tokenQueue;
        }

        /// <summary>
        /// Ranks operators from ! (4) down through comparisons (3), &amp;&amp; (2) and || (1) to (
        /// (0) and the sentinel (-1), so 1&lt;2||0&amp;&amp;0 groups as (1&lt;2)||(0&amp;&amp;0). )
        /// has no rank and throws here, but Calculate handles it before ever asking.
        /// </summary>
        protected virtual int PriorityOf(string oprt)
        {
            int priority;
            switch (oprt)
            {
                case "&&":
                    priority = 2;
                    break;
                case "||":
                    priority = 1;
                    break;
                case "(":
                    priority = 0;
                    break;
                case ">":
                case "<":
                case ">=":
                case "<=":
                case "==":
                case "!=":
                    priority = 3;
                    break;
                case "!":
                    priority = 4;
                    break;
                case "#":
                    priority = -1;
                    break;
                default:
                    throw new Exception();
            }

            return priority;
        }
    }
}
