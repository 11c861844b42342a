/*
 * Declares a validation step applied to a Session entity.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data {
    public interface ISessionGateway
    {
        void ValidateSession(Session session);
    }
}
