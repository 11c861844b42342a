/*
 * Presents a form for getting a digital ID in one of three ways: pick an existing one, create a
 * password-protected PFX file, or create a certificate for the Windows store. For the two creation
 * paths it also gathers subject, usage, key size and file details. A static constructor builds
 * tables of countries, key usages and key sizes that every instance loads into its combo boxes
 * with fixed defaults. Each radio change runs UpdateState, which enables groups by mode, read-only
 * status and a feature flag, and UpdatePFXPath, which derives a file path from the name. Clicking
 * OK stores the chosen mode and validates that mode's fields, cancelling the close on the first
 * error, after which the caller reads Type and the field properties.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security;
using System.Diagnostics.CodeAnalysis;

namespace Mirilix.Framework.Dialogs.Signatures
{
    /// <summary>
    /// buttonOK and buttonCancel come from the Dialog base class; this class relabels, resizes and
    /// handles the OK button and positions it relative to Cancel.
    /// </summary>
    public class DialogNewDigitalID : Dialog
    {
        /// <summary>
        /// The static constructor builds these lookup tables once per process and every dialog
        /// instance shares them, so the same item objects are added to each instance's combo boxes.
        /// </summary>
        static KeyUsageItem[] __keyUsages;
        static CountryRegionItem[] __countries;
        static KeyAlgorithmItem[] __algorithms;
        /// <summary>
        /// These defaults refer to entries inside the arrays above, so assigning them to
        /// SelectedItem finds that exact object in the combo box; the item classes do not override
        /// Equals, so matching is by reference.
        /// </summary>
        static KeyUsageItem __keyUsageDefault;
        static CountryRegionItem __country;
        static KeyAlgorithmItem __keyAlgorithm;
        /// <summary>
        /// Result of the dialog; buttonOK_Click is the only code that changes it, so a cancelled
        /// dialog still reports Browse.
        /// </summary>
        DialogNewDigitalID.NewDigitalIDTypeEnu m_type = NewDigitalIDTypeEnu.Browse;
        /// <summary>
        /// Designer container; Dispose releases it when it is not null.
        /// </summary>
        System.ComponentModel.IContainer components;
        Panel panelCreate;
        Label labelWindowsCertDescription;
        Label labelPFXDescription;
        RadioButton radioButtonCreateWindowsCert;
        RadioButton radioButtonCreatePFX;
        RadioButton radioButtonBrowseForExisting;
        GroupBox groupBoxIdentity;
        ComboBox comboBoxKeyAlgorithm;
        ComboBox comboBoxUsage;
        ComboBox comboBoxCountryRegion;
        TextBox textBoxEmailAddress;
        TextBox textBoxOrganizationName;
        TextBox textBoxOrganizationalUnit;
        TextBox textBoxName;
        Label labelKeyAlgorithm;
        Label labelUsage;
        Label labelCountryRegion;
        Label labelEmailAddress;
        Label labelOrganizationName;
        Label labelOrganizationalUnit;
        Label labelName;
        GroupBox groupBoxPKCS12;
        Button buttonBrowse;
        TextBox textBoxConfirm;
        TextBox textBoxPassword;
        TextBox textBoxFile;
        Label labelConfirm;
        Label labelPassword;
        Label labelFile;


        /// <summary>
        /// Builds the three tables and captures each default by assigning it inside the array
        /// initializer, which makes each default the same object as its array element.
        /// </summary>
        static DialogNewDigitalID()
        {
            // Each entry pairs a flag byte with a localized description; 144 is 128 + 16, the
            // first two entries' bits combined, and that combined entry is the default.
            __keyUsages = new KeyUsageItem[]
            {
                new KeyUsageItem(128, Mirilix.Properties.Resources.StrDigitalSignatures), 
                new KeyUsageItem(16, Mirilix.Properties.Resources.StrDataEncryption), 
                __keyUsageDefault = new KeyUsageItem(144, Mirilix.Properties.Resources.StrDigitalSignaturesAndDataEncryption)
            };

            // The first entry has an empty code and displays as plain '<None>', so choosing it
            // makes CountryRegionCode return an empty string; UNITED STATES is captured as the
            // default.
            __countries = new CountryRegionItem[]
            {
                new CountryRegionItem("<None>", ""),
                new CountryRegionItem("AFGHANISTAN", "AF"),
                new CountryRegionItem("ÅLAND ISLANDS", "AX"),
                new CountryRegionItem("ALBANIA", "AL"),
                new CountryRegionItem("ALGERIA", "DZ"),
                new CountryRegionItem("AMERICAN SAMOA", "AS"),
                new CountryRegionItem("ANDORRA", "AD"),
                new CountryRegionItem("ANGOLA", "AO"),
                new CountryRegionItem("ANGUILLA", "AI"),
                new CountryRegionItem("ANTARCTICA", "AQ"),
                new CountryRegionItem("ANTIGUA AND BARBUDA", "AG"),
                new CountryRegionItem("ARGENTINA", "AR"),
                new CountryRegionItem("ARMENIA", "AM"),
                new CountryRegionItem("ARUBA", "AW"),
                new CountryRegionItem("AUSTRALIA", "AU"),
                new CountryRegionItem("AUSTRIA", "AT"),
                new CountryRegionItem("AZERBAIJAN", "AZ"),
                new CountryRegionItem("BAHAMAS", "BS"),
                new CountryRegionItem("BAHRAIN", "BH"),
                new CountryRegionItem("BANGLADESH", "BD"),
                new CountryRegionItem("BARBADOS", "BB"),
                new CountryRegionItem("BELARUS", "BY"),
                new CountryRegionItem("BELGIUM", "BE"),
                new CountryRegionItem("BELIZE", "BZ"),
                new CountryRegionItem("BENIN", "BJ"),
                new CountryRegionItem("BERMUDA", "BM"),
                new CountryRegionItem("BHUTAN", "BT"),
                new CountryRegionItem("BOLIVIA", "BO"),
                new CountryRegionItem("BOSNIA AND HERZEGOVINA", "BA"),
                new CountryRegionItem("BOTSWANA", "BW"),
                new CountryRegionItem("BOUVET ISLAND", "BV"),
                new CountryRegionItem("BRAZIL", "BR"),
                new CountryRegionItem("BRITISH INDIAN OCEAN TERRITORY", "IO"),
                new CountryRegionItem("BRUNEI DARUSSALAM", "BN"),
                new CountryRegionItem("BULGARIA", "BG"),
                new CountryRegionItem("BURKINA FASO", "BF"),
                new CountryRegionItem("BURUNDI", "BI"),
                new CountryRegionItem("CAMBODIA", "KH"),
                new CountryRegionItem("CAMEROON", "CM"),
                new CountryRegionItem("CANADA", "CA"),
                new CountryRegionItem("CAPE VERDE", "CV"),
                new CountryRegionItem("CAYMAN ISLANDS", "KY"),
                new CountryRegionItem("CENTRAL AFRICAN REPUBLIC", "CF"),
                new CountryRegionItem("CHAD", "TD"),
                new CountryRegionItem("CHILE", "CL"),
                new CountryRegionItem("CHINA", "CN"),
                new CountryRegionItem("CHRISTMAS ISLAND", "CX"),
                new CountryRegionItem("COCOS (KEELING) ISLANDS", "CC"),
                new CountryRegionItem("COLOMBIA", "CO"),
                new CountryRegionItem("COMOROS", "KM"),
                new CountryRegionItem("CONGO", "CG"),
                new CountryRegionItem("CONGO, THE DEMOCRATIC REPUBLIC OF THE", "CD"),
                new CountryRegionItem("COOK ISLANDS", "CK"),
                new CountryRegionItem("COSTA RICA", "CR"),
                new CountryRegionItem("CÔTE D'IVOIRE", "CI"),
                new CountryRegionItem("CROATIA", "HR"),
                new CountryRegionItem("CUBA", "CU"),
                new CountryRegionItem("CYPRUS", "CY"),
                new CountryRegionItem("CZECH REPUBLIC", "CZ"),
                new CountryRegionItem("DENMARK", "DK"),
                new CountryRegionItem("DJIBOUTI", "DJ"),
                new CountryRegionItem("DOMINICA", "DM"),
                new CountryRegionItem("DOMINICAN REPUBLIC", "DO"),
                new CountryRegionItem("ECUADOR", "EC"),
                new CountryRegionItem("EGYPT", "EG"),
                new CountryRegionItem("EL SALVADOR", "SV"),
                new CountryRegionItem("EQUATORIAL GUINEA", "GQ"),
                new CountryRegionItem("ERITREA", "ER"),
                new CountryRegionItem("ESTONIA", "EE"),
                new CountryRegionItem("ETHIOPIA", "ET"),
                new CountryRegionItem("FALKLAND ISLANDS (MALVINAS)", "FK"),
                new CountryRegionItem("FAROE ISLANDS", "FO"),
                new CountryRegionItem("FIJI", "FJ"),
                new CountryRegionItem("FINLAND", "FI"),
                new CountryRegionItem("FRANCE", "FR"),
                new CountryRegionItem("FRENCH GUIANA", "GF"),
                new CountryRegionItem("FRENCH POLYNESIA", "PF"),
                new CountryRegionItem("FRENCH SOUTHERN TERRITORIES", "TF"),
                new CountryRegionItem("GABON", "GA"),
                new CountryRegionItem("GAMBIA", "GM"),
                new CountryRegionItem("GEORGIA", "GE"),
                new CountryRegionItem("GERMANY", "DE"),
                new CountryRegionItem("GHANA", "GH"),
                new CountryRegionItem("GIBRALTAR", "GI"),
                new CountryRegionItem("GREECE", "GR"),
                new CountryRegionItem("GREENLAND", "GL"),
                new CountryRegionItem("GRENADA", "GD"),
                new CountryRegionItem("GUADELOUPE", "GP"),
                new CountryRegionItem("GUAM", "GU"),
                new CountryRegionItem("GUATEMALA", "GT"),
                new CountryRegionItem("GUERNSEY", "GG"),
                new CountryRegionItem("GUINEA", "GN"),
                new CountryRegionItem("GUINEA-BISSAU", "GW"),
                new CountryRegionItem("GUYANA", "GY"),
                new CountryRegionItem("HAITI", "HT"),
                new CountryRegionItem("HEARD ISLAND AND MCDONALD ISLANDS", "HM"),
                new CountryRegionItem("HONDURAS", "HN"),
                new CountryRegionItem("HONG KONG", "HK"),
                new CountryRegionItem("HUNGARY", "HU"),
                new CountryRegionItem("ICELAND", "IS"),
                new CountryRegionItem("INDIA", "IN"),
                new CountryRegionItem("INDONESIA", "ID"),
                new CountryRegionItem("IRAN, ISLAMIC REPUBLIC OF", "IR"),
                new CountryRegionItem("IRAQ", "IQ"),
                new CountryRegionItem("IRELAND", "IE"),
                new CountryRegionItem("ISLE OF MAN", "IM"),
                new CountryRegionItem("ISRAEL", "IL"),
                new CountryRegionItem("ITALY", "IT"),
                new CountryRegionItem("JAMAICA", "JM"),
                new CountryRegionItem("JAPAN", "JP"),
                new CountryRegionItem("JERSEY", "JE"),
                new CountryRegionItem("JORDAN", "JO"),
                new CountryRegionItem("KAZAKHSTAN", "KZ"),
                new CountryRegionItem("KENYA", "KE"),
                new CountryRegionItem("KIRIBATI", "KI"),
                new CountryRegionItem("KOREA, DEMOCRATIC PEOPLE'S REPUBLIC OF", "KP"),
                new CountryRegionItem("KOREA, REPUBLIC OF", "KR"),
                new CountryRegionItem("KUWAIT", "KW"),
                new CountryRegionItem("KYRGYZSTAN", "KG"),
                new CountryRegionItem("LAO PEOPLE'S DEMOCRATIC REPUBLIC", "LA"),
                new CountryRegionItem("LATVIA", "LV"),
                new CountryRegionItem("LEBANON", "LB"),
                new CountryRegionItem("LESOTHO", "LS"),
                new CountryRegionItem("LIBERIA", "LR"),
                new CountryRegionItem("LIBYAN ARAB JAMAHIRIYA", "LY"),
                new CountryRegionItem("LIECHTENSTEIN", "LI"),
                new CountryRegionItem("LITHUANIA", "LT"),
                new CountryRegionItem("LUXEMBOURG", "LU"),
                new CountryRegionItem("MACAO", "MO"),
                new CountryRegionItem("MACEDONIA, THE FORMER YUGOSLAV REPUBLIC OF", "MK"),
                new CountryRegionItem("MADAGASCAR", "MG"),
                new CountryRegionItem("MALAWI", "MW"),
                new CountryRegionItem("MALAYSIA", "MY"),
                new CountryRegionItem("MALDIVES", "MV"),
                new CountryRegionItem("MALI", "ML"),
                new CountryRegionItem("MALTA", "MT"),
                new CountryRegionItem("MARSHALL ISLANDS", "MH"),
                new CountryRegionItem("MARTINIQUE", "MQ"),
                new CountryRegionItem("MAURITANIA", "MR"),
                new CountryRegionItem("MAURITIUS", "MU"),
                new CountryRegionItem("MAYOTTE", "YT"),
                new CountryRegionItem("MEXICO", "MX"),
                new CountryRegionItem("MICRONESIA, FEDERATED STATES OF", "FM"),
                new CountryRegionItem("MOLDOVA, REPUBLIC OF", "MD"),
                new CountryRegionItem("MONACO", "MC"),
                new CountryRegionItem("MONGOLIA", "MN"),
                new CountryRegionItem("MONTENEGRO", "ME"),
                new CountryRegionItem("MONTSERRAT", "MS"),
                new CountryRegionItem("MOROCCO", "MA"),
                new CountryRegionItem("MOZAMBIQUE", "MZ"),
                new CountryRegionItem("MYANMAR", "MM"),
                new CountryRegionItem("NAMIBIA", "NA"),
                new CountryRegionItem("NAURU", "NR"),
                new CountryRegionItem("NEPAL", "NP"),
                new CountryRegionItem("NETHERLANDS", "NL"),
                new CountryRegionItem("NETHERLANDS ANTILLES", "AN"),
                new CountryRegionItem("NEW CALEDONIA", "NC"),
                new CountryRegionItem("NEW ZEALAND", "NZ"),
                new CountryRegionItem("NICARAGUA", "NI"),
                new CountryRegionItem("NIGER", "NE"),
                new CountryRegionItem("NIGERIA", "NG"),
                new CountryRegionItem("NIUE", "NU"),
                new CountryRegionItem("NORFOLK ISLAND", "NF"),
                new CountryRegionItem("NORTHERN MARIANA ISLANDS", "MP"),
                new CountryRegionItem("NORWAY", "NO"),
                new CountryRegionItem("OMAN", "OM"),
                new CountryRegionItem("PAKISTAN", "PK"),
                new CountryRegionItem("PALAU", "PW"),
                new CountryRegionItem("PALESTINIAN TERRITORY, OCCUPIED", "PS"),
                new CountryRegionItem("PANAMA", "PA"),
                new CountryRegionItem("PAPUA NEW GUINEA", "PG"),
                new CountryRegionItem("PARAGUAY", "PY"),
                new CountryRegionItem("PERU", "PE"),
                new CountryRegionItem("PHILIPPINES", "PH"),
                new CountryRegionItem("PITCAIRN", "PN"),
                new CountryRegionItem("POLAND", "PL"),
                new CountryRegionItem("PORTUGAL", "PT"),
                new CountryRegionItem("PUERTO RICO", "PR"),
                new CountryRegionItem("QATAR", "QA"),
                new CountryRegionItem("RÉUNION", "RE"),
                new CountryRegionItem("ROMANIA", "RO"),
                new CountryRegionItem("RUSSIAN FEDERATION", "RU"),
                new CountryRegionItem("RWANDA", "RW"),
                new CountryRegionItem("SAINT BARTHÉLEMY", "BL"),
                new CountryRegionItem("SAINT HELENA", "SH"),
                new CountryRegionItem("SAINT KITTS AND NEVIS", "KN"),
                new CountryRegionItem("SAINT LUCIA", "LC"),
                new CountryRegionItem("SAINT MARTIN", "MF"),
                new CountryRegionItem("SAINT PIERRE AND MIQUELON", "PM"),
                new CountryRegionItem("SAINT VINCENT AND THE GRENADINES", "VC"),
                new CountryRegionItem("SAMOA", "WS"),
                new CountryRegionItem("SAN MARINO", "SM"),
                new CountryRegionItem("SAO TOME AND PRINCIPE", "ST"),
                new CountryRegionItem("SAUDI ARABIA", "SA"),
                new CountryRegionItem("SENEGAL", "SN"),
                new CountryRegionItem("SERBIA", "RS"),

                new CountryRegionItem("SEYCHELLES", "SC"),
                new CountryRegionItem("SIERRA LEONE", "SL"),
                new CountryRegionItem("SINGAPORE", "SG"),
                new CountryRegionItem("SLOVAKIA", "SK"),
                new CountryRegionItem("SLOVENIA", "SI"),
                new CountryRegionItem("SOLOMON ISLANDS", "SB"),
                new CountryRegionItem("SOMALIA", "SO"),
                new CountryRegionItem("SOUTH AFRICA", "ZA"),
                new CountryRegionItem("SOUTH GEORGIA AND THE SOUTH SANDWICH ISLANDS", "GS"),
                new CountryRegionItem("SPAIN", "ES"),
                new CountryRegionItem("SRI LANKA", "LK"),
                new CountryRegionItem("SUDAN", "SD"),
                new CountryRegionItem("SURINAME", "SR"),
                new CountryRegionItem("SVALBARD AND JAN MAYEN", "SJ"),
                new CountryRegionItem("SWAZILAND", "SZ"),
                new CountryRegionItem("SWEDEN", "SE"),
                new CountryRegionItem("SWITZERLAND", "CH"),
                new CountryRegionItem("SYRIAN ARAB REPUBLIC", "SY"),
                new CountryRegionItem("TAIWAN, PROVINCE OF CHINA", "TW"),
                new CountryRegionItem("TAJIKISTAN", "TJ"),
                new CountryRegionItem("TANZANIA, UNITED REPUBLIC OF", "TZ"),
                new CountryRegionItem("THAILAND", "TH"),
                new CountryRegionItem("TIMOR-LESTE", "TL"),
                new CountryRegionItem("TOGO", "TG"),
                new CountryRegionItem("TOKELAU", "TK"),
                new CountryRegionItem("TONGA", "TO"),
                new CountryRegionItem("TRINIDAD AND TOBAGO", "TT"),
                new CountryRegionItem("TUNISIA", "TN"),
                new CountryRegionItem("TURKEY", "TR"),
                new CountryRegionItem("TURKMENISTAN", "TM"),
                new CountryRegionItem("TURKS AND CAICOS ISLANDS", "TC"),
                new CountryRegionItem("TUVALU", "TV"),
                new CountryRegionItem("UGANDA", "UG"),
                new CountryRegionItem("UKRAINE", "UA"),
                new CountryRegionItem("UNITED ARAB EMIRATES", "AE"),
                new CountryRegionItem("UNITED KINGDOM", "GB"),
                __country = new CountryRegionItem("UNITED STATES", "US"),
                new CountryRegionItem("UNITED STATES MINOR OUTLYING ISLANDS", "UM"),
                new CountryRegionItem("URUGUAY", "UY"),
                new CountryRegionItem("UZBEKISTAN", "UZ"),
                new CountryRegionItem("VANUATU", "VU"),
                new CountryRegionItem("HOLY SEE (VATICAN CITY STATE)", "VA"),
                new CountryRegionItem("VENEZUELA", "VE"),
                new CountryRegionItem("VIET NAM", "VN"),
                new CountryRegionItem("VIRGIN ISLANDS, BRITISH", "VG"),
                new CountryRegionItem("VIRGIN ISLANDS, U.S.", "VI"),
                new CountryRegionItem("WALLIS AND FUTUNA", "WF"),
                new CountryRegionItem("WESTERN SAHARA", "EH"),
                new CountryRegionItem("YEMEN", "YE"),
                new CountryRegionItem("ZAMBIA", "ZM"),
                new CountryRegionItem("ZIMBABWE", "ZW")
            };

            // Key sizes offered, with 2048 as the default.
            __algorithms = new KeyAlgorithmItem[]
            {
                new KeyAlgorithmItem(1024),
                __keyAlgorithm = new KeyAlgorithmItem(2048)
            };
        }


        public DialogNewDigitalID()
        {
            // InitializeComponent checks the Browse radio before its CheckedChanged handler is
            // attached, so no handler runs during construction and UpdateState has to be called
            // explicitly at the end.
            InitializeComponent();

            // Items are added only here, after the designer has created the combo boxes; the
            // DropDownList style set there limits each box to these entries.
            comboBoxCountryRegion.Items.AddRange(__countries);
            comboBoxKeyAlgorithm.Items.AddRange(__algorithms);
            comboBoxUsage.Items.AddRange(__keyUsages);

            // Selecting by reference works because these are the very objects in the arrays just
            // added; without a selection the code getters below would have nothing to cast.
            comboBoxCountryRegion.SelectedItem = __country;
            comboBoxKeyAlgorithm.SelectedItem = __keyAlgorithm;
            comboBoxUsage.SelectedItem = __keyUsageDefault;
            // Matches the field initializer; Type keeps this value until OK is clicked.
            m_type = NewDigitalIDTypeEnu.Browse;

            // Applies the enable rules and OK caption for the initial Browse selection, and in
            // read-only mode switches the check to the Windows certificate option.
            UpdateState();
        }

        /// <summary>
        /// Which path the user picked; set by buttonOK_Click and read by the caller once the dialog
        /// has closed.
        /// </summary>
        internal DialogNewDigitalID.NewDigitalIDTypeEnu Type
        {
            get { return m_type; }
        }

        /// <summary>
        /// These getters read the controls when called; nothing is copied when OK is clicked, so
        /// each value is the control's current text.
        /// </summary>
        internal string CommonName
        {
            get { return textBoxName.Text; }
        }

        internal string OrganizationUnit
        {
            get { return textBoxOrganizationalUnit.Text; }
        }

        internal string OrganizationName
        {
            get { return textBoxOrganizationName.Text; }
        }

        /// <summary>
        /// Unlike the other text getters, this returns the text passed through
        /// EmailIdnEncoder.Encode rather than the raw entry, while buttonOK_Click validates the raw
        /// text.
        /// </summary>
        internal string EmailAddress
        {
            get { return Mirilix.Core.Utilities.Email.EmailIdnEncoder.Encode(textBoxEmailAddress.Text); }
        }

        /// <summary>
        /// Casts the selected combo item; the constructor preselects an entry, and the
        /// '&lt;None&gt;' entry yields an empty string.
        /// </summary>
        internal string CountryRegionCode
        {
            get { return (comboBoxCountryRegion.SelectedItem as CountryRegionItem).Code; }
        }

        /// <summary>
        /// Flag byte of the selected usage entry, one of 128, 16 or 144 from the static table.
        /// </summary>
        internal byte KeyUsageFlags
        {
            get { return (comboBoxUsage.SelectedItem as KeyUsageItem).Flags; }
        }

        /// <summary>
        /// Bit count of the selected entry, 1024 or 2048.
        /// </summary>
        internal int KeyAlgorithmBits
        {
            get { return (comboBoxKeyAlgorithm.SelectedItem as KeyAlgorithmItem).Bits; }
        }

        internal string Password
        {
            get { return textBoxPassword.Text; }
        }

        /// <summary>
        /// Holds the path built by UpdatePFXPath, a path chosen through buttonBrowse, or
        /// hand-edited text; UpdatePFXPath empties it whenever the PFX option is not checked.
        /// </summary>
        internal string PFXFilePath
        {
            get { return textBoxFile.Text; }
        }


        /// <summary>
        /// Recomputes enabled states from three inputs: the digital ID manager's open mode, the
        /// self-sign feature flag and which radio is checked. It then relabels and repositions OK,
        /// and runs at construction and on every radio change.
        /// </summary>
        void UpdateState()
        {
            // Locked down case, browsing for existing IDs and creating PFX files is not allowed
            bool lockedDown = Redline.Core.DigitalIDManager.OpenMode == Mirilix.Framework.Support.Security.DigitalIDManager.DigitalIDManagerOpenMode.ReadOnly;
            // In read-only mode the Browse option is disabled.
            radioButtonBrowseForExisting.Enabled = !lockedDown;

            // The feature flag gates both creation options; read-only mode also disables the PFX
            // option, which leaves Windows certificate creation as the only option the flag can
            // still enable.
            bool allowsDigitalIdWrite = Redline.FeatureSafe.GetFeature(Mirilix.Core.Utilities.Features.FeatureSafe.FeatureSafeEnu.SelfSignCertificates);
            labelPFXDescription.Enabled = radioButtonCreatePFX.Enabled = lockedDown ? false : allowsDigitalIdWrite;
            labelWindowsCertDescription.Enabled = radioButtonCreateWindowsCert.Enabled = allowsDigitalIdWrite;

            // Moves the check off the Browse radio, which is now disabled. Setting Checked raises
            // CheckedChanged, which re-enters UpdateState; in that nested call the value is
            // already true, so no further event fires and the recursion stops after one level.
            if (lockedDown)
            {
                radioButtonCreateWindowsCert.Checked = true;
            }

            // Identity fields apply to both creation modes, and the file and password group only
            // to PFX mode; disabling a GroupBox also disables the controls inside it.
            groupBoxIdentity.Enabled = radioButtonCreateWindowsCert.Checked || radioButtonCreatePFX.Checked;
            groupBoxPKCS12.Enabled = radioButtonCreatePFX.Checked;

            // Browse shows a 'Next >' caption, and both creation modes keep the plain OK caption.
            buttonOK.Text = radioButtonBrowseForExisting.Checked ? Mirilix.Properties.Resources.StrNext + " >" : Mirilix.Properties.Resources.StrOK;

            // Auto-size the buttonOK to fit its current text, and re-position it if necessary
            if (Mirilix.Utilities.LocalizationUtil.IsInternational)
            {
                // The button only grows: if the caption already fits, the width stays, so
                // switching back from a longer caption does not shrink it.
                int newWidth = buttonOK.PreferredSize.Width;
                if (newWidth > buttonOK.Width)
                {
                    buttonOK.Width = newWidth;
                }

                // Keeps OK to the left of Cancel with both margins between them. For example, with
                // Cancel.Left 300, OK width 90 and margins of 3 each, Left becomes 300 - 96 = 204.
                buttonOK.Left = buttonCancel.Left - (buttonOK.Width + buttonOK.Margin.Right + buttonCancel.Margin.Left);
            }
        }
        

        /// <summary>
        /// A radio switch raises CheckedChanged on both the button losing the check and the button
        /// gaining it. All three handlers run the same pair of updates, so the final state does not
        /// depend on which event fires first.
        /// </summary>
        private void radioButtonBrowseForExisting_CheckedChanged(object sender, EventArgs e)
        {
            UpdateState();
            // Runs after UpdateState; its result depends only on which radio is checked and on the
            // name text.
            UpdatePFXPath();
        }


        private void radioButtonCreatePFX_CheckedChanged(object sender, EventArgs e)
        {
            UpdateState();
            UpdatePFXPath();
        }


        private void radioButtonCreateWindowsCert_CheckedChanged(object sender, EventArgs e)
        {
            UpdateState();
            UpdatePFXPath();
        }


        /// <summary>
        /// Every edit of the name regenerates the PFX path, replacing any path that was chosen with
        /// Browse or typed by hand.
        /// </summary>
        private void textBoxName_TextChanged(object sender, EventArgs e)
        {
            UpdatePFXPath();
        }


        /// <summary>
        /// Derives a default PFX file path from the common name when the PFX option is checked, and
        /// otherwise empties the file box.
        /// </summary>
        void UpdatePFXPath()
        {
            if (radioButtonCreatePFX.Checked)
            {
                string fileName = textBoxName.Text;

                // Only a fully empty name gets the localized untitled string; the
                // invalid-character stripping below happens after this check.
                if (string.IsNullOrEmpty(fileName))
                {
                    fileName = Mirilix.Properties.Resources.StrUntitled;
                }

                char[] invalidChars = Path.GetInvalidFileNameChars();

                // Removes every occurrence of each invalid file-name character, searching again
                // after each removal because the indices shift. On Windows 'Jo?n*' becomes 'Jon',
                // while '??' passes the empty check, is reduced to '' and yields '.pfx'.
                for (int j = 0; j < invalidChars.Length; j++)
                {
                    int i = fileName.IndexOf(invalidChars[j]);

                    while (i >= 0)
                    {
                        fileName = fileName.Remove(i, 1);

                        i = fileName.IndexOf(invalidChars[j]);
                    }
                }

                fileName += ".pfx";

                // The generated file goes in DigitalIDManager.XMLDirectory, and Path.Combine
                // supplies the separator.
                string filePath = Path.Combine(Redline.Core.DigitalIDManager.XMLDirectory, fileName);

                textBoxFile.Text = filePath;
            }
            else
            {
                // Emptying the box makes PFXFilePath return an empty string in the non-PFX modes.
                textBoxFile.Text = "";
            }
        }


        /// <summary>
        /// Lets the user pick a save location, seeding the dialog with the current box text; the
        /// box changes only on an OK result.
        /// </summary>
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                using SaveFileDialog openFileDialog1 = new SaveFileDialog();
                // RestoreDirectory puts the process working directory back after the file dialog
                // closes.
                openFileDialog1.RestoreDirectory = true;
                openFileDialog1.Filter = Mirilix.Properties.Resources.StrFilterPKCS12;
                // With DefaultExt set, a name typed without an extension gets .pfx appended.
                openFileDialog1.DefaultExt = "pfx";
                openFileDialog1.FileName = textBoxFile.Text;

                if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
                {
                    textBoxFile.Text = openFileDialog1.FileName;
                }
            }
            catch (Exception caught)
            {
                // Any exception from building or showing the file dialog goes to Report.Err
                // instead of leaving the click handler.
                DradeZa.Util.PDFUtil.Report.Err(caught);
            }
        }

        /// <summary>
        /// Records which radio was checked in m_type, then validates the fields that mode needs.
        /// The first failing check shows an error and sets DialogResult to None so the form stays
        /// open for correction, and Browse has no checks.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="")]
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Browse is tested first, then PFX, and the final else covers the Windows store
            // option.
            if (radioButtonBrowseForExisting.Checked)
            {
                m_type = NewDigitalIDTypeEnu.Browse;
            }
            else if (radioButtonCreatePFX.Checked)
            {
                m_type = NewDigitalIDTypeEnu.PFXFile;
            }
            else
            {
                m_type = NewDigitalIDTypeEnu.WindowsCertStore;
            }


            switch (m_type)
            {
                // PKCS #12
                case NewDigitalIDTypeEnu.PFXFile:
                {
                    // Only these five text fields are scanned for a double quote.
                    bool bad =    (textBoxName.Text.IndexOf('"') >= 0)
                                || (textBoxOrganizationalUnit.Text.IndexOf('"') >= 0)
                                || (textBoxOrganizationName.Text.IndexOf('"') >= 0)
                                || (textBoxFile.Text.IndexOf('"') >= 0)
                                || (textBoxEmailAddress.Text.IndexOf('"') >= 0);

                    if (bad)
                    {
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrMsgIllegalDoubleQuote);
                        this.DialogResult = DialogResult.None;
                        break;
                    }

                    // Checks run in a fixed order and the first failure wins: quote, name, email,
                    // file present, path characters, password present, password length,
                    // confirmation.
                    if (string.IsNullOrEmpty(textBoxName.Text))
                    {
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrNameIsRequired);
                        this.DialogResult = DialogResult.None;
                        break;
                    }

                    // The email test only requires non-empty text containing '@', so 'a@' passes
                    // and 'ab' fails.
                    if (string.IsNullOrEmpty(textBoxEmailAddress.Text) || (textBoxEmailAddress.Text.IndexOf('@') < 0))
                    {
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrEmailIsRequired);
                        this.DialogResult = DialogResult.None;
                        break;
                    }

                    if (string.IsNullOrEmpty(textBoxFile.Text))
                    {
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrFilenameIsRequired);
                        this.DialogResult = DialogResult.None;
                        break;
                    }

                    // UpdatePFXPath strips invalid file-name characters from the name it
                    // generates, but a typed or browsed path is checked only here, against the
                    // invalid path characters.
                    if (textBoxFile.Text.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                    {
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrFilenameInvalid);
                        this.DialogResult = DialogResult.None;
                        break;
                    }

                    // An empty password is reported apart from a short one, so the user sees the
                    // specific message.
                    if (string.IsNullOrEmpty(this.textBoxPassword.Text))
                    {
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrPasswordRequiredPCKS12);
                        this.DialogResult = DialogResult.None;
                        break;
                    }

                    // The minimum length is 5: 'abcd' (4) is rejected and 'abcde' passes.
                    if (this.textBoxPassword.Text.Length < 5)
                    {
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrPasswordMustHave5Characters);
                        this.DialogResult = DialogResult.None;
                        break;
                    }

                    // Compares password and confirmation with ordinal string equality; as the last
                    // check it needs no break of its own, because control falls to the case's
                    // break.
                    if (!this.textBoxPassword.Text.Equals(this.textBoxConfirm.Text))
                    {
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrPasswordConfirmation);
                        this.DialogResult = DialogResult.None;
                    }
                }
                break;

                // WinCertStore
                case NewDigitalIDTypeEnu.WindowsCertStore:
                {
                    // Windows store mode scans only name and email for quotes, and requires both
                    // of them.
                    if ((textBoxName.Text.IndexOf('"') >= 0) || (textBoxEmailAddress.Text.IndexOf('"') >= 0))
                    {
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrMsgIllegalDoubleQuote);
                        this.DialogResult = DialogResult.None;
                        break;
                    }

                    if (string.IsNullOrEmpty(textBoxName.Text))
                    {
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrNameIsRequired);
                        this.DialogResult = DialogResult.None;
                        break;
                    }
                    else if (string.IsNullOrEmpty(textBoxEmailAddress.Text) || (textBoxEmailAddress.Text.IndexOf('@') < 0))
                    {
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrEmailIsRequired);
                        this.DialogResult = DialogResult.None;
                        break;
                    }
                }
                break;

                // Browse to certificates
                case NewDigitalIDTypeEnu.Browse:
                    // Browse needs no input, so DialogResult is left untouched.
                    break;
            }
        }


        #region IDisposable Members
        /// <summary>
        /// When disposing explicitly, releases the designer container first and then lets the base
        /// form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion


        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogNewDigitalID));
            this.panelCreate = new System.Windows.Forms.Panel();
            this.groupBoxPKCS12 = new System.Windows.Forms.GroupBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBoxConfirm = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.textBoxFile = new System.Windows.Forms.TextBox();
            this.labelConfirm = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.labelFile = new System.Windows.Forms.Label();
            this.groupBoxIdentity = new System.Windows.Forms.GroupBox();
            this.comboBoxKeyAlgorithm = new System.Windows.Forms.ComboBox();
            this.comboBoxUsage = new System.Windows.Forms.ComboBox();
            this.comboBoxCountryRegion = new System.Windows.Forms.ComboBox();
            this.textBoxEmailAddress = new System.Windows.Forms.TextBox();
            this.textBoxOrganizationName = new System.Windows.Forms.TextBox();
            this.textBoxOrganizationalUnit = new System.Windows.Forms.TextBox();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelKeyAlgorithm = new System.Windows.Forms.Label();
            this.labelUsage = new System.Windows.Forms.Label();
            this.labelCountryRegion = new System.Windows.Forms.Label();
            this.labelEmailAddress = new System.Windows.Forms.Label();
            this.labelOrganizationName = new System.Windows.Forms.Label();
            this.labelOrganizationalUnit = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.labelWindowsCertDescription = new System.Windows.Forms.Label();
            this.labelPFXDescription = new System.Windows.Forms.Label();
            this.radioButtonCreateWindowsCert = new System.Windows.Forms.RadioButton();
            this.radioButtonCreatePFX = new System.Windows.Forms.RadioButton();
            this.radioButtonBrowseForExisting = new System.Windows.Forms.RadioButton();
            this.panelCreate.SuspendLayout();
            this.groupBoxPKCS12.SuspendLayout();
            this.groupBoxIdentity.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // panelCreate
            // 
            resources.ApplyResources(this.panelCreate, "panelCreate");
            this.panelCreate.Controls.Add(this.groupBoxPKCS12);
            this.panelCreate.Controls.Add(this.groupBoxIdentity);
            this.panelCreate.Controls.Add(this.labelWindowsCertDescription);
            this.panelCreate.Controls.Add(this.labelPFXDescription);
            this.panelCreate.Controls.Add(this.radioButtonCreateWindowsCert);
            this.panelCreate.Controls.Add(this.radioButtonCreatePFX);
            this.panelCreate.Controls.Add(this.radioButtonBrowseForExisting);
            this.panelCreate.Name = "panelCreate";
            // 
            // groupBoxPKCS12
            // 
            resources.ApplyResources(this.groupBoxPKCS12, "groupBoxPKCS12");
            this.groupBoxPKCS12.Controls.Add(this.buttonBrowse);
            this.groupBoxPKCS12.Controls.Add(this.textBoxConfirm);
            this.groupBoxPKCS12.Controls.Add(this.textBoxPassword);
            this.groupBoxPKCS12.Controls.Add(this.textBoxFile);
            this.groupBoxPKCS12.Controls.Add(this.labelConfirm);
            this.groupBoxPKCS12.Controls.Add(this.labelPassword);
            this.groupBoxPKCS12.Controls.Add(this.labelFile);
            this.groupBoxPKCS12.Name = "groupBoxPKCS12";
            this.groupBoxPKCS12.TabStop = false;
            // 
            // buttonBrowse
            // 
            resources.ApplyResources(this.buttonBrowse, "buttonBrowse");
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textBoxConfirm
            // 
            resources.ApplyResources(this.textBoxConfirm, "textBoxConfirm");
            this.textBoxConfirm.Name = "textBoxConfirm";
            this.textBoxConfirm.UseSystemPasswordChar = true;
            // 
            // textBoxPassword
            // 
            resources.ApplyResources(this.textBoxPassword, "textBoxPassword");
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.UseSystemPasswordChar = true;
            // 
            // textBoxFile
            // 
            resources.ApplyResources(this.textBoxFile, "textBoxFile");
            this.textBoxFile.Name = "textBoxFile";
            // 
            // labelConfirm
            // 
            resources.ApplyResources(this.labelConfirm, "labelConfirm");
            this.labelConfirm.Name = "labelConfirm";
            // 
            // labelPassword
            // 
            resources.ApplyResources(this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            // 
            // labelFile
            // 
            resources.ApplyResources(this.labelFile, "labelFile");
            this.labelFile.Name = "labelFile";
            // 
            // groupBoxIdentity
            // 
            resources.ApplyResources(this.groupBoxIdentity, "groupBoxIdentity");
            this.groupBoxIdentity.Controls.Add(this.comboBoxKeyAlgorithm);
            this.groupBoxIdentity.Controls.Add(this.comboBoxUsage);
            this.groupBoxIdentity.Controls.Add(this.comboBoxCountryRegion);
            this.groupBoxIdentity.Controls.Add(this.textBoxEmailAddress);
            this.groupBoxIdentity.Controls.Add(this.textBoxOrganizationName);
            this.groupBoxIdentity.Controls.Add(this.textBoxOrganizationalUnit);
            this.groupBoxIdentity.Controls.Add(this.textBoxName);
            this.groupBoxIdentity.Controls.Add(this.labelKeyAlgorithm);
            this.groupBoxIdentity.Controls.Add(this.labelUsage);
            this.groupBoxIdentity.Controls.Add(this.labelCountryRegion);
            this.groupBoxIdentity.Controls.Add(this.labelEmailAddress);
            this.groupBoxIdentity.Controls.Add(this.labelOrganizationName);
            this.groupBoxIdentity.Controls.Add(this.labelOrganizationalUnit);
            this.groupBoxIdentity.Controls.Add(this.labelName);
            this.groupBoxIdentity.Name = "groupBoxIdentity";
            this.groupBoxIdentity.TabStop = false;
            // 
            // comboBoxKeyAlgorithm
            // 
            resources.ApplyResources(this.comboBoxKeyAlgorithm, "comboBoxKeyAlgorithm");
            this.comboBoxKeyAlgorithm.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxKeyAlgorithm.FormattingEnabled = true;
            this.comboBoxKeyAlgorithm.Name = "comboBoxKeyAlgorithm";
            // 
            // comboBoxUsage
            // 
            resources.ApplyResources(this.comboBoxUsage, "comboBoxUsage");
            this.comboBoxUsage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUsage.FormattingEnabled = true;
            this.comboBoxUsage.Name = "comboBoxUsage";
            // 
            // comboBoxCountryRegion
            // 
            resources.ApplyResources(this.comboBoxCountryRegion, "comboBoxCountryRegion");
            this.comboBoxCountryRegion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCountryRegion.FormattingEnabled = true;
            this.comboBoxCountryRegion.Name = "comboBoxCountryRegion";
            // 
            // textBoxEmailAddress
            // 
            resources.ApplyResources(this.textBoxEmailAddress, "textBoxEmailAddress");
            this.textBoxEmailAddress.Name = "textBoxEmailAddress";
            // 
            // textBoxOrganizationName
            // 
            resources.ApplyResources(this.textBoxOrganizationName, "textBoxOrganizationName");
            this.textBoxOrganizationName.Name = "textBoxOrganizationName";
            // 
            // textBoxOrganizationalUnit
            // 
            resources.ApplyResources(this.textBoxOrganizationalUnit, "textBoxOrganizationalUnit");
            this.textBoxOrganizationalUnit.Name = "textBoxOrganizationalUnit";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
            // 
            // labelKeyAlgorithm
            // 
            resources.ApplyResources(this.labelKeyAlgorithm, "labelKeyAlgorithm");
            this.labelKeyAlgorithm.Name = "labelKeyAlgorithm";
            // 
            // labelUsage
            // 
            resources.ApplyResources(this.labelUsage, "labelUsage");
            this.labelUsage.Name = "labelUsage";
            // 
            // labelCountryRegion
            // 
            resources.ApplyResources(this.labelCountryRegion, "labelCountryRegion");
            this.labelCountryRegion.Name = "labelCountryRegion";
            // 
            // labelEmailAddress
            // 
            resources.ApplyResources(this.labelEmailAddress, "labelEmailAddress");
            this.labelEmailAddress.Name = "labelEmailAddress";
            // 
            // labelOrganizationName
            // 
            resources.ApplyResources(this.labelOrganizationName, "labelOrganizationName");
            this.labelOrganizationName.Name = "labelOrganizationName";
            // 
            // labelOrganizationalUnit
            // 
            resources.ApplyResources(this.labelOrganizationalUnit, "labelOrganizationalUnit");
            this.labelOrganizationalUnit.Name = "labelOrganizationalUnit";
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // labelWindowsCertDescription
            // 
            resources.ApplyResources(this.labelWindowsCertDescription, "labelWindowsCertDescription");
            this.labelWindowsCertDescription.Name = "labelWindowsCertDescription";
            // 
            // labelPFXDescription
            // 
            resources.ApplyResources(this.labelPFXDescription, "labelPFXDescription");
            this.labelPFXDescription.Name = "labelPFXDescription";
            // 
            // radioButtonCreateWindowsCert
            // 
            resources.ApplyResources(this.radioButtonCreateWindowsCert, "radioButtonCreateWindowsCert");
            this.radioButtonCreateWindowsCert.Name = "radioButtonCreateWindowsCert";
            this.radioButtonCreateWindowsCert.UseVisualStyleBackColor = true;
            this.radioButtonCreateWindowsCert.CheckedChanged += new System.EventHandler(this.radioButtonCreateWindowsCert_CheckedChanged);
            // 
            // radioButtonCreatePFX
            // 
            resources.ApplyResources(this.radioButtonCreatePFX, "radioButtonCreatePFX");
            this.radioButtonCreatePFX.Name = "radioButtonCreatePFX";
            this.radioButtonCreatePFX.UseVisualStyleBackColor = true;
            this.radioButtonCreatePFX.CheckedChanged += new System.EventHandler(this.radioButtonCreatePFX_CheckedChanged);
            // 
            // radioButtonBrowseForExisting
            // 
            resources.ApplyResources(this.radioButtonBrowseForExisting, "radioButtonBrowseForExisting");
            this.radioButtonBrowseForExisting.Checked = true;
            this.radioButtonBrowseForExisting.Name = "radioButtonBrowseForExisting";
            this.radioButtonBrowseForExisting.TabStop = true;
            this.radioButtonBrowseForExisting.UseVisualStyleBackColor = true;
            this.radioButtonBrowseForExisting.CheckedChanged += new System.EventHandler(this.radioButtonBrowseForExisting_CheckedChanged);
            // 
            // DialogNewDigitalID
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.panelCreate);
            this.Name = "DialogNewDigitalID";
            this.Controls.SetChildIndex(this.panelCreate, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.panelCreate.ResumeLayout(false);
            this.panelCreate.PerformLayout();
            this.groupBoxPKCS12.ResumeLayout(false);
            this.groupBoxPKCS12.PerformLayout();
            this.groupBoxIdentity.ResumeLayout(false);
            this.groupBoxIdentity.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion




        #region Nested Types

        /// <summary>
        /// Combo entry for a country or region; the combo box shows ToString, and the caller reads
        /// only Code.
        /// </summary>
        class CountryRegionItem
        {
            private string m_country;
            private string m_code;


            internal CountryRegionItem(string pCountry, string pCode)
            {
                m_country = pCountry;
                m_code = pCode;
            }


            public string Code
            {
                get { return m_code; }
            }


            public override string ToString()
            {
                // '<None>' has an empty code and shows just its name; every other entry shows as,
                // for example, 'US - UNITED STATES'.
                if (string.IsNullOrEmpty(m_code))
                {
                    return m_country;
                }
                else
                {
                    return m_code + " - " + m_country;
                }
            }
        }


        /// <summary>
        /// Key size entry; 2048 displays as '2048-bit RSA', and only the bit count reaches the
        /// caller through KeyAlgorithmBits.
        /// </summary>
        class KeyAlgorithmItem
        {
            private int m_bits;


            internal KeyAlgorithmItem(int pBits)
            {
                m_bits = pBits;
            }


            public int Bits
            {
                get { return m_bits; }
            }


            public override string ToString()
            {
                return m_bits + "-bit RSA";
            }
        }


        /// <summary>
        /// Usage entry shown by its localized description; Flags is the value that KeyUsageFlags
        /// returns.
        /// </summary>
        class KeyUsageItem
        {
            private byte m_flags;
            private string m_description;


            internal KeyUsageItem(byte pFlags, string pDescription)
            {
                m_flags = pFlags;
                m_description = pDescription;
            }


            public byte Flags
            {
                get { return m_flags; }
            }


            public override string ToString()
            {
                return m_description;
            }
        }


        /// <summary>
        /// Result kinds stored in m_type and exposed by Type; Browse, value 0, is both the initial
        /// value and what a cancelled dialog reports.
        /// </summary>
        public enum NewDigitalIDTypeEnu : int
        {
            Browse = 0,
            PFXFile = 1,
            WindowsCertStore = 2,
        };
        #endregion
    }
}
