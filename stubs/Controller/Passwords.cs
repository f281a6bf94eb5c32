// The controller stand-in's password rule (see Program.cs for the stand-in itself). The registers are those that
// 001_CommManager/Cfg/UIRef/Logon.uiref names: after a write that touches the current password or its complement,
// the password status says which password register the current password matched: 1 operator, 2 technician,
// 3 engineer, 0 none (a wrong password is refused). From the engineer status, the factory pair (the current password
// 45285 with the complement 60001, what the tool's factory step writes by default) gives the factory status 4.
namespace Controller
{
    public static class Passwords
    {
        public const int Status = 1000, Current = 1001, Complement = 1002, Engineer = 1003, Technician = 1004, Operator = 1005;
        public const ushort FactoryPwd = 45285, FactoryComplement = 60001;

        /// <summary>Set by a write to the current password or its complement; the status follows after the request.</summary>
        public static bool logonWritten = false;

        public static void Written(int addr)
        {
            if (addr == Current || addr == Complement)
                logonWritten = true;
        }

        public static void AfterRequest(ushort[] image)
        {
            if (!logonWritten)
                return;
            logonWritten = false;
            ushort cur = image[Current];
            if (image[Status] >= 3 && cur == FactoryPwd && image[Complement] == FactoryComplement)
                image[Status] = 4;
            else if (cur == image[Engineer])
                image[Status] = 3;
            else if (cur == image[Technician])
                image[Status] = 2;
            else if (cur == image[Operator])
                image[Status] = 1;
            else
                image[Status] = 0;
        }
    }
}
