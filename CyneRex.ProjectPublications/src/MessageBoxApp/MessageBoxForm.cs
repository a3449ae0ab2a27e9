/*
 * Builds a fixed-size, always-on-top dialog that shows a caption, body text and a single button
 * over a gradient background, and closes when the button is clicked. The constructor runs startup
 * hooks and then InitializeComponent, which creates the nested gradient panel, docks it to fill
 * the form and places the two labels and the button inside it. The public properties read and
 * write the labels' text and the panel's two gradient colors through static helpers that cast
 * their object arguments to the expected control type. The panel keeps its colors and drawing
 * flags in fields, and each setter invalidates it, so the next OnPaint redraws the whole client
 * area with a LinearGradientBrush built from those fields.
 */
namespace MessageBoxApp
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using System.Runtime.CompilerServices;

	//Form Module
	internal partial class MessageBoxForm : Form
	{
		/// <summary>
		/// Disposed by Dispose only when it has been assigned.
		/// </summary>
		private Container components;
		/// <summary>
		/// Docked to fill the form and parent of both labels and the button, so every other control
		/// draws on top of its gradient.
		/// </summary>
		private MessageBoxForm.GradientPanel panel1;
		private Button button1;
		private Label label1;
		private Label label2;

		/// <summary>
		/// Reads and writes label1, the bold caption line; MessageBoxCaption targets the same
		/// label, so a change through either property shows in both.
		/// </summary>
		public string Snag_Caption
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.label1.Text; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { MessageBoxForm.SetControlText(this.label1, value); }
		}

		public string MessageBoxCaption
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)MessageBoxForm.GetControlText(this.label1); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.label1.Text = value; }
		}

		/// <summary>
		/// Reads and writes label2, the body text; MessageBoxText wraps the same label.
		/// </summary>
		public string Snag_Text
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)MessageBoxForm.GetControlText(this.label2); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { MessageBoxForm.SetControlText(this.label2, value); }
		}

		public string MessageBoxText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return (string)MessageBoxForm.GetControlText(this.label2); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { this.label2.Text = value; }
		}

		/// <summary>
		/// Shares panel1's start color with MessageBoxGradientBegin; setting it repaints the panel
		/// because SetStartColor invalidates it.
		/// </summary>
		public Color Gradient_Begin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.panel1.GetStartColor(); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { MessageBoxForm.SetGradientStart(this.panel1, value); }
		}

		public Color MessageBoxGradientBegin
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return MessageBoxForm.GetGradientStart(this.panel1); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { MessageBoxForm.SetGradientStart(this.panel1, value); }
		}

		public Color MessageBoxGradientEnd
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return MessageBoxForm.GetGradientFinish(this.panel1); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { MessageBoxForm.SetGradientFinish(this.panel1, value); }
		}

		/// <summary>
		/// Shares panel1's end color with MessageBoxGradientEnd; the setter invalidates the panel
		/// just as the start-color setter does.
		/// </summary>
		public Color Gradient_End
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return this.panel1.GetEndColor(); }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { MessageBoxForm.SetGradientFinish(this.panel1, value); }
		}

		//Constructor
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MessageBoxForm()
		{
			// The startup hooks run before InitializeComponent, and the wrapper properties
			// dereference label1, label2 and panel1, which exist only after that call, so they are
			// usable only once construction has finished.
			MessageBoxForm.PrepareRuntime();
			Eu2kHoc6tudpZbrFIMM(this);
			this.InitializeComponent();
		}

		//Dispose method
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// The disposing flag is true only on an explicit Dispose call, so the owned components
			// are released there and left alone when the runtime finalizes the object.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		//InitializeComponent method, only used for WinForms
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			this.panel1 = new MessageBoxForm.GradientPanel();
			this.label2 = new Label();
			this.label1 = new Label();
			this.button1 = new Button();
			MessageBoxForm.SuspendControlLayout(this.panel1);
			MessageBoxForm.SuspendFormLayout(this);
			MessageBoxForm.SetGradientStart(this.panel1, MessageBoxForm.GetWhiteColor());
			MessageBoxForm.AddControl(MessageBoxForm.GetControls(this.panel1), this.label2);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.button1);
			this.panel1.SetRaised(false);
			MessageBoxForm.SetPanelFlag(this.panel1, true);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.SetEndColor(MessageBoxForm.FromRgb(157, 211, 252));
			this.panel1.SetUseShadow(true);
			this.panel1.SetReversed(true);
			MessageBoxForm.SetLocation(this.panel1, new Point(0, 0));
			this.panel1.Name = (string)MessageBoxForm.GetResourceString(14042);
			MessageBoxForm.SetPanelHighlight(this.panel1, false);
			this.panel1.Size = new Size(282, 154);
			this.panel1.TabIndex = 0;
			this.label2.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.label2.BackColor = MessageBoxForm.GetTransparentColor();
			this.label2.Location = new Point(8, 32);
			this.label2.Name = (string)MessageBoxForm.GetResourceString(14058);
			this.label2.Size = new Size(268, 88);
			this.label2.TabIndex = 2;
			this.label2.Text = (string)MessageBoxForm.GetResourceString(14074);
			this.label1.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.label1.BackColor = Color.Transparent;
			MessageBoxForm.SetFont(this.label1, new Font((string)MessageBoxForm.GetResourceString(14240), 8.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)0));
			this.label1.Location = new Point(0, 8);
			this.label1.Name = (string)MessageBoxForm.GetResourceString(14284);
			MessageBoxForm.SetSize(this.label1, new Size(280, 16));
			this.label1.TabIndex = 1;
			MessageBoxForm.SetControlText(this.label1, MessageBoxForm.GetResourceString(14300));
			MessageBoxForm.SetTextAlign(this.label1, ContentAlignment.TopCenter);
			MessageBoxForm.SetAnchor(this.button1, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right);
			this.button1.BackColor = SystemColors.Control;
			MessageBoxForm.SetLocation(this.button1, new Point(200, 127));
			MessageBoxForm.SetControlName(this.button1, MessageBoxForm.GetResourceString(14346));
			this.button1.Size = new Size(75, 20);
			MessageBoxForm.SetTabIndex(this.button1, 0);
			this.button1.Text = (string)MessageBoxForm.GetResourceString(14364);
			this.button1.UseVisualStyleBackColor = false;
			MessageBoxForm.AddClickHandler(this.button1, new EventHandler(this.button1_Click));
			this.AutoScaleBaseSize = new Size(5, 13);
			this.ClientSize = new Size(282, 154);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.Name = (string)MessageBoxForm.GetResourceString(14372);
			MessageBoxForm.SetShowIcon(this, false);
			MessageBoxForm.SetStartPosition(this, FormStartPosition.CenterScreen);
			this.TopMost = true;
			this.panel1.ResumeLayout(false);
			MessageBoxForm.ResumeFormLayout(this, false);
		}

		//Button Click event
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void button1_Click(object sender, EventArgs e)
		{
			// Clicking the button is the form's only built-in way to close itself.
			MessageBoxForm.CloseForm(this);
		}

		//StaticCtor
		[MethodImpl(MethodImplOptions.NoInlining)]
		static MessageBoxForm()
		{
			// Runs once, before the first instance is created or any static member is used.
			MessageBoxForm.InitializeStatics();
		}

		/// <summary>
		/// Each helper takes object and casts it, so passing the wrong kind of control throws
		/// InvalidCastException at the cast rather than failing silently.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlText(object control, object text)
		{
			((Control)control).Text = (string)text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetControlText(object control)
		{
			return ((Control)control).Text;
		}

		/// <summary>
		/// The start color reaches the panel through SetStartColor, which stores the value and
		/// invalidates the panel.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetGradientStart(object panel, Color color)
		{
			((MessageBoxForm.GradientPanel)panel).SetStartColor(color);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetGradientStart(object panel)
		{
			return ((MessageBoxForm.GradientPanel)panel).GetStartColor();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetGradientFinish(object panel)
		{
			return ((MessageBoxForm.GradientPanel)panel).GetEndColor();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetGradientFinish(object panel, Color color)
		{
			((MessageBoxForm.GradientPanel)panel).SetEndColor(color);
		}

		/// <summary>
		/// Called first in the constructor, ahead of any control creation.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void PrepareRuntime()
		{
			Startup.StartupLoader.NoOperation();
		}

		/// <summary>
		/// Paired with ResumeControlLayout, or with a direct ResumeLayout call; layout stays
		/// suspended until the matching resume.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SuspendControlLayout(object control)
		{
			((Control)control).SuspendLayout();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SuspendFormLayout(object control)
		{
			((Control)control).SuspendLayout();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetWhiteColor()
		{
			return Color.White;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetControls(object control)
		{
			return ((Control)control).Controls;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddControl(object collection, object control)
		{
			((Control.ControlCollection)collection).Add((Control)control);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPanelFlag(object panel, bool value)
		{
			((MessageBoxForm.GradientPanel)panel).SetDiagonal(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDock(object control, DockStyle dock)
		{
			((Control)control).Dock = dock;
		}

		/// <summary>
		/// Color.FromArgb with three arguments yields an opaque color and throws ArgumentException
		/// if any component lies outside 0 to 255.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color FromRgb(int red, int green, int blue)
		{
			return Color.FromArgb(red, green, blue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetLocation(object control, Point location)
		{
			((Control)control).Location = location;
		}

		/// <summary>
		/// Looks up a string by numeric id and returns it as object; callers cast it to string for
		/// control names, text and the font family.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetResourceString(int id)
		{
			return Resources2.StringTable.sud7a2Kss(id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPanelHighlight(object panel, bool value)
		{
			((MessageBoxForm.GradientPanel)panel).SetHighlighted(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSize(object control, Size size)
		{
			((Control)control).Size = size;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetTransparentColor()
		{
			return Color.Transparent;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTabIndex(object control, int index)
		{
			((Control)control).TabIndex = index;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetAnchor(object control, AnchorStyles anchor)
		{
			((Control)control).Anchor = anchor;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetBackColor(object control, Color color)
		{
			((Control)control).BackColor = color;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFont(object control, object font)
		{
			((Control)control).Font = (Font)font;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTextAlign(object label, ContentAlignment alignment)
		{
			((Label)label).TextAlign = alignment;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetControlColor()
		{
			return SystemColors.Control;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlName(object control, object name)
		{
			((Control)control).Name = (string)name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetUseVisualStyleBackColor(object button, bool value)
		{
			((ButtonBase)button).UseVisualStyleBackColor = value;
		}

		/// <summary>
		/// Adds to the Click event rather than replacing it, so registering the same handler twice
		/// runs it twice.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddClickHandler(object control, object handler)
		{
			((Control)control).Click += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetAutoScaleBaseSize(object form, Size size)
		{
			((Form)form).AutoScaleBaseSize = size;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetClientSize(object form, Size size)
		{
			((Form)form).ClientSize = size;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetChildControls(object control)
		{
			return ((Control)control).Controls;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetShowIcon(object form, bool value)
		{
			((Form)form).ShowIcon = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetStartPosition(object form, FormStartPosition position)
		{
			((Form)form).StartPosition = position;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTopMost(object form, bool value)
		{
			((Form)form).TopMost = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeControlLayout(object control, bool performLayout)
		{
			((Control)control).ResumeLayout(performLayout);
		}

		/// <summary>
		/// Resuming with false releases the suspension without forcing an immediate layout pass.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeFormLayout(object control, bool performLayout)
		{
			((Control)control).ResumeLayout(performLayout);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseForm(object form)
		{
			((Form)form).Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeStatics()
		{
			AppBootstrap.Initializer.kLjw4iIsCLsZtxc4lksN0j();
		}

		//Class for target panel
		internal partial class GradientPanel : Panel
		{
			/// <summary>
			/// Start and end colors feed the brush, and the five flags choose direction, color
			/// order and blend in OnPaint.
			/// </summary>
			private Color startColor;
			private Color endColor;
			private bool useShadow;
			private bool reversed;
			private bool raised;
			private bool diagonal;
			private bool highlighted;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Color GetStartColor()
			{
				return this.startColor;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetStartColor(Color value)
			{
				// Invalidate queues a repaint, so the new color appears at the next paint rather
				// than at once.
				this.startColor = value;
				this.Invalidate();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool GetHighlighted()
			{
				return this.highlighted;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetHighlighted(bool value)
			{
				this.highlighted = value;
				GradientPanel.InvalidateControl(this);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool GetUseShadow()
			{
				return this.useShadow;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetUseShadow(bool value)
			{
				this.useShadow = value;
				this.Invalidate();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool GetRaised()
			{
				return this.raised;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetRaised(bool value)
			{
				this.raised = value;
				GradientPanel.InvalidateControl(this);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool GetDiagonal()
			{
				return this.diagonal;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetDiagonal(bool value)
			{
				this.diagonal = value;
				this.Invalidate();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool GetReversed()
			{
				return this.reversed;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetReversed(bool value)
			{
				this.reversed = value;
				this.Invalidate();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Color GetEndColor()
			{
				return this.endColor;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void SetEndColor(Color value)
			{
				this.endColor = value;
				this.Invalidate();
			}

			//Constructor
			[MethodImpl(MethodImplOptions.NoInlining)]
			public GradientPanel()
			{
				// The startup hook runs before any style or field is set.
				GradientPanel.PrepareHost();
				ndYRueSoOMxjSQaVrp8(this);
				// The gradient is stretched over the panel's full size, so a resize must repaint
				// everything, not only the newly exposed strip.
				GradientPanel.SetControlStyle(this, ControlStyles.ResizeRedraw, true);
				// Double buffering together with AllPaintingInWmPaint and UserPaint keeps the
				// panel's own OnPaint as the only painting and reduces flicker while the gradient
				// is drawn.
				GradientPanel.SetControlStyle(this, ControlStyles.DoubleBuffer, true);
				GradientPanel.SetControlStyle(this, ControlStyles.AllPaintingInWmPaint, true);
				this.SetStyle(ControlStyles.UserPaint, true);
				GradientPanel.SetControlStyle(this, ControlStyles.ContainerControl, true);
				// These defaults apply to any new panel; the form's InitializeComponent then sets
				// white as the start color, (157, 211, 252) as the end color, raised false and
				// diagonal true.
				this.startColor = GradientPanel.GetActiveCaptionColor();
				this.endColor = SystemColors.Control;
				this.useShadow = true;
				this.reversed = true;
				this.raised = false;
				this.highlighted = false;
				this.diagonal = true;
			}

			//OnPaint method
			[MethodImpl(MethodImplOptions.NoInlining)]
			protected override void OnPaint(PaintEventArgs e)
			{
				//Gradient mode
				LinearGradientMode mode;

				Color fromColor = this.startColor, toColor = this.endColor;

				// The shadow flag chooses the axis: true gives a left-to-right gradient, false a
				// top-to-bottom one.
				if (this.useShadow)
				{
					mode = LinearGradientMode.Horizontal;
				}
				else
				{
					mode = LinearGradientMode.Vertical;
				}

				// Without the reversed flag the two colors swap, so the end color is drawn where
				// the start color would be.
				if (!this.reversed)
				{
					fromColor = this.endColor;
					toColor = this.startColor;
				}

				// Raised overrides the axis chosen above; diagonal picks ForwardDiagonal,
				// otherwise BackwardDiagonal. With the form's settings (shadow on, reversed on,
				// raised off) the panel paints horizontally from white on the left to light blue
				// on the right.
				if (this.raised)
				{
					mode = this.diagonal ? LinearGradientMode.ForwardDiagonal : LinearGradientMode.BackwardDiagonal;
				}

				// A zero or negative width or height ends painting early, since
				// LinearGradientBrush throws ArgumentException for an empty rectangle, which can
				// happen while a window is minimized.
				if (GradientPanel.GetControlWidth(this) <= 0 || GradientPanel.GetControlHeight(this) <= 0)
				{
					return;
				}

				// The rectangle starts at the panel's own origin, so the gradient covers the whole
				// client area; for the form's 282 by 154 panel it spans exactly that size.
				Rectangle bounds = new Rectangle(0, 0, GradientPanel.GetControlWidth(this), GradientPanel.GetControlHeight(this));

				// The brush holds native GDI+ resources, so the using block releases it after each
				// paint.
				using (LinearGradientBrush brush = new LinearGradientBrush(bounds, fromColor, toColor, mode))
				{
					if (this.highlighted)
					{
						// A bell-shaped blend puts the end color at 70% of the way along the
						// gradient and fades back toward the start color at both ends, instead of
						// a straight linear ramp.
						GradientPanel.SetBlendShape(brush, 0.7f);
					}
					// Fills with the brush built above, covering any background drawn beneath the
					// child controls.
					GradientPanel.FillRectangle2(GradientPanel.GetGraphics(e), brush, bounds);
				}
			}

			//StaticCtor
			[MethodImpl(MethodImplOptions.NoInlining)]
			static GradientPanel()
			{
				// Runs once, before the first panel is created.
				GradientPanel.InitializePanelStatics();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void InvalidateControl(object control)
			{
				((Control)control).Invalidate();
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void PrepareHost()
			{
				Startup.StartupLoader.NoOperation();
			}

			/// <summary>
			/// SetStyle is protected on Control, so this helper casts to GradientPanel, where the
			/// call is reachable from within the nested class.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetControlStyle(object control, ControlStyles style, bool value)
			{
				((GradientPanel)control).SetStyle(style, value);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static Color GetActiveCaptionColor()
			{
				return SystemColors.ActiveCaption;
			}

			/// <summary>
			/// Read twice in OnPaint, once for the size check and once for the rectangle, with no
			/// paint step in between to change the size.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetControlWidth(object control)
			{
				return ((Control)control).Width;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static int GetControlHeight(object control)
			{
				return ((Control)control).Height;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetGraphics(object args)
			{
				return ((PaintEventArgs)args).Graphics;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void FillRectangle2(object graphics, object brush, Rectangle rectangle)
			{
				((Graphics)graphics).FillRectangle((Brush)brush, rectangle);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void SetBlendShape(object brush, float focus)
			{
				((LinearGradientBrush)brush).SetSigmaBellShape(focus);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void InitializePanelStatics()
			{
				AppBootstrap.Initializer.kLjw4iIsCLsZtxc4lksN0j();
			}
		}
	}
}
