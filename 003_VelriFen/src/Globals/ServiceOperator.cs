/*
 * Manages Windows services and evaluates simple boolean condition strings. ServiceOperator
 * installs and uninstalls a service executable through AssemblyInstaller. It checks whether a
 * service exists by scanning ServiceController.GetServices on the local machine, and starts or
 * stops a service by polling its status once per second for up to 60 tries. InstallService,
 * StartService and StopService call ServiceIsExisted before acting, and each ServiceOperator
 * method catches exceptions and returns an empty string, false or nothing.
 * SimpleConditionCalculator evaluates infix expressions of terms joined by && and || with
 * parentheses, using an operand stack and an operator stack, and asks caller-supplied delegates
 * whether each term is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Threading;

namespace VelriFen.Globals
{
    /// <summary>
    /// 系统服务操作管理
    /// </summary>
    public class ServiceOperator
    {
        /// <summary>
        /// 安装系统服务
        /// </summary>
        /// <param name="stateSaver">系统服务安装状态</param>
        /// <param name="filepath">系统服务Exe绝对路径</param>
        /// <param name="serviceName">系统服务名称</param>
        ///<remarks>
        ///该方法需要管理员权限
        /// </remarks>
        ///<example >
        ///<code>
        /// class sample
        /// {
        ///         public static void Main()
        ///         {
        ///              ServiceOperator op =new ServiceOperator();
        ///              op.InstallService(new Hashtable(),"C:\Remote.exe","NSC系统客户端");
        ///              op.UnInstallService("C:\Remote.exe","NSC系统客户端");
        ///          }
        /// }
        ///</code>
        ///</example>
        public void InstallService(IDictionary stateSaver, string filepath, string serviceName)
        {
            try
            {
                // Nothing happens unless the name is non-empty and the executable exists; the
                // caller gets no signal either way.
                if (serviceName != null && serviceName != "" && File.Exists(filepath) == true)
                {
                    // A service already registered under this name is uninstalled first, through
                    // the same executable path, so the install does not collide with an existing
                    // registration.
                    if (ServiceIsExisted(serviceName))
                    {
                        UnInstallService(filepath, serviceName);
                    }
                    AssemblyInstaller AssemblyInstaller1 = new AssemblyInstaller();
                    // UseNewContext makes the installer create its own install context for this
                    // run instead of reusing one supplied from outside.
                    AssemblyInstaller1.UseNewContext = true;
                    AssemblyInstaller1.Path = filepath;
                    // Install and Commit receive the same stateSaver, because Commit finishes the
                    // work using the state that Install recorded in it.
                    AssemblyInstaller1.Install(stateSaver); //安装
                    AssemblyInstaller1.Commit(stateSaver);  //提交
                    AssemblyInstaller1.Dispose();
                }
            }
            catch (System.Exception ex)
            { 

            }
        }

        /// <summary>
        /// 卸载系统服务
        /// </summary>
        /// <param name="filepath">Exe绝对路径</param>
        /// <param name="serviceName">系统服务名称</param>
        /// <remarks>
        /// 该方法需要管理员权限
        /// </remarks>
        /// <example>
        /// <code>
        /// class sample
        /// {
        ///         public static void Main()
        ///         {
        ///                 ServiceOperator op =new ServiceOperator();
        ///                 op.UnInstallService("C:\Remote.exe", "NSC系统客户端");
        ///         }
        /// }
        /// </code>
        /// </example>
        public void UnInstallService(string filepath, string serviceName)
        {
            try
            {
                if (serviceName != null && serviceName != "" && File.Exists(filepath) == true)
                {
                    if (ServiceIsExisted(serviceName))
                    {
                        // Uninstall gets a fresh Hashtable, not the dictionary used during
                        // install.
                        Hashtable saveState = new Hashtable();
                        AssemblyInstaller AssemblyInstaller1 = new AssemblyInstaller();
                        AssemblyInstaller1.UseNewContext = true;
                        AssemblyInstaller1.Path = filepath;
                        // Runs the uninstall installers found in the executable at filepath; the
                        // service name only decides whether this step runs at all.
                        AssemblyInstaller1.Uninstall(saveState);//卸载
                        AssemblyInstaller1.Dispose();
                    }
                }
            }
            catch (System.Exception ex)
            { 

            }
        }

        /// <summary>
        ///  执行cmd命令
        /// </summary>
        /// <param name="command">命令exe绝对路径</param>
        /// <param name="args">参数</param>
        /// <returns>返回命令输出结果</returns>
        public string RunCmd(string command, string args)
        {
            try
            {
                // Starts the given executable hidden, with all three standard streams redirected,
                // and returns what it writes to standard output.
                Process process1 = new Process();
                process1.StartInfo.FileName = command;
                process1.StartInfo.Arguments = " " + args;
                process1.StartInfo.UseShellExecute = false;
                process1.StartInfo.RedirectStandardInput = true;
                process1.StartInfo.RedirectStandardOutput = true;
                process1.StartInfo.RedirectStandardError = true;
                process1.StartInfo.CreateNoWindow = true;
                process1.Start();
                // Standard error is drained asynchronously, so a process that writes a lot to
                // stderr does not fill that buffer and stall while stdout is read synchronously
                // below.
                process1.BeginErrorReadLine();
                // ReadToEnd blocks until the child closes its output, usually when it exits, so
                // this call waits for the whole command.
                return process1.StandardOutput.ReadToEnd();
            }
            catch (System.Exception ex)
            {
                // A launch failure, such as a missing executable, gives the same empty string as a
                // command with no output.
                return "";
            }
        }

        /// <summary>
        /// 运行CMD命令
        /// </summary>
        /// <param name="command">命令名称</param>
        /// <returns>返回命令执行输出信息</returns>
        public string RunCmd(string command)
        {
            try
            {
                Process process1 = new Process();
                // Uses a fixed cmd.exe path and passes the command through standard input rather
                // than as an argument.
                process1.StartInfo.FileName = "C:\\WINDOWS\\system32\\cmd.exe";
                process1.StartInfo.UseShellExecute = false;
                process1.StartInfo.RedirectStandardInput = true;
                process1.StartInfo.RedirectStandardOutput = true;
                process1.StartInfo.RedirectStandardError = true;
                process1.StartInfo.CreateNoWindow = true;
                process1.Start();

                // The command line is followed by "exit" so the shell terminates after running it
                // instead of waiting for more input.
                process1.StandardInput.WriteLine(command);
                process1.StandardInput.WriteLine("exit");

                return "";
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// 判断系统服务是否已经安装
        /// </summary>
        /// <param name="serviceName">服务名称</param>
        /// <returns>返回True表示已经安装，False则无安装</returns>
        public bool ServiceIsExisted(string serviceName)
        {
            try
            {
                // Lists every service on the local machine and compares names against serviceName.
                ServiceController[] services = ServiceController.GetServices(Environment.MachineName);
                foreach (ServiceController s in services)
                {
                    // Uses exact, case-sensitive string equality, so "MyService" and "myservice"
                    // do not match.
                    if (s.ServiceName == serviceName)
                    {
                        // Every controller the loop passes is disposed, including the one that
                        // matched.
                        s.Dispose();
                        return true;
                    }
                    s.Dispose();
                }
                return false;
            }
            catch (System.Exception ex)
            {
                // Any failure to enumerate services is reported as "not installed".
                return false;
            }
        }

        /// <summary>
        /// 启动系统服务
        /// </summary>
        /// <param name="serviceName"></param>
        public void StartService(string serviceName)
        {
            try
            {
                // An empty name returns at once.
                if (serviceName == "") return;
                if (ServiceIsExisted(serviceName))
                {
                    ServiceController s = new ServiceController(serviceName, Environment.MachineName);
                    try
                    {
                        // Start is skipped when the service is already Running or StartPending.
                        if (s.Status != ServiceControllerStatus.Running && s.Status != ServiceControllerStatus.StartPending)
                        {
                            s.Start();
                            // Rechecks the status once per second, ending on Running or after 60
                            // tries, about a minute; the caller is not told which of the two
                            // happened.
                            for (int i = 0; i < 60; i++)
                            {
                                s.Refresh();
                                Thread.Sleep(1000);
                                if (s.Status == ServiceControllerStatus.Running)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                    }
                    finally
                    {
                        // The controller is disposed in finally, so it is released even when Start
                        // throws.
                        s.Dispose();
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// 获取服务状态
        /// </summary>
        /// <param name="serviceName">系统服务名称</param>
        /// <returns>返回系统服务状态</returns>
        public string GetServiceState(string serviceName)
        {
            try
            {
                if (serviceName == "") return "";
                // There is no existence check here; for an unknown service, reading Status throws,
                // and the catch turns that into "".
                ServiceController s = new ServiceController(serviceName);
                // Returns the enum name, for example "Running", "Stopped" or "StartPending".
                string state = s.Status.ToString();
                s.Dispose();
                return state;
            }
            catch (System.Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        /// 停止系统服务
        /// </summary>
        /// <param name="serviceName">系统服务名称</param>
        public void StopService(string serviceName)
        {
            try
            {
                if (serviceName == "") return;
                if (ServiceIsExisted(serviceName))
                {
                    ServiceController s = new ServiceController(serviceName, Environment.MachineName);
                    try
                    {
                        // Only a Running service is stopped; a Paused or StartPending service is
                        // left as it is.
                        if (s.Status == ServiceControllerStatus.Running)
                        {
                            s.Stop();
                            // Waits up to 60 one-second checks for the service to reach Stopped.
                            for (int i = 0; i < 60; i++)
                            {
                                s.Refresh();
                                Thread.Sleep(1000);
                                if (s.Status == ServiceControllerStatus.Stopped)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                    }
                    finally
                    {
                        s.Dispose();
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
        }
    }

    /// <summary>
    /// Evaluates infix boolean expressions with two stacks; each term's truth value comes from the
    /// delegates in boolCalculators, and each operator from Calculate(bool, bool, string).
    /// </summary>
    public class SimpleConditionCalculator
    {
        /// <summary>
        /// Receives one term's text and the caller's context object, and returns whether that term
        /// holds.
        /// </summary>
        public delegate bool BoolCalculator(string str, object para);

        /// <summary>
        /// "#" is the bottom-of-stack sentinel and the end-of-input token, and PriorityOf gives it
        /// the lowest priority.
        /// </summary>
        protected const string SIGN_CHAR = "#";

        //交给外部传输解析函数
        public List<BoolCalculator> boolCalculators = new List<BoolCalculator>();

        /// <summary>
        /// Exposes the same list as boolCalculators; the setter replaces the list.
        /// </summary>
        public List<BoolCalculator> Calculators { get => boolCalculators; set => boolCalculators = value; }

        /// <summary>
        /// Tokens that Split pads with spaces and that Calculate treats as operators; any other
        /// token is a term.
        /// </summary>
        private List<string> oprt = new List<string>() { "&&", "||", "(", ")", SIGN_CHAR };

        /// <summary>
        /// Returns bNoParse when no delegates are registered, when a delegate throws, when the
        /// expression is malformed, or when it yields no value.
        /// </summary>
        public bool Calculate(string expression, bool bNoParse, object para)
        {
            try
            {
                if (boolCalculators.Count <= 0)
                    return bNoParse;

                Queue<string> data = this.Split(expression);
                Stack<bool> s_num = new Stack<bool>();
                Stack<string> s_oprt = new Stack<string>();
                // The sentinel lets the final "#" token reduce every pending operator and then
                // stop.
                s_oprt.Push(SIGN_CHAR);
                while (data.Count != 0)
                {
                    var str = data.Dequeue();
                    if (!oprt.Contains(str))
                    {
                        //状态读取
                        try
                        {
                            bool value = false;
                            // Delegates are tried in list order and null entries are skipped; the
                            // term is true as soon as one delegate returns true, and false only if
                            // all return false.
                            foreach (BoolCalculator item in boolCalculators)
                            {
                                if (item != null)
                                {
                                    value = item.Invoke(str, para);
                                    if (value)
                                        break;
                                }
                            }
                            s_num.Push(value);
                        }
                        catch
                        {
                            // A throwing delegate abandons the whole evaluation instead of
                            // treating that term as false.
                            return bNoParse;
                        }
                    }
                    else
                    {
                        if (str.Equals("("))
                            s_oprt.Push(str);
                        else if (str.Equals(")"))
                        {
                            // A ")" reduces operators until the matching "(", then discards the
                            // "(".
                            while (s_oprt.Peek().Equals("(") == false)
                            {
                                var o2 = s_num.Pop();
                                var o1 = s_num.Pop();
                                var result = Calculate(o1, o2, s_oprt.Pop());
                                s_num.Push(result);
                            }
                            s_oprt.Pop();
                        }
                        else if (str.Equals(SIGN_CHAR))
                        {
                            // The end token reduces everything left; the sentinel itself is never
                            // popped.
                            while (s_oprt.Peek().Equals(SIGN_CHAR) == false)
                            {
                                var o2 = s_num.Pop();
                                var o1 = s_num.Pop();
                                var result = Calculate(o1, o2, s_oprt.Pop());
                                s_num.Push(result);
                            }
                        }
                        else if (PriorityOf(str) > PriorityOf(s_oprt.Peek()))
                            s_oprt.Push(str);
                        else
                        {
                            // Pops while the incoming operator binds no tighter than the stack
                            // top, so equal operators associate to the left: "a&&b&&c" becomes
                            // (a&&b)&&c. The loop stops at "(" (0) or "#" (-1), since both rank
                            // below every operator.
                            while (PriorityOf(str) <= PriorityOf(s_oprt.Peek()))
                            {
                                var o2 = s_num.Pop();
                                var o1 = s_num.Pop();
                                var result = Calculate(o1, o2, s_oprt.Pop());
                                s_num.Push(result);
                            }
                            s_oprt.Push(str);
                        }
                    }
                }
                // The last value on the operand stack is the result; for an empty expression Split
                // yields only "#", no value is pushed, and bNoParse is returned.
                if (s_num.Count > 0)
                    return s_num.Pop();

                return bNoParse;
            }
            catch
            {
                // Malformed input ends here; for example, "a&&" pops an empty stack, and an
                // unmatched ")" reduces down to "#", which Calculate rejects.
                return bNoParse;
            }
        }

        /// <summary>
        /// Applies one binary operator; any other token throws, and the public Calculate catches
        /// that.
        /// </summary>
        protected virtual bool Calculate(bool o1, bool o2, string oprt)
        {
            switch (oprt)
            {
                case "&&":
                    return o1 && o2;

                case "||":
                    return o1 || o2;

                default: throw new Exception();
            }
        }

        /// <summary>
        /// Removes every space and appends one ")" for each unmatched "(", for example "(a||(b"
        /// becomes "(a||(b))"; surplus ")" are left as they are.
        /// </summary>
        protected virtual string Trim(string expression)
        {
            // Spaces inside a term are removed too, so "a b" is passed to the delegates as "ab".
            expression = expression.Replace(" ", "");

            var lc = 0;
            var rc = 0;
            foreach (char c in expression)
            {
                switch (c)
                {
                    case '(':
                        lc++;
                        break;
                    case ')':
                        rc++;
                        break;
                }
            }
            if (lc > rc)
                expression = expression + new string(')', lc - rc);
            return expression;
        }

        /// <summary>
        /// Pads each operator with spaces and splits on whitespace; for example,
        /// "(a&amp;&amp;b)||c" becomes "(", "a", "&amp;&amp;", "b", ")", "||", "c", followed by the
        /// appended "#".
        /// </summary>
        protected virtual Queue<string> Split(string expression)
        {
            // trim
            expression = this.Trim(expression);
            // replace
            foreach (var item in this.oprt)
                expression = expression.Replace(item, " " + item + " ");
            // split
            var arr = System.Text.RegularExpressions.Regex.Split(expression, @"\s+");
            // convert
            Queue<string> newQueue = new Queue<string>();
            // Empty pieces from leading or doubled separators are dropped.
            foreach (var item in arr)
                if (item.Length > 0)
                    newQueue.Enqueue(item);
            // end
            newQueue.Enqueue(SIGN_CHAR);
            return newQueue;
        }

        /// <summary>
        /// A higher number binds tighter, and || (2) ranks above &amp;&amp; (1), so
        /// "a&amp;&amp;b||c" evaluates as a&amp;&amp;(b||c).
        /// </summary>
        protected virtual int PriorityOf(string oprt)
        {
            switch (oprt)
            {
                case "&&": return 1;
                case "||": return 2;
                case "(": return 0;
                case SIGN_CHAR: return -1;
                default: throw new Exception();
            }
        }
    }
}
