// Stand-in for DevExpress' XtraNavBar control (not served by any package registry): the group, container,
// localizer and view types, with only the members the BrariVan! client calls.

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraNavBar
{
    /// <summary>How a group shows its content.</summary>
    public enum NavBarGroupStyle
    {
        Default,
        LargeIconsText,
        SmallIconsText,
        LargeIconsList,
        SmallIconsList,
        ControlContainer
    }

    /// <summary>A group of a <see cref="NavBarControl"/>: a button, and a container shown while it is active.</summary>
    public class NavBarGroup : Component
    {
        private string _caption;
        private bool _expanded;
        private Image _smallImage;
        private Image _largeImage;
        private NavBarGroupControlContainer _controlContainer;

        /// <summary>Creates a group.</summary>
        public NavBarGroup()
        {
        }

        /// <summary>The button text.</summary>
        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                UpdateButton();
            }
        }

        /// <summary>The group name.</summary>
        public string Name { get; set; }

        /// <summary>User data.</summary>
        public object Tag { get; set; }

        /// <summary>Whether the group is expanded; setting true makes it the control's active group.</summary>
        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                if (value && NavBar != null)
                {
                    NavBar.ActiveGroup = this;
                }
                else
                {
                    _expanded = value;
                }
            }
        }

        /// <summary>The group style (stored only).</summary>
        public NavBarGroupStyle GroupStyle { get; set; }

        /// <summary>Small image, shown on the button when there is no large one.</summary>
        public Image SmallImage
        {
            get { return _smallImage; }
            set
            {
                _smallImage = value;
                UpdateButton();
            }
        }

        /// <summary>Large image, shown on the button.</summary>
        public Image LargeImage
        {
            get { return _largeImage; }
            set
            {
                _largeImage = value;
                UpdateButton();
            }
        }

        /// <summary>The container shown while the group is active.</summary>
        public NavBarGroupControlContainer ControlContainer
        {
            get { return _controlContainer; }
            set
            {
                _controlContainer = value;
                if (NavBar != null)
                {
                    NavBar.UpdateContainers();
                }
            }
        }

        public NavBarControl NavBar { get; internal set; }

        internal Button Button { get; set; }

        internal void SetExpanded(bool expanded)
        {
            _expanded = expanded;
        }

        internal void UpdateButton()
        {
            if (Button == null)
            {
                return;
            }

            var image = _largeImage ?? _smallImage;
            Button.Text = _caption;
            Button.Image = image;
            Button.Height = image == null ? 32 : System.Math.Max(32, image.Height + 8);
        }
    }

    /// <summary>The panel holding a group's content.</summary>
    public class NavBarGroupControlContainer : Panel
    {
        /// <summary>Creates an empty container.</summary>
        public NavBarGroupControlContainer()
        {
        }
    }

    /// <summary>Supplies the control's strings.</summary>
    public class NavBarLocalizer
    {
        private static NavBarLocalizer _active = new NavBarLocalizer();

        /// <summary>Creates a localizer.</summary>
        public NavBarLocalizer()
        {
        }

        /// <summary>The localizer in use.</summary>
        public static NavBarLocalizer Active
        {
            get { return _active; }
            set { _active = value; }
        }

        /// <summary>The language name.</summary>
        public virtual string Language => "English";
    }
}

namespace DevExpress.XtraNavBar.ViewInfo
{
    /// <summary>Base of the view painters.</summary>
    public class BaseViewInfoRegistrator
    {
        /// <summary>Creates a registrator.</summary>
        public BaseViewInfoRegistrator()
        {
        }
    }

    /// <summary>The navigation pane view.</summary>
    public class NavigationPaneViewInfoRegistrator : BaseViewInfoRegistrator
    {
        /// <summary>Creates a registrator.</summary>
        public NavigationPaneViewInfoRegistrator()
        {
        }
    }
}
