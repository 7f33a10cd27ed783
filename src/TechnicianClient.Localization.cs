namespace BrariVan.Application.TechnicianClient.TechnicianClient
{
    public static partial class TechnicianClient
    {
        #region Localization Helper Methods

        /// <summary>
        /// Loads the localized start-up and login messages while the services are known to answer, so that
        /// they are ready when an error has to be shown.
        /// </summary>
        private static void InitializeErrorMessagesLocalization()
        {
            // Reading each property triggers its lazy lookup now and caches the result; the array
            // itself is never used and only gives the reads a place to land.
            string[] messages =
            {
                AuthenticatingMessage, LoadingMessage,
                InvalidLoginTitle, InvalidLoginErrorMessage,
                AlreadyLoggedInTitle, AlreadyLoggedInMessage,
                InvalidLicenseFileTitle,
                ExceededConcurrentLicensesMessage, ExceededConcurrentLicensesTitle,
                ExceededNamedLicensesMessage, ExceededNamedLicensesTitle,
                ExceededNamedLicensesByAdminMessage, ExceededNamedLicensesByAdminTitle
            };
        }

        #endregion Localization Helper Methods
    }
}
