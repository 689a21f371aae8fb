using TalnoTo.Contracts;

namespace TalnoTo.Modules.Navigator
{
    /// <summary>The intents the Navigator handles: Browse is the reveal request other modules
    /// send (Show in navigator).</summary>
    public static class NavigatorIntents
    {
        public const string Browse = Intent.RevealObject;
    }

    /// <summary>The module manager's category names.</summary>
    public static class ModuleCategories
    {
        public const string Navigation = "Navigation";
    }
}
