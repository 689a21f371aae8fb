using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using TalnoTo.Contracts;

namespace RenleFen.Tests
{
    /// <summary>
    /// A plug-in for the tests: the test assembly copied into plugins/test.sample/ with a
    /// module.json naming this type. One command (it writes a setting), one setting, and a
    /// document whose text is its session state.
    /// </summary>
    public sealed class SampleModule : ModuleBase
    {
        public const string ModuleId = "test.sample";
        public const string CommandId = "hello";
        public const string Shortcut = "Ctrl+Shift+F9";
        public const string GreetingKey = "greeting";

        public override string Id => ModuleId;

        public override string Name => "Sample";

        public override IModuleDocument CreateDocument(OpenRequest request) => new SampleDocument();

        public override IEnumerable<ModuleCommand> GetCommands()
        {
            return new[]
            {
                new ModuleCommand { Id = CommandId, Text = "Say hello", Shortcut = Shortcut, Scope = CommandScope.Global, Execute = context => Services.Settings.Set(GreetingKey, "ran") },
            };
        }

        public override SettingsDefinition GetSettingsDefinition()
        {
            return new SettingsDefinition { Fields = { new SettingField { Key = GreetingKey, Label = "Greeting", Type = SettingFieldType.String, Default = "hi" } } };
        }
    }

    public sealed class SampleDocument : IModuleDocument
    {
        private readonly TextBox box = new TextBox { Name = "sampleText" };

        public string Title => "Sample: " + box.Text;

        public Control View => box;

        public ConnectionRef Connection => null;

        public bool IsDirty => false;

        public string StatusText => box.Text;

        public event EventHandler StatusChanged;

        public bool CanClose(DocumentCloseReason reason) => true;

        public void Activated() { }

        public void Deactivated() { }

        public void OnConnectionChanged(ConnectionRef connection) { }

        public void OnConnectionRemoved() { }

        public IEnumerable<string> GetTooltipDetails() => null;

        public byte[] SaveState() => Encoding.UTF8.GetBytes(box.Text);

        public void RestoreState(byte[] state)
        {
            box.Text = Encoding.UTF8.GetString(state);
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose() => box.Dispose();
    }
}
