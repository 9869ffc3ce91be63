namespace SavegameEditor
{
    /// <summary>
    /// Outcome of loading or saving the configuration or a savegame.
    /// </summary>
    public enum ResultCode
    {
        OK,
        ERROR_UNKNOWN,
        ERROR_FILENOTFOUND,
        ERROR_CORRUPTEDFILE
    }
}
