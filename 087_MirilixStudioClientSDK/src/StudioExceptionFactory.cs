/*
 * Turns a numeric error code into an exception object. Each of the four GetStudioException
 * overloads runs the same switch over exact code values and builds the matching exception type.
 * The overloads differ only in whether a message, an inner exception, or both are handed to that
 * type's constructor. Codes with no case fall to a plain StudioException that still carries the
 * given code. The class holds no state, so the result depends only on the arguments. Because the
 * case list is repeated in every overload, a code added to one and not the others would map to
 * different types depending on which overload a caller uses.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// No fields and no constructor logic, so a single instance can be shared by any number of
    /// callers.
    /// </summary>
    public class StudioExceptionFactory
    {
        /// <summary>
        /// Overload for a bare code. Every case calls the parameterless constructor of its type, so
        /// the result has no message or inner exception beyond what that constructor supplies.
        /// </summary>
        public StudioException GetStudioException(int errorCode)
        {
            // Matching is by exact value only; the range headings below only group the cases. For
            // example 11004 lies inside the session range but has no case, so it reaches the
            // default branch and becomes a plain StudioException(11004).
            switch (errorCode)
            {
                // ServerDiscovery
                case 20:
                    return new ServerDiscoveryException();
                case 99998:
                    // Builds the same plain StudioException that the default branch would build
                    // for 99998. Listing it here keeps the code visible alongside the typed ones.
                    return new StudioException(99998);
                case 99997:
                    return new OperationFailedException();
                case 99996:
                    return new InvalidArgumentException();

                // ---------------------- Session Errors (11000-11999) ----------------------

                // SessionDoesNotExist
                case 11003:
                    // SessionDoesNotExistException itself passes 11003 to its base constructor, so
                    // the code chosen here and the code the object forwards agree. This holds for
                    // each typed case whose class shows the same fixed code, such as 11005 and
                    // 803005.
                    return new SessionDoesNotExistException();
                // SessionFinishing
                case 11005:
                    return new SessionFinishingException();
                // session is deleted
                case 11009:
                    return new SessionDeletedException();

                // AccountDoesNotExist
                case 12001:
                    // The 12000 codes sit under the session heading but are matched like every
                    // other case; 12003 has no case and goes to default.
                    return new AccountDoesNotExistException();
                // CredentialsMismatch
                case 12002:
                    return new CredentialsMismatchException();
                // EmailValidationRequired
                case 12004:
                    return new EmailValidationRequiredException();

                // ---------------- Document Errors (14000 - 14999) ----------------

                // DocumentExists
                case 14000:
                    return new DocumentExistsException();
                // DocumentDoesNotExist
                case 14001:
                    return new DocumentDoesNotExistException();
                // MarkupDoesNotExist
                case 15001:
                    // 15001, 16000 and 16001 fall outside the 14000 to 14999 span named in the
                    // heading above. Since matching is exact, their position in the switch has no
                    // effect on the result.
                    return new MarkupDoesNotExistException();
                // PermissionDenied
                case 16000:
                    return new PermissionDeniedException();
                // MarkupResourceDoesNotExist
                case 16001:
                    return new MarkupResourceDoesNotExistException();

                // ------------------ Project Errors (22000 - 22999) ----------------

                // ProjectDoesNotExist
                case 22000:
                    // 22001 has no case, so GetStudioException(22001) returns a plain
                    // StudioException(22001) rather than a project-specific type.
                    return new ProjectDoesNotExistException();
                // ProjectDoesNotContainFile
                case 22002:
                    return new ProjectDoesNotContainFileException();
                // ProjectItemLocked
                case 22003:
                    return new ProjectItemLockedException();
                // ProjectItemCheckedOut
                case 22004:
                    return new ProjectItemCheckedOutException();
                // DuplicateNameFound
                case 22005:
                    return new DuplicateProjectItemNameException();

                // ---------------- Misc Errors (30000+) -------------------

                case 30000:
                    // Codes 30000 to 30002 are matched one by one; 30003 and above reach default
                    // unless listed.
                    return new NotSupportedInOfflineModeException();
                case 30001:
                    return new FirstTimeSignInRequiredException();
                case 30002:
                    return new ProjectItemPathTooLongException();

                case 803005:
                    // 803005 is placed after the 30000 group but is not part of any range; only
                    // that exact value selects VerifiedEmailRequiredException.
                    return new VerifiedEmailRequiredException();

                default:
                    // Keeps the unknown code on the generic exception, so callers can still
                    // inspect it. Every branch returns a new object, so this method never returns
                    // null.
                    return new StudioException(errorCode);
            }
        }

        /// <summary>
        /// Same mapping as the bare-code overload, with message handed unchanged to the chosen
        /// constructor. A null or empty message is not checked here and is passed straight through.
        /// </summary>
        public StudioException GetStudioException(int errorCode, string message)
        {
            // This case list has to stay identical to the other three overloads, so that a given
            // code yields the same type whichever overload a caller uses.
            switch (errorCode)
            {
                // ServerDiscovery
                case 20:
                    return new ServerDiscoveryException(message);
                case 99998:
                    // Gives the same result as the default branch would for 99998, with the
                    // message attached.
                    return new StudioException(99998, message);
                case 99997:
                    return new OperationFailedException(message);
                case 99996:
                    return new InvalidArgumentException(message);

                // ---------------------- Session Errors (11000-11999) ----------------------

                // SessionDoesNotExist
                case 11003:
                    return new SessionDoesNotExistException(message);
                // SessionFinishing
                case 11005:
                    return new SessionFinishingException(message);
                // session is deleted
                case 11009:
                    // For example, GetStudioException(11009, "gone") returns a
                    // SessionDeletedException built with "gone".
                    return new SessionDeletedException(message);

                // AccountDoesNotExist
                case 12001:
                    return new AccountDoesNotExistException(message);
                // CredentialsMismatch
                case 12002:
                    return new CredentialsMismatchException(message);
                // EmailValidationRequired
                case 12004:
                    return new EmailValidationRequiredException(message);

                // ---------------- Document Errors (14000 - 14999) ----------------

                // DocumentExists
                case 14000:
                    return new DocumentExistsException(message);
                // DocumentDoesNotExist
                case 14001:
                    return new DocumentDoesNotExistException(message);
                // MarkupDoesNotExist
                case 15001:
                    return new MarkupDoesNotExistException(message);
                // PermissionDenied
                case 16000:
                    return new PermissionDeniedException(message);
                // MarkupResourceDoesNotExist
                case 16001:
                    return new MarkupResourceDoesNotExistException(message);

                // ------------------ Project Errors (22000 - 22999) ----------------

                // ProjectDoesNotExist
                case 22000:
                    return new ProjectDoesNotExistException(message);
                // ProjectDoesNotContainFile
                case 22002:
                    return new ProjectDoesNotContainFileException(message);
                // ProjectItemLocked
                case 22003:
                    return new ProjectItemLockedException(message);
                // ProjectItemCheckedOut
                case 22004:
                    return new ProjectItemCheckedOutException(message);
                // DuplicateNameFound
                case 22005:
                    return new DuplicateProjectItemNameException(message);

                // ---------------- Misc Errors (30000+) -------------------

                case 30000:
                    return new NotSupportedInOfflineModeException(message);
                case 30001:
                    return new FirstTimeSignInRequiredException(message);
                case 30002:
                    return new ProjectItemPathTooLongException(message);

                case 803005:
                    // GetStudioException(803005, "x") returns VerifiedEmailRequiredException("x"),
                    // whose constructor adds the fixed code 803005.
                    return new VerifiedEmailRequiredException(message);

                default:
                    // Unknown codes keep both the code and the message on the generic exception.
                    return new StudioException(errorCode, message);
            }
        }

        /// <summary>
        /// Overload that wraps an underlying cause. The inner exception goes to each constructor as
        /// is, without a null check, and no message is supplied here.
        /// </summary>
        public StudioException GetStudioException(int errorCode, Exception innerException)
        {
            // Same exact-match cases as the other overloads, in the same order.
            switch (errorCode)
            {
                // ServerDiscovery
                case 20:
                    return new ServerDiscoveryException(innerException);
                case 99998:
                    // Matches what the default branch would build for 99998 with this inner
                    // exception.
                    return new StudioException(99998, innerException);
                case 99997:
                    return new OperationFailedException(innerException);
                case 99996:
                    return new InvalidArgumentException(innerException);

                // ---------------------- Session Errors (11000-11999) ----------------------

                // SessionDoesNotExist
                case 11003:
                    return new SessionDoesNotExistException(innerException);
                // SessionFinishing
                case 11005:
                    return new SessionFinishingException(innerException);
                // session is deleted
                case 11009:
                    return new SessionDeletedException(innerException);

                // AccountDoesNotExist
                case 12001:
                    return new AccountDoesNotExistException(innerException);
                // CredentialsMismatch
                case 12002:
                    return new CredentialsMismatchException(innerException);
                // EmailValidationRequired
                case 12004:
                    return new EmailValidationRequiredException(innerException);

                // ---------------- Document Errors (14000 - 14999) ----------------

                // DocumentExists
                case 14000:
                    return new DocumentExistsException(innerException);
                // DocumentDoesNotExist
                case 14001:
                    return new DocumentDoesNotExistException(innerException);
                // MarkupDoesNotExist
                case 15001:
                    return new MarkupDoesNotExistException(innerException);
                // PermissionDenied
                case 16000:
                    return new PermissionDeniedException(innerException);
                // MarkupResourceDoesNotExist
                case 16001:
                    return new MarkupResourceDoesNotExistException(innerException);

                // ------------------ Project Errors (22000 - 22999) ----------------

                // ProjectDoesNotExist
                case 22000:
                    return new ProjectDoesNotExistException(innerException);
                // ProjectDoesNotContainFile
                case 22002:
                    return new ProjectDoesNotContainFileException(innerException);
                // ProjectItemLocked
                case 22003:
                    return new ProjectItemLockedException(innerException);
                // ProjectItemCheckedOut
                case 22004:
                    return new ProjectItemCheckedOutException(innerException);
                // DuplicateNameFound
                case 22005:
                    return new DuplicateProjectItemNameException(innerException);

                // ---------------- Misc Errors (30000+) -------------------

                case 30000:
                    return new NotSupportedInOfflineModeException(innerException);
                case 30001:
                    return new FirstTimeSignInRequiredException(innerException);
                case 30002:
                    return new ProjectItemPathTooLongException(innerException);

                case 803005:
                    return new VerifiedEmailRequiredException(innerException);

                default:
                    // The inner exception stays attached even when the code is unknown, so the
                    // original cause is kept.
                    return new StudioException(errorCode, innerException);
            }
        }

        /// <summary>
        /// Overload taking both a message and a cause. Each case forwards both to the two-argument
        /// constructor of its type, and the default branch builds a StudioException with code,
        /// message and inner exception.
        /// </summary>
        public StudioException GetStudioException(int errorCode, string message, Exception innerException)
        {
            switch (errorCode)
            {
                // ServerDiscovery
                case 20:
                    return new ServerDiscoveryException(message, innerException);
                case 99998:
                    // Same result as the default branch for 99998.
                    return new StudioException(99998, message, innerException);
                case 99997:
                    return new OperationFailedException(message, innerException);
                case 99996:
                    return new InvalidArgumentException(message, innerException);

                // ---------------------- Session Errors (11000-11999) ----------------------

                // SessionDoesNotExist
                case 11003:
                    return new SessionDoesNotExistException(message, innerException);
                // SessionFinishing
                case 11005:
                    return new SessionFinishingException(message, innerException);
                // session is deleted
                case 11009:
                    return new SessionDeletedException(message, innerException);

                // AccountDoesNotExist
                case 12001:
                    return new AccountDoesNotExistException(message, innerException);
                // CredentialsMismatch
                case 12002:
                    return new CredentialsMismatchException(message, innerException);
                // EmailValidationRequired
                case 12004:
                    return new EmailValidationRequiredException(message, innerException);

                // ---------------- Document Errors (14000 - 14999) ----------------

                // DocumentExists
                case 14000:
                    return new DocumentExistsException(message, innerException);
                // DocumentDoesNotExist
                case 14001:
                    return new DocumentDoesNotExistException(message, innerException);
                // MarkupDoesNotExist
                case 15001:
                    return new MarkupDoesNotExistException(message, innerException);
                // PermissionDenied
                case 16000:
                    return new PermissionDeniedException(message, innerException);
                // MarkupResourceDoesNotExist
                case 16001:
                    return new MarkupResourceDoesNotExistException(message, innerException);

                // ------------------ Project Errors (22000 - 22999) ----------------

                // ProjectDoesNotExist
                case 22000:
                    return new ProjectDoesNotExistException(message, innerException);
                // ProjectDoesNotContainFile
                case 22002:
                    return new ProjectDoesNotContainFileException(message, innerException);
                // ProjectItemLocked
                case 22003:
                    return new ProjectItemLockedException(message, innerException);
                // ProjectItemCheckedOut
                case 22004:
                    return new ProjectItemCheckedOutException(message, innerException);
                // DuplicateNameFound
                case 22005:
                    return new DuplicateProjectItemNameException(message, innerException);

                // ---------------- Misc Errors (30000+) -------------------

                case 30000:
                    return new NotSupportedInOfflineModeException(message, innerException);
                case 30001:
                    return new FirstTimeSignInRequiredException(message, innerException);
                case 30002:
                    return new ProjectItemPathTooLongException(message, innerException);

                case 803005:
                    return new VerifiedEmailRequiredException(message, innerException);

                default:
                    // The code, message and inner exception all reach the generic exception when
                    // no case matches.
                    return new StudioException(errorCode, message, innerException);
            }
        }
    }
}
