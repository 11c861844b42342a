/*
 * Plain data holder for a sequence record, linking it to a document, a session and a user by
 * integer IDs and carrying its XML text with creation and update times.
 */
using System;
using System.Xml;
using System.Transactions;
using System.Security.Principal;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;


namespace Mirilix.Studio.Data {
public class SequenceData {


    // Member variables.
    protected int sequenceID;
    protected int documentID;
    protected int sessionID;
    protected int userID;
    /// <summary>
    /// Starts as an empty string rather than null, so readers get a string until a caller assigns
    /// null.
    /// </summary>
    protected string xml = string.Empty;
    /// <summary>
    /// Both timestamps default to the UTC time at construction; setting Xml or any other property
    /// leaves LastUpdated unchanged.
    /// </summary>
    protected DateTime created = DateTime.UtcNow;
    protected DateTime lastUpdated = DateTime.UtcNow;



    // Initialization.
    public SequenceData() {
    }


    
    // Instance properties.
    public int SequenceID {
        get {
            return sequenceID;
        }
        set {
            sequenceID = value;
        }
    }

    public int DocumentID {
        get {
            return documentID;
        }
        set {
            documentID = value;
        }
    }

    public int SessionID {
        get {
            return sessionID;
        }
        set {
            sessionID = value;
        }
    }

    public int UserID {
        get {
            return userID;
        }
        set {
            userID = value;
        }
    }

    public string Xml {
        get {
            return xml;
        }
        set {
            xml = value;
        }
    }

    public DateTime Created {
        get {
            return created;
        }
        set {
            created = value;
        }
    }

    public DateTime LastUpdated {
        get {
            return lastUpdated;
        }
        set {
            lastUpdated = value;
        }
    }
    
   }



}
