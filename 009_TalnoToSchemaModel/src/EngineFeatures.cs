using TalnoTo.Models;
using System;

namespace TalnoTo.SchemaModel {
    /// <summary>
    /// What a database engine lets a restructure do. These are stated as
    /// plain facts about the engine rather than as switches spread through
    /// the dialect.
    ///
    /// This class is the single answer to "what can this engine do".
    /// Everything downstream reads these facts from here.
    ///
    /// Where a fact changed between versions, the version argument is read.
    /// Everywhere else it is deliberately ignored. An unknown version gets
    /// the current facts, not none: an unknown version is not an old version.
    /// </summary>
    public sealed class EngineFeatures {
        /// <summary>
        /// Only For builds an instance, and every property has a private setter, so the facts are
        /// fixed once For returns.
        /// </summary>
        private EngineFeatures(ConnectionType engine, Version version) {
            Engine = engine;
            Version = version;
        }

        /// <summary>The engine these facts describe.</summary>
        public ConnectionType Engine { get; private set; }

        /// <summary>The server version these facts were read for, or null
        /// when no version was probed.</summary>
        public Version Version { get; private set; }

        /// <summary>For messages: the engine's display name, or a generic
        /// name for any other engine.</summary>
        public string EngineName {
            get {
                // MySql and MariaDB get separate names because the shared branch in For puts this
                // name into its messages.
                switch (Engine) {
                    case ConnectionType.SqlServer: return StringsSchemaModel.EngineFeatures_1;
                    case ConnectionType.SQLite: return StringsSchemaModel.EngineFeatures_2;
                    case ConnectionType.MySql: return StringsSchemaModel.EngineFeatures_3;
                    case ConnectionType.MariaDB: return StringsSchemaModel.EngineFeatures_4;
                    case ConnectionType.PostgreSQL: return StringsSchemaModel.EngineFeatures_5;
                    // Any engine not listed above shares this generic name, which matches the
                    // default branch of For.
                    default: return StringsSchemaModel.EngineFeatures_8;
                }
            }
        }

        /// <summary>For messages: "1.4.5", or "" when no version was probed.</summary>
        public string VersionText => Version == null ? string.Empty : Version.ToString();

        // --- transactions and NO ROLLBACK ---

        /// <summary>
        /// Whether a whole restructure can run inside one transaction.
        /// </summary>
        public bool RunsInOneTransaction {
            get; private set;
        }

        /// <summary>
        /// The warning for engines whose DDL cannot be rolled back; null
        /// elsewhere.
        /// </summary>
        public string NoRollbackWarning {
            get; private set;
        }

        /// <summary>
        /// Whether Dry Run can run the whole plan and roll it back. True
        /// exactly when the plan runs in one transaction on this engine.
        /// </summary>
        public bool CanDryRun => RunsInOneTransaction;

        /// <summary>For Dry Run's note; null when CanDryRun is true.</summary>
        public string DryRunReason {
            get; private set;
        }

        // --- what the dialect can MOVE and RENAME ---

        /// <summary>
        /// Whether an existing column can be moved to another position.
        /// </summary>
        public bool CanMoveColumns {
            get; private set;
        } = true;

        /// <summary>For the disabled Order list's note; null when CanMoveColumns is true.</summary>
        public string MoveColumnsReason {
            get; private set;
        }

        /// <summary>
        /// Whether an existing column can be renamed.
        /// </summary>
        public bool CanRenameColumns {
            get; private set;
        } = true;

        /// <summary>For the disabled Name text box's note; null when CanRenameColumns is true.</summary>
        public string RenameColumnsReason {
            get; private set;
        }

        // --- what the dialect can BUILD ---

        /// <summary>Whether generated (computed) columns can be built.</summary>
        public bool GeneratedColumns {
            get; private set;
        } = true;

        /// <summary>For the refusal that says what the function cannot build.</summary>
        public string GeneratedColumnsReason {
            get; private set;
        }

        /// <summary>
        /// Whether a generated column can be chosen to be stored or virtual.
        /// </summary>
        public bool GeneratedColumnKindChoice {
            get; private set;
        } = true;

        /// <summary>For the Kind select's tooltip, where there is no choice.</summary>
        public string GeneratedColumnKindNote {
            get; private set;
        }

        /// <summary>Whether an existing column can be made an identity column.</summary>
        public bool CanMakeExistingColumnIdentity {
            get; private set;
        } = true;

        /// <summary>For the plan card's note.</summary>
        public string ExistingIdentityReason {
            get; private set;
        }

        /// <summary>Whether a string length can be given in characters
        /// rather than bytes.</summary>
        public bool LengthInCharsChoice {
            get; private set;
        }

        // --- names ---

        /// <summary>
        /// Whether this engine folds every unquoted name to upper case.
        /// </summary>
        public bool FoldsNamesToUpper {
            get; private set;
        }

        /// <summary>For the plan card, on engines that fold. Null elsewhere.</summary>
        public string NamesNote {
            get; private set;
        }

        // --- identity properties (CREATE TABLE and ADD COLUMN) ---

        /// <summary>A seed and an increment both.</summary>
        public bool IdentitySeedAndIncrement {
            get; private set;
        }

        /// <summary>A start value only.</summary>
        public bool IdentityStartOnly {
            get; private set;
        }

        /// <summary>
        /// The heading the identity block carries on a plan card, or empty
        /// where identity is not offered at all.
        /// </summary>
        public string IdentityHeader {
            // Seed-and-increment is tested first. For never sets both flags on one engine. SQLite
            // sets neither, so its header is empty.
            get {
                if (IdentitySeedAndIncrement) { return StringsSchemaModel.EngineFeatures_6; }
                if (IdentityStartOnly) { return StringsSchemaModel.EngineFeatures_7; }
                return string.Empty;
            }
        }

        // --- generation ---

        /// <summary>GENERATED ALWAYS / GENERATED BY DEFAULT AS IDENTITY.</summary>
        public bool IdentityGenerationChoice {
            get; private set;
        }

        // --- numbers ---

        /// <summary>UNSIGNED / SIGNED on integer types.</summary>
        public bool Unsigned {
            get; private set;
        }

        /// <summary>SET and ENUM carry a value list.</summary>
        public bool ValueLists {
            get; private set;
        }

        // --- indexes ---

        /// <summary>
        /// CREATE INDEX ... INCLUDE (...) on the engine. When false,
        /// IncludedColumnsReason says why.
        /// </summary>
        public bool IncludedColumns {
            get; private set;
        }

        /// <summary>For the plan card's refusal note.</summary>
        public string IncludedColumnsReason {
            get; private set;
        }

        /// <summary>Whether an index key may cover only a prefix of a column.</summary>
        public bool IndexPrefixLength {
            get; private set;
        }

        /// <summary>Whether an index key can be descending.</summary>
        public bool DescendingIndexes {
            get; private set;
        } = true;

        /// <summary>For the plan card's refusal note.</summary>
        public string DescendingIndexesReason {
            get; private set;
        }

        // --- check constraints ---

        /// <summary>
        /// Whether the engine has CHECK constraints.
        /// </summary>
        public bool CheckConstraints {
            get; private set;
        } = true;

        /// <summary>For the refusal that says what the engine will not do with a CHECK.</summary>
        public string CheckConstraintsReason {
            get; private set;
        }

        // --- foreign keys ---

        /// <summary>Whether foreign keys are tried on the database itself.</summary>
        public bool ForeignKeysTriedOnDatabase {
            get; private set;
        } = true;

        /// <summary>For the plan card's note, on engines where it is not tried.</summary>
        public string ForeignKeysLocalNote {
            get; private set;
        }

        // --- the one place these engine-era facts are decided ---

        /// <summary>
        /// The engine's facts for one connection. Version null means the
        /// version was not probed or could not be read: the engine's current
        /// facts apply, since an unknown version is not an old one.
        /// </summary>
        public static EngineFeatures For(ConnectionType engine, Version version) {
            // A property not assigned below keeps its initial value. Those are true for the Can...
            // and build facts that carry "= true", and false or null for the rest. The matching
            // reason stays null unless a branch turns the fact off.
            var res = new EngineFeatures(engine, version);

            // "not below" rather than "at least": no version reads as current,
            // which is what an unreadable version is.
            var AtLeast = new System.Func<int, int, bool>(
                (maj, min) => version == null ||
                              version >= new Version(maj, min));
            // A probed version with no build part sorts below any three-part threshold, because
            // System.Version treats a missing build as -1. For example, 10.5 is below 10.5.2,
            // while 10.5.2 and 10.5.3 both pass. AtLeast has two parts, so 11.0.5 passes
            // AtLeast(11, 0).
            var AtLeast3 = new System.Func<int, int, int, bool>(
                (maj, min, b) => version == null ||
                                 version >= new Version(maj, min, b));

            // Read after the constructor has set Engine, so MySql and MariaDB each get their own
            // name in the shared branch below.
            string ownEngineName = res.EngineName;

            switch (engine) {
                case ConnectionType.SqlServer:
                    res.RunsInOneTransaction = true;
                    res.IdentitySeedAndIncrement = true;
                    res.IncludedColumns = true;
                    break;
                // IncludedColumns keeps its default of false here, so only the reason needs
                // setting. ForeignKeysTriedOnDatabase starts true and must be turned off
                // explicitly.
                case ConnectionType.SQLite:
                    res.RunsInOneTransaction = true;
                    res.IncludedColumnsReason = StringsSchemaModel.EngineFeatures_9;
                    res.ForeignKeysTriedOnDatabase = false;
                    res.ForeignKeysLocalNote = StringsSchemaModel.EngineFeatures_10;
                    break;
                case ConnectionType.PostgreSQL:
                    res.RunsInOneTransaction = true;
                    res.IdentitySeedAndIncrement = true;
                    res.IdentityGenerationChoice = true;
                    // Only the default branch of For also turns column moves off. Every other
                    // engine keeps the initial true.
                    res.CanMoveColumns = false;
                    res.MoveColumnsReason = StringsSchemaModel.EngineFeatures_11;
                    res.IncludedColumns = AtLeast(11, 0);
                    // AtLeast is true for a null version, so these reasons are only built for a
                    // probed version. VersionText is therefore never empty inside them.
                    res.IncludedColumnsReason = res.IncludedColumns ? null :
                        StringsSchemaModel.EngineFeatures_12 + res.VersionText + StringsSchemaModel.EngineFeatures_13;
                    res.GeneratedColumns = AtLeast(12, 0);
                    res.GeneratedColumnsReason = res.GeneratedColumns ? null :
                        StringsSchemaModel.EngineFeatures_14 + res.VersionText + StringsSchemaModel.EngineFeatures_13;
                    // Unlike AtLeast, a null version gives false here, so an unprobed PostgreSQL
                    // server gets no stored/virtual choice. Only a probed 18.0 or later gets one.
                    res.GeneratedColumnKindChoice = version != null && version >= new Version(18, 0);
                    res.GeneratedColumnKindNote = res.GeneratedColumnKindChoice ? null :
                        StringsSchemaModel.EngineFeatures_15;
                    res.ForeignKeysTriedOnDatabase = false;
                    res.ForeignKeysLocalNote = StringsSchemaModel.EngineFeatures_16;
                    break;
                case ConnectionType.MySql:
                case ConnectionType.MariaDB:
                    bool isMariaDB = engine == ConnectionType.MariaDB;
                    // This turns CanDryRun off. It is why this branch also sets DryRunReason and
                    // NoRollbackWarning.
                    res.RunsInOneTransaction = false;
                    res.IdentityStartOnly = true;
                    res.Unsigned = true;
                    res.ValueLists = true;
                    res.IndexPrefixLength = true;
                    res.IncludedColumnsReason = ownEngineName + StringsSchemaModel.EngineFeatures_17;
                    // MariaDB thresholds have three parts where MySQL's are two-part here. A
                    // probed MariaDB 10.5 therefore reads as too old for rename.
                    res.CanRenameColumns = isMariaDB ? AtLeast3(10, 5, 2) : AtLeast(8, 0);
                    res.RenameColumnsReason = res.CanRenameColumns ? null :
                        StringsSchemaModel.EngineFeatures_18 +
                        (isMariaDB ? StringsSchemaModel.EngineFeatures_19 : StringsSchemaModel.EngineFeatures_20) +
                        StringsSchemaModel.EngineFeatures_21 + res.VersionText + StringsSchemaModel.EngineFeatures_13;
                    res.CheckConstraints = isMariaDB ? AtLeast3(10, 2, 1) : AtLeast3(8, 0, 16);
                    res.CheckConstraintsReason = res.CheckConstraints ? null :
                        StringsSchemaModel.EngineFeatures_22 +
                        (isMariaDB ? StringsSchemaModel.EngineFeatures_23 : StringsSchemaModel.EngineFeatures_24) +
                        StringsSchemaModel.EngineFeatures_25 + res.VersionText + StringsSchemaModel.EngineFeatures_13;
                    // This threshold has two parts, unlike the three-part ones around it, so a
                    // probed MariaDB 10.8 with any build passes.
                    res.DescendingIndexes = isMariaDB ? AtLeast(10, 8) : AtLeast(8, 0);
                    res.DescendingIndexesReason = res.DescendingIndexes ? null :
                        StringsSchemaModel.EngineFeatures_26 +
                        (isMariaDB ? StringsSchemaModel.EngineFeatures_27 : StringsSchemaModel.EngineFeatures_20) +
                        StringsSchemaModel.EngineFeatures_25 + res.VersionText + StringsSchemaModel.EngineFeatures_13;
                    res.GeneratedColumns = isMariaDB ? AtLeast3(10, 2, 5) : AtLeast3(5, 7, 6);
                    res.GeneratedColumnsReason = res.GeneratedColumns ? null :
                        StringsSchemaModel.EngineFeatures_28 +
                        (isMariaDB ? StringsSchemaModel.EngineFeatures_29 : StringsSchemaModel.EngineFeatures_30) +
                        StringsSchemaModel.EngineFeatures_21 + res.VersionText + StringsSchemaModel.EngineFeatures_13;
                    res.DryRunReason = ownEngineName + StringsSchemaModel.EngineFeatures_31;
                    res.NoRollbackWarning = StringsSchemaModel.EngineFeatures_32;
                    res.ForeignKeysTriedOnDatabase = false;
                    res.ForeignKeysLocalNote =
                        StringsSchemaModel.EngineFeatures_33 + ownEngineName + StringsSchemaModel.EngineFeatures_34;
                    break;
                // Every ConnectionType not named above lands here, with these facts and the
                // generic EngineName. That includes upper-case name folding and the loss of dry
                // run.
                default:
                    res.IdentitySeedAndIncrement = true;
                    res.IdentityGenerationChoice = true;
                    res.RunsInOneTransaction = false;
                    res.CanMoveColumns = false;
                    res.MoveColumnsReason =
                        StringsSchemaModel.EngineFeatures_35;
                    // This is the only branch that turns this fact off, so ExistingIdentityReason
                    // is null on every other engine.
                    res.CanMakeExistingColumnIdentity = false;
                    res.ExistingIdentityReason =
                        StringsSchemaModel.EngineFeatures_36;
                    res.GeneratedColumns = AtLeast(11, 1);
                    res.GeneratedColumnsReason = res.GeneratedColumns ? null :
                        StringsSchemaModel.EngineFeatures_37 + res.VersionText + StringsSchemaModel.EngineFeatures_13;
                    res.GeneratedColumnKindChoice = false;
                    res.GeneratedColumnKindNote = StringsSchemaModel.EngineFeatures_38;
                    res.IncludedColumnsReason =
                        StringsSchemaModel.EngineFeatures_39;
                    // Only this branch sets LengthInCharsChoice and FoldsNamesToUpper. Every other
                    // engine keeps false for both, and NamesNote null.
                    res.LengthInCharsChoice = true;
                    res.FoldsNamesToUpper = true;
                    res.NamesNote = StringsSchemaModel.EngineFeatures_40;
                    res.DryRunReason = StringsSchemaModel.EngineFeatures_41;
                    res.NoRollbackWarning = StringsSchemaModel.EngineFeatures_32;
                    res.ForeignKeysTriedOnDatabase = false;
                    res.ForeignKeysLocalNote = StringsSchemaModel.EngineFeatures_42;
                    break;
            }
            // This keeps the rule that DryRunReason is null exactly when CanDryRun is true,
            // whichever branch ran and whatever it set.
            if (res.RunsInOneTransaction )
            {
                res.DryRunReason = null;
            }

            return res;
        }
    }

}
