using TalnoTo.Contracts;

namespace TalnoTo.Modules.Navigator
{
    /// <summary>The intents the Navigator handles: Browse is the reveal request other modules
    /// send (Show in navigator). (Called by the first commit, declared by none of its files.)</summary>
    public static class NavigatorIntents
    {
        public const string Browse = Intent.RevealObject;
    }

    /// <summary>The module manager's category names. (Called by the first commit, declared by
    /// none of its files.)</summary>
    public static class ModuleCategories
    {
        public const string Navigation = "Navigation";
    }
}
