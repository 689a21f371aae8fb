namespace TalnoTo.CommonCode
{
    /// <summary>Timeouts, in seconds, for connections and commands that the program opens itself.
    /// The host sets them from its general settings.</summary>
    public static class AppTimeouts
    {
        public static int Connection { get; set; } = 15;

        public static int Command { get; set; } = 30;
    }
}
