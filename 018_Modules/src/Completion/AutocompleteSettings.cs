/*
 * Turns stored completion settings into one options object: Load reads each value through a typed
 * Read overload that falls back to a built-in default when the lookup throws, bounds the numeric
 * ones with Clamp and maps the choice strings onto enum values. ToCompletionOptions then copies
 * the subset that CompletionOptions carries. The remaining fields, such as debounce, budget and
 * commit characters, stay on this object, and ContainsCommitChar checks characters against the
 * commit string.
 */
using System;
using App.Strings;
using TalnoTo.Contracts;
using TalnoTo.Modules.QueryExecutor.Autocomplete;

namespace Completion
{
    /// <summary>The completion options read from the settings, with their defaults.</summary>
    internal sealed class AutocompleteSettings
    {
        public const string OpeningKey = "autocompleteOpening";
        public const string MinLettersKey = "autocompleteMinLetters";
        public const string DebounceMsKey = "autocompleteDebounceMs";
        public const string BudgetMsKey = "autocompleteBudgetMs";
        public const string TabKey = "autocompleteTab";
        public const string SingleMatchKey = "autocompleteSingleMatch";
        public const string CommitCharsKey = "autocompleteCommitChars";
        public const string OverKey = "autocompleteOver";
        public const string ParenthesesKey = "autocompleteParentheses";
        public const string OnOrderKey = "autocompleteOnOrder";
        public const string AliasKey = "autocompleteAlias";
        public const string DocumentationKey = "autocompleteDocumentation";
        public const string DocumentationDelayKey = "autocompleteDocumentationDelay";
        public const string ParameterTipKey = "autocompleteParameterTip";
        public const string StarPerLineKey = "autocompleteStarPerLine";
        public const string AcceptWithoutArrowsKey = "autocompleteAcceptWithoutArrows";
        public const string ShowSnippetsKey = "autocompleteShowSnippets";
        public const string ManualOpeningLabel = "Manual (Ctrl+Space)";
        public const string AutomaticOpeningLabel = "Automatic";
        public const string AutomaticAndManualLabel = "Automatic and manual";
        public const string ReplaceWordLabel = "Replace the whole word";
        public const string InsertAtCursorLabel = "Insert at the cursor";
        public const string NewTableFirstLabel = "New table first";
        public const string ExistingTableFirstLabel = "Existing table first";
        /// <summary>
        /// Mode, JoinOnOrder and StarPerLine have no initializer, so when Load gets no settings
        /// service they keep the default value of their type; when it gets one, Load assigns all
        /// three.
        /// </summary>
        public OpeningMode Mode;
        public OnOrder JoinOnOrder;
        public int StarPerLine;

        public static AutocompleteSettings Load(ISettingsService settings)
        {
            AutocompleteSettings options = new AutocompleteSettings();
            // Without a settings service the field initializers below are the whole result;
            // nothing is read, clamped or mapped.
            if (settings == null)
            {
                return options;
            }
            string opening = Read(settings, StringTable.GetString942(), StringTable.GetString944());
            // The comparison is ordinal and case-sensitive: one stored value selects Automatic,
            // another selects Both, and anything else, including a differently cased value, falls
            // to Manual.
            options.Mode = opening == StringTable.GetString945() ? OpeningMode.Automatic : opening == StringTable.GetString946() ? OpeningMode.Both : OpeningMode.Manual;
            // Clamp bounds each number after the read, so a stored MinLetters of 0 becomes 1 and
            // 25 becomes 10, and a stored DebounceMs of 20 becomes 50.
            options.MinLetters = Clamp(Read(settings, StringTable.GetString948(), 2), 1, 10);
            options.DebounceMs = Clamp(Read(settings, StringTable.GetString951(), 150), 50, 1000);
            options.BudgetMs = Clamp(Read(settings, StringTable.GetString954(), 100), 0, 2000);
            // Only an exact match with the one compared string turns ReplaceWholeWord off; any
            // other stored value leaves it true.
            options.ReplaceWholeWord = Read(settings, StringTable.GetString957(), StringTable.GetString959()) != StringTable.GetString960();
            options.SingleMatch = Read(settings, StringTable.GetString962(), true);
            // The string Read already substitutes the default for a null value, so this guard
            // matters only if that default is null, and it keeps CommitCharacters non-null after
            // Load.
            options.CommitCharacters = Read(settings, StringTable.GetString965(), StringTable.GetString967()) ?? string.Empty;
            options.OverForWindowFunctions = Read(settings, StringTable.GetString969(), true);
            options.AutoParentheses = Read(settings, StringTable.GetString972(), true);
            // ExistingTableFirst needs an exact, case-sensitive match; every other value gives
            // NewTableFirst.
            options.JoinOnOrder = Read(settings, StringTable.GetString975(), StringTable.GetString977()) == StringTable.GetString978() ? OnOrder.ExistingTableFirst : OnOrder.NewTableFirst;
            options.SuggestAlias = Read(settings, StringTable.GetString980(), true);
            options.AcceptWithoutArrows = Read(settings, StringTable.GetString983(), true);
            options.DocumentationDelayMs = Clamp(Read(settings, StringTable.GetString990(), 600), 0, 5000);
            options.ParameterTip = Read(settings, StringTable.GetString993(), true);
            options.StarPerLine = Clamp(Read(settings, StringTable.GetString1000(), 0), 0, 50);
            options.ShowDocumentation = Read(settings, StringTable.GetString987(), true);
            options.ShowSnippets = Read(settings, StringTable.GetString985(), true);
            return options;
        }

        /// <summary>
        /// Copies only the fields CompletionOptions carries; DebounceMs, BudgetMs,
        /// CommitCharacters, SingleMatch, AcceptWithoutArrows, ReplaceWholeWord and the
        /// documentation, tip and snippet settings are left out.
        /// </summary>
        public CompletionOptions ToCompletionOptions()
        {
            return new CompletionOptions
            {
                Mode = Mode,
                MinLetters = MinLetters,
                OverForWindowFunctions = OverForWindowFunctions,
                AutoParentheses = AutoParentheses,
                JoinOnOrder = JoinOnOrder,
                SuggestAlias = SuggestAlias,
                StarPerLine = StarPerLine
            };
        }

        /// <summary>
        /// Each character of CommitCharacters counts on its own, so an empty string means no
        /// character commits.
        /// </summary>
        public bool ContainsCommitChar(char character)
        {
            return this.CommitCharacters.IndexOf(character) >= 0;
        }

        /// <summary>
        /// Both bounds are inclusive: Clamp(7, 0, 5) gives 5 and Clamp(-3, 0, 5) gives 0.
        /// </summary>
        private static int Clamp(int value, int min, int max)
        {
            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Any exception from the lookup, whatever its type, yields the given default, so one
        /// unreadable setting does not stop Load.
        /// </summary>
        private static bool Read(ISettingsService settings, string key, bool standard)
        {
            try
            {
                return settings.Get<bool>(key, null);
            }
            catch (Exception)
            {
                return standard;
            }
        }

        private static int Read(ISettingsService settings, string key, int standard)
        {
            try
            {
                return settings.Get<int>(key, null);
            }
            catch (Exception)
            {
                return standard;
            }
        }

        /// <summary>
        /// Unlike the bool and int overloads, this one also falls back to the default when the
        /// lookup returns null.
        /// </summary>
        private static string Read(ISettingsService settings, string key, string standard)
        {
            try
            {
                return settings.Get<string>(key, null) ?? standard;
            }
            catch (Exception)
            {
                return standard;
            }
        }

        /// <summary>
        /// MinLetters, DebounceMs, BudgetMs, DocumentationDelayMs and the flags read with a bool
        /// default start at the same values Load passes to Read as fallbacks, so a failed read
        /// gives the same value as having no settings service.
        /// </summary>
        public int MinLetters = 2;
        public int DebounceMs = 150;
        public int BudgetMs = 100;
        public bool ReplaceWholeWord = true;
        public bool SingleMatch = true;
        public string CommitCharacters = StringTable.GetString967();
        public bool OverForWindowFunctions = true;
        public bool AutoParentheses = true;
        public bool SuggestAlias = true;
        public bool AcceptWithoutArrows = true;
        public int DocumentationDelayMs = 600;
        public bool ParameterTip = true;
        public bool ShowDocumentation = true;
        public bool ShowSnippets = true;
    }
}
