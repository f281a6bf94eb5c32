/*
 * Outcomes of a Modbus command: success, error, break, user cancel or module type mismatch.
 */
namespace VelriFen.ModbusBase
{
  public  enum EModbusCmdResult
    {
        OK,
        ERROR,
        Break,
        UserCanceled,
        ModuleTypeNotMatched,
    }
}
