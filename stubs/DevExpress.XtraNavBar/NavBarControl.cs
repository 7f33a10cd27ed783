// Stand-in for DevExpress' XtraNavBar control (not served by any package registry): a small working WinForms
// control with only the members the BrariVan! client calls.

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraNavBar.ViewInfo;

namespace DevExpress.XtraNavBar
{
    /// <summary>Handles <see cref="NavBarControl.ActiveGroupChanged"/>.</summary>
    public delegate void NavBarGroupEventHandler(object sender, NavBarGroupEventArgs e);

    /// <summary>Data of a group event.</summary>
    public class NavBarGroupEventArgs : EventArgs
    {
        /// <summary>Creates the arguments for <paramref name="group"/>.</summary>
        public NavBarGroupEventArgs(NavBarGroup group)
        {
            Group = group;
        }

        /// <summary>The group concerned.</summary>
        public NavBarGroup Group { get; }
    }

    /// <summary>
    /// A navigation pane: one button per group stacked at the bottom, and the active group's
    /// <see cref="NavBarGroup.ControlContainer"/> filling the rest.
    /// </summary>
    public class NavBarControl : Control, ISupportInitialize
    {
        private readonly NavBarGroupCollection _groups;
        private readonly NavPaneOptions _optionsNavPane = new NavPaneOptions();
        private NavBarGroup _activeGroup;
        private int _navigationPaneMaxVisibleGroups = -1;

        /// <summary>Creates an empty navigation pane.</summary>
        public NavBarControl()
        {
            _groups = new NavBarGroupCollection(this);
        }

        /// <summary>Raised when another group becomes active (not when the active group is set to null).</summary>
        public event NavBarGroupEventHandler ActiveGroupChanged;

        /// <summary>The groups, in display order.</summary>
        public NavBarGroupCollection Groups
        {
            get { return _groups; }
        }

        /// <summary>The group whose container is shown; may be null.</summary>
        public NavBarGroup ActiveGroup
        {
            get { return _activeGroup; }
            set
            {
                if (value == _activeGroup)
                {
                    return;
                }

                var oldGroup = _activeGroup;
                _activeGroup = value;
                if (oldGroup != null)
                {
                    oldGroup.SetExpanded(false);
                }

                if (value != null)
                {
                    value.SetExpanded(true);
                }

                UpdateContainers();
                if (value != null)
                {
                    OnActiveGroupChanged(new NavBarGroupEventArgs(value));
                }
            }
        }

        /// <summary>Hint of the content button (stored only).</summary>
        public string ContentButtonHint { get; set; }

        /// <summary>Navigation pane options (stored only).</summary>
        public NavPaneOptions OptionsNavPane
        {
            get { return _optionsNavPane; }
        }

        /// <summary>The view painter (stored only).</summary>
        public BaseViewInfoRegistrator View { get; set; }

        /// <summary>How many group buttons are shown; -1 shows all.</summary>
        public int NavigationPaneMaxVisibleGroups
        {
            get { return _navigationPaneMaxVisibleGroups; }
            set
            {
                _navigationPaneMaxVisibleGroups = value;
                UpdateButtons();
            }
        }

        /// <summary>The bounds of the group's button in client coordinates; empty when it has no visible button.</summary>
        public Rectangle GetGroupBounds(NavBarGroup group)
        {
            if (group == null || group.NavBar != this || group.Button == null || !IsButtonShown(_groups.IndexOf(group)))
            {
                return Rectangle.Empty;
            }

            return group.Button.Bounds;
        }

        /// <summary>Starts initialization (suspends layout).</summary>
        public void BeginInit()
        {
            SuspendLayout();
        }

        /// <summary>Ends initialization (resumes layout).</summary>
        public void EndInit()
        {
            ResumeLayout(true);
        }

        /// <summary>Raises <see cref="ActiveGroupChanged"/>.</summary>
        protected virtual void OnActiveGroupChanged(NavBarGroupEventArgs e)
        {
            ActiveGroupChanged?.Invoke(this, e);
        }

        /// <inheritdoc />
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (!(e.Control.Tag is NavBarGroup && e.Control is Button))
            {
                // Content goes in front so that it fills what the bottom-docked buttons leave.
                e.Control.BringToFront();
                UpdateContainers();
            }
        }

        internal void AttachGroup(NavBarGroup group)
        {
            var button = new Button();
            button.Tag = group;
            button.Dock = DockStyle.Bottom;
            button.TextAlign = ContentAlignment.MiddleLeft;
            button.ImageAlign = ContentAlignment.MiddleLeft;
            button.TextImageRelation = TextImageRelation.ImageBeforeText;
            button.Click += GroupButton_Click;
            group.Button = button;
            group.UpdateButton();

            // Buttons added later sit lower: bottom docking starts with the last control.
            Controls.Add(button);
            UpdateButtons();
            UpdateContainers();
        }

        internal void UpdateContainers()
        {
            foreach (Control control in Controls)
            {
                if (control is NavBarGroupControlContainer)
                {
                    control.Visible = _activeGroup != null && _activeGroup.ControlContainer == control;
                }
            }
        }

        private void UpdateButtons()
        {
            for (int i = 0; i < _groups.Count; i++)
            {
                if (_groups[i].Button != null)
                {
                    _groups[i].Button.Visible = IsButtonShown(i);
                }
            }

            PerformLayout();
        }

        private bool IsButtonShown(int index)
        {
            return index >= 0 && (_navigationPaneMaxVisibleGroups < 0 || index < _navigationPaneMaxVisibleGroups);
        }

        private void GroupButton_Click(object sender, EventArgs e)
        {
            ActiveGroup = (NavBarGroup)((Button)sender).Tag;
        }
    }

    /// <summary>The groups of a <see cref="NavBarControl"/>.</summary>
    public class NavBarGroupCollection : IEnumerable<NavBarGroup>
    {
        private readonly List<NavBarGroup> _items = new List<NavBarGroup>();
        private readonly NavBarControl _owner;

        internal NavBarGroupCollection(NavBarControl owner)
        {
            _owner = owner;
        }

        /// <summary>The number of groups.</summary>
        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>The group at <paramref name="index"/>.</summary>
        public NavBarGroup this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>The group whose Name equals <paramref name="name"/>, or null.</summary>
        public NavBarGroup this[string name]
        {
            get { return _items.Find(g => g.Name == name); }
        }

        /// <summary>Adds the group and its button to the control.</summary>
        public void Add(NavBarGroup group)
        {
            if (group == null)
            {
                throw new ArgumentNullException(nameof(group));
            }

            if (group.NavBar != null)
            {
                throw new InvalidOperationException("The group already belongs to a NavBarControl.");
            }

            _items.Add(group);
            group.NavBar = _owner;
            _owner.AttachGroup(group);
        }

        /// <summary>Returns an enumerator over the groups.</summary>
        public IEnumerator<NavBarGroup> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal int IndexOf(NavBarGroup group)
        {
            return _items.IndexOf(group);
        }
    }

    /// <summary>Navigation pane options (plain values).</summary>
    public class NavPaneOptions
    {
        /// <summary>Width of the expanded pane.</summary>
        public int ExpandedWidth { get; set; }

        /// <summary>Whether the expand button is shown.</summary>
        public bool ShowExpandButton { get; set; }
    }
}
