/*
 * Stand-in for the DevExpress wizard (DevExpress.XtraWizard), on System.Windows.Forms. A
 * WizardControl shows one of its pages at a time, under a header with the page's title and
 * description, above the Back, Next (Finish on the last page) and Cancel buttons, and raises the
 * events by which its form follows and steers the steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraWizard
{
    public enum Direction { Forward, Backward }

    public delegate void WizardPageChangingEventHandler(object sender, WizardPageChangingEventArgs e);
    public delegate void WizardPageChangedEventHandler(object sender, WizardPageChangedEventArgs e);
    public delegate void WizardCommandButtonClickEventHandler(object sender, WizardCommandButtonClickEventArgs e);

    /// <summary>
    /// The wizard is about to show Page after PrevPage; a handler may show another page by
    /// setting Page, or stay by setting Cancel.
    /// </summary>
    public class WizardPageChangingEventArgs : CancelEventArgs
    {
        public BaseWizardPage Page { get; set; }
        public BaseWizardPage PrevPage { get; private set; }
        public Direction Direction { get; private set; }

        public WizardPageChangingEventArgs(BaseWizardPage voPrevPage, BaseWizardPage voPage, Direction veDirection)
        {
            PrevPage = voPrevPage;
            Page = voPage;
            Direction = veDirection;
        }
    }

    /// <summary>
    /// The wizard now shows Page, which came after PrevPage.
    /// </summary>
    public class WizardPageChangedEventArgs : EventArgs
    {
        public BaseWizardPage Page { get; private set; }
        public BaseWizardPage PrevPage { get; private set; }
        public Direction Direction { get; private set; }

        public WizardPageChangedEventArgs(BaseWizardPage voPrevPage, BaseWizardPage voPage, Direction veDirection)
        {
            PrevPage = voPrevPage;
            Page = voPage;
            Direction = veDirection;
        }
    }

    /// <summary>
    /// Next or Back was clicked on Page; a handler that sets Handled keeps the wizard there.
    /// </summary>
    public class WizardCommandButtonClickEventArgs : EventArgs
    {
        public BaseWizardPage Page { get; private set; }
        public bool Handled { get; set; }

        public WizardCommandButtonClickEventArgs(BaseWizardPage voPage)
        {
            Page = voPage;
        }
    }

    /// <summary>
    /// A page of a wizard, holding the controls of one step.
    /// </summary>
    public class BaseWizardPage : Panel
    {
        private bool bAllowNext = true, bAllowBack = true, bAllowCancel = true;

        internal event EventHandler StateChanged;

        public BaseWizardPage()
        {
            BackColor = SystemColors.Window;
            Visible = false;
        }

        public bool AllowNext
        {
            get { return bAllowNext; }
            set { bAllowNext = value; OnStateChanged(); }
        }

        public bool AllowBack
        {
            get { return bAllowBack; }
            set { bAllowBack = value; OnStateChanged(); }
        }

        public bool AllowCancel
        {
            get { return bAllowCancel; }
            set { bAllowCancel = value; OnStateChanged(); }
        }

        [Browsable(true)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; OnStateChanged(); }
        }

        protected void OnStateChanged()
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A step of the wizard, described under its title by DescriptionText.
    /// </summary>
    public class WizardPage : BaseWizardPage
    {
        private string sDescriptionText = string.Empty;

        public string DescriptionText
        {
            get { return sDescriptionText; }
            set { sDescriptionText = value ?? string.Empty; OnStateChanged(); }
        }
    }

    /// <summary>
    /// The first page, introduced by IntroductionText.
    /// </summary>
    public class WelcomeWizardPage : BaseWizardPage
    {
        private string sIntroductionText = string.Empty;

        public string IntroductionText
        {
            get { return sIntroductionText; }
            set { sIntroductionText = value ?? string.Empty; OnStateChanged(); }
        }
    }

    /// <summary>
    /// The last page, whose Next button finishes the wizard.
    /// </summary>
    public class CompletionWizardPage : BaseWizardPage { }

    public class WizardPageCollection : List<BaseWizardPage>
    {
        private readonly WizardControl oWizard;

        internal WizardPageCollection(WizardControl voWizard)
        {
            oWizard = voWizard;
        }

        public new void AddRange(IEnumerable<BaseWizardPage> voPages)
        {
            foreach (BaseWizardPage oPage in voPages) Add(oPage);
        }

        public new void Add(BaseWizardPage voPage)
        {
            base.Add(voPage);
            oWizard.Adopt(voPage);
        }
    }

    public class WizardControl : Control, ISupportInitialize
    {
        private readonly Panel oHeader = new Panel { Dock = DockStyle.Top, Height = 64, BackColor = SystemColors.Window };
        private readonly Label lblTitle = new Label { Location = new Point(12, 10), AutoSize = false, Height = 20, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        private readonly Label lblDescription = new Label { Location = new Point(24, 32), AutoSize = false, Height = 28 };
        private readonly Panel oButtons = new Panel { Dock = DockStyle.Bottom, Height = 44 };
        private readonly Button btnBack = new Button { Text = "< Back", Size = new Size(75, 23) };
        private readonly Button btnNext = new Button { Text = "Next >", Size = new Size(75, 23) };
        private readonly Button btnCancel = new Button { Text = "Cancel", Size = new Size(75, 23) };
        private readonly Panel oBody = new Panel { Dock = DockStyle.Fill };
        private BaseWizardPage oSelectedPage;

        public WizardPageCollection Pages { get; private set; }
        public bool UseCancelButton { get; set; } = true;

        public event WizardPageChangingEventHandler SelectedPageChanging;
        public event WizardPageChangedEventHandler SelectedPageChanged;
        public event WizardCommandButtonClickEventHandler NextClick;
        public event WizardCommandButtonClickEventHandler PrevClick;
        public event CancelEventHandler FinishClick;
        public event CancelEventHandler CancelClick;

        public WizardControl()
        {
            Pages = new WizardPageCollection(this);
            Dock = DockStyle.Fill;
            oHeader.Controls.Add(lblTitle);
            oHeader.Controls.Add(lblDescription);
            oButtons.Controls.Add(btnBack);
            oButtons.Controls.Add(btnNext);
            oButtons.Controls.Add(btnCancel);
            oButtons.Resize += (s, e) => PlaceButtons();
            oHeader.Resize += (s, e) => { lblTitle.Width = oHeader.Width - 24; lblDescription.Width = oHeader.Width - 36; };
            btnBack.Click += (s, e) => Back();
            btnNext.Click += (s, e) => Next();
            btnCancel.Click += (s, e) => Cancel();
            base.Controls.Add(oBody);
            base.Controls.Add(oHeader);
            base.Controls.Add(oButtons);
        }

        /// <summary>
        /// Pages added as controls go to the page area; other controls to the wizard.
        /// </summary>
        public new ControlCollection Controls
        {
            get { return oBody.Controls; }
        }

        /// <summary>
        /// The page shown. Setting it raises SelectedPageChanging and SelectedPageChanged, forward
        /// when the new page comes later in Pages.
        /// </summary>
        public BaseWizardPage SelectedPage
        {
            get { return oSelectedPage ?? (Pages.Count > 0 ? Pages[0] : null); }
            set
            {
                if (value == null || value == SelectedPage && oSelectedPage != null) return;
                ChangePage(value, Pages.IndexOf(value) >= Pages.IndexOf(SelectedPage) ? Direction.Forward : Direction.Backward);
            }
        }

        internal void Adopt(BaseWizardPage voPage)
        {
            if (!oBody.Controls.Contains(voPage)) oBody.Controls.Add(voPage);
            voPage.Dock = DockStyle.Fill;
            voPage.StateChanged -= PageStateChanged;
            voPage.StateChanged += PageStateChanged;
            ShowPage(SelectedPage);
        }

        private void PageStateChanged(object sender, EventArgs e)
        {
            if (sender == SelectedPage) ShowPage(SelectedPage);
        }

        /// <summary>
        /// Clicks Next: NextClick, then the following page, or Finish on the last one.
        /// </summary>
        public void Next()
        {
            BaseWizardPage oPage = SelectedPage;
            if (oPage == null || !oPage.AllowNext) return;
            WizardCommandButtonClickEventArgs oArgs = new WizardCommandButtonClickEventArgs(oPage);
            NextClick?.Invoke(this, oArgs);
            if (oArgs.Handled || oPage != SelectedPage) return;
            int iIndex = Pages.IndexOf(oPage);
            if (oPage is CompletionWizardPage || iIndex == Pages.Count - 1) Close(FinishClick);
            else ChangePage(Pages[iIndex + 1], Direction.Forward);
        }

        /// <summary>
        /// Clicks Back: PrevClick, then the page before.
        /// </summary>
        public void Back()
        {
            BaseWizardPage oPage = SelectedPage;
            int iIndex = Pages.IndexOf(oPage);
            if (oPage == null || !oPage.AllowBack || iIndex <= 0) return;
            WizardCommandButtonClickEventArgs oArgs = new WizardCommandButtonClickEventArgs(oPage);
            PrevClick?.Invoke(this, oArgs);
            if (oArgs.Handled || oPage != SelectedPage) return;
            ChangePage(Pages[iIndex - 1], Direction.Backward);
        }

        /// <summary>
        /// Clicks Cancel: CancelClick, then the form closes unless a handler cancels.
        /// </summary>
        public void Cancel()
        {
            if (SelectedPage != null && SelectedPage.AllowCancel) Close(CancelClick);
        }

        private void Close(CancelEventHandler voEvent)
        {
            CancelEventArgs oArgs = new CancelEventArgs();
            voEvent?.Invoke(this, oArgs);
            if (!oArgs.Cancel) FindForm()?.Close();
        }

        private void ChangePage(BaseWizardPage voPage, Direction veDirection)
        {
            BaseWizardPage oPrevious = oSelectedPage;
            WizardPageChangingEventArgs oChanging = new WizardPageChangingEventArgs(oPrevious, voPage, veDirection);
            if (oPrevious != null) SelectedPageChanging?.Invoke(this, oChanging);
            if (oChanging.Cancel || oChanging.Page == null) return;
            ShowPage(oChanging.Page);
            if (oPrevious != null) SelectedPageChanged?.Invoke(this, new WizardPageChangedEventArgs(oPrevious, oChanging.Page, veDirection));
        }

        /// <summary>
        /// Shows a page with its title, description and the buttons it allows.
        /// </summary>
        private void ShowPage(BaseWizardPage voPage)
        {
            oSelectedPage = voPage;
            foreach (BaseWizardPage oPage in Pages) oPage.Visible = oPage == voPage;
            lblTitle.Text = voPage.Text;
            lblDescription.Text = voPage is WizardPage ? ((WizardPage)voPage).DescriptionText
                : voPage is WelcomeWizardPage ? ((WelcomeWizardPage)voPage).IntroductionText : string.Empty;
            bool bLast = voPage is CompletionWizardPage || Pages.IndexOf(voPage) == Pages.Count - 1;
            btnNext.Text = bLast ? "Finish" : "Next >";
            btnNext.Enabled = voPage.AllowNext;
            btnBack.Enabled = voPage.AllowBack && Pages.IndexOf(voPage) > 0;
            btnCancel.Enabled = voPage.AllowCancel;
            Form oForm = FindForm();
            if (oForm != null && UseCancelButton) oForm.CancelButton = btnCancel;
        }

        public void BeginInit() { }
        public void EndInit() { }

        private void PlaceButtons()
        {
            int iTop = (oButtons.Height - btnNext.Height) / 2;
            btnCancel.Location = new Point(oButtons.Width - btnCancel.Width - 12, iTop);
            btnNext.Location = new Point(btnCancel.Left - btnNext.Width - 12, iTop);
            btnBack.Location = new Point(btnNext.Left - btnBack.Width - 4, iTop);
        }
    }
}
