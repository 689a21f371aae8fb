/*
 * Shows a guide dialog for installing and signing in to a command-line tool, with copyable command
 * boxes, a Git download link and a status recheck. The constructor builds the fixed layout, maps
 * each copy button to its command box, sets the checkbox without notifying the host, and then
 * trims the layout to the given state. Copy clicks put the text on the clipboard and swap the
 * button caption until copyFeedbackTimer fires. A recheck runs statusProbe on a worker thread. On
 * Ready it sets the ready flag and starts closeTimer, which closes the dialog with OK, and the
 * caller can then read IsReady. Checkbox changes reach the host through showAgainChanged as the
 * inverted value.
 */
namespace App.Ui
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using App.Strings;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using TalnoTo.App.Assistant;

    /// <summary>
    /// Claude Code 설치⋅로그인 안내 폼입니다.
    ///
    /// 전달받은 Claude Code CLI 상태에 따라 미완료 항목 설명과 복사할 명령을 보여 주고, ‘다시 확인’ 버튼으로 상태를 점검합니다.
    /// 설치나 로그인을 대신 실행하거나 계정 정보를 저장하지 않습니다.
    /// </summary>
    internal class ClaudeStatusDialog : XtraForm
    {
        /// <summary>
        /// 복사 버튼별 원본 명령 입력란입니다.
        /// </summary>
        private readonly Dictionary<SimpleButton, MemoEdit> copySources;

        /// <summary>
        /// 백그라운드에서 Claude 상태를 다시 점검하는 함수입니다.
        /// null 이면 다시 확인 버튼을 숨깁니다.
        /// </summary>
        private readonly Func<ClaudeStatus> statusProbe;

        /// <summary>
        /// ‘다시 보지 않기’ 확인란 변경을 부모 화면에 알려 설정으로 저장하는 콜백입니다.
        /// </summary>
        private readonly Action<bool> showAgainChanged;

        /// <summary>
        /// 방금 복사한 버튼의 임시 피드백을 복원하기 위한 참조입니다.
        /// </summary>
        private SimpleButton feedbackButton;

        /// <summary>
        /// 복사 피드백 전의 버튼 문구입니다.
        /// </summary>
        private string feedbackOriginalText;

        /// <summary>
        /// 확인란 값을 코드로 설정하는 동안은 부모로의 알림을 건너뛰기 위한 플래그입니다.
        /// </summary>
        private bool suppressCheckNotify;

        /// <summary>
        /// 다시 확인이 실행 중일 때 중복 클릭을 막기 위한 플래그입니다.
        /// </summary>
        private bool isRechecking;

        /// <summary>
        /// 다시 확인에서 Claude 준비 완료가 확인되었는지 여부입니다.
        /// </summary>
        private bool ready;

        /// <summary>
        /// 타이머 등 구성 요소 컨테이너입니다.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private XtraScrollableControl scrollContent;
        private PanelControl buttonPanel;
        private LabelControl titleLabel;
        private LabelControl summaryLabel;
        private LabelControl installBadge;
        private LabelControl installTitleLabel;
        private LabelControl installStep1Label;
        private MemoEdit installCommand1;
        private SimpleButton copyInstall1Button;
        private LabelControl installStep2Label;
        private MemoEdit installCommand2;
        private SimpleButton copyInstall2Button;
        private LabelControl installStep3Label;
        private MemoEdit installCommand3;
        private SimpleButton copyInstall3Button;
        private LabelControl signInBadge;
        private LabelControl signInLabel;
        private MemoEdit signInCommand;
        private SimpleButton copySignInButton;
        private LabelControl extraStep1Label;
        private LabelControl extraStep2Label;
        private MemoEdit extraCommand1;
        private SimpleButton copyExtra1Button;
        private LabelControl extraStep3Label;
        private MemoEdit extraCommand2;
        private SimpleButton copyExtra2Button;
        private LabelControl extraNote1Label;
        private LabelControl extraNote2Label;
        private LabelControl extraNote3Label;
        private LabelControl extraNote4Label;
        private MemoEdit extraCommand3;
        private SimpleButton copyExtra3Button;
        private LabelControl extraNote5Label;
        private LabelControl gitBadge;
        private LabelControl gitLabel;
        private LabelControl gitLinkLabel;
        private SimpleButton openGitButton;
        private SimpleButton closeButton;
        /// <summary>
        /// Restores the copied button's caption 1500 ms after the most recent copy. Each copy
        /// restarts it, so quick repeated copies extend the wait.
        /// </summary>
        private Timer copyFeedbackTimer;
        /// <summary>
        /// Fires 1400 ms after a recheck reports Ready, so the success text stays visible briefly
        /// before the dialog closes with OK.
        /// </summary>
        private Timer closeTimer;
        private SimpleButton recheckButton;
        private CheckEdit dontShowAgainCheck;
        private LabelControl statusLabel;

        /// <summary>
        /// 다시 확인에서 Claude 준비 완료가 확인되었는지 읽습니다.
        /// </summary>
        /// <returns>준비 완료가 확인되었으면 참입니다.</returns>
        public bool IsReady()
        {
            // Stays false unless a recheck during this dialog's lifetime returned Ready. The state
            // passed to the constructor never sets it.
            return this.ready;
        }

        /// <summary>
        /// 준비 완료 여부를 설정합니다.
        /// </summary>
        /// <param name="value">설정 값입니다.</param>
        private void SetReady(bool value)
        {
            this.ready = value;
        }

        /// <summary>
        /// 안내 폼을 만듭니다.
        /// </summary>
        /// <param name="state">Claude 실행 상태입니다.</param>
        /// <param name="statusProbe">상태 점검 함수입니다.</param>
        /// <param name="showAgain">이 창을 다시 보여 줄지 여부입니다.</param>
        /// <param name="showAgainChanged">확인란 변경 알림 콜백입니다.</param>
        public ClaudeStatusDialog(ClaudeState state, Func<ClaudeStatus> statusProbe, bool showAgain, Action<bool> showAgainChanged)
        {
            // Must run first, because the dictionary and ApplyState below read control fields that
            // are null until the designer code creates them.
            this.InitializeComponent();
            this.statusProbe = statusProbe;
            this.showAgainChanged = showAgainChanged;
            // Covers all seven copy buttons. OnCopyClick looks up its sender here, so a new copy
            // button needs both an entry and the Click handler, or the lookup throws.
            this.copySources = new Dictionary<SimpleButton, MemoEdit>
            {
                { this.copyInstall1Button, this.installCommand1 },
                { this.copyInstall2Button, this.installCommand2 },
                { this.copyInstall3Button, this.installCommand3 },
                { this.copySignInButton, this.signInCommand },
                { this.copyExtra1Button, this.extraCommand1 },
                { this.copyExtra2Button, this.extraCommand2 },
                { this.copyExtra3Button, this.extraCommand3 }
            };
            // The flag is raised around the assignment so that CheckedChanged, fired by this code,
            // does not call the host back with the value it just supplied.
            this.suppressCheckNotify = true;
            // The checkbox means "don't show", so it is the inverse: showAgain true leaves it
            // unchecked.
            this.dontShowAgainCheck.Checked = !showAgain;
            this.suppressCheckNotify = false;
            this.recheckButton.Visible = statusProbe != null;
            this.ApplyState(state);
        }

        /// <summary>
        /// 미완료 항목만 남는 형식으로 화면을 정리하는 처리
        /// </summary>
        /// <param name="state">현재 Claude 상태입니다.</param>
        private void ApplyState(ClaudeState state)
        {
            // NotInstalled and Ready keep the full designer layout with every step. Any other
            // state, such as NotSignedIn or Unknown, hides the install and extra steps below.
            if (state == ClaudeState.NotInstalled || state == ClaudeState.Ready)
            {
                return;
            }

            Control[] array = new Control[]
            {
                installBadge, installTitleLabel, installStep1Label, installCommand1, copyInstall1Button, installStep2Label, installCommand2, copyInstall2Button, installStep3Label,
                installCommand3, copyInstall3Button, this.extraStep1Label, this.extraStep2Label, extraCommand1, copyExtra1Button, this.extraStep3Label,
                extraCommand2, copyExtra2Button, this.extraNote1Label, this.extraNote2Label, this.extraNote3Label, this.extraNote4Label,
                extraCommand3, copyExtra3Button, this.extraNote5Label
            };
            foreach (Control control in array)
            {
                control.Visible = false;
            }

            // Moves the sign-in block up into the install block's slot. With the designer values,
            // 86 - 328 = -242, so the badge goes to 86, the label from 330 to 88, and the command
            // and its button from 364 to 122.
            ShiftControls(new Control[] { this.signInBadge, this.signInLabel, signInCommand, copySignInButton }, this.installBadge.Top - this.signInBadge.Top);
            // Places the Git block 100 px below the install slot: 86 + 100 - 822 = -636, so the
            // badge goes to 186, the label to 188 and the link to 210. That clears the sign-in
            // command, which ends at 122 + 26 = 148.
            ShiftControls(new Control[] { this.gitBadge, this.gitLabel, this.gitLinkLabel }, this.installBadge.Top + 100 - this.gitBadge.Top);

            // Renumbers the visible badges. The sign-in badge takes the install badge's designer
            // text, and the Git badge takes the sign-in badge's former text.
            this.signInBadge.Text = StringTable.uw();
            this.gitBadge.Text = StringTable.uX();
            // Only NotSignedIn gets its own wording. Every other state reaching this point (for
            // example Unknown) falls through to the second set, which puts the designer's default
            // sign-in command back.
            if (state == ClaudeState.NotSignedIn)
            {
                this.titleLabel.Text = StringTable.ux();
                this.summaryLabel.Text = StringTable.uY();
                this.signInLabel.Text = StringTable.uy();
                this.signInCommand.Text = StringTable.uZ();
                return;
            }

            this.titleLabel.Text = StringTable.uz();
            this.summaryLabel.Text = StringTable.VA();
            this.signInLabel.Text = StringTable.Va();
            this.signInCommand.Text = StringTable.VB();
        }

        /// <summary>
        /// 컨트롤들을 같은 거리만큼 세로로 옮깁니다.
        /// </summary>
        /// <param name="controls">이동할 컨트롤 모음입니다.</param>
        /// <param name="offset">세로로 옮길 픽셀 값입니다. 음수면 위로 이동합니다.</param>
        private static void ShiftControls(Control[] controls, int offset)
        {
            foreach (Control control in controls)
            {
                // Top is relative to scrollContent and the offset is added, so shifting the same
                // controls twice moves them twice. Only the constructor calls ApplyState.
                control.Top += offset;
            }
        }

        /// <summary>
        /// 명령줄 복사 버튼 클릭 이벤트
        /// </summary>
        /// <param name="sender">이벤트 발생 객체입니다.</param>
        /// <param name="e">이벤트 값입니다.</param>
        private void OnCopyClick(object sender, EventArgs e)
        {
            // The cast holds because this handler is attached only to the copy buttons, all of
            // which are keys in copySources.
            SimpleButton simpleButton = (SimpleButton)sender;
            try
            {
                Clipboard.SetText(this.copySources[simpleButton].Text);
            }
            catch (ExternalException)
            {
                // When the clipboard is busy, nothing is copied and no feedback is shown; the
                // caption stays unchanged.
                return;
            }

            // Restores any button still showing feedback before this one is tracked. Otherwise,
            // copying from a second button would overwrite feedbackButton and leave the first
            // stuck with the feedback caption.
            this.RestoreCopyFeedback();
            this.feedbackButton = simpleButton;
            this.feedbackOriginalText = simpleButton.Text;
            simpleButton.Text = StringTable.CachedString775();
            // Stop then Start restarts the full 1500 ms interval from this click.
            this.copyFeedbackTimer.Stop();
            this.copyFeedbackTimer.Start();
        }

        /// <summary>
        /// 피드백 타이머 이벤트
        /// </summary>
        /// <param name="sender">이벤트 발생 객체입니다.</param>
        /// <param name="e">이벤트 값입니다.</param>
        private void OnCopyFeedbackTick(object sender, EventArgs e)
        {
            // Stopping makes the timer a one-shot until the next copy starts it again.
            this.copyFeedbackTimer.Stop();
            this.RestoreCopyFeedback();
        }

        /// <summary>
        /// Git for Windows 다운로드 주소 클릭
        /// </summary>
        /// <param name="sender">이벤트 발생 객체입니다.</param>
        /// <param name="e">이벤트 값입니다.</param>
        private void OnGitLinkClick(object sender, EventArgs e)
        {
            this.OpenGitDownload();
        }

        /// <summary>
        /// Git 다운로드 버튼 클릭 이벤트입니다.
        /// </summary>
        /// <param name="sender">이벤트 발생 객체입니다.</param>
        /// <param name="e">이벤트 값입니다.</param>
        private void OnOpenGitClick(object sender, EventArgs e)
        {
            this.OpenGitDownload();
        }

        /// <summary>
        /// Git for Windows 다운로드 주소를 기본 브라우저에서 엽니다.
        /// </summary>
        private void OpenGitDownload()
        {
            try
            {
                // The link label's displayed text is the target that opens, so editing that text
                // changes where the browser goes. UseShellExecute lets the shell pick the default
                // handler for the address.
                Process.Start(new ProcessStartInfo(this.gitLinkLabel.Text) { UseShellExecute = true });
            }
            catch (Exception)
            {
                // 브라우저 실행 실패는 화면을 더 방해하지 않고 무시합니다.
            }
        }

        /// <summary>
        /// ‘다시 보지 않기’ 확인란 변경 이벤트입니다. 부모에 알려 저장하게 합니다.
        /// </summary>
        /// <param name="sender">이벤트 발생 객체입니다.</param>
        /// <param name="e">이벤트 값입니다.</param>
        private void OnDontShowAgainChanged(object sender, EventArgs e)
        {
            // 값을 코드로 설정하는 동안이나 콜백이 없으면 알리지 않습니다.
            if (this.suppressCheckNotify || this.showAgainChanged == null)
            {
                return;
            }

            try
            {
                // Inverts again: a checked box sends showAgain false to the host.
                this.showAgainChanged(!this.dontShowAgainCheck.Checked);
            }
            catch (Exception)
            {
                // 호스트에 문제가 생겨도 창 동작은 유지합니다.
            }
        }

        /// <summary>
        /// 설치와 로그인 상태를 다시 점검하는 처리
        /// </summary>
        /// <param name="sender">이벤트 발생 객체입니다.</param>
        /// <param name="e">이벤트 값입니다.</param>
        private async void OnRecheckClick(object sender, EventArgs e)
        {
            // Prevents overlapping probes from repeated clicks or Enter, since recheckButton is
            // also the form's AcceptButton.
            if (this.isRechecking || this.statusProbe == null)
            {
                return;
            }

            this.isRechecking = true;
            this.recheckButton.Enabled = false;
            this.statusLabel.Text = StringTable.Text362();
            ClaudeStatus claudeStatus;
            try
            {
                // The probe runs on the thread pool so the UI stays responsive, and the code after
                // the await resumes on the UI thread.
                claudeStatus = await Task.Run(this.statusProbe);
            }
            catch (Exception ex)
            {
                // A throwing probe becomes an Unknown status whose message is a prefix plus the
                // exception text, shown by the else branch below.
                claudeStatus = new ClaudeStatus
                {
                    State = ClaudeState.Unknown,
                    Message = StringTable.GetString2555() + ex.Message
                };
            }

            // Cleared before the disposed check, so the flag never stays set. If the dialog closed
            // during the probe, the method returns without touching the disposed controls.
            this.isRechecking = false;
            if (this.IsDisposed)
            {
                return;
            }

            this.recheckButton.Enabled = true;
            // A null result counts as failure and shows fallback text instead of a message.
            if (claudeStatus != null && claudeStatus.State == ClaudeState.Ready)
            {
                this.SetReady(true);
                // The version is inserted only when it is non-empty. For example, "1.2" yields
                // prefix + Text26 + "1.2" + Text306 + suffix, while an empty version yields prefix
                // + Text306 + suffix.
                this.statusLabel.Text = StringTable.GetString2597() + (string.IsNullOrEmpty(claudeStatus.Version) ? StringTable.Text306() : StringTable.Text26() + claudeStatus.Version + StringTable.Text306()) + StringTable.GetString2598();
                // 완료 문구를 잠시 보여 준 뒤 창을 닫습니다.
                this.closeTimer.Stop();
                this.closeTimer.Start();
            }
            else
            {
                this.statusLabel.Text = claudeStatus == null ? StringTable.GetString2599() : claudeStatus.Message;
            }
        }

        /// <summary>
        /// 창 닫기 타이머 이벤트입니다. 완료 문구를 보여 준 뒤 창을 닫습니다.
        /// </summary>
        /// <param name="sender">이벤트 발생 객체입니다.</param>
        /// <param name="e">이벤트 값입니다.</param>
        private void OnCloseTimerTick(object sender, EventArgs e)
        {
            this.closeTimer.Stop();
            // Setting DialogResult on a modally shown form closes it. OK distinguishes this close
            // from closeButton, which returns Cancel.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 복사한 버튼의 문구를 원래대로 돌립니다.
        /// </summary>
        private void RestoreCopyFeedback()
        {
            // Null means no feedback is pending, so a tick after a click already restored the
            // caption does nothing.
            if (this.feedbackButton == null)
            {
                return;
            }

            this.feedbackButton.Text = this.feedbackOriginalText;
            this.feedbackButton = null;
        }

        /// <summary>
        /// 사용 중인 구성 요소를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 자원을 정리할지 여부입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The two timers were created with this container, so disposing it also disposes
                // them.
                this.components?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out every control with absolute coordinates. Badges sit at x=16, text at x=48,
        /// command boxes are 540 px wide and copy buttons sit at x=594. The content scrolls above
        /// an 80 px bottom panel. Enter triggers recheck and Esc closes with Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.scrollContent = new XtraScrollableControl();
            this.buttonPanel = new PanelControl();
            this.titleLabel = new LabelControl();
            this.summaryLabel = new LabelControl();
            this.installBadge = new LabelControl();
            this.installTitleLabel = new LabelControl();
            this.installStep1Label = new LabelControl();
            this.installCommand1 = new MemoEdit();
            this.copyInstall1Button = new SimpleButton();
            this.installStep2Label = new LabelControl();
            this.installCommand2 = new MemoEdit();
            this.copyInstall2Button = new SimpleButton();
            this.installStep3Label = new LabelControl();
            this.installCommand3 = new MemoEdit();
            this.copyInstall3Button = new SimpleButton();
            this.signInBadge = new LabelControl();
            this.signInLabel = new LabelControl();
            this.signInCommand = new MemoEdit();
            this.copySignInButton = new SimpleButton();
            this.extraStep1Label = new LabelControl();
            this.extraStep2Label = new LabelControl();
            this.extraCommand1 = new MemoEdit();
            this.copyExtra1Button = new SimpleButton();
            this.extraStep3Label = new LabelControl();
            this.extraCommand2 = new MemoEdit();
            this.copyExtra2Button = new SimpleButton();
            this.extraNote1Label = new LabelControl();
            this.extraNote2Label = new LabelControl();
            this.extraNote3Label = new LabelControl();
            this.extraNote4Label = new LabelControl();
            this.extraCommand3 = new MemoEdit();
            this.copyExtra3Button = new SimpleButton();
            this.extraNote5Label = new LabelControl();
            this.gitBadge = new LabelControl();
            this.gitLabel = new LabelControl();
            this.gitLinkLabel = new LabelControl();
            this.openGitButton = new SimpleButton();
            this.closeButton = new SimpleButton();
            this.recheckButton = new SimpleButton();
            this.dontShowAgainCheck = new CheckEdit();
            this.statusLabel = new LabelControl();
            this.closeTimer = new Timer(this.components);
            this.copyFeedbackTimer = new Timer(this.components);
            ((ISupportInitialize)this.installCommand1.Properties).BeginInit();
            ((ISupportInitialize)this.installCommand2.Properties).BeginInit();
            ((ISupportInitialize)this.installCommand3.Properties).BeginInit();
            ((ISupportInitialize)this.signInCommand.Properties).BeginInit();
            ((ISupportInitialize)this.extraCommand1.Properties).BeginInit();
            ((ISupportInitialize)this.extraCommand2.Properties).BeginInit();
            ((ISupportInitialize)this.extraCommand3.Properties).BeginInit();
            ((ISupportInitialize)this.buttonPanel).BeginInit();
            ((ISupportInitialize)this.dontShowAgainCheck.Properties).BeginInit();
            this.scrollContent.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            base.SuspendLayout();

            this.titleLabel.Appearance.Font = new System.Drawing.Font(StringTable.Text136(), 12F, System.Drawing.FontStyle.Bold);
            this.titleLabel.Appearance.Options.UseFont = true;
            this.titleLabel.Appearance.Options.UseTextOptions = true;
            this.titleLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.titleLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.titleLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.titleLabel.Location = new System.Drawing.Point(16, 12);
            this.titleLabel.Name = StringTable.Text54();
            this.titleLabel.Size = new System.Drawing.Size(668, 26);
            this.titleLabel.Text = StringTable.Vb();
            this.summaryLabel.Appearance.Options.UseTextOptions = true;
            this.summaryLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.summaryLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.summaryLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.summaryLabel.Location = new System.Drawing.Point(16, 42);
            this.summaryLabel.Name = StringTable.StringEntry516();
            this.summaryLabel.Size = new System.Drawing.Size(668, 34);
            this.summaryLabel.Text = StringTable.VC();

            this.installBadge.Appearance.Font = new System.Drawing.Font(StringTable.Text136(), 9F, System.Drawing.FontStyle.Bold);
            this.installBadge.Appearance.Options.UseFont = true;
            this.installBadge.Appearance.BackColor = System.Drawing.Color.RoyalBlue;
            this.installBadge.Appearance.ForeColor = System.Drawing.Color.White;
            this.installBadge.Appearance.Options.UseBackColor = true;
            this.installBadge.Appearance.Options.UseForeColor = true;
            this.installBadge.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.installBadge.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.installBadge.Appearance.Options.UseTextOptions = true;
            this.installBadge.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.installBadge.Location = new System.Drawing.Point(16, 86);
            this.installBadge.Name = StringTable.Vc();
            this.installBadge.Size = new System.Drawing.Size(22, 22);
            this.installBadge.Text = StringTable.uw();

            this.installTitleLabel.Appearance.Options.UseTextOptions = true;
            this.installTitleLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.installTitleLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.installTitleLabel.AllowHtmlString = true;
            this.installTitleLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.installTitleLabel.Location = new System.Drawing.Point(48, 88);
            this.installTitleLabel.Name = StringTable.VD();
            this.installTitleLabel.Size = new System.Drawing.Size(624, 20);
            this.installTitleLabel.Text = StringTable.Vd();

            this.installStep1Label.Appearance.Options.UseTextOptions = true;
            this.installStep1Label.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.installStep1Label.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.installStep1Label.AllowHtmlString = true;
            this.installStep1Label.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.installStep1Label.Location = new System.Drawing.Point(48, 116);
            this.installStep1Label.Name = StringTable.VE();
            this.installStep1Label.Size = new System.Drawing.Size(624, 32);
            this.installStep1Label.Text = StringTable.Ve();

            this.installCommand1.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.installCommand1.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.installCommand1.Properties.Appearance.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.installCommand1.Properties.Appearance.Options.UseBackColor = true;
            this.installCommand1.Properties.Appearance.Options.UseForeColor = true;
            this.installCommand1.Properties.Appearance.Options.UseFont = true;
            this.installCommand1.Properties.AppearanceReadOnly.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.installCommand1.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.installCommand1.Properties.AppearanceReadOnly.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.installCommand1.Properties.AppearanceReadOnly.Options.UseBackColor = true;
            this.installCommand1.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.installCommand1.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.installCommand1.Properties.AppearanceFocused.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.installCommand1.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.installCommand1.Properties.AppearanceFocused.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.installCommand1.Properties.AppearanceFocused.Options.UseBackColor = true;
            this.installCommand1.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.installCommand1.Properties.AppearanceFocused.Options.UseFont = true;
            this.installCommand1.Location = new System.Drawing.Point(48, 150);
            this.installCommand1.Name = StringTable.VF();
            this.installCommand1.Properties.ReadOnly = true;
            this.installCommand1.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.installCommand1.Properties.WordWrap = true;
            this.installCommand1.Size = new System.Drawing.Size(540, 26);
            this.installCommand1.Tag = StringTable.Vf();
            this.installCommand1.Text = StringTable.VG();
            this.copyInstall1Button.Location = new System.Drawing.Point(594, 150);
            this.copyInstall1Button.Name = StringTable.Vg();
            this.copyInstall1Button.Size = new System.Drawing.Size(70, 26);
            this.copyInstall1Button.Text = StringTable.StringEntry592();
            this.copyInstall1Button.Click += new System.EventHandler(this.OnCopyClick);

            this.installStep2Label.Appearance.Options.UseTextOptions = true;
            this.installStep2Label.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.installStep2Label.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.installStep2Label.AllowHtmlString = true;
            this.installStep2Label.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.installStep2Label.Location = new System.Drawing.Point(48, 184);
            this.installStep2Label.Name = StringTable.VH();
            this.installStep2Label.Size = new System.Drawing.Size(624, 32);
            this.installStep2Label.Text = StringTable.Vh();

            this.installCommand2.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.installCommand2.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.installCommand2.Properties.Appearance.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.installCommand2.Properties.Appearance.Options.UseBackColor = true;
            this.installCommand2.Properties.Appearance.Options.UseForeColor = true;
            this.installCommand2.Properties.Appearance.Options.UseFont = true;
            this.installCommand2.Properties.AppearanceReadOnly.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.installCommand2.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.installCommand2.Properties.AppearanceReadOnly.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.installCommand2.Properties.AppearanceReadOnly.Options.UseBackColor = true;
            this.installCommand2.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.installCommand2.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.installCommand2.Properties.AppearanceFocused.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.installCommand2.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.installCommand2.Properties.AppearanceFocused.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.installCommand2.Properties.AppearanceFocused.Options.UseBackColor = true;
            this.installCommand2.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.installCommand2.Properties.AppearanceFocused.Options.UseFont = true;
            this.installCommand2.Location = new System.Drawing.Point(48, 218);
            this.installCommand2.Name = StringTable.VI();
            this.installCommand2.Properties.ReadOnly = true;
            this.installCommand2.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.installCommand2.Properties.WordWrap = true;
            this.installCommand2.Size = new System.Drawing.Size(540, 26);
            this.installCommand2.Tag = StringTable.Vf();
            this.installCommand2.Text = StringTable.StringEntry367();
            this.copyInstall2Button.Location = new System.Drawing.Point(594, 218);
            this.copyInstall2Button.Name = StringTable.Vi();
            this.copyInstall2Button.Size = new System.Drawing.Size(70, 26);
            this.copyInstall2Button.Text = StringTable.StringEntry592();
            this.copyInstall2Button.Click += new System.EventHandler(this.OnCopyClick);

            this.installStep3Label.Appearance.Options.UseTextOptions = true;
            this.installStep3Label.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.installStep3Label.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.installStep3Label.AllowHtmlString = true;
            this.installStep3Label.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.installStep3Label.Location = new System.Drawing.Point(48, 252);
            this.installStep3Label.Name = StringTable.VJ();
            this.installStep3Label.Size = new System.Drawing.Size(624, 32);
            this.installStep3Label.Text = StringTable.Vj();

            this.installCommand3.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.installCommand3.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.installCommand3.Properties.Appearance.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.installCommand3.Properties.Appearance.Options.UseBackColor = true;
            this.installCommand3.Properties.Appearance.Options.UseForeColor = true;
            this.installCommand3.Properties.Appearance.Options.UseFont = true;
            this.installCommand3.Properties.AppearanceReadOnly.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.installCommand3.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.installCommand3.Properties.AppearanceReadOnly.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.installCommand3.Properties.AppearanceReadOnly.Options.UseBackColor = true;
            this.installCommand3.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.installCommand3.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.installCommand3.Properties.AppearanceFocused.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.installCommand3.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.installCommand3.Properties.AppearanceFocused.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.installCommand3.Properties.AppearanceFocused.Options.UseBackColor = true;
            this.installCommand3.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.installCommand3.Properties.AppearanceFocused.Options.UseFont = true;
            this.installCommand3.Location = new System.Drawing.Point(48, 286);
            this.installCommand3.Name = StringTable.VK();
            this.installCommand3.Properties.ReadOnly = true;
            this.installCommand3.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.installCommand3.Properties.WordWrap = true;
            this.installCommand3.Size = new System.Drawing.Size(540, 26);
            this.installCommand3.Tag = StringTable.Vf();
            this.installCommand3.Text = StringTable.Vk();
            this.copyInstall3Button.Location = new System.Drawing.Point(594, 286);
            this.copyInstall3Button.Name = StringTable.VL();
            this.copyInstall3Button.Size = new System.Drawing.Size(70, 26);
            this.copyInstall3Button.Text = StringTable.StringEntry592();
            this.copyInstall3Button.Click += new System.EventHandler(this.OnCopyClick);

            this.signInBadge.Appearance.Font = new System.Drawing.Font(StringTable.Text136(), 9F, System.Drawing.FontStyle.Bold);
            this.signInBadge.Appearance.Options.UseFont = true;
            this.signInBadge.Appearance.BackColor = System.Drawing.Color.RoyalBlue;
            this.signInBadge.Appearance.ForeColor = System.Drawing.Color.White;
            this.signInBadge.Appearance.Options.UseBackColor = true;
            this.signInBadge.Appearance.Options.UseForeColor = true;
            this.signInBadge.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.signInBadge.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.signInBadge.Appearance.Options.UseTextOptions = true;
            this.signInBadge.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.signInBadge.Location = new System.Drawing.Point(16, 328);
            this.signInBadge.Name = StringTable.Vl();
            this.signInBadge.Size = new System.Drawing.Size(22, 22);
            this.signInBadge.Text = StringTable.uX();

            this.signInLabel.Appearance.Options.UseTextOptions = true;
            this.signInLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.signInLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.signInLabel.AllowHtmlString = true;
            this.signInLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.signInLabel.Location = new System.Drawing.Point(48, 330);
            this.signInLabel.Name = StringTable.VM();
            this.signInLabel.Size = new System.Drawing.Size(624, 32);
            this.signInLabel.Text = StringTable.Vm();

            this.signInCommand.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.signInCommand.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.signInCommand.Properties.Appearance.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.signInCommand.Properties.Appearance.Options.UseBackColor = true;
            this.signInCommand.Properties.Appearance.Options.UseForeColor = true;
            this.signInCommand.Properties.Appearance.Options.UseFont = true;
            this.signInCommand.Properties.AppearanceReadOnly.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.signInCommand.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.signInCommand.Properties.AppearanceReadOnly.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.signInCommand.Properties.AppearanceReadOnly.Options.UseBackColor = true;
            this.signInCommand.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.signInCommand.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.signInCommand.Properties.AppearanceFocused.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.signInCommand.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.signInCommand.Properties.AppearanceFocused.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.signInCommand.Properties.AppearanceFocused.Options.UseBackColor = true;
            this.signInCommand.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.signInCommand.Properties.AppearanceFocused.Options.UseFont = true;
            this.signInCommand.Location = new System.Drawing.Point(48, 364);
            this.signInCommand.Name = StringTable.VN();
            this.signInCommand.Properties.ReadOnly = true;
            this.signInCommand.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.signInCommand.Properties.WordWrap = true;
            this.signInCommand.Size = new System.Drawing.Size(540, 26);
            this.signInCommand.Tag = StringTable.Vf();
            this.signInCommand.Text = StringTable.VB();
            this.copySignInButton.Location = new System.Drawing.Point(594, 364);
            this.copySignInButton.Name = StringTable.Vn();
            this.copySignInButton.Size = new System.Drawing.Size(70, 26);
            this.copySignInButton.Text = StringTable.StringEntry592();
            this.copySignInButton.Click += new System.EventHandler(this.OnCopyClick);

            this.extraStep1Label.Appearance.Options.UseTextOptions = true;
            this.extraStep1Label.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.extraStep1Label.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.extraStep1Label.AllowHtmlString = true;
            this.extraStep1Label.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.extraStep1Label.Location = new System.Drawing.Point(48, 398);
            this.extraStep1Label.Name = StringTable.VO();
            this.extraStep1Label.Size = new System.Drawing.Size(624, 32);
            this.extraStep1Label.Text = StringTable.Vo();

            this.extraStep2Label.Appearance.Options.UseTextOptions = true;
            this.extraStep2Label.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.extraStep2Label.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.extraStep2Label.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.extraStep2Label.Location = new System.Drawing.Point(48, 434);
            this.extraStep2Label.Name = StringTable.VP();
            this.extraStep2Label.Size = new System.Drawing.Size(624, 18);
            this.extraStep2Label.Text = StringTable.Vp();

            this.extraCommand1.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.extraCommand1.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.extraCommand1.Properties.Appearance.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.extraCommand1.Properties.Appearance.Options.UseBackColor = true;
            this.extraCommand1.Properties.Appearance.Options.UseForeColor = true;
            this.extraCommand1.Properties.Appearance.Options.UseFont = true;
            this.extraCommand1.Properties.AppearanceReadOnly.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.extraCommand1.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.extraCommand1.Properties.AppearanceReadOnly.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.extraCommand1.Properties.AppearanceReadOnly.Options.UseBackColor = true;
            this.extraCommand1.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.extraCommand1.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.extraCommand1.Properties.AppearanceFocused.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.extraCommand1.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.extraCommand1.Properties.AppearanceFocused.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.extraCommand1.Properties.AppearanceFocused.Options.UseBackColor = true;
            this.extraCommand1.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.extraCommand1.Properties.AppearanceFocused.Options.UseFont = true;
            this.extraCommand1.Location = new System.Drawing.Point(48, 454);
            this.extraCommand1.Name = StringTable.VQ();
            this.extraCommand1.Properties.ReadOnly = true;
            this.extraCommand1.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.extraCommand1.Properties.WordWrap = true;
            this.extraCommand1.Size = new System.Drawing.Size(540, 26);
            this.extraCommand1.Tag = StringTable.Vf();
            this.extraCommand1.Text = StringTable.Vq();
            this.copyExtra1Button.Location = new System.Drawing.Point(594, 454);
            this.copyExtra1Button.Name = StringTable.VR();
            this.copyExtra1Button.Size = new System.Drawing.Size(70, 26);
            this.copyExtra1Button.Text = StringTable.StringEntry592();
            this.copyExtra1Button.Click += new System.EventHandler(this.OnCopyClick);

            this.extraStep3Label.Appearance.Options.UseTextOptions = true;
            this.extraStep3Label.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.extraStep3Label.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.extraStep3Label.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.extraStep3Label.Location = new System.Drawing.Point(48, 488);
            this.extraStep3Label.Name = StringTable.Vr();
            this.extraStep3Label.Size = new System.Drawing.Size(624, 18);
            this.extraStep3Label.Text = StringTable.VS();

            this.extraCommand2.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.extraCommand2.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.extraCommand2.Properties.Appearance.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.extraCommand2.Properties.Appearance.Options.UseBackColor = true;
            this.extraCommand2.Properties.Appearance.Options.UseForeColor = true;
            this.extraCommand2.Properties.Appearance.Options.UseFont = true;
            this.extraCommand2.Properties.AppearanceReadOnly.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.extraCommand2.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.extraCommand2.Properties.AppearanceReadOnly.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.extraCommand2.Properties.AppearanceReadOnly.Options.UseBackColor = true;
            this.extraCommand2.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.extraCommand2.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.extraCommand2.Properties.AppearanceFocused.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.extraCommand2.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.extraCommand2.Properties.AppearanceFocused.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.extraCommand2.Properties.AppearanceFocused.Options.UseBackColor = true;
            this.extraCommand2.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.extraCommand2.Properties.AppearanceFocused.Options.UseFont = true;
            this.extraCommand2.Location = new System.Drawing.Point(48, 508);
            this.extraCommand2.Name = StringTable.Vs();
            this.extraCommand2.Properties.ReadOnly = true;
            this.extraCommand2.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.extraCommand2.Properties.WordWrap = true;
            this.extraCommand2.Size = new System.Drawing.Size(540, 26);
            this.extraCommand2.Tag = StringTable.Vf();
            this.extraCommand2.Text = StringTable.VT();
            this.copyExtra2Button.Location = new System.Drawing.Point(594, 508);
            this.copyExtra2Button.Name = StringTable.Vt();
            this.copyExtra2Button.Size = new System.Drawing.Size(70, 26);
            this.copyExtra2Button.Text = StringTable.StringEntry592();
            this.copyExtra2Button.Click += new System.EventHandler(this.OnCopyClick);

            this.extraNote1Label.Appearance.Options.UseTextOptions = true;
            this.extraNote1Label.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.extraNote1Label.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.extraNote1Label.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.extraNote1Label.Location = new System.Drawing.Point(48, 540);
            this.extraNote1Label.Name = StringTable.VU();
            this.extraNote1Label.Size = new System.Drawing.Size(624, 32);
            this.extraNote1Label.Text = StringTable.Vu();

            this.extraNote2Label.Appearance.Options.UseTextOptions = true;
            this.extraNote2Label.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.extraNote2Label.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.extraNote2Label.AllowHtmlString = true;
            this.extraNote2Label.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.extraNote2Label.Location = new System.Drawing.Point(48, 578);
            this.extraNote2Label.Name = StringTable.VV();
            this.extraNote2Label.Size = new System.Drawing.Size(624, 32);
            this.extraNote2Label.Text = StringTable.Vv();

            this.extraNote3Label.Appearance.Options.UseTextOptions = true;
            this.extraNote3Label.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.extraNote3Label.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.extraNote3Label.AllowHtmlString = true;
            this.extraNote3Label.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.extraNote3Label.Location = new System.Drawing.Point(48, 614);
            this.extraNote3Label.Name = StringTable.VW();
            this.extraNote3Label.Size = new System.Drawing.Size(624, 52);
            this.extraNote3Label.Text = StringTable.Vw();

            this.extraNote4Label.Appearance.Options.UseTextOptions = true;
            this.extraNote4Label.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.extraNote4Label.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.extraNote4Label.AllowHtmlString = true;
            this.extraNote4Label.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.extraNote4Label.Location = new System.Drawing.Point(48, 672);
            this.extraNote4Label.Name = StringTable.VX();
            this.extraNote4Label.Size = new System.Drawing.Size(624, 34);
            this.extraNote4Label.Text = StringTable.Vx();

            this.extraCommand3.Properties.Appearance.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.extraCommand3.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.extraCommand3.Properties.Appearance.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.extraCommand3.Properties.Appearance.Options.UseBackColor = true;
            this.extraCommand3.Properties.Appearance.Options.UseForeColor = true;
            this.extraCommand3.Properties.Appearance.Options.UseFont = true;
            this.extraCommand3.Properties.AppearanceReadOnly.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.extraCommand3.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.extraCommand3.Properties.AppearanceReadOnly.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.extraCommand3.Properties.AppearanceReadOnly.Options.UseBackColor = true;
            this.extraCommand3.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.extraCommand3.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.extraCommand3.Properties.AppearanceFocused.BackColor = System.Drawing.Color.FromArgb(30, 30, 30);
            this.extraCommand3.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(212, 212, 212);
            this.extraCommand3.Properties.AppearanceFocused.Font = new System.Drawing.Font(StringTable.CachedString978(), 9.75F);
            this.extraCommand3.Properties.AppearanceFocused.Options.UseBackColor = true;
            this.extraCommand3.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.extraCommand3.Properties.AppearanceFocused.Options.UseFont = true;
            this.extraCommand3.Location = new System.Drawing.Point(48, 708);
            this.extraCommand3.Name = StringTable.VY();
            this.extraCommand3.Properties.ReadOnly = true;
            this.extraCommand3.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.extraCommand3.Properties.WordWrap = true;
            this.extraCommand3.Size = new System.Drawing.Size(540, 64);
            this.extraCommand3.Tag = StringTable.Vf();
            this.extraCommand3.Text = StringTable.Vy();
            this.copyExtra3Button.Location = new System.Drawing.Point(594, 708);
            this.copyExtra3Button.Name = StringTable.VZ();
            this.copyExtra3Button.Size = new System.Drawing.Size(70, 26);
            this.copyExtra3Button.Text = StringTable.StringEntry592();
            this.copyExtra3Button.Click += new System.EventHandler(this.OnCopyClick);

            this.extraNote5Label.Appearance.Options.UseTextOptions = true;
            this.extraNote5Label.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.extraNote5Label.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.extraNote5Label.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.extraNote5Label.Location = new System.Drawing.Point(48, 780);
            this.extraNote5Label.Name = StringTable.Vz();
            this.extraNote5Label.Size = new System.Drawing.Size(624, 32);
            this.extraNote5Label.Text = StringTable.vA();

            this.gitBadge.Appearance.Font = new System.Drawing.Font(StringTable.Text136(), 9F, System.Drawing.FontStyle.Bold);
            this.gitBadge.Appearance.Options.UseFont = true;
            this.gitBadge.Appearance.BackColor = System.Drawing.Color.RoyalBlue;
            this.gitBadge.Appearance.ForeColor = System.Drawing.Color.White;
            this.gitBadge.Appearance.Options.UseBackColor = true;
            this.gitBadge.Appearance.Options.UseForeColor = true;
            this.gitBadge.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.gitBadge.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.gitBadge.Appearance.Options.UseTextOptions = true;
            this.gitBadge.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.gitBadge.Location = new System.Drawing.Point(16, 822);
            this.gitBadge.Name = StringTable.va();
            this.gitBadge.Size = new System.Drawing.Size(22, 22);
            this.gitBadge.Text = StringTable.vB();

            this.gitLabel.Appearance.Options.UseTextOptions = true;
            this.gitLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.gitLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.gitLabel.AllowHtmlString = true;
            this.gitLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.gitLabel.Location = new System.Drawing.Point(48, 824);
            this.gitLabel.Name = StringTable.vb();
            this.gitLabel.Size = new System.Drawing.Size(624, 20);
            this.gitLabel.Text = StringTable.vC();

            this.gitLinkLabel.Appearance.Font = new System.Drawing.Font(StringTable.Text136(), 9F, System.Drawing.FontStyle.Underline);
            this.gitLinkLabel.Appearance.Options.UseFont = true;
            this.gitLinkLabel.Appearance.ForeColor = System.Drawing.Color.RoyalBlue;
            this.gitLinkLabel.Appearance.Options.UseForeColor = true;
            this.gitLinkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.gitLinkLabel.Appearance.Options.UseTextOptions = true;
            this.gitLinkLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.gitLinkLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.gitLinkLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.gitLinkLabel.Location = new System.Drawing.Point(48, 846);
            this.gitLinkLabel.Name = StringTable.vc();
            this.gitLinkLabel.Size = new System.Drawing.Size(400, 18);
            this.gitLinkLabel.Text = StringTable.vD();
            this.gitLinkLabel.Click += new System.EventHandler(this.OnGitLinkClick);

            this.openGitButton.Click += new System.EventHandler(this.OnOpenGitClick);
            this.openGitButton.Location = new System.Drawing.Point(366, 41);
            this.openGitButton.Name = StringTable.vd();
            this.openGitButton.Size = new System.Drawing.Size(210, 28);
            this.openGitButton.Text = StringTable.vE();

            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Location = new System.Drawing.Point(582, 41);
            this.closeButton.Name = StringTable.Text70();
            this.closeButton.Size = new System.Drawing.Size(102, 28);

            this.recheckButton.Location = new System.Drawing.Point(250, 41);
            this.recheckButton.Name = StringTable.ve();
            this.recheckButton.Size = new System.Drawing.Size(110, 28);
            this.recheckButton.Text = StringTable.StringEntry410();
            this.recheckButton.Click += new System.EventHandler(this.OnRecheckClick);

            this.dontShowAgainCheck.Location = new System.Drawing.Point(16, 44);
            this.dontShowAgainCheck.Name = StringTable.vF();
            this.dontShowAgainCheck.Properties.Caption = StringTable.vf();
            this.dontShowAgainCheck.Size = new System.Drawing.Size(230, 20);
            this.dontShowAgainCheck.CheckedChanged += new System.EventHandler(this.OnDontShowAgainChanged);

            this.statusLabel.Appearance.Options.UseTextOptions = true;
            this.statusLabel.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            this.statusLabel.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.statusLabel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.statusLabel.Location = new System.Drawing.Point(16, 6);
            this.statusLabel.Name = StringTable.vG();
            this.statusLabel.Size = new System.Drawing.Size(668, 32);
            this.statusLabel.Text = StringTable.kp();

            this.closeButton.Text = StringTable.CachedString799();

            // 스크롤 가능 컨텐츠
            this.scrollContent.Controls.Add(this.titleLabel);
            this.scrollContent.Controls.Add(this.summaryLabel);
            this.scrollContent.Controls.Add(this.installBadge);
            this.scrollContent.Controls.Add(this.installTitleLabel);
            this.scrollContent.Controls.Add(this.installStep1Label);
            this.scrollContent.Controls.Add(this.installCommand1);
            this.scrollContent.Controls.Add(this.copyInstall1Button);
            this.scrollContent.Controls.Add(this.installStep2Label);
            this.scrollContent.Controls.Add(this.installCommand2);
            this.scrollContent.Controls.Add(this.copyInstall2Button);
            this.scrollContent.Controls.Add(this.installStep3Label);
            this.scrollContent.Controls.Add(this.installCommand3);
            this.scrollContent.Controls.Add(this.copyInstall3Button);
            this.scrollContent.Controls.Add(this.signInBadge);
            this.scrollContent.Controls.Add(this.signInLabel);
            this.scrollContent.Controls.Add(this.signInCommand);
            this.scrollContent.Controls.Add(this.copySignInButton);
            this.scrollContent.Controls.Add(this.extraStep1Label);
            this.scrollContent.Controls.Add(this.extraStep2Label);
            this.scrollContent.Controls.Add(this.extraCommand1);
            this.scrollContent.Controls.Add(this.copyExtra1Button);
            this.scrollContent.Controls.Add(this.extraStep3Label);
            this.scrollContent.Controls.Add(this.extraCommand2);
            this.scrollContent.Controls.Add(this.copyExtra2Button);
            this.scrollContent.Controls.Add(this.extraNote1Label);
            this.scrollContent.Controls.Add(this.extraNote2Label);
            this.scrollContent.Controls.Add(this.extraNote3Label);
            this.scrollContent.Controls.Add(this.extraNote4Label);
            this.scrollContent.Controls.Add(this.extraCommand3);
            this.scrollContent.Controls.Add(this.copyExtra3Button);
            this.scrollContent.Controls.Add(this.extraNote5Label);
            this.scrollContent.Controls.Add(this.gitBadge);
            this.scrollContent.Controls.Add(this.gitLabel);
            this.scrollContent.Controls.Add(this.gitLinkLabel);
            this.scrollContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.scrollContent.Location = new System.Drawing.Point(0, 0);
            this.scrollContent.Name = StringTable.vg();
            this.scrollContent.Size = new System.Drawing.Size(700, 600);
            this.scrollContent.TabIndex = 0;

            // 고정 버튼영역
            this.buttonPanel.Controls.Add(this.statusLabel);
            this.buttonPanel.Controls.Add(this.dontShowAgainCheck);
            this.buttonPanel.Controls.Add(this.recheckButton);
            this.buttonPanel.Controls.Add(this.closeButton);
            this.buttonPanel.Controls.Add(this.openGitButton);
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPanel.Location = new System.Drawing.Point(0, 600);
            this.buttonPanel.Name = StringTable.Oi();
            this.buttonPanel.Size = new System.Drawing.Size(700, 80);
            this.buttonPanel.TabIndex = 1;

            this.copyFeedbackTimer.Interval = 1500;
            this.closeTimer.Interval = 1400;
            this.closeTimer.Tick += new System.EventHandler(this.OnCloseTimerTick);
            this.copyFeedbackTimer.Tick += new System.EventHandler(this.OnCopyFeedbackTick);

            this.AcceptButton = this.recheckButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(700, 680);
            this.Controls.Add(this.scrollContent);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.vH();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.Text = StringTable.vh();
            ((ISupportInitialize)this.installCommand1.Properties).EndInit();
            ((ISupportInitialize)this.installCommand2.Properties).EndInit();
            ((ISupportInitialize)this.installCommand3.Properties).EndInit();
            ((ISupportInitialize)this.signInCommand.Properties).EndInit();
            ((ISupportInitialize)this.extraCommand1.Properties).EndInit();
            ((ISupportInitialize)this.extraCommand2.Properties).EndInit();
            ((ISupportInitialize)this.extraCommand3.Properties).EndInit();
            ((ISupportInitialize)this.buttonPanel).EndInit();
            ((ISupportInitialize)this.dontShowAgainCheck.Properties).EndInit();
            this.scrollContent.ResumeLayout(false);
            this.buttonPanel.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
