using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Ui;
using TalnoTo.App;
using TalnoTo.App.Assistant;
using TalnoTo.App.Modules;
using TalnoTo.Contracts;
using TalnoTo.Models;
using TalnoTo.Tests.Shared;
using Xunit;

namespace RenleFen.Tests
{
    /// <summary>The assistant in the running program: a module tool that writes asks the user on a card in the chat.</summary>
    public class AssistantApprovalTests : IClassFixture<StartedApp>
    {
        private string answer;

        [Fact]
        public void An_insert_asked_through_the_chat_waits_on_the_approval_card_and_only_an_approval_writes_it()
        {
            string root = StartedApp.NewTemp("renlefen-approval");
            Environment.SetEnvironmentVariable("CLAUDE_CONFIG_DIR", Path.Combine(root, "claude"));
            ConnectionRef connection = null;
            UiThread.Run(() =>
            {
                var project = AppHost.Projects.CreateProject("Approvals", null, Path.Combine(root, "project"), false, null);
                var info = new ConnectionInfo { Name = "notes", Type = ConnectionType.Sqlite, Database = "notes" };
                AppHost.Projects.AddConnection(project, info, "Data Source=" + Path.Combine(root, "notes.db") + ";Mode=ReadWriteCreate");
                AppHost.Projects.SetActive(project, info);
                connection = new ProjectsAdapter(AppHost.Hub).ActiveConnection;
                AssistantSettings.ServiceFor(AppHost.Hub).Set(AssistantSettings.Enabled, true);
                AssistantSettings.ServiceFor(AppHost.Hub).Set(AssistantSettings.ClaudePath, AssistantTests.StandIn());
            });
            UiThread.Wait(AppHost.Hub.Database.ExecuteAsync(connection, "CREATE TABLE notes (text TEXT)"));

            UiThread.Run(() =>
            {
                var shell = new ShellForm();
                shell.Show();
                try
                {
                    shell.SyncAssistantPanelVisibility(true);
                    AssistantController controller = shell.AssistantControllerAccess;
                    AssistantPanel panel = shell.AssistantPanelAccess;
                    controller.Refresh();
                    UiThread.Until(() => controller.State == AssistantState.Ready, () => controller.StateMessage, 60);

                    controller.AssistantMessageCompleted += text => answer = text;
                    Assert.Contains("returned:", Ask(panel, "approveButton", "kept"));
                    Assert.Contains("You refused the request.", Ask(panel, "rejectButton", "refused"));
                    Assert.Equal("kept", Rows(connection));

                    ((Button)panel.Controls.Find("activityButton", true).Single()).PerformClick();
                    var activity = (ActivityBrowser)panel.Controls.Find(AssistantLocalization.ActivityViewName, true).Single();
                    var listed = activity.GetGridRows().Select(r => r.Approval + ": " + r.Sql).ToList();
                    Assert.Contains("approved: INSERT INTO notes VALUES ('kept')", listed);
                    Assert.Contains("rejected: INSERT INTO notes VALUES ('refused')", listed);
                }
                finally
                {
                    shell.Close();
                    UiThread.Pump(200);
                    AssistantSettings.ServiceFor(AppHost.Hub).Reset(AssistantSettings.Enabled);
                    AssistantSettings.ServiceFor(AppHost.Hub).Reset(AssistantSettings.ClaudePath);
                }
            });
        }

        /// <summary>Sends an INSERT through the chat, answers its approval card and returns the assistant's answer.</summary>
        private string Ask(AssistantPanel panel, string button, string text)
        {
            answer = null;
            panel.InputBox.Text = "ezsql_queryexecutor_editor.execute {\"script\": \"INSERT INTO notes VALUES ('" + text + "')\"}";
            panel.SendButton.PerformClick();
            UiThread.Until(() => panel.ApprovalCards.Count == 1, "the approval card", 60);
            ((Button)panel.ApprovalCards[0].Controls.Find(button, true).Single()).PerformClick();
            UiThread.Until(() => answer != null, "the answer", 60);
            return answer;
        }

        private static string Rows(ConnectionRef connection)
        {
            var read = AppHost.Hub.Database.QueryAsync(connection, "SELECT group_concat(text) FROM notes");
            UiThread.Wait(read);
            return Convert.ToString(read.Result.Rows[0][0]);
        }
    }
}
