/*
 * Runs the designer's background check through the model in three awaited steps: ensure
 * references, run the check, then load risk counts. Tick is the timer-driven, cancellable path,
 * while RunCheckAsync runs the same steps without cancellation. checkedVersion records which model
 * ChangeVersion a pass covers, and Tick re-arms checkTimer when the model moved on during the
 * pass. The nested mapper turns index columns and unique designs into grid row text.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views;
using DevExpress.XtraGrid.Views.Grid;
using TalnoTo.Contracts;
using TalnoTo.CustomControls;
using TalnoTo.Models;
using TalnoTo.SchemaModel;

namespace TalnoTo.Modules.TableDesigner
{
    public partial class TableDesignerView : UserControl
    {
        private async Task RunCheckAsync()
        {
            checkTimer.Stop();
            checkedVersion = model.ChangeVersion;
            await model.EnsureReferencedAsync(CancellationToken.None);
            // Recaptured after the reference step so changes made while it ran count as covered by
            // the check that follows.
            checkedVersion = model.ChangeVersion;
            await model.CheckAsync(CancellationToken.None);
            await model.LoadRiskCountsAsync(CancellationToken.None);
        }

        private async void Tick(object sender, EventArgs e)
        {
            checking = true;
            checkedVersion = model.ChangeVersion;
            checkCancellation = new CancellationTokenSource();
            CancellationToken token = checkCancellation.Token;
            try
            {
                await model.EnsureReferencedAsync(token);
                if (token.IsCancellationRequested)
                {
                    // -1 marks the pass as covering no version, so the finally block's comparison
                    // re-arms the timer.
                    checkedVersion = -1;
                    return;
                }

                checkedVersion = model.ChangeVersion;
                await model.CheckAsync(token);
                if (token.IsCancellationRequested)
                {
                    checkedVersion = -1;
                    return;
                }

                await model.LoadRiskCountsAsync(token);
            }
            catch (OperationCanceledException) { checkedVersion = -1; }
            catch (Exception) { }
            finally
            {
                checking = false;
                // Stop then Start restarts the full interval; skipped when disposed, not Ready, or
                // nothing changed since checkedVersion.
                if (!IsDisposed && model.State == DesignerState.Ready && model.ChangeVersion != checkedVersion)
                {
                    checkTimer.Stop();
                    checkTimer.Start();
                }
            }
        }

        private sealed partial class ColumnRowMapper
        {
            /// <summary>
            /// For example, a descending column named Price gives "Price DESC".
            /// </summary>
            internal string FormatColumn(IndexColumnDesign r) => Design.ColumnName(r.ColumnId) + (r.Descending ? " DESC" : string.Empty);
            internal ItemRow ToItemRow(UniqueDesign r) => new ItemRow
            {
                Id = r.Id, Name = OwnerView.NameOrEngineDefault(r.Name), Columns = OwnerView.model.ColumnNames(r.ColumnIds),
                Options = ItemOptionsText.Of(r, OwnerView.model.Engine)
            };
        }
    }
}
