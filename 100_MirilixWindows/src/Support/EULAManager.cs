/*
 * Tracks whether the current Windows user has accepted the bundled EULA resource, and persists
 * that acceptance through the preference manager it registers with when constructed. Accepting
 * records the user name, the product display version and a byte-sum checksum of the EULA resource.
 * Loading reads those values back from XML child elements, then marks the EULA accepted if both
 * the stored user and the stored checksum still match. Saving writes the three values only once a
 * user has been recorded.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Windows.Properties;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Windows.Support
{
    using Redline = Mirilix.Framework.Redline;

    public class EulaManager : IUserSettings
    {
        #region Statics

        const string KEY_USER		    = "User";
        const string KEY_ACCEPTED_VERSION = "AcceptedVersion";
        const string KEY_CHECKSUM		= "Checksum";

        #endregion

        #region Members

        private string _user;
        private string _acceptedVersion;
        private int    _checksum;

        #endregion

        #region CTOR

            public EulaManager()
            {
                EulaAlreadyAccepted = false;
                _user               = null;
                _acceptedVersion    = null;
                _checksum           = 0;

                //Register this setting handler in the preference setting manager to handle the process of serializing our settings.
                Redline.Core.PreferenceManager.Register("Eula", this, true);
            }

        #endregion

        #region Properties

        public bool EulaAlreadyAccepted
        {
            get;
            private set;
        }

        #endregion

        #region Interface Functionality

        public void SetEulaAcceptanceData()
        {
            _user              = Environment.UserName;
		    _acceptedVersion   = Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().DisplayVersion;
            // The checksum is stored so that a changed EULA resource later fails the comparison in
            // ValidateForPriorEulaAcceptance.
            _checksum          = MeasureEulaChecksum();
            EulaAlreadyAccepted = true;
        }

        /// <summary>
        /// Can only set EulaAlreadyAccepted to true, never clear it; the stored accepted version
        /// takes no part in the check.
        /// </summary>
        void ValidateForPriorEulaAcceptance()
        {
		    //If the logged in users match, then compare the EUlas
		    if (_user == Environment.UserName)
		    {
			    //If the Checksums match, then the prior Eula matches the active Eula, so mark this EULA as already accepted.
                if (_checksum == MeasureEulaChecksum()) EulaAlreadyAccepted = true;
		    }
        }

        /// <summary>
        /// Adds up every byte of the EULA resource; for example, bytes 10, 20 and 30 give 60.
        /// </summary>
        int MeasureEulaChecksum()
        {
            int ret;
            ret = 0;

            foreach ( byte eulaByte in Resources.EULA_Light )
            {
                ret += eulaByte;
            }

            return ret;
        }

        #endregion

        #region Implements IUserSettings

        public void LoadUserSettings(XElement pXel)
        {
            foreach ( XElement settingNode in pXel.Elements() )
            {
                string settingName  = settingNode.Name.ToString();
                string settingValue = settingNode.Value;

                // Unrecognised element names are ignored, and a repeated element overwrites the
                // value read before it.
                if (settingName == KEY_USER)
                {
                    _user = settingValue;
                }
                else if ( settingName == KEY_ACCEPTED_VERSION )
                {
				    _acceptedVersion = settingValue;
			    }
                else if ( settingName == KEY_CHECKSUM )
                {
				    // On unparsable text TryParse leaves _checksum at 0.
				    int.TryParse(settingValue, out _checksum);
			    }
            }

            // Validation runs after every element is read, so element order in the XML does not
            // matter.
            ValidateForPriorEulaAcceptance();
        }

        public void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            //If an EULA was never accepted, then no preference should be saved.
            if ( string.IsNullOrEmpty(_user) == false)
            {
                pXmlTextWriter.WriteElementString(KEY_USER			    , _user              );
                pXmlTextWriter.WriteElementString(KEY_ACCEPTED_VERSION	, _acceptedVersion   );
                pXmlTextWriter.WriteElementString(KEY_CHECKSUM			, _checksum.ToString());
            }
        }

        #endregion
    }  
}
