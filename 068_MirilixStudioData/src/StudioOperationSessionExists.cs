using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Demeanor;

namespace Mirilix.Studio.Data
{
  public class StudioOperationSessionExists: AStudioOperation<SessionExistsRequest>
  {

    #region Constructor

    public StudioOperationSessionExists( StudioOperationParams<SessionExistsRequest> opParams )
      : base( opParams )
    {

    }

    #endregion Constructor

    #region Override AStudioOperation

    public override StudioResponse Execute()
    {
      if ( !ValidateClientCompatibility( UserAgent ) )
      {
        throw new StudioException( CErrorCodes.ERROR_C_SESSION_INVALID );
      }

      return new BasicStudioResponse<bool>( SessionExists() );
    }

    #endregion Override AStudioOperation

    #region Execute methods

    private bool SessionExists()
    {
      //this call makes sure token is valid and user is logged in.
      StudioUtilities.GetUser( DbContext, Request.UserToken, Identity, ClientStudioVersion );

      string publicID = StudioUtilities.CleansePublicID(Request.PublicSessionID);

      Session session = DbContext.Sessions.FirstOrDefault( s => s.PublicID == publicID );
      
      if ( session == null )
      {
        // If the session is not found under the sessions table, look under the projects table.
        // Only log an error if it is not a project either.
        var project = DbContext.Projects.Where( p => p.PublicID == publicID).Any();
        
        if(!project)
        {
          Log.ErrorFormat(StringEncryptor.ᐁ("ᒻᓎᓚᓞᓎᓜᓝᓎᓍᒉᓜᓎᓜᓜᓒᓘᓗᒉᓙᓞᓋᓕᓒᓌᒲᒭᒉᓄᓤᒙᓦᓆᒉᓍᓘᓎᓜᒉᓗᓘᓝᒉᓎᓡᓒᓜᓝ"), Request.PublicSessionID);
        }
      }

      return session != null;
    }

    #endregion Execute

    public override bool ValidateClientCompatibility( string userAgent )
    {
      return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility( userAgent );
    }
  }
}
