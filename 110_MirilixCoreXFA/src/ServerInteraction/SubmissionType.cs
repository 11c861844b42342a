/*
 * Submission channel: httpPOST, email or None, numbered 0 to 2.
 */
namespace Mirilix.Core.XFA.ServerInteraction{
    enum SubmissionType
    {
        httpPOST,
        email,
        None
    }
}
