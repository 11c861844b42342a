/*
 * One project report line: document, action, user and time as strings.
 */
using System;


namespace Mirilix.Studio.Data
{
    public struct ProjectReportItem
    {
        public string Document;
        public string Action;
        public string User;
        public string Time;
    }
}
