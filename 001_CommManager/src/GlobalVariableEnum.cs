namespace CommManager
{
    /// <summary>
    /// Keys of env.Vars by name: FrmData holds the record a detail form is opened for.
    /// </summary>
    public enum GlobalVariableEnum
    {
        FrmData,
    }
}
