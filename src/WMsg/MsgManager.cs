namespace WMsg
{
    /// <summary>
    /// Gives the text of a message code such as "M_5088" from the program's message catalog.
    /// The catalog is not part of this module: without it the code itself is the text.
    /// </summary>
    public static class MsgManager
    {
        public static string GetMessage(string vsCode)
        {
            return vsCode;
        }
    }
}
