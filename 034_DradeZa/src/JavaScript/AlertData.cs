/*
 * Holds the settings for an alert: title, message, button and image types, and an optional check
 * box with its text and value.
 */
using System;

namespace DradeZa.JavaScript
{
    public class AlertData
    {
        public String Title { get; set; }
        public String Message { get; set; }
        public AlertButtonTypeEnum ButtonType { get; set; }
        public AlertImageTypeEnum ImageType { get; set; }
        public Boolean ShowCheckBox { get; set; }
        public String CheckBoxMessage { get; set; }
        public Boolean CheckBoxValue { get; set; }
    }
}
