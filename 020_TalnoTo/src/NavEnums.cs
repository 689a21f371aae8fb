using System;

namespace TalnoTo.NavigatorModel
{
    // The navigator model's enums, missing in the first commit, written from their callers in
    // 020 (NavigatorTree, NavigatorMenu, NavActionRunner, MetadataSearch), 001 and 006.
    // Members that callers name differently are equal-valued aliases.

    /// <summary>What a navigator node stands for. The object kinds Table..UserType form one
    /// range (the navigator's detail pane walks up to the first node in it); Trigger follows.</summary>
    public enum NavKind
    {
        Connection,
        Server,
        Root = Server,
        Database,
        Catalog = Database,
        Schema,
        Folder,
        Group = Folder,
        Table,
        ForeignTable,
        View,
        Materialized,
        StoredProcedure,
        Procedure = StoredProcedure,
        ScalarFunction,
        Function = ScalarFunction,
        TableFunction,
        Package,
        PackageBody,
        Sequence,
        Synonym,
        UserType,
        Type = UserType,
        Trigger,
        Column,
        Key,
        Constraint,
        Check = Constraint,
        Index,
        Parameter
    }

    /// <summary>The structural group a <see cref="NavKind.Group"/> node stands for.</summary>
    public enum NavGroup
    {
        None,
        Tables,
        Views,
        StoredProcedures,
        Functions,
        Sequences,
        Synonyms,
        Types,
        DatabaseTriggers,
        SystemObjects,
        Columns,
        Keys,
        Indexes,
        Constraints,
        Checks = Constraints,
        Triggers,
        Parameters
    }

    /// <summary>A navigator command on a node (context menu, toolbar, host commands).</summary>
    public enum NavAction
    {
        OpenScript,
        Open = OpenScript,
        SelectTop,
        EditInTableDesigner,
        Design = EditInTableDesigner,
        NewTable,
        ScriptCreate,
        Definition = ScriptCreate,
        ScriptAlter,
        ScriptSelect,
        ScriptInsert,
        ScriptUpdate,
        ScriptDelete,
        ScriptDrop,
        Drop = ScriptDrop,
        DeleteObject,
        Delete = DeleteObject,
        ScriptEnableTrigger,
        ScriptDisableTrigger,
        ExecuteTemplate,
        CallTemplate,
        NewDatabase,
        CopyName,
        CopyNames,
        Refresh,
        RefreshAll,
        ShowInNavigator,
        LocateInNavigator = ShowInNavigator,
        ShowDetails,
        Summary = ShowDetails,
        CountRows
    }

    /// <summary>How schemas show in the tree: Default picks per engine (flat for MySQL).</summary>
    public enum SchemaDisplay
    {
        Default,
        Auto = Default,
        Grouped,
        Nodes = Grouped,
        Flat
    }

    /// <summary>How a table's row count shows (the navigator's Row counts setting).</summary>
    public enum RowCountMode
    {
        None,
        Never = None,
        Estimation,
        ExactOnDemand,
        Exact = ExactOnDemand,
        Automatic,
        Diagram = Automatic
    }

    /// <summary>The object kind a search is limited to; the value is the index of the Search
    /// window's kind box entry (Any first).</summary>
    public enum SearchKind
    {
        Any,
        Table,
        View,
        Procedure,
        Function,
        Trigger,
        Sequence,
        Synonym,
        Type,
        Class = Type,
        Stock = Sequence,
        Site = Synonym,
        Tables = Table,
        Views = View,
        Procedures = Procedure,
        Functions = Function,
        Triggers = Trigger
    }

    /// <summary>Where the search text is matched.</summary>
    [Flags]
    public enum SearchIn
    {
        Names = 1,
        Name = Names,
        Columns = 2,
        Column = Columns,
        Parameters = 4,
        Parameter = Parameters,
        Code = 8
    }
}
