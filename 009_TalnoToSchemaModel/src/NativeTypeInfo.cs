using TalnoTo.Models;

namespace TalnoTo.SchemaModel {
    /// <summary>
    /// A native data type as the target engine exposes it, and the rules a
    /// column of it must satisfy on that engine.
    ///
    /// Everything here is knowledge that lives inside the database and is
    /// only reachable through a live connection. This class deliberately
    /// carries no way to populate itself: a live database cannot be handed to
    /// a class library that does not reference database drivers, and
    /// SchemaModel must not. The engine's native types are discovered through
    /// its own driver, in the app, which is already built on it.
    /// </summary>
    public sealed class NativeTypeInfo {
        /// <summary>The engine's own name for the type: VARCHAR, VARCHAR2, INT.</summary>
        public string Name { get; set; }

        /// <summary>What the type list shows: the name, as the designer takes it back.</summary>
        public string DisplayName => Name;

        public TypeCategory Category { get; set; }

        public TypeParameters Parameters { get; set; }

        /// <summary>
        /// The longest a character type may be, or -1 where it does not apply.
        /// </summary>
        public int MaxLength { get; set; }

        public int MaxPrecision { get; set; }

        public int MaxScale { get; set; }

        /// <summary>
        /// The length this type is given when the user asks for a bare
        /// VARCHAR.
        /// </summary>
        public int DefaultLength { get; set; }

        public int DefaultPrecision { get; set; }

        public int DefaultScale { get; set; }

        /// <summary>
        /// Whether a column of this type may be an identity column.
        /// </summary>
        public bool CanBeIdentity { get; set; }

        /// <summary>
        /// Whether a column of this type may not be part of a key or
        /// constraint's column set.
        /// </summary>
        public bool CannotBeKey { get; set; }

        /// <summary>
        /// True for a type that exists but should not be offered. Not the
        /// same as CannotBeKey.
        /// </summary>
        public bool IsDeprecated { get; set; }

        public string Note { get; set; }

        public override string ToString() {
            return Name;
        }
    }
}
