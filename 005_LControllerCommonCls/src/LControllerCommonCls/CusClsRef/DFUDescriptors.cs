namespace LControllerCommonCls.CusClsRef
{
    /// <summary>
    /// The device descriptor Model keeps for the DFU device in hand, named as in ST's USB100
    /// header. Nothing reads its fields, so it declares none.
    /// </summary>
    public class USB100
    {
        public struct USB_DEVICE_DESCRIPTOR
        {
        }
    }

    /// <summary>
    /// The DFU functional descriptor Model keeps for the DFU device in hand, named as in ST's
    /// STDFU header. Nothing reads its fields, so it declares none.
    /// </summary>
    public class STDFU
    {
        public struct DFU_FUNCTIONAL_DESCRIPTOR
        {
        }
    }
}
