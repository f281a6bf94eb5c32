namespace LControllerCommonCls.CusClsRef
{
    /// <summary>
    /// operator 's rule
    /// </summary>
    public enum EOPRole
    {
        //工程师
        工程师 = 1,

        //技术员
        技术员 = 2,

        //操作员
        操作员 = 3,

        /// <summary>
        /// Values start at 1, so a zero role matches no member.
        /// </summary>
        测试员 = 4
    }
}
