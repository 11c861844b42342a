using Mirilix.Revu.Model.Core;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
  /// <summary>
  /// Service for enabling functionality for the reusable email templates.
  /// </summary>
  public interface IEmailTemplateService
  {
    /// <summary>
    /// Closes the email template dialog.
    /// </summary>
    void CloseEmailTemplateDialog();

    /// <summary>
    /// Allows the user to select a new folder location to save their templates in
    /// </summary>
    /// <param name="currentTemplateFolderLocation">The var containing the folder location where saved templates are
    /// being stored.</param>
    /// <param name="newTemplateFolderLocation">The var to store the new template folder location for user selection.</param>
    /// <returns>A bool variable indicating whether the user selected a new folder location to save the templates in.</returns>
    bool ChangeTemplateFolderLocation(string currentTemplateFolderLocation, out string newTemplateFolderLocation);

    /// <summary>
    /// Deletes the selected email template.
    /// </summary>
    /// <param name="templateFolderLocation">The location of the template.</param>
    /// <param name="emailTemplateModel">The model containing information regarding the selected template and the
    /// values it contains.</param>
    /// <returns>A bool variable indicating if the file for the selected template was deleted properly.</returns>
    bool DeleteEmailTemplate(string templateFolderLocation, EmailTemplateModel emailTemplateModel);

    /// <summary>
    /// Gets the email templates provided in the given folder location
    /// </summary>
    /// <param name="emailTemplateLocation">The folder location where the email templates are stored.</param>
    /// <returns>A list of models containing each parsed email template; if the folder is null or empty, return null</returns>
    IEnumerable<EmailTemplateModel> GetEmailTemplates(string emailTemplateLocation);

    /// <summary>
    /// Saves a new email template to the given folder location
    /// </summary>
    /// <param name="templateFilderLocation">The folder to save new templates in.</param>
    /// <param name="existingFiles">The list of files that are already contained in the template folder location.</param>
    /// <param name="emailTemplateModel">The model containing information regarding the selected template and the
    /// values it contains.</param>
    /// <returns>A bool variable indicating whether the selected template's values were successfully saved.</returns>
    bool SaveEmailTemplate(string templateFilderLocation, List<string> existingFiles, EmailTemplateModel emailTemplateModel);

    /// <summary>
    /// Shows a dialog asking the user to confirm deletion.
    /// </summary>
    /// <param name="title">The string containing the title for the dialog to display.</param>
    /// <param name="message">The string containing the message to display.</param>
    /// <returns>A bool variable indicating whether the 'Ok' button was clicked.</returns>
    bool AskToDeleteEmailTemplate(string title, string message);

    /// <summary>
    /// Sends an email with the selected email template filled in.
    /// </summary>
    /// <param name="emailTemplateModel">The model object containing the filled email template.</param>
    void SendEmailFromTemplate(EmailTemplateModel emailTemplateModel);

    /// <summary>
    /// Edits the selected email 
    /// </summary>
    /// <returns>A bool variable indicating whether the 'Ok' was clicked on the dialog for editing.</returns>
    bool EditEmailTemplate();

    /// <summary>
    /// Calls the dialog that allows users to select an email template to work with and from then they can make edits.
    /// </summary>
    /// <returns>A bool value indicating if the 'Create' button on the dialog was clicked.</returns>
    bool AddEmailTemplate();
  }
}
