/*
 * Carries one session in two forms. The DataMember properties are what DataContractSerializer
 * writes. The integer ids, notification settings, status and last-connected time are marked
 * IgnoreDataMember and are left out.
 */
using System;

using System.Runtime.Serialization;


namespace Mirilix.Studio.Data
{
    /// <summary>
    /// With DataContract, only members marked DataMember are serialized; the unmarked private
    /// fields are not.
    /// </summary>
    [DataContract]
    public class SessionData
    {
        // Backend representation.
        int sessionID;

        int userID;

        int notificationArchive;

        int notificationDelete;

        int status;

        DateTime lastConnected;


        // Public representation.
        [DataMember]
        public string PublicID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Permission { get; set; }

        /// <summary>
        /// Serialized under the name EmailNotifications, so renaming the property leaves the output
        /// unchanged, while changing Name changes the serialized key.
        /// </summary>
        [DataMember(Name="EmailNotifications")]
        public int Notification { get; set; }

        /// <summary>
        /// Serialized as RestrictAttendees, although the property is named Type.
        /// </summary>
        [DataMember(Name="RestrictAttendees")]
        public int Type { get; set; }

        [DataMember]
        public int Version { get; set; }

        [DataMember]
        public string ContentHost { get; set; }

        [DataMember]
        public DateTime Created { get; set; }

        /// <summary>
        /// Nullable, so a session can carry no expiration date. Expired is a separate flag, and
        /// nothing here keeps the two in step.
        /// </summary>
        [DataMember]
        public DateTime? ExpirationDate { get; set; }

        [DataMember]
        public bool Expired { get; set; }

        [DataMember]
        public DateTime? SessionEndDate { get; set; }



        [IgnoreDataMember]
        public int SessionID
        {
            get { return sessionID; }
            set { sessionID = value; }
        }

        [IgnoreDataMember]
        public int UserID
        {
            get { return userID; }
            set { userID = value; }
        }

        [IgnoreDataMember]
        public int NotificationArchive
        {
            get { return notificationArchive; }
            set { notificationArchive = value; }
        }

        [IgnoreDataMember]
        public int NotificationDelete
        {
            get { return notificationDelete; }
            set { notificationDelete = value; }
        }

        [IgnoreDataMember]
        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        [IgnoreDataMember]
        public DateTime LastConnected
        {
            get { return lastConnected; }
            set { lastConnected = value; }
        }

    }
}
