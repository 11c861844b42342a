/*
 * Defines a set of exception types, each bound to one member of Exceptions: every class derives
 * from StudioException, adds no fields or logic, and hands its fixed code to the base along with
 * an optional message and inner exception. Callers can catch one specific type, or catch
 * StudioException to handle all of them at once. In the same SDK,
 * ServerConfigurationManager.VerifyServerSupport raises its compatibility failures through
 * StudioException.From(Exceptions.IncompatibleServer) and does not construct these types directly.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Bound to Exceptions.GroupDoesNotExist. Its four constructors show the pattern that every
    /// class in this file repeats.
    /// </summary>
    public class GroupDoesNotExistException : StudioException
    {
        /// <summary>
        /// Passes only the code, so what Message contains is left to StudioException.
        /// </summary>
        public GroupDoesNotExistException() : base(Exceptions.GroupDoesNotExist) { }

        /// <summary>
        /// Keeps the same code and adds caller text. The code stays fixed whatever the message
        /// says, so handlers should branch on type or code rather than on message text.
        /// </summary>
        public GroupDoesNotExistException(string message) : base(Exceptions.GroupDoesNotExist, message) { }

        /// <summary>
        /// Wraps a lower-level failure without custom text. Because both a (string) overload and an
        /// (Exception) overload exist, a bare null argument is ambiguous and does not compile, so
        /// it must be cast, for example (string)null.
        /// </summary>
        public GroupDoesNotExistException(Exception innerException) : base(Exceptions.GroupDoesNotExist, innerException) { }

        /// <summary>
        /// Full form for when both context text and the underlying cause are known. The other three
        /// overloads are subsets of this one.
        /// </summary>
        public GroupDoesNotExistException(string message, Exception innerException) : base(Exceptions.GroupDoesNotExist, message, innerException) { }
    }

    /// <summary>
    /// Counterpart of GroupDoesNotExistException for the opposite group state. The two are sibling
    /// types with different codes, so a handler for one does not catch the other.
    /// </summary>
    public class GroupExistsException : StudioException
    {
        public GroupExistsException() : base(Exceptions.GroupExists) { }

        public GroupExistsException(string message) : base(Exceptions.GroupExists, message) { }

        public GroupExistsException(Exception innerException) : base(Exceptions.GroupExists, innerException) { }

        public GroupExistsException(string message, Exception innerException) : base(Exceptions.GroupExists, message, innerException) { }
    }

    /// <summary>
    /// Bound to Exceptions.IncompatibleClient. The client, server and session compatibility
    /// failures each have their own type and code, so each can be caught separately.
    /// </summary>
    public class IncompatibleClientException : StudioException
    {
        public IncompatibleClientException() : base(Exceptions.IncompatibleClient) { }

        public IncompatibleClientException(string message) : base(Exceptions.IncompatibleClient, message) { }

        public IncompatibleClientException(Exception innerException) : base(Exceptions.IncompatibleClient, innerException) { }

        public IncompatibleClientException(string message, Exception innerException) : base(Exceptions.IncompatibleClient, message, innerException) { }
    }

    /// <summary>
    /// Uses the Exceptions.IncompatibleServer code that VerifyServerSupport passes to
    /// StudioException.From. That happens when the StudioProvider entry is missing, when its
    /// product token or version cannot be parsed, or when the version is below 3.0.
    /// </summary>
    public class IncompatibleServerException : StudioException
    {
        public IncompatibleServerException() : base(Exceptions.IncompatibleServer) { }

        public IncompatibleServerException(string message) : base(Exceptions.IncompatibleServer, message) { }

        public IncompatibleServerException(Exception innerException) : base(Exceptions.IncompatibleServer, innerException) { }

        public IncompatibleServerException(string message, Exception innerException) : base(Exceptions.IncompatibleServer, message, innerException) { }
    }

    /// <summary>
    /// Session-level member of the compatibility trio. Constructing it always attaches
    /// Exceptions.IncompatibleSession, whatever message is given.
    /// </summary>
    public class IncompatibleSessionException : StudioException
    {
        public IncompatibleSessionException() : base(Exceptions.IncompatibleSession) { }

        public IncompatibleSessionException(string message) : base(Exceptions.IncompatibleSession, message) { }

        public IncompatibleSessionException(Exception innerException) : base(Exceptions.IncompatibleSession, innerException) { }

        public IncompatibleSessionException(string message, Exception innerException) : base(Exceptions.IncompatibleSession, message, innerException) { }
    }

    /// <summary>
    /// Carries Exceptions.InsufficientProjectStorage. This type performs no size checks itself, so
    /// any comparison against a limit happens in the code that throws it.
    /// </summary>
    public class InsufficientProjectStorageException : StudioException
    {
        public InsufficientProjectStorageException() : base(Exceptions.InsufficientProjectStorage) { }

        public InsufficientProjectStorageException(string message) : base(Exceptions.InsufficientProjectStorage, message) { }

        public InsufficientProjectStorageException(Exception innerException) : base(Exceptions.InsufficientProjectStorage, innerException) { }

        public InsufficientProjectStorageException(string message, Exception innerException) : base(Exceptions.InsufficientProjectStorage, message, innerException) { }
    }

    /// <summary>
    /// Paired with InvalidRelaxedPasswordException. The two are unrelated siblings under
    /// StudioException, so catching one does not catch the other.
    /// </summary>
    public class InvalidPasswordException : StudioException
    {
        public InvalidPasswordException() : base(Exceptions.InvalidPassword) { }

        public InvalidPasswordException(string message) : base(Exceptions.InvalidPassword, message) { }

        public InvalidPasswordException(Exception innerException) : base(Exceptions.InvalidPassword, innerException) { }

        public InvalidPasswordException(string message, Exception innerException) : base(Exceptions.InvalidPassword, message, innerException) { }
    }

    /// <summary>
    /// Has its own code, Exceptions.InvalidRelaxedPassword, separate from the plain password case.
    /// A handler that should treat both alike must catch each type, or catch StudioException.
    /// </summary>
    public class InvalidRelaxedPasswordException : StudioException
    {
        public InvalidRelaxedPasswordException() : base(Exceptions.InvalidRelaxedPassword) { }

        public InvalidRelaxedPasswordException(string message) : base(Exceptions.InvalidRelaxedPassword, message) { }

        public InvalidRelaxedPasswordException(Exception innerException) : base(Exceptions.InvalidRelaxedPassword, innerException) { }

        public InvalidRelaxedPasswordException(string message, Exception innerException) : base(Exceptions.InvalidRelaxedPassword, message, innerException) { }
    }

    /// <summary>
    /// Bound to Exceptions.InvalidUserToken. As with every class here, the type picks the code, and
    /// no constructor lets a caller supply a different one.
    /// </summary>
    public class InvalidUserTokenException : StudioException
    {
        public InvalidUserTokenException() : base(Exceptions.InvalidUserToken) { }

        public InvalidUserTokenException(string message) : base(Exceptions.InvalidUserToken, message) { }

        public InvalidUserTokenException(Exception innerException) : base(Exceptions.InvalidUserToken, innerException) { }

        public InvalidUserTokenException(string message, Exception innerException) : base(Exceptions.InvalidUserToken, message, innerException) { }
    }

    /// <summary>
    /// Bound to Exceptions.MarkupDataEmpty. It is kept apart from MarkupResourceDataEmptyException,
    /// which uses a different code for the resource-level case.
    /// </summary>
    public class MarkupDataEmptyException : StudioException
    {
        public MarkupDataEmptyException() : base(Exceptions.MarkupDataEmpty) { }

        public MarkupDataEmptyException(string message) : base(Exceptions.MarkupDataEmpty, message) { }

        public MarkupDataEmptyException(Exception innerException) : base(Exceptions.MarkupDataEmpty, innerException) { }

        public MarkupDataEmptyException(string message, Exception innerException) : base(Exceptions.MarkupDataEmpty, message, innerException) { }
    }

    /// <summary>
    /// Signals that a markup and a document do not match, under a code distinct from
    /// Exceptions.MarkupOwnership.
    /// </summary>
    public class MarkupDoesNotBelongToDocumentException : StudioException
    {
        public MarkupDoesNotBelongToDocumentException() : base(Exceptions.MarkupDoesNotBelongToDocument) { }

        public MarkupDoesNotBelongToDocumentException(string message) : base(Exceptions.MarkupDoesNotBelongToDocument, message) { }

        public MarkupDoesNotBelongToDocumentException(Exception innerException) : base(Exceptions.MarkupDoesNotBelongToDocument, innerException) { }

        public MarkupDoesNotBelongToDocumentException(string message, Exception innerException) : base(Exceptions.MarkupDoesNotBelongToDocument, message, innerException) { }
    }

    /// <summary>
    /// Carries Exceptions.MarkupOwnership. Unlike the DoesNotBelongTo types, its name ties it to no
    /// second entity.
    /// </summary>
    public class MarkupOwnershipException : StudioException
    {
        public MarkupOwnershipException() : base(Exceptions.MarkupOwnership) { }

        public MarkupOwnershipException(string message) : base(Exceptions.MarkupOwnership, message) { }

        public MarkupOwnershipException(Exception innerException) : base(Exceptions.MarkupOwnership, innerException) { }

        public MarkupOwnershipException(string message, Exception innerException) : base(Exceptions.MarkupOwnership, message, innerException) { }
    }

    /// <summary>
    /// Resource-level twin of MarkupDataEmptyException, with the separate code
    /// Exceptions.MarkupResourceDataEmpty.
    /// </summary>
    public class MarkupResourceDataEmptyException : StudioException
    {
        public MarkupResourceDataEmptyException() : base(Exceptions.MarkupResourceDataEmpty) { }

        public MarkupResourceDataEmptyException(string message) : base(Exceptions.MarkupResourceDataEmpty, message) { }

        public MarkupResourceDataEmptyException(Exception innerException) : base(Exceptions.MarkupResourceDataEmpty, innerException) { }

        public MarkupResourceDataEmptyException(string message, Exception innerException) : base(Exceptions.MarkupResourceDataEmpty, message, innerException) { }
    }

    /// <summary>
    /// Bound to Exceptions.MarkupResourceDoesNotBelongToAttendee. It has a sibling below for the
    /// markup-resource-to-markup mismatch.
    /// </summary>
    public class MarkupResourceDoesNotBelongToAttendeeException : StudioException
    {
        public MarkupResourceDoesNotBelongToAttendeeException() : base(Exceptions.MarkupResourceDoesNotBelongToAttendee) { }

        public MarkupResourceDoesNotBelongToAttendeeException(string message) : base(Exceptions.MarkupResourceDoesNotBelongToAttendee, message) { }

        public MarkupResourceDoesNotBelongToAttendeeException(Exception innerException) : base(Exceptions.MarkupResourceDoesNotBelongToAttendee, innerException) { }

        public MarkupResourceDoesNotBelongToAttendeeException(string message, Exception innerException) : base(Exceptions.MarkupResourceDoesNotBelongToAttendee, message, innerException) { }
    }

    /// <summary>
    /// Bound to Exceptions.MarkupResourceDoesNotBelongToMarkup. It does not inherit from the
    /// attendee variant, so each must be caught on its own.
    /// </summary>
    public class MarkupResourceDoesNotBelongToMarkupException : StudioException
    {
        public MarkupResourceDoesNotBelongToMarkupException() : base(Exceptions.MarkupResourceDoesNotBelongToMarkup) { }

        public MarkupResourceDoesNotBelongToMarkupException(string message) : base(Exceptions.MarkupResourceDoesNotBelongToMarkup, message) { }

        public MarkupResourceDoesNotBelongToMarkupException(Exception innerException) : base(Exceptions.MarkupResourceDoesNotBelongToMarkup, innerException) { }

        public MarkupResourceDoesNotBelongToMarkupException(string message, Exception innerException) : base(Exceptions.MarkupResourceDoesNotBelongToMarkup, message, innerException) { }
    }

    /// <summary>
    /// Carries Exceptions.MaximumAttendeeLimit. This type does not reference the numeric cap,
    /// ServerConfigurationManager.SESSION_ATTENDEE_LIMIT, which defaults to 32 and is overwritten
    /// from the MaxAttendeesPerSession entry.
    /// </summary>
    public class MaximumAttendeeLimitException : StudioException
    {
        public MaximumAttendeeLimitException() : base(Exceptions.MaximumAttendeeLimit) { }

        public MaximumAttendeeLimitException(string message) : base(Exceptions.MaximumAttendeeLimit, message) { }

        public MaximumAttendeeLimitException(Exception innerException) : base(Exceptions.MaximumAttendeeLimit, innerException) { }

        public MaximumAttendeeLimitException(string message, Exception innerException) : base(Exceptions.MaximumAttendeeLimit, message, innerException) { }
    }

    /// <summary>
    /// Bound to Exceptions.MissingDomainEmail and, like the others, adds nothing beyond its code.
    /// </summary>
    public class MissingDomainEmailException : StudioException
    {
        public MissingDomainEmailException() : base(Exceptions.MissingDomainEmail) { }

        public MissingDomainEmailException(string message) : base(Exceptions.MissingDomainEmail, message) { }

        public MissingDomainEmailException(Exception innerException) : base(Exceptions.MissingDomainEmail, innerException) { }

        public MissingDomainEmailException(string message, Exception innerException) : base(Exceptions.MissingDomainEmail, message, innerException) { }
    }

    /// <summary>
    /// Carries Exceptions.OperationRequiresSessionOwnership. It is a different type and code from
    /// SessionAccessDeniedException.
    /// </summary>
    public class OperationRequiresSessionOwnershipException : StudioException
    {
        public OperationRequiresSessionOwnershipException() : base(Exceptions.OperationRequiresSessionOwnership) { }

        public OperationRequiresSessionOwnershipException(string message) : base(Exceptions.OperationRequiresSessionOwnership, message) { }

        public OperationRequiresSessionOwnershipException(Exception innerException) : base(Exceptions.OperationRequiresSessionOwnership, innerException) { }

        public OperationRequiresSessionOwnershipException(string message, Exception innerException) : base(Exceptions.OperationRequiresSessionOwnership, message, innerException) { }
    }

    /// <summary>
    /// Bound to Exceptions.ProjectDoesNotContainFolder. The folder identity it refers to is not
    /// carried by this type.
    /// </summary>
    public class ProjectDoesNotContainFolderException : StudioException
    {
        public ProjectDoesNotContainFolderException() : base(Exceptions.ProjectDoesNotContainFolder) { }

        public ProjectDoesNotContainFolderException(string message) : base(Exceptions.ProjectDoesNotContainFolder, message) { }

        public ProjectDoesNotContainFolderException(Exception innerException) : base(Exceptions.ProjectDoesNotContainFolder, innerException) { }

        public ProjectDoesNotContainFolderException(string message, Exception innerException) : base(Exceptions.ProjectDoesNotContainFolder, message, innerException) { }
    }

    /// <summary>
    /// Bound to Exceptions.SequenceDoesNotBelongToAttendee. It is distinct from
    /// SequenceDoesNotExistException.
    /// </summary>
    public class SequenceDoesNotBelongToAttendeeException : StudioException
    {
        public SequenceDoesNotBelongToAttendeeException() : base(Exceptions.SequenceDoesNotBelongToAttendee) { }

        public SequenceDoesNotBelongToAttendeeException(string message) : base(Exceptions.SequenceDoesNotBelongToAttendee, message) { }

        public SequenceDoesNotBelongToAttendeeException(Exception innerException) : base(Exceptions.SequenceDoesNotBelongToAttendee, innerException) { }

        public SequenceDoesNotBelongToAttendeeException(string message, Exception innerException) : base(Exceptions.SequenceDoesNotBelongToAttendee, message, innerException) { }
    }

    /// <summary>
    /// Bound to Exceptions.SequenceDoesNotExist. It is kept separate from the ownership case above.
    /// </summary>
    public class SequenceDoesNotExistException : StudioException
    {
        public SequenceDoesNotExistException() : base(Exceptions.SequenceDoesNotExist) { }

        public SequenceDoesNotExistException(string message) : base(Exceptions.SequenceDoesNotExist, message) { }

        public SequenceDoesNotExistException(Exception innerException) : base(Exceptions.SequenceDoesNotExist, innerException) { }

        public SequenceDoesNotExistException(string message, Exception innerException) : base(Exceptions.SequenceDoesNotExist, message, innerException) { }
    }

    /// <summary>
    /// Carries Exceptions.SessionAccessDenied and has no link to the ownership exception by
    /// inheritance.
    /// </summary>
    public class SessionAccessDeniedException : StudioException
    {
        public SessionAccessDeniedException() : base(Exceptions.SessionAccessDenied) { }

        public SessionAccessDeniedException(string message) : base(Exceptions.SessionAccessDenied, message) { }

        public SessionAccessDeniedException(Exception innerException) : base(Exceptions.SessionAccessDenied, innerException) { }

        public SessionAccessDeniedException(string message, Exception innerException) : base(Exceptions.SessionAccessDenied, message, innerException) { }
    }

    /// <summary>
    /// Bound to Exceptions.SessionArchived.
    /// </summary>
    public class SessionArchivedException : StudioException
    {
        public SessionArchivedException() : base(Exceptions.SessionArchived) { }

        public SessionArchivedException(string message) : base(Exceptions.SessionArchived, message) { }

        public SessionArchivedException(Exception innerException) : base(Exceptions.SessionArchived, innerException) { }

        public SessionArchivedException(string message, Exception innerException) : base(Exceptions.SessionArchived, message, innerException) { }
    }

    /// <summary>
    /// Bound to Exceptions.SessionExists. It has no matching "does not exist" type in this file,
    /// unlike groups and sequences.
    /// </summary>
    public class SessionExistsException : StudioException
    {
        public SessionExistsException() : base(Exceptions.SessionExists) { }

        public SessionExistsException(string message) : base(Exceptions.SessionExists, message) { }

        public SessionExistsException(Exception innerException) : base(Exceptions.SessionExists, innerException) { }

        public SessionExistsException(string message, Exception innerException) : base(Exceptions.SessionExists, message, innerException) { }
    }

    /// <summary>
    /// Bound to Exceptions.SessionInvalid.
    /// </summary>
    public class SessionInvalidException : StudioException
    {
        public SessionInvalidException() : base(Exceptions.SessionInvalid) { }

        public SessionInvalidException(string message) : base(Exceptions.SessionInvalid, message) { }

        public SessionInvalidException(Exception innerException) : base(Exceptions.SessionInvalid, innerException) { }

        public SessionInvalidException(string message, Exception innerException) : base(Exceptions.SessionInvalid, message, innerException) { }
    }

    /// <summary>
    /// Its name matches System.Data.SqlClient.SqlException. Inside this namespace the simple name
    /// resolves to this class, so a file that imports both must qualify one of them. Its code is
    /// spelled Exceptions.SQL.
    /// </summary>
    public class SqlException : StudioException
    {
        /// <summary>
        /// Passes Exceptions.SQL with no message, in the same way as the other parameterless
        /// constructors.
        /// </summary>
        public SqlException() : base(Exceptions.SQL) { }

        public SqlException(string message) : base(Exceptions.SQL, message) { }

        public SqlException(Exception innerException) : base(Exceptions.SQL, innerException) { }

        public SqlException(string message, Exception innerException) : base(Exceptions.SQL, message, innerException) { }
    }

    /// <summary>
    /// Bound to Exceptions.TrialExpired. It is the last of the types defined here.
    /// </summary>
    public class TrialExpiredException : StudioException
    {
        public TrialExpiredException() : base(Exceptions.TrialExpired) { }

        public TrialExpiredException(string message) : base(Exceptions.TrialExpired, message) { }

        public TrialExpiredException(Exception innerException) : base(Exceptions.TrialExpired, innerException) { }

        public TrialExpiredException(string message, Exception innerException) : base(Exceptions.TrialExpired, message, innerException) { }
    }
}
