/*
 * Holds two helpers: an immutable pair of values with value equality, and a file logger switched
 * on by an environment variable.
 */
namespace Batching
{
    internal sealed class Pair<T0, T1>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly T0 first;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly T1 second;
        public T0 GetFirst() => first;
        public T1 GetSecond() => second;
        [System.Diagnostics.DebuggerHidden]
        public Pair(T0 first, T1 second)
        {
            this.first = first;
            this.second = second;
        }
        [System.Diagnostics.DebuggerHidden]
        public override bool Equals(object value)
        {
            Pair<T0, T1> other;
            // Equal when the reference is the same, or when the other object is the same Pair type
            // and both parts match under their default equality comparers.
            return this == value || ((other = value as Pair<T0, T1>) != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(
                first, other.first) && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(second, other.second));
        }
        [System.Diagnostics.DebuggerHidden]
        public override int GetHashCode() => (unchecked(-753995665 * -1521134295) + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(
            first)) * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(second);
        [System.Diagnostics.DebuggerHidden]
        public override string ToString() => string.Format(null, Localization.DialectIds.A(), new object[2]{first?.ToString(), second?.
            ToString()});
    }
    internal static class FileTrace
    {
        /// <summary>
        /// Both flags are read once, when the type is first used; later changes to the environment
        /// are not seen.
        /// </summary>
        public static readonly bool IsEnabled = System.Environment.GetEnvironmentVariable(Localization.DialectIds.D()) == Localization.DialectIds.d();
        public static readonly bool IsVerbose = System.Environment.GetEnvironmentVariable(Localization.DialectIds.E()) == Localization.DialectIds.d();
        private static readonly object writeLock = new object();
        public static void Log(string message)
        {
            if (!IsEnabled)
            {
                return;
            }
            try
            {
                string text = System.Environment.GetEnvironmentVariable(Localization.DialectIds.a());
                // With no directory variable set, the log goes to a folder under the user's
                // ApplicationData.
                if (string.IsNullOrEmpty(text))
                {
                    text = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.
                        SpecialFolder.ApplicationData), Localization.DialectIds.B());
                }
                System.IO.Directory.CreateDirectory(text);
                // The lock serializes appends from threads of this process, so lines don't
                // interleave.
                lock (writeLock)
                {
                    System.IO.File.AppendAllText(System.IO.Path.Combine(text, Localization.DialectIds.b()), System.DateTime.
                        Now.ToString(Localization.DialectIds.C()) + Localization.DialectIds.c() + message + System.Environment.NewLine);
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
