/*
 * Supplies the WinForms controls that BrariVan forms are built from: thin subclasses of standard
 * controls, a panel and a dialog button bar that keep metadata ids, a text box with its own
 * caption label, and a tab-order component. The labeled text box implements ICaptionedControl, so
 * a metadata label sets its caption, while Text reads and writes the inner box. Each of its layout
 * properties calls PerformLayout. OnLayout then places the label and box from the current caption
 * size, label position, fixed width and error-icon padding.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BrariVan.Application.Framework.WinForms.Metadata;

namespace BrariVan.Application.Framework.WinForms
{
    public class BrariVanLabel : Label
    {
    }

    public class BrariVanButton : Button
    {
    }

    public class BrariVanLinkLabel : LinkLabel
    {
    }

    /// <summary>
    /// A panel whose child controls have metadata ids.
    /// </summary>
    public class BrariVanPanel : Panel, IMetadataHost
    {
        private readonly MetadataCollection _metadataIds = new MetadataCollection();

        [Browsable(false)]
        public MetadataCollection MetadataIds
        {
            get { return _metadataIds; }
        }

        public void ConsolidateMetadataIds()
        {
            // Hands this panel and its id collection to MetadataHelper.Consolidate, which decides
            // what changes.
            MetadataHelper.Consolidate(this, _metadataIds);
        }
    }

    public enum LabelPosition
    {
        /// <summary>
        /// Left is the first member, so it is the default position for a new labeled text box.
        /// </summary>
        Left,
        Top
    }

    /// <summary>
    /// A caption label beside (or above) an inner text box; its Text is the box's.
    /// </summary>
    public class BrariVanLabeledTextBox : UserControl, ICaptionedControl
    {
        private const int ErrorIconPadding = 20;
        private readonly Label _captionLabel = new Label();
        private readonly TextBox _textBox = new TextBox();
        private LabelPosition _labelPosition;
        /// <summary>
        /// -1 means no fixed width. Any value above 0 fixes the width of the text box, while 0 is
        /// treated like -1.
        /// </summary>
        private int _fixedControlSize = -1;
        private bool _hasPaddingForErrorIcon;

        public BrariVanLabeledTextBox()
        {
            _captionLabel.AutoSize = true;
            _captionLabel.BackColor = Color.Transparent;
            Controls.Add(_textBox);
            Controls.Add(_captionLabel);
        }

        public string Caption
        {
            get { return _captionLabel.Text; }
            set
            {
                _captionLabel.Text = value;
                // The auto-sized label can change width with its text, so the box is laid out
                // again.
                PerformLayout();
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return _textBox.Text; }
            // Text is forwarded to the inner text box, so it never returns the caption. The
            // attributes keep the property visible and saved in the designer, since UserControl
            // otherwise hides Text.
            set { _textBox.Text = value; }
        }

        [Browsable(false)]
        public TextBox TextBox
        {
            get { return _textBox; }
        }

        public char PasswordChar
        {
            get { return _textBox.PasswordChar; }
            set { _textBox.PasswordChar = value; }
        }

        public LabelPosition LabelPosition
        {
            get { return _labelPosition; }
            set
            {
                _labelPosition = value;
                PerformLayout();
            }
        }

        /// <summary>
        /// The width of the text box; -1 lets it fill the control.
        /// </summary>
        public int FixedControlSize
        {
            get { return _fixedControlSize; }
            set
            {
                _fixedControlSize = value;
                PerformLayout();
            }
        }

        public bool HasPaddingForErrorIcon
        {
            get { return _hasPaddingForErrorIcon; }
            set
            {
                _hasPaddingForErrorIcon = value;
                PerformLayout();
            }
        }

        public ErrorIconAlignment ErrorIconAlignment { get; set; }

        public string FormKey { get; set; }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // This is the right edge available to the label and box, less 20 pixels for an error
            // icon when padding is on; for example, a width of 200 with padding gives 180.
            int right = ClientSize.Width - (HasPaddingForErrorIcon ? ErrorIconPadding : 0);
            if (LabelPosition == LabelPosition.Top)
            {
                _captionLabel.Location = new Point(0, 0);
                // Top layout: the label sits at the top left, and the box starts 2 pixels below
                // it. The box fills the remaining height, but is never shorter than its own
                // height.
                int width = FixedControlSize > 0 ? FixedControlSize : right;
                _textBox.SetBounds(0, _captionLabel.Height + 2, width, Math.Max(_textBox.Height, ClientSize.Height - _captionLabel.Height - 2));
            }
            else
            {
                // Left layout, right-aligned: with right at 180 and a 50-pixel caption, no fixed
                // size gives a box 127 wide at x 53 and the label at x 0. A fixed size of 100 puts
                // the box at x 80 and the label at x 27, 3 pixels to its left. Both are centred
                // vertically.
                int width = FixedControlSize > 0 ? FixedControlSize : right - _captionLabel.Width - 3;
                _textBox.SetBounds(right - width, (ClientSize.Height - _textBox.Height) / 2, width, _textBox.Height);
                _captionLabel.Location = new Point(right - width - _captionLabel.Width - 3, (ClientSize.Height - _captionLabel.Height) / 2);
            }
        }
    }

    /// <summary>
    /// A caption above a multi-line text box.
    /// </summary>
    public class BrariVanLabeledMemo : BrariVanLabeledTextBox
    {
        public BrariVanLabeledMemo()
        {
            // Turns the inner box into a multi-line box and puts the caption on top. The
            // LabelPosition setter then lays the control out again.
            TextBox.Multiline = true;
            TextBox.ScrollBars = ScrollBars.Vertical;
            LabelPosition = LabelPosition.Top;
        }

        public bool ReadOnly
        {
            get { return TextBox.ReadOnly; }
            set { TextBox.ReadOnly = value; }
        }

        /// <summary>
        /// Whether editing marks the form dirty.
        /// </summary>
        public bool CausesDirty { get; set; }

        /// <summary>
        /// Whether the control takes the read-only state of its form.
        /// </summary>
        public bool InheritReadOnly { get; set; }
    }

    /// <summary>
    /// The Help, Cancel and OK buttons of a dialog, right-aligned.
    /// </summary>
    public class DialogButtonBar : FlowLayoutPanel, IMetadataHost
    {
        private readonly MetadataCollection _metadataIds = new MetadataCollection();
        private readonly Button _helpButton = new Button { Name = "helpButton", Text = "Help" };
        /// <summary>
        /// Has no DialogResult until CancelResult sets one.
        /// </summary>
        private readonly Button _cancelButton = new Button { Name = "cancelButton", Text = "Close" };
        private readonly Button _acceptButton = new Button { Name = "acceptButton", Text = "OK", DialogResult = DialogResult.OK };

        public DialogButtonBar()
        {
            // Right-to-left flow puts the first added control at the right, so from left to right
            // the buttons read Help, Close, OK.
            FlowDirection = FlowDirection.RightToLeft;
            Controls.Add(_acceptButton);
            Controls.Add(_cancelButton);
            Controls.Add(_helpButton);
            // Clicks go through the virtual OnHelpButtonClick, so a subclass can act before or
            // instead of raising HelpButtonClick.
            _helpButton.Click += (sender, e) => OnHelpButtonClick(e);
        }

        public event EventHandler HelpButtonClick;

        [Browsable(false)]
        public MetadataCollection MetadataIds
        {
            get { return _metadataIds; }
        }

        [Browsable(false)]
        public Button AcceptButton
        {
            get { return _acceptButton; }
        }

        [Browsable(false)]
        public Button CancelButton
        {
            get { return _cancelButton; }
        }

        public DialogResult CancelResult
        {
            get { return _cancelButton.DialogResult; }
            set { _cancelButton.DialogResult = value; }
        }

        /// <summary>
        /// Whether the bar's OK and Cancel buttons become the form's accept and cancel buttons.
        /// </summary>
        public bool FormDefaultButtons { get; set; }

        public void ConsolidateMetadataIds()
        {
            MetadataHelper.Consolidate(this, _metadataIds);
        }

        protected virtual void OnHelpButtonClick(EventArgs e)
        {
            if (HelpButtonClick != null)
            {
                HelpButtonClick(this, e);
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // The form is looked up when the bar gets a parent. FormDefaultButtons must already be
            // true at that moment, and if the parent is not yet on a form, nothing is assigned.
            Form form = FindForm();
            if (FormDefaultButtons && form != null)
            {
                form.AcceptButton = _acceptButton;
                form.CancelButton = _cancelButton;
            }
        }
    }

    /// <summary>
    /// Orders the tab indexes of the table layouts of its container's form.
    /// </summary>
    public class TableLayoutOrganizer : Component
    {
        public TableLayoutOrganizer(IContainer container)
        {
            // Registering with the container means the organizer is disposed along with it.
            container.Add(this);
        }

        public bool IsSettingTabIndexes { get; set; }
    }
}
