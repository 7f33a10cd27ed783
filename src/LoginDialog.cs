/*
 * Login form for user-name/password or Windows-account sign-in. A click validates the form, saves
 * the typed values into LoginName and UserPassword, disables the inputs under a wait cursor, and
 * then raises DoLogin or DoWindowsAuthLogin; if nothing is subscribed, the dialog simply closes.
 * The subscriber reports progress through StatusMessage and, after a failed attempt, calls
 * ReEnable or ReEnableWithTextSelect to unlock the form. Once metadata is applied, the form hides
 * the Windows link when that login is turned off and shows a subscription-expiry banner.
 */
using System;
using System.Windows.Forms;
using BrariVan.Application.Framework.AOM;
using BrariVan.Application.Framework.WinForms;
using BrariVan.Application.TechnicianClient.TechnicianClient.Properties;
using BrariVan.Core.Licensing;

namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    public partial class LoginDialog : BrariVanForm
    {
        #region Fields (7) 

        /// <summary>
        /// The designer also reads this constant as the tooltip's first title, and it is passed to
        /// Localizer as the default text.
        /// </summary>
        private const string _defaultToolTipTitle = "Password Information";
        private const string _defaultDemoToolTipText1 = "The default BrariVan! demo user name is \"Demo\".";
        private const string _defaultDemoToolTipText2 = "By default the \"Demo\" user does not have a password.";
        /// <summary>
        /// Only the login paths or the property setters fill these fields, so they do not follow
        /// the text boxes while the user types.
        /// </summary>
        private string _loginName;
        private string _userPassword;
        #endregion Fields 

        #region Properties (3) 

        public string LoginName
        {
            get
            {
                return _loginName;
            }
            set
            {
                // The setter also writes to the text box, so a host can prefill the form by
                // setting the property.
                _loginName = value;
                userTextBox.Text = value;
            }
        }

        public string UserPassword
        {
            get
            {
                return _userPassword;
            }
            set
            {
                _userPassword = value;
                passwordTextBox.Text = value;
            }
        }

        /// <summary>
        /// Write-only. Refresh repaints the label at once, because the login handlers run on the UI
        /// thread and would otherwise hold off painting until they return.
        /// </summary>
        public string StatusMessage
        {
            set
            {
                progressLabel.Text = value;
                progressLabel.Refresh();
            }
        }
        #endregion Properties 

        #region Custom Events (2) 

        public event EventHandler DoLogin;
        public event EventHandler DoWindowsAuthLogin;
        #endregion Custom Events 

        #region Constructors (1) 

        public LoginDialog()
        {
            InitializeComponent();

            // Clears the designer's "Please wait..." text so no status shows before one is set.
            progressLabel.Text = string.Empty;
        }
        #endregion Constructors 

        #region Event Handlers (7) 
        // Handle button
        private void loginButton_Click(object sender, EventArgs e)
        {
            // An invalid form returns here with every control still enabled and the cursor
            // unchanged.
            if (!IsFormValid())
            {
                return;
            }
            // Display wait cursor
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            // Save the values
            LoginName = userTextBox.Text;
            UserPassword = passwordTextBox.Text;

            // Disable the controls and refresh screen
            userTextBox.TextBox.Enabled = false;
            userTextBox.Refresh();
            passwordTextBox.TextBox.Enabled = false;
            passwordTextBox.Refresh();
            loginButton.Enabled = false;
            loginButton.Refresh();

            // If there's an event have it handle the login,
            // otherwise close the dialog.
            if (DoLogin != null)
            {
                // The controls stay disabled and the wait cursor stays on after the event returns,
                // so the subscriber must call ReEnable if the login fails.
                DoLogin(this, EventArgs.Empty);
            }
            else
            {
                Close();
            }

        }

        // On Tool Tip Timer's Tick event
        private void timerShow_Tick(object sender, EventArgs e)
        {
            // Disable the tooltip timer.
            timerShowToolTip.Enabled = false;

            // The timer is switched off first, so each start gives one tick; the tip is skipped if
            // a login has already disabled the password box.
            if (passwordTextBox.TextBox.Enabled == true)
            {
                toolTipPassword.Active = true;
                string toolTipTitle = Localizer.GetLabelLocalized(5158, _defaultToolTipTitle);
                string toolTipText = Localizer.GetLabelLocalized(5992, _defaultDemoToolTipText1) + Environment.NewLine + Localizer.GetLabelLocalized(5993, _defaultDemoToolTipText2);
                toolTipPassword.ToolTipTitle = toolTipTitle;
                toolTipPassword.Show(toolTipText, passwordTextBox);
            }
        }

        /// <summary>
        /// Unlike loginButton_Click, this skips form validation and does not save the user name or
        /// password.
        /// </summary>
        private void loginUsingWindowsAccountLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Display wait cursor
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            // Disable the controls and refresh screen
            userTextBox.TextBox.Enabled = false;
            userTextBox.Refresh();
            passwordTextBox.TextBox.Enabled = false;
            passwordTextBox.Refresh();
            loginButton.Enabled = false;
            loginButton.Refresh();

            // If there's an event have it handle the login,
            // otherwise close the dialog.
            if (DoWindowsAuthLogin != null)
            {
                DoWindowsAuthLogin(this, EventArgs.Empty);
            }
            else
            {
                Close();
            }
        }

        protected override void PostApplyMetadata()
        {
            base.PostApplyMetadata();

            // if the Windows Authentication is not enabled
            // then clear the "loginUsingWindowsAccountLabel"
            if (!TechnicianClient.IsWindowsAuthenticationEnabled)
            {
                loginUsingWindowsAccountLinkLabel.Text = string.Empty;
            }

            // if it's a subscription license - get the license and act appropriately
            using (License license = TDE.Licensing.GetLicense())
            {
                // Only subscription licenses that have an expiry date, other than the
                // never-expires value, get the banner.
                if (license.LicenseType == LicenseType.Subscription && license.ValidToDateDefined)
                {
                    if (license.ValidToDate != LicenseConstants.DoesNotExpire)
                    {
                        UpdateSubscriptionLicenseLabel(license);
                    }
                }
            }
        }
        #endregion Event Handlers 

        #region Methods (5) 

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        /// <summary>
        /// Declared without override, so a call through a variable typed as Form runs the base Show
        /// and skips ToFront.
        /// </summary>
        public void Show()
        {
            base.Show();
            ToFront();
        }

        public void ToFront()
        {
            BringToFront();
            Refresh();
            Focus();
        }

        public void ReEnable()
        {
            userTextBox.TextBox.Enabled = true;
            passwordTextBox.TextBox.Enabled = true;
            loginButton.Enabled = true;
            progressLabel.Text = " ";
            this.Cursor = Cursors.Default;
            ToFront();
        }

        public void ReEnableWithTextSelect()
        {
            // ReEnable already resets the cursor and calls ToFront. Selecting the whole user name
            // lets the next keystrokes replace it.
            ReEnable();
            userTextBox.TextBox.SelectAll();
            userTextBox.TextBox.Focus();
            this.Cursor = Cursors.Default;
            ToFront();
        }

        /// <summary>
        /// Does the same save and disable as loginButton_Click, but with no validation and no
        /// event.
        /// </summary>
        public void SetControlsStateToLogin()
        {
            // Display busy cursor
            this.Cursor = Cursors.WaitCursor;

            // Save the values
            LoginName = userTextBox.Text;
            UserPassword = passwordTextBox.Text;

            // Disable the controls and refresh screen
            userTextBox.TextBox.Enabled = false;
            userTextBox.TextBox.Refresh();
            passwordTextBox.TextBox.Enabled = false;
            passwordTextBox.TextBox.Refresh();
            loginButton.Enabled = false;
            loginButton.Refresh();
        }

        public bool IsDemo()
        {
            using (License license = TDE.Licensing.GetLicense())
            {
                return license.IsDemo;
            }
        }

        private void UpdateSubscriptionLicenseLabel(License license)
        {
            // Days keeps only whole days. If ValidToDate is 45 days away, Days is 45, the banner
            // shows 45, and the icon is the warning one.
            TimeSpan expirationSpan = license.ValidToDate - DateTime.Today;

            // Show the Subscription Label if it's subscription license and valid to date is sooner than 90 days
            if (expirationSpan.Days <= 90)
            {
                subscriptionTableLayoutPanel.Visible = true;
                // The localized text replaces the designer's format string and needs {0} for the
                // day count and {1} for the date.
                string topMessage = Localizer.GetLabelLocalized(9259);
                subscriptionLabel.Text = string.Format(topMessage, expirationSpan.Days, license.ValidToDateAsString);

                // Set Image based on how many days left
                if (expirationSpan.Days >= 0 && expirationSpan.Days <= 30)
                {
                    subscriptionPictureBox.Image = Resources.Info_Red_16x16;
                }

                if (expirationSpan.Days >= 31 && expirationSpan.Days <= 60)
                {
                    subscriptionPictureBox.Image = Resources.Warning_16x16;
                }

                if (expirationSpan.Days >= 61 && expirationSpan.Days <= 90)
                {
                    subscriptionPictureBox.Image = Resources.Info_Blue_16x16;
                }
            }
        }
        #endregion Methods 
    }// End class
}// End namespace
