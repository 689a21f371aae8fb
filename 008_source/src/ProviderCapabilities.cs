/*
 * Describes what a provider supports: catalog and schema flags plus a Capability bit set, from
 * which SupportedKinds derives the ObjectKinds a snapshot can hold.
 */
namespace TalnoTo.Models
{
    public sealed class ProviderCapabilities
    {
        public ProviderCapabilities(bool hasCatalogs, bool hasSchemas, Capability capabilities)
        {
            HasCatalogs = hasCatalogs;
            HasSchemas = hasSchemas;
            Capabilities = capabilities;
        }

        public bool HasCatalogs { get; private set; }

        /// <summary>Whether the provider has schemas.</summary>
        public bool HasSchemas { get; private set; }

        public Capability Capabilities { get; private set; }

        /// <summary>
        /// True only if every requested bit is set: Has(Routines) needs all three routine bits, and
        /// Has(None) is always true.
        /// </summary>
        public bool Has(Capability capability) { return (Capabilities & capability) == capability; }

        /// <summary>The object kinds the provider supports.</summary>
        public ObjectKinds SupportedKinds
        {
            get
            {
                // Tables, views and triggers are always included whatever the flags, and the
                // others come only from their own flags. For example, schemas plus Sequences and
                // Synonyms give 4|8|128|2|256|512 = 910.
                ObjectKinds kinds = ObjectKinds.Table | ObjectKinds.View | ObjectKinds.Trigger;
                if (HasCatalogs) kinds |= ObjectKinds.Catalog;
                if (HasSchemas) kinds |= ObjectKinds.Schema;
                if (Has(Capability.StoredProcedures)) kinds |= ObjectKinds.StoredProcedure;
                if (Has(Capability.ScalarFunctions)) kinds |= ObjectKinds.ScalarFunction;
                if (Has(Capability.TableFunctions)) kinds |= ObjectKinds.TableFunction;
                if (Has(Capability.Sequences)) kinds |= ObjectKinds.Sequence;
                if (Has(Capability.Synonyms)) kinds |= ObjectKinds.Synonym;
                if (Has(Capability.UserTypes)) kinds |= ObjectKinds.UserType;
                return kinds;
            }
        }
    }
}
