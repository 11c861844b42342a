/*
 * Records and emails invitations to a session. Execute checks the client's user agent, then
 * SendInvites resolves the caller and session and requires both session access and the Invite
 * permission. Inside one transaction it adds a pending restricted-user row for each address that
 * is not the owner's and has no saved row for that session. After commit it queues one
 * notification per address in the list, whether or not a row was added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Web;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Demeanor;

namespace Mirilix.Studio.Data
{
  public class InviteRequest
  {
    public string UserEmail { get; set; }
    public string PublicSessionID { get; set; }
    public string EmailList { get; set; }
    public string Message { get; set; }
  }

  public class StudioOperationInvite : AStudioOperation<InviteRequest>
  {
    public StudioOperationInvite( StudioOperationParams<InviteRequest> opParams )
      : base( opParams )
    {
    }
    
    /// <summary>
    /// Returns null, so a successful call yields no response body; every failure surfaces as a
    /// StudioException.
    /// </summary>
    public override StudioResponse Execute()
    {
      if ( !ValidateClientCompatibility( UserAgent ) )
      {
        throw new StudioException( CErrorCodes.ERROR_C_SESSION_INVALID );
      }
      
      SendInvites();
      
      return null;
    }

    #region Execute methods

    private void SendInvites()
    {
      User user = StudioUtilities.GetUserFromEmail(DbContext, Request.UserEmail);
      Session session = StudioUtilities.GetSession( DbContext, Request.PublicSessionID );

      if ( !StudioUtilities.UserHasAccessToSession( DbContext, user, session ) )
      {
        throw new StudioException( CErrorCodes.ERROR_C_SESSION_USER_DENIED );
      }

      // Runs after the access check, so a caller with no access gets the denied code rather than
      // the ownership code.
      if (!StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session, SessionPermissionType.Invite))
      {
        throw new StudioException( CErrorCodes.ERROR_C_USER_NOSESSION_OWNERSHIP );
      }

      // A null or empty list ends the call after the permission checks, with no transaction and no
      // email.
      if ( String.IsNullOrEmpty( Request.EmailList ) )
      {
        return;
      }

      string[] emails = Request.EmailList.Split( new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries );

      using ( var ts = StudioUtilities.CreateTransactionScope() )
      {
        foreach ( string email in emails )
        {
          // Exact, case-sensitive string comparison against the owner's stored email.
          if ( email != session.Owner.Email )
          {
            bool inviteExists = DbContext.SessionRestrictedUsers.Any( x => x.Email == email && x.Session.SessionID == session.SessionID );
            if ( !inviteExists )
            {
              var pendingInvitee = new SessionRestrictedUser
              {
                Email = email,
                Session = session,
                Status = (int)RestrictedUserStatus.Pending,
                Message = String.Empty
              };
              DbContext.SessionRestrictedUsers.Add( pendingInvitee );
            }
          }
        }

        // Complete must follow SaveChanges; if the scope is disposed without it, the inserts are
        // rolled back.
        DbContext.SaveChanges();
        ts.Complete();
      }

      // Alright, now send the emails.
      string ownerEmail = String.Empty;
      // Only a ShowEmail value of 1 adds the " (address)" suffix; otherwise the substitution is
      // empty.
      if ( user.ShowEmail == 1 ) // user have send email showing = true
      {
        ownerEmail = " (" + user.Email + ")";
      }

      // HTML encode the message
      Request.Message = HttpUtility.HtmlEncode( Request.Message ?? String.Empty ).Replace( StringEncryptor.ᐁ("ᑶᑳ"), StringEncryptor.ᐁ("ᒥᓋᓛᒧ") );
      
      // The feature flag picks which of two template names is queued.
      string notificationBody = GlobalSettings.FeatureSettings.NewSessionLinksEnabled
                                  ? StringEncryptor.ᐁ("ᒼᓎᓜᓜᓒᓘᓗᒲᓗᓟᓒᓝᓊᓝᓒᓘᓗᒗᒚᒛᒗᒞ")
                                  : StringEncryptor.ᐁ("ᒼᓎᓜᓜᓒᓘᓗᒲᓗᓟᓒᓝᓊᓝᓒᓘᓗ");
      foreach ( string email in emails )
      {
        var subsData = new Dictionary<string, string> 
        {
        {StringEncryptor.ᐁ("ᓑᓘᓜᓝᓗᓊᓖᓎ"), user.DefaultName},
        {StringEncryptor.ᐁ("ᓑᓘᓜᓝᓎᓖᓊᓒᓕ"), ownerEmail},
        {StringEncryptor.ᐁ("ᓜᓎᓜᓜᓒᓘᓗᓗᓊᓖᓎ"), session.Name},
        {StringEncryptor.ᐁ("ᓜᓎᓜᓜᓒᓘᓗᓒᓍ"), session.PublicID},
        {StringEncryptor.ᐁ("ᓖᓎᓜᓜᓊᓐᓎ"), Request.Message}
      };
        EmailDispatcher.QueueEmail( notificationBody, email, session.SessionID, -1, subsData, ClientIP );
      }
    }

    #endregion Execute

    /// <summary>
    /// Accepts exactly the user agents the Version1And2Compatible gateway accepts.
    /// </summary>
    public override bool ValidateClientCompatibility( string userAgent )
    {
      return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility( userAgent );
    }
  }
}
