/*
 * Picks a handler for a studio link path by its slash-separated segments. An "alerts" segment
 * wins, then a path with no slash or with a "sessions" segment, and any other path goes to the
 * subclass's project-file handler.
 */
using System;
using System.Text.RegularExpressions;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Application.ViewModels;

namespace Mirilix.Core.Application
{
    public abstract class StudioUrlHandlerChooser
    {
        public abstract StudioUrlHandler CreateProjectFileUrlHandler(string pUrlPath, string pStudioID, string pStudioPath, int pIndex, StudioViewModel pViewModel);

        public StudioUrlHandler ChooseUrlHandler(string pUrlPath, StudioViewModel pViewModel)
        {
            string fileStudioPath = pUrlPath.TrimStart('/');
            string[] parsedUrl = fileStudioPath.Split('/');

            int alertsInd = Array.FindIndex(parsedUrl, s => s == "alerts");
            bool containsSessions = Array.FindIndex(parsedUrl, s => s == "sessions") > -1;
            // Unanchored, so the first segment containing three digit groups such as 123-456-789
            // becomes the studio ID; if no segment matches, the ID is null.
            Regex stRegex = new Regex("[0-9]{3}-[0-9]{3}-[0-9]{3}");
            string studioId = Array.Find(parsedUrl, s => stRegex.Match(s).Success);

            int firstIndex = fileStudioPath.IndexOf('/');

            if (alertsInd > -1)
            {
                // For "/s/123-456-789/alerts/42" the segments are s, 123-456-789, alerts and 42,
                // so the alert ID is "42"; a trailing "alerts" gives null.
                string alertId = alertsInd + 1 < parsedUrl.Length ? parsedUrl[alertsInd + 1] : null;
                return new SessionAlertsUrlHandler(studioId, alertId, pViewModel);
            }
            else if (firstIndex == -1 || containsSessions)
            {
                return new SessionUrlHandler(studioId, pViewModel);
            }
            else
            {
                // firstIndex is measured in the trimmed path, while the untrimmed path is passed
                // as well.
                return CreateProjectFileUrlHandler(pUrlPath, studioId, fileStudioPath, firstIndex, pViewModel);
            }
        }
    }
}
