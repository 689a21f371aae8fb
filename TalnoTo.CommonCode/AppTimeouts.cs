namespace TalnoTo.CommonCode
{
    /// <summary>Timeouts, in seconds, for connections and commands that the program opens itself.</summary>
    public static class AppTimeouts
    {
        public const int Connection = 15;

        public const int Command = 30;
    }
}
