/*
 * Supplies the two fixed state models, review and migration, whose kind is chosen once in the
 * constructor and then drives the key, display text, state list and default state through switches
 * on that kind. Keys and state names are literal strings, while display text comes from Resources,
 * so only the display side is localized.
 */
using System;
using System.Xml.Serialization;
using DradeZa.PDFTypes;
using Mirilix.Properties;

namespace DradeZa.Annotations.Status
{
    /// <summary>
    /// Defines a built-in <see cref="AStateModel"/> and its valid states,
    /// as provided by Mirilix
    /// </summary>
    public class StateModelBuiltIn : AStateModel
    {
        public enum StateModelBuiltInTypeEnu
        {
            Review, Migration
        }

        /// <summary>
        /// The migration key differs from its enum name, so stored keys must be compared with these
        /// constants rather than with the enum name.
        /// </summary>
        public const String KEY_REVIEW = "Review";
        public const String KEY_MIGRATION = "MigrationStatus";

        StateModelBuiltInTypeEnu m_BuiltInType;
        String[] m_States;


        public StateModelBuiltIn(StateModelBuiltInTypeEnu pBuiltInType)
        {
            this.m_BuiltInType = pBuiltInType;

            // An enum value other than the two named ones matches no case and leaves m_States
            // null, so States then returns null.
            switch (this.m_BuiltInType)
            {
                case StateModelBuiltInTypeEnu.Review:
                    m_States = new String[]{
                        "Accepted",
                        "Rejected",
                        "Cancelled",
                        "Completed",
                        "None"
                    };
                    break;
                case StateModelBuiltInTypeEnu.Migration:
                    m_States = new String[]{
                        "MigrationPending",
                        "MigrationConfirmed",
                        "MigrationNone"
                    };
                    break;
            }
        }

        public override string Key
        {
            get
            {
                switch (this.m_BuiltInType)
                {
                    case StateModelBuiltInTypeEnu.Review:
                        return KEY_REVIEW;
                    case StateModelBuiltInTypeEnu.Migration:
                        return KEY_MIGRATION;
                }

                // Reached only for enum values outside the two named ones, which fall back to the
                // review key.
                return KEY_REVIEW;
            }
        }

        public override string UIText
        {
            get
            {
                switch (this.m_BuiltInType)
                {
                    case StateModelBuiltInTypeEnu.Review:
                        return Resources.StrStateModelReview;
                    case StateModelBuiltInTypeEnu.Migration:
                        return Resources.StrStateModelMigration;
                }

                return Resources.StrStateModelReview;
            }
        }

        public override string[] States
        {
            get
            {
                // The same array instance is returned on every call, so a caller that writes into
                // it changes the states every later caller sees.
                return this.m_States;
            }
        }

        /// <summary>
        /// The lookup ignores which model this is and accepts state names from both built-in lists,
        /// so a review model also translates "MigrationPending". "None" and "MigrationNone" map to
        /// the same text. Unknown names, such as custom states, come back unchanged, and null
        /// matches no case and returns null.
        /// </summary>
        public override string LookupUIText(string pState)
        {
            switch (pState)
            {
                case "Accepted":
                    return Resources.StrStatusAccepted;
                case "Rejected":
                    return Resources.StrStatusRejected;
                case "Cancelled":
                    return Resources.StrStatusCancelled;
                case "Completed":
                    return Resources.StrStatusCompleted;
                case "None":
                    return Resources.StrStatusNone;
                case "MigrationPending":
                    return Resources.StrStatusNotConfirmed;
                case "MigrationConfirmed":
                    return Resources.StrStatusConfirmed;
                case "MigrationNone":
                    return Resources.StrStatusNone;
            }

            return pState;
        }

        public override string DefaultState
        {
            get
            {
                switch (this.m_BuiltInType)
                {
                    case StateModelBuiltInTypeEnu.Review:
                        // Each default is the last entry of its model's state list.
                        return "None";
                    case StateModelBuiltInTypeEnu.Migration:
                        return "MigrationNone";
                }

                return "None";
            }
        }
    }
}
