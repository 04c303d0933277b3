// Stand-in for the AeroWizard wizard control (not served here), with only the members that
// KeyCab's forms use: a header with the selected page's text, the page, and Back, Next (Finish on
// a finish page) and Cancel buttons. A page raises Initialize when it is entered, the first one
// when the form is shown, and Commit when Next leaves it.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AeroWizard
{
	public class WizardPageInitEventArgs : EventArgs
	{
		public WizardPageInitEventArgs(WizardPage previousPage) { PreviousPage = previousPage; }
		public WizardPage PreviousPage { get; private set; }
	}

	/// <summary>
	/// In this stub the args carry nothing, so a Commit handler cannot stop the move and NextPage
	/// always goes on; AeroWizard's WizardPageConfirmEventArgs has a Cancel property that keeps the
	/// wizard on the page.
	/// </summary>
	public class WizardPageConfirmEventArgs : EventArgs { }

	public class WizardPage : Panel
	{
		private bool allowNext = true, allowBack = true, allowCancel = true, showNext = true, showCancel = true, isFinishPage;

		public event EventHandler<WizardPageInitEventArgs> Initialize;
		public event EventHandler<WizardPageConfirmEventArgs> Commit;

		public bool AllowNext { get { return allowNext; } set { Set(ref allowNext, value); } }
		public bool AllowBack { get { return allowBack; } set { Set(ref allowBack, value); } }
		public bool AllowCancel { get { return allowCancel; } set { Set(ref allowCancel, value); } }
		public bool ShowNext { get { return showNext; } set { Set(ref showNext, value); } }
		public bool ShowCancel { get { return showCancel; } set { Set(ref showCancel, value); } }
		public bool IsFinishPage { get { return isFinishPage; } set { Set(ref isFinishPage, value); } }
		public WizardPage NextPage { get; set; }
		public string HelpText { get; set; }

		[Browsable(true)]
		public override string Text { get { return base.Text; } set { base.Text = value; Changed(); } }

		private void Set(ref bool field, bool value)
		{
			field = value;
			Changed();
		}

		private void Changed()
		{
			(Parent?.Parent as WizardControl)?.UpdateButtons();
		}

		internal void OnInitialize(WizardPage previousPage) { Initialize?.Invoke(this, new WizardPageInitEventArgs(previousPage)); }
		internal void OnCommit() { Commit?.Invoke(this, new WizardPageConfirmEventArgs()); }
	}

	public class WizardPageCollection : Collection<WizardPage>
	{
		private readonly Panel body;
		internal WizardPageCollection(Panel body) { this.body = body; }

		protected override void InsertItem(int index, WizardPage page)
		{
			base.InsertItem(index, page);
			page.Dock = DockStyle.Fill;
			page.Visible = false;
			body.Controls.Add(page);
		}
	}

	public class WizardControl : Control, ISupportInitialize
	{
		private readonly Label header = new Label { Dock = DockStyle.Top, Height = 44, Padding = new Padding(12, 12, 0, 0) };
		private readonly Panel body = new Panel { Dock = DockStyle.Fill, Padding = new Padding(12, 0, 12, 0) };
		private readonly Button back = new Button { Text = "Back" }, next = new Button(), cancel = new Button();
		private readonly Stack<WizardPage> history = new Stack<WizardPage>();
		private string nextButtonText = "Next", cancelButtonText = "Cancel";

		public WizardControl()
		{
			header.Font = new Font(Font.FontFamily, 12f);
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 42, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(6) };
			buttons.Controls.AddRange(new Control[] { cancel, next, back });
			Controls.AddRange(new Control[] { body, buttons, header });
			Pages = new WizardPageCollection(body);
			back.Click += (s, e) => Select(history.Pop(), SelectedPage);
			next.Click += (s, e) => NextPage();
			cancel.Click += (s, e) => Cancel();
		}

		public event CancelEventHandler Cancelling;

		public WizardPageCollection Pages { get; private set; }
		public WizardPage SelectedPage { get; private set; }
		public string NextButtonText { get { return nextButtonText; } set { nextButtonText = value; UpdateButtons(); } }
		public string CancelButtonText { get { return cancelButtonText; } set { cancelButtonText = value; UpdateButtons(); } }

		public void BeginInit() { }
		public void EndInit() { }

		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			if (SelectedPage == null && Pages.Count > 0)
				Select(Pages[0], null);
		}

		/// <summary>Commits the page and moves to its NextPage, else the one after it; Finish on a finish page.</summary>
		public void NextPage()
		{
			NextPage(null, false);
		}

		/// <summary>Moves to the given page (null: the next one), committing the current page first unless skipCommit.</summary>
		public void NextPage(WizardPage page, bool skipCommit)
		{
			var current = SelectedPage;
			if (current == null || page == current)
				return;
			if (!skipCommit)
				current.OnCommit();
			page = page ?? (current.IsFinishPage ? null : current.NextPage ?? Pages.ElementAtOrDefault(Pages.IndexOf(current) + 1));
			if (page == null)
			{
				Close(DialogResult.OK);
				return;
			}
			history.Push(current);
			Select(page, current);
		}

		private void Select(WizardPage page, WizardPage previousPage)
		{
			if (SelectedPage != null)
				SelectedPage.Visible = false;
			SelectedPage = page;
			page.Visible = true;
			UpdateButtons();
			page.OnInitialize(previousPage);
		}

		private void Cancel()
		{
			var e = new CancelEventArgs();
			Cancelling?.Invoke(this, e);
			if (!e.Cancel)
				Close(DialogResult.Cancel);
		}

		private void Close(DialogResult result)
		{
			var form = FindForm();
			form.DialogResult = result;
			form.Close();
		}

		internal void UpdateButtons()
		{
			var page = SelectedPage;
			if (page == null)
				return;
			header.Text = page.Text;
			back.Enabled = page.AllowBack && history.Count > 0;
			next.Visible = page.ShowNext;
			next.Enabled = page.AllowNext;
			// The Finish text is fixed in this stub, unlike AeroWizard, which takes it from the
			// control's FinishButtonText property.
			next.Text = page.IsFinishPage ? "Finish" : nextButtonText;
			cancel.Visible = page.ShowCancel;
			cancel.Enabled = page.AllowCancel;
			cancel.Text = cancelButtonText;
		}
	}
}
