/*
 * Contract for a configuration object that copies itself and is indexed by string id.
 */
namespace VelriFen.LittleDB
{
    public interface IConfigBase
    {
        object MakeACopy();

        object this[string id] { get; set; }
    }
}
