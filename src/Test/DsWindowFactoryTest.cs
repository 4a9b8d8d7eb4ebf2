/*
 * A one-column panel with a title box and a Create button that asks the controller's window
 * manager to add a dummy window under the typed title, which starts as WorkingView. It implements
 * the window event interface with mostly empty handlers: OnKeyDown always returns false, and only
 * the size and erase events act.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace torneTec.ConfigurationDesk.ConfigurationManagerViews.Test
{
	[ComVisible(false)]
	public class DsWindowFactoryTest : TableLayoutPanel, IDsWindowEvents
	{
		private Button createButton;
		private Label titleLabel;
		private TextBox titleTextBox;
		private DsConfigurationController myController;
		public DsWindowFactoryTest(DsConfigurationController myController)
		{
			this.myController = myController;
			InitializeComponent();
			// Subscribed after InitializeComponent, because the button exists only once that has
			// run.
			CreateButton.Click += this.CreateButton_Click;
		}

		private void InitializeComponent()
		{
			createButton = new Button();
			titleLabel = new Label();
			titleTextBox = new TextBox();
			this.SuspendLayout();
			//
			// window test
			//
			this.Bounds = new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), new System.Drawing.Size(250, 500));
			this.Dock = DockStyle.Fill;
			this.BorderStyle = BorderStyle.None;
			this.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
			this.ColumnCount = 1;
			this.RowCount = 3;
			this.TabIndex = 0;

			//
			// createButton
			//
			this.createButton.Text = "Create";
			createButton.Dock = System.Windows.Forms.DockStyle.None;
			createButton.TabIndex = 1;
			createButton.Bounds = new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), new System.Drawing.Size(80, 25));
			createButton.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			//TitleLabel
			//
			this.titleLabel.Text = "Enter Window Title:";
			titleLabel.Dock = System.Windows.Forms.DockStyle.None;
			titleLabel.TabIndex = 2;
            titleLabel.Bounds = new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), new System.Drawing.Size(200, 15));
			titleLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			//TitleTextBox
			//
			titleTextBox.Text = "WorkingView";
			titleTextBox.Dock = DockStyle.None;
			titleTextBox.TabIndex = 3;
            titleTextBox.Bounds = new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), new System.Drawing.Size(200, 50));
			titleTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			Controls.Add(this.TitleLabel);
			Controls.Add(this.TitleTextBox);
			Controls.Add(this.CreateButton);
			this.ResumeLayout();
		}

		public DsConfigurationController Controller
		{
			get { return this.myController; }
		}

		public Button CreateButton
		{
			get { return this.createButton; }
		}

		public Label TitleLabel
		{
			get { return this.titleLabel; }
		}

		public TextBox TitleTextBox
		{
			get { return this.titleTextBox; }
		}

		public void OnSizeChanged(Int32 left, Int32 top, Int32 right, Int32 bottom)
		{
			// The size is right minus left by bottom minus top; the position itself is not
			// applied.
			this.Size = new System.Drawing.Size(right - left, bottom - top);
		}

		public void OnEraseBackground(Int32 left, Int32 top, Int32 right, Int32 bottom)
		{
			System.Drawing.Rectangle invalidRect = new System.Drawing.Rectangle(left, top, right - left, bottom - top);
            this.Invalidate(invalidRect, true);
		}

		public void SetFocus()
		{
		}

		public void OnDestroy()
		{
		}

		public bool OnKeyDown(int key)
		{
			return false;
		}

		public void Serialize()
		{
		}

		public void DeSerialize()
		{
		}

		public void CreateButton_Click(Object sender, EventArgs e)
		{
			try
			{
				Controller.WindowManager.AddDummyWindow(TitleTextBox.Text);
			}
			catch (Exception ex)
			{
				// Any exception from the window manager is caught here and submitted as an
				// ExceptionError carrying its message text, so it does not escape the click
				// handler.
				Controller.messageWrapper.Submit(new Messages.ExceptionError(ex.Message));
			}
		}
	
	}
}
