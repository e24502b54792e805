// Stand-in for the Qios DevSuite controls, built on Windows Forms from the program's callers.
// Only the members the program uses exist; properties that only set looks just keep their value.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Qios.DevSuite.Components
{
	public enum QAppearanceType { Metal3D }

	public enum QColorStyle { Solid }

	public struct QPadding
	{
		private readonly int left, top, right, bottom;

		public QPadding(int left, int top, int right, int bottom)
		{
			this.left = left;
			this.top = top;
			this.right = right;
			this.bottom = bottom;
		}
	}

	public class QAppearance
	{
		public bool ShowBorders { get; set; } = true;
	}

	public class QBevelAppearance
	{
		public QColorStyle BackgroundStyle { get; set; }
	}

	public class QMainMenuConfiguration
	{
		public bool CanClose { get; set; }
		public bool CanCustomize { get; set; }
		public bool CanFloat { get; set; }
		public bool CanMove { get; set; }
		public bool InheritWindowsSettings { get; set; }
		public int RoundedBevelCornerSize { get; set; }
	}

	public class QContextMenuConfiguration
	{
		public bool AnimateMenu { get; set; } = true;
		public bool InheritWindowsSettings { get; set; }
	}

	public delegate void QMenuEventHandler(object sender, QMenuEventArgs e);

	public class QMenuEventArgs : EventArgs
	{
		public QMenuEventArgs(QMenuItem menuItem, bool expanded)
		{
			MenuItem = menuItem;
			Expanded = expanded;
		}

		public QMenuItem MenuItem { get; }
		public bool Expanded { get; }
	}

	public class QMenuItem
	{
		public QMenuItem() { }

		public QMenuItem(string title, string toolTip)
		{
			Title = title;
			ToolTip = toolTip;
		}

		public QMenuItem(bool isSeparator)
		{
			IsSeparator = isSeparator;
		}

		public string Title { get; set; }
		public string ToolTip { get; set; }
		public Icon Icon { get; set; }
		public Color IconColorToReplace { get; set; }
		public bool IsSeparator { get; set; }
		public Shortcut Shortcut { get; set; }
		public List<QMenuItem> MenuItems { get; } = new List<QMenuItem>();

		// Builds a menu entry (with its sub-entries); choosing a leaf entry calls activated.
		internal ToolStripItem CreateMenuEntry(Action<QMenuItem> activated)
		{
			if (IsSeparator)
				return new ToolStripSeparator();

			ToolStripMenuItem entry = new ToolStripMenuItem(Title);
			entry.ToolTipText = ToolTip;
			if (Icon != null)
				entry.Image = Icon.ToBitmap();
			if (Shortcut != Shortcut.None)
				entry.ShortcutKeys = (Keys)Shortcut;
			foreach (QMenuItem child in MenuItems)
				entry.DropDownItems.Add(child.CreateMenuEntry(activated));
			if (MenuItems.Count == 0)
				entry.Click += delegate { activated(this); };
			return entry;
		}
	}

	public class QToolItem : QMenuItem
	{
	}

	public class QMainMenu : MenuStrip, ISupportInitialize
	{
		private Form form;

		public QAppearance Appearance { get; } = new QAppearance();
		public QBevelAppearance BevelAppearance { get; } = new QBevelAppearance();
		public QMainMenuConfiguration Configuration { get; } = new QMainMenuConfiguration();
		public Guid PersistGuid { get; set; }
		public List<QMenuItem> MenuItems { get; } = new List<QMenuItem>();

		public event QMenuEventHandler MenuItemActivated;

		public Form Form
		{
			get { return form; }
			set
			{
				form = value;
				if (form != null)
					form.MainMenuStrip = this;
			}
		}

		public void BeginInit()
		{
		}

		// The designer sets the items' properties after adding them, so the entries are built here.
		public void EndInit()
		{
			Items.Clear();
			foreach (QMenuItem item in MenuItems)
				Items.Add(item.CreateMenuEntry(OnMenuItemActivated));
		}

		private void OnMenuItemActivated(QMenuItem item)
		{
			MenuItemActivated?.Invoke(this, new QMenuEventArgs(item, false));
		}
	}

	public class QToolBar : ToolStrip
	{
		private bool built;

		public Guid PersistGuid { get; set; }
		public List<QMenuItem> ToolItems { get; } = new List<QMenuItem>();

		public event QMenuEventHandler MenuItemActivated;

		// The designer sets the items' properties after adding them, so the buttons are built here.
		protected override void OnCreateControl()
		{
			if (!built)
			{
				built = true;
				foreach (QMenuItem item in ToolItems)
					Items.Add(CreateToolEntry(item));
			}
			base.OnCreateControl();
		}

		private ToolStripItem CreateToolEntry(QMenuItem item)
		{
			if (item.IsSeparator)
				return new ToolStripSeparator();

			Image image = item.Icon != null ? item.Icon.ToBitmap() : null;
			if (item.MenuItems.Count == 0)
			{
				ToolStripButton button = new ToolStripButton(item.Title, image);
				button.ToolTipText = item.ToolTip;
				button.Click += delegate { OnMenuItemActivated(item); };
				return button;
			}

			ToolStripSplitButton split = new ToolStripSplitButton(item.Title, image);
			split.ToolTipText = item.ToolTip;
			split.ButtonClick += delegate { OnMenuItemActivated(item); };
			foreach (QMenuItem child in item.MenuItems)
				split.DropDownItems.Add(child.CreateMenuEntry(OnMenuItemActivated));
			return split;
		}

		private void OnMenuItemActivated(QMenuItem item)
		{
			MenuItemActivated?.Invoke(this, new QMenuEventArgs(item, false));
		}
	}

	public class QContextMenu
	{
		public QContextMenuConfiguration Configuration { get; } = new QContextMenuConfiguration();
		public bool SuppressDefaultContextMenu { get; set; }
		public List<QMenuItem> MenuItems { get; } = new List<QMenuItem>();

		public event QMenuEventHandler MenuItemActivated;

		// A right click on the control pops the menu up.
		public void AddListener(Control control)
		{
			ContextMenuStrip strip = new ContextMenuStrip();
			foreach (QMenuItem item in MenuItems)
				strip.Items.Add(item.CreateMenuEntry(OnMenuItemActivated));
			control.ContextMenuStrip = strip;
		}

		private void OnMenuItemActivated(QMenuItem item)
		{
			MenuItemActivated?.Invoke(this, new QMenuEventArgs(item, false));
		}
	}

	public class QStatusBar : StatusStrip
	{
		public QStatusBar()
		{
			Panels = new QStatusBarPanelCollection(this);
			ShowItemToolTips = true;
		}

		public QStatusBarPanelCollection Panels { get; }
		public int TextVerticalMargin { get; set; }
	}

	public class QStatusBarPanelCollection : Collection<QStatusBarPanel>
	{
		private readonly QStatusBar owner;

		internal QStatusBarPanelCollection(QStatusBar owner)
		{
			this.owner = owner;
		}

		public void AddRange(QStatusBarPanel[] panels)
		{
			foreach (QStatusBarPanel panel in panels)
				Add(panel);
		}

		protected override void InsertItem(int index, QStatusBarPanel item)
		{
			base.InsertItem(index, item);
			owner.Items.Insert(index, item.Label);
		}
	}

	// Each panel owns a status label and writes its properties through to it.
	public class QStatusBarPanel
	{
		private StatusBarPanelAutoSize autoSize = StatusBarPanelAutoSize.None;
		private int requestedWidth = 100;
		private StringAlignment alignment = StringAlignment.Near;

		internal ToolStripStatusLabel Label { get; } = new ToolStripStatusLabel();

		public QAppearance CustomAppearance { get; } = new QAppearance();
		public QAppearanceType AppearanceType { get; set; }
		public QPadding Padding { get; set; }

		public QStatusBarPanel()
		{
			Label.TextAlign = ContentAlignment.MiddleLeft;
			ApplySize();
		}

		// The program's scheduler sets the text from a worker thread.
		public string Text
		{
			get { return Label.Text; }
			set
			{
				ToolStrip strip = Label.Owner;
				if (strip != null && strip.IsHandleCreated && strip.InvokeRequired)
					strip.BeginInvoke((MethodInvoker)delegate { Label.Text = value; });
				else
					Label.Text = value;
			}
		}

		public string ToolTipText
		{
			get { return Label.ToolTipText; }
			set { Label.ToolTipText = value; }
		}

		public StringAlignment Alignment
		{
			get { return alignment; }
			set
			{
				alignment = value;
				Label.TextAlign = value == StringAlignment.Far ? ContentAlignment.MiddleRight
					: value == StringAlignment.Center ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft;
			}
		}

		// Spring stretches the panel, Contents fits the text, None keeps RequestedWidth.
		public StatusBarPanelAutoSize AutoSize
		{
			get { return autoSize; }
			set { autoSize = value; ApplySize(); }
		}

		public int RequestedWidth
		{
			get { return requestedWidth; }
			set { requestedWidth = value; ApplySize(); }
		}

		private void ApplySize()
		{
			Label.Spring = autoSize == StatusBarPanelAutoSize.Spring;
			Label.AutoSize = autoSize != StatusBarPanelAutoSize.None;
			if (autoSize == StatusBarPanelAutoSize.None)
				Label.Width = requestedWidth;
		}
	}

	public class QPanel : Panel
	{
		public QAppearance Appearance { get; } = new QAppearance();
	}

	public class QDockBar : Panel
	{
		public Guid PersistGuid { get; set; }
	}

	public class QColorSchemeColor
	{
		public void SetColor(string scheme, Color color, bool fireChangeEvent)
		{
		}
	}

	public class QColorScheme
	{
		public QColorSchemeColor DockingWindowBackground1 { get; } = new QColorSchemeColor();
	}

	// A panel with a caption painted at the top; child controls sit below it.
	public class QDockingWindow : Panel
	{
		private const int CaptionHeight = 20;
		private Icon icon;
		private Font localFont;

		public QDockingWindow()
		{
			Padding = new Padding(0, CaptionHeight, 0, 0);
			ResizeRedraw = true;
		}

		public Form Owner { get; set; }
		public bool CanClose { get; set; } = true;
		public QColorScheme ColorScheme { get; } = new QColorScheme();
		public int SlidingTime { get; set; }

		public Icon Icon
		{
			get { return icon; }
			set { icon = value; Invalidate(); }
		}

		public Font LocalFont
		{
			get { return localFont; }
			set { localFont = value; Invalidate(); }
		}

		// Fills the dock bar, widened to this window's width.
		public void DockWindow(QDockBar dockBar)
		{
			dockBar.Width = Width;
			Dock = DockStyle.Fill;
			dockBar.Controls.Add(this);
		}

		public void SlideWindow(bool slideIn, bool animate)
		{
			Show();
			BringToFront();
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rectangle caption = new Rectangle(0, 0, Width, CaptionHeight);
			e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, caption);
			int x = 2;
			if (icon != null)
			{
				e.Graphics.DrawIcon(icon, new Rectangle(x, 2, 16, 16));
				x += 20;
			}
			Rectangle text = new Rectangle(x, 0, Width - x, CaptionHeight);
			TextRenderer.DrawText(e.Graphics, Text, localFont ?? Font, text, SystemColors.ActiveCaptionText,
				TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
		}
	}
}
