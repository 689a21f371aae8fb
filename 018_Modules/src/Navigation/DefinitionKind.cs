/*
 * Internal enum; None is zero, so an unset value reads as None.
 */
namespace TalnoTo.Modules.QueryExecutor.Navigation
{
    internal enum DefinitionKind
    {
        None,
        Object,
        Position
    }
}
