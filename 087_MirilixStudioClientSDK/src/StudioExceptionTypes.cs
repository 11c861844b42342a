using System;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Raised for server error code 20.
    /// </summary>
    public sealed class ServerDiscoveryException : StudioException
    {
        public ServerDiscoveryException()
            : base(20)
        {
        }

        public ServerDiscoveryException(string message)
            : base(20, message)
        {
        }

        public ServerDiscoveryException(Exception innerException)
            : base(20, innerException)
        {
        }

        public ServerDiscoveryException(string message, Exception innerException)
            : base(20, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 99997.
    /// </summary>
    public sealed class OperationFailedException : StudioException
    {
        public OperationFailedException()
            : base(99997)
        {
        }

        public OperationFailedException(string message)
            : base(99997, message)
        {
        }

        public OperationFailedException(Exception innerException)
            : base(99997, innerException)
        {
        }

        public OperationFailedException(string message, Exception innerException)
            : base(99997, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 99996.
    /// </summary>
    public sealed class InvalidArgumentException : StudioException
    {
        public InvalidArgumentException()
            : base(99996)
        {
        }

        public InvalidArgumentException(string message)
            : base(99996, message)
        {
        }

        public InvalidArgumentException(Exception innerException)
            : base(99996, innerException)
        {
        }

        public InvalidArgumentException(string message, Exception innerException)
            : base(99996, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 11009.
    /// </summary>
    public sealed class SessionDeletedException : StudioException
    {
        public SessionDeletedException()
            : base(11009)
        {
        }

        public SessionDeletedException(string message)
            : base(11009, message)
        {
        }

        public SessionDeletedException(Exception innerException)
            : base(11009, innerException)
        {
        }

        public SessionDeletedException(string message, Exception innerException)
            : base(11009, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 12001.
    /// </summary>
    public sealed class AccountDoesNotExistException : StudioException
    {
        public AccountDoesNotExistException()
            : base(12001)
        {
        }

        public AccountDoesNotExistException(string message)
            : base(12001, message)
        {
        }

        public AccountDoesNotExistException(Exception innerException)
            : base(12001, innerException)
        {
        }

        public AccountDoesNotExistException(string message, Exception innerException)
            : base(12001, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 12002.
    /// </summary>
    public sealed class CredentialsMismatchException : StudioException
    {
        public CredentialsMismatchException()
            : base(12002)
        {
        }

        public CredentialsMismatchException(string message)
            : base(12002, message)
        {
        }

        public CredentialsMismatchException(Exception innerException)
            : base(12002, innerException)
        {
        }

        public CredentialsMismatchException(string message, Exception innerException)
            : base(12002, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 12004.
    /// </summary>
    public sealed class EmailValidationRequiredException : StudioException
    {
        public EmailValidationRequiredException()
            : base(12004)
        {
        }

        public EmailValidationRequiredException(string message)
            : base(12004, message)
        {
        }

        public EmailValidationRequiredException(Exception innerException)
            : base(12004, innerException)
        {
        }

        public EmailValidationRequiredException(string message, Exception innerException)
            : base(12004, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 14000.
    /// </summary>
    public sealed class DocumentExistsException : StudioException
    {
        public DocumentExistsException()
            : base(14000)
        {
        }

        public DocumentExistsException(string message)
            : base(14000, message)
        {
        }

        public DocumentExistsException(Exception innerException)
            : base(14000, innerException)
        {
        }

        public DocumentExistsException(string message, Exception innerException)
            : base(14000, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 14001.
    /// </summary>
    public sealed class DocumentDoesNotExistException : StudioException
    {
        public DocumentDoesNotExistException()
            : base(14001)
        {
        }

        public DocumentDoesNotExistException(string message)
            : base(14001, message)
        {
        }

        public DocumentDoesNotExistException(Exception innerException)
            : base(14001, innerException)
        {
        }

        public DocumentDoesNotExistException(string message, Exception innerException)
            : base(14001, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 15001.
    /// </summary>
    public sealed class MarkupDoesNotExistException : StudioException
    {
        public MarkupDoesNotExistException()
            : base(15001)
        {
        }

        public MarkupDoesNotExistException(string message)
            : base(15001, message)
        {
        }

        public MarkupDoesNotExistException(Exception innerException)
            : base(15001, innerException)
        {
        }

        public MarkupDoesNotExistException(string message, Exception innerException)
            : base(15001, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 16000.
    /// </summary>
    public sealed class PermissionDeniedException : StudioException
    {
        public PermissionDeniedException()
            : base(16000)
        {
        }

        public PermissionDeniedException(string message)
            : base(16000, message)
        {
        }

        public PermissionDeniedException(Exception innerException)
            : base(16000, innerException)
        {
        }

        public PermissionDeniedException(string message, Exception innerException)
            : base(16000, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 16001.
    /// </summary>
    public sealed class MarkupResourceDoesNotExistException : StudioException
    {
        public MarkupResourceDoesNotExistException()
            : base(16001)
        {
        }

        public MarkupResourceDoesNotExistException(string message)
            : base(16001, message)
        {
        }

        public MarkupResourceDoesNotExistException(Exception innerException)
            : base(16001, innerException)
        {
        }

        public MarkupResourceDoesNotExistException(string message, Exception innerException)
            : base(16001, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 22000.
    /// </summary>
    public sealed class ProjectDoesNotExistException : StudioException
    {
        public ProjectDoesNotExistException()
            : base(22000)
        {
        }

        public ProjectDoesNotExistException(string message)
            : base(22000, message)
        {
        }

        public ProjectDoesNotExistException(Exception innerException)
            : base(22000, innerException)
        {
        }

        public ProjectDoesNotExistException(string message, Exception innerException)
            : base(22000, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 22002.
    /// </summary>
    public sealed class ProjectDoesNotContainFileException : StudioException
    {
        public ProjectDoesNotContainFileException()
            : base(22002)
        {
        }

        public ProjectDoesNotContainFileException(string message)
            : base(22002, message)
        {
        }

        public ProjectDoesNotContainFileException(Exception innerException)
            : base(22002, innerException)
        {
        }

        public ProjectDoesNotContainFileException(string message, Exception innerException)
            : base(22002, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 22003.
    /// </summary>
    public sealed class ProjectItemLockedException : StudioException
    {
        public ProjectItemLockedException()
            : base(22003)
        {
        }

        public ProjectItemLockedException(string message)
            : base(22003, message)
        {
        }

        public ProjectItemLockedException(Exception innerException)
            : base(22003, innerException)
        {
        }

        public ProjectItemLockedException(string message, Exception innerException)
            : base(22003, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 22004.
    /// </summary>
    public sealed class ProjectItemCheckedOutException : StudioException
    {
        public ProjectItemCheckedOutException()
            : base(22004)
        {
        }

        public ProjectItemCheckedOutException(string message)
            : base(22004, message)
        {
        }

        public ProjectItemCheckedOutException(Exception innerException)
            : base(22004, innerException)
        {
        }

        public ProjectItemCheckedOutException(string message, Exception innerException)
            : base(22004, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 22005.
    /// </summary>
    public sealed class DuplicateProjectItemNameException : StudioException
    {
        public DuplicateProjectItemNameException()
            : base(22005)
        {
        }

        public DuplicateProjectItemNameException(string message)
            : base(22005, message)
        {
        }

        public DuplicateProjectItemNameException(Exception innerException)
            : base(22005, innerException)
        {
        }

        public DuplicateProjectItemNameException(string message, Exception innerException)
            : base(22005, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 30000.
    /// </summary>
    public sealed class NotSupportedInOfflineModeException : StudioException
    {
        public NotSupportedInOfflineModeException()
            : base(30000)
        {
        }

        public NotSupportedInOfflineModeException(string message)
            : base(30000, message)
        {
        }

        public NotSupportedInOfflineModeException(Exception innerException)
            : base(30000, innerException)
        {
        }

        public NotSupportedInOfflineModeException(string message, Exception innerException)
            : base(30000, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 30001.
    /// </summary>
    public sealed class FirstTimeSignInRequiredException : StudioException
    {
        public FirstTimeSignInRequiredException()
            : base(30001)
        {
        }

        public FirstTimeSignInRequiredException(string message)
            : base(30001, message)
        {
        }

        public FirstTimeSignInRequiredException(Exception innerException)
            : base(30001, innerException)
        {
        }

        public FirstTimeSignInRequiredException(string message, Exception innerException)
            : base(30001, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised for server error code 30002.
    /// </summary>
    public sealed class ProjectItemPathTooLongException : StudioException
    {
        public ProjectItemPathTooLongException()
            : base(30002)
        {
        }

        public ProjectItemPathTooLongException(string message)
            : base(30002, message)
        {
        }

        public ProjectItemPathTooLongException(Exception innerException)
            : base(30002, innerException)
        {
        }

        public ProjectItemPathTooLongException(string message, Exception innerException)
            : base(30002, message, innerException)
        {
        }
    }

    /// <summary>
    /// Raised when a project item's bytes did not reach the server (CErrorCodes.ERROR_C_PROJECT_ITEM_UPLOAD_FAILED).
    /// </summary>
    public sealed class FileUploadFailedException : StudioException
    {
        public FileUploadFailedException(string message)
            : base(CErrorCodes.ERROR_C_PROJECT_ITEM_UPLOAD_FAILED, message)
        {
        }
    }
}
