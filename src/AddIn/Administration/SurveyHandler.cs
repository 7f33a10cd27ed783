using System;
using BrariVan.Business.Administration;

namespace BrariVan.Application.TechnicianClient.AddIn.Administration
{
    /// <summary>
    /// Decides from the technician's preferences whether to ask for the in-product survey.
    /// </summary>
    public class SurveyHandler
    {
        private readonly string _principalName;
        private readonly TechnicianPreferencesConfiguration _preferences;

        public SurveyHandler(string principalName, TechnicianPreferencesConfiguration preferences)
        {
            _principalName = principalName;
            _preferences = preferences;
        }

        public bool CanPromptForSurvey()
        {
            return _preferences.PromptForSurvey && !String.IsNullOrEmpty(_preferences.SurveyUrl);
        }

        /// <summary>
        /// The survey's address for this technician.
        /// </summary>
        public string GetSurveyURL()
        {
            return _preferences.SurveyUrl + (_preferences.SurveyUrl.Contains("?") ? "&" : "?") + "technician=" + Uri.EscapeDataString(_principalName);
        }
    }
}
