/*
 * Document model for a studio session, adding editability, a session id and a session name.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

public interface IStudioSessionDocumentModel : IDocumentModel, IEditable
{
    string SessionId { get; }
    string SessionName { get; }
}
