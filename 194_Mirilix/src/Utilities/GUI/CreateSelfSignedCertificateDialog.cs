/*
 * Shows a modal form that collects subject fields for a self-signed certificate, then creates it
 * and installs it into two local-machine certificate stores. On load the fields are prefilled from
 * FriendlyName, the host's resolved DNS name, the organization registered in the registry and a
 * fixed country entry. Each text box has a Validating handler that reports problems through the
 * error provider. Create reruns all of these handlers through ValidateChildren before it builds a
 * distinguished name, creates the certificate and installs it. An exception during creation shows
 * a message box and keeps the dialog open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Cryptography;
using Microsoft.Win32;

namespace Mirilix.Utilities.GUI
{
    public class CreateSelfSignedCertificateDialog : Form
    {
        /// <summary>
        /// Owns the error provider and the tooltip, so disposing it in Dispose releases both.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_uxCancel;
        private System.Windows.Forms.Button m_uxCreate;
        private System.Windows.Forms.GroupBox m_uxGenerateSelfSignedCert;
        private System.Windows.Forms.Label m_uxCNName;
        private System.Windows.Forms.TextBox m_uxCompany;
        private System.Windows.Forms.TextBox m_uxName;
        private System.Windows.Forms.TextBox m_uxAlias;
        private System.Windows.Forms.Label m_uxAliasName;
        private System.Windows.Forms.TextBox m_uxOrUnit;
        private System.Windows.Forms.Label m_uxOUName;
        private System.Windows.Forms.Label m_uxOName;
        /// <summary>
        /// Holds the per-field messages set by the Validating handlers; calling SetError with an
        /// empty string clears a field's mark.
        /// </summary>
        private System.Windows.Forms.ErrorProvider m_uxErrorProvider;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// A sorted drop-down list whose entries have the form "Name (CODE)";
        /// GetSelectedCountryCode relies on that trailing parenthesis.
        /// </summary>
        private System.Windows.Forms.ComboBox m_uxCountry;
        private System.Windows.Forms.ToolTip m_uxToolTip;

        public CreateSelfSignedCertificateDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read only once, in the Load handler, to prefill the certificate name box; the dialog
        /// never writes it back.
        /// </summary>
        public string FriendlyName { get; set; }

        #region Private Methods
        /// <summary>
        /// Resolves the local host name to its addresses and reverse-resolves only the first IPv4
        /// one. If that lookup throws, or the host has no IPv4 address, the plain host name is
        /// returned instead.
        /// </summary>
        private string GetFQN()
        {
            string machineName = Dns.GetHostName();
            IPAddress[] ipAddresses = Dns.GetHostAddresses(machineName);

            foreach (IPAddress ip in ipAddresses)
            {
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    string entry = String.Empty;

                    try
                    {
                        var hostEntry = Dns.GetHostEntry(ip);
                        entry = hostEntry.HostName;
                    }
                    catch
                    {
                        entry = machineName;
                    }

                    return entry;
                }
            }
            return machineName;
        }

        /// <summary>
        /// Reads RegisteredOrganization under HKEY_LOCAL_MACHINE. When the value is absent the cast
        /// yields null, and assigning null to the text box leaves it empty.
        /// </summary>
        private string GetCompanyName()
        {
            RegistryKey registry = Registry.LocalMachine;
            using (RegistryKey key = registry.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            {
                return (string)key.GetValue("RegisteredOrganization");
            }
        }

        private void CreateSelfSignedCertificateDialog_Load(object sender, EventArgs e)
        {
            m_uxAlias.Text = FriendlyName;
            m_uxName.Text = GetFQN();
            m_uxCompany.Text = GetCompanyName();
            // The index applies to the list after Sorted has ordered it alphabetically, so adding
            // or reordering entries changes which country is preselected.
            m_uxCountry.SelectedIndex = 234;
            m_uxAlias.Focus();
        }

        /// <summary>
        /// Returns the parenthesised run of word characters that ends the entry. For "Bolivia
        /// (Plurinational State of) (BOL)" only the trailing parenthesis is considered, so "BOL" is
        /// returned.
        /// </summary>
        private string GetSelectedCountryCode()
        {
            // DropDownList style limits the selection to list entries. A string without a trailing
            // parenthesised code makes the match fail, and its group then yields an empty string.
            string option = m_uxCountry.SelectedItem as string;
            Regex r = new Regex("\\((\\w+)\\)$");
            return r.Match(option).Groups[1].ToString();
        }

        private void CreateClick(object sender, EventArgs e)
        {
            // With AutoValidate set to EnableAllowFocusChange, focus can leave an invalid field,
            // and a field that never had focus is never validated. ValidateChildren runs every
            // Validating handler and returns false if any of them set Cancel.
            if (!ValidateChildren())
            {
                return;
            }

            try
            {
                DistinguishedName.Builder builder = new DistinguishedName.Builder();
                builder.CommonName = m_uxName.Text;
                builder.OrganizationName = m_uxCompany.Text;
                builder.OrganizationUnit = m_uxOrUnit.Text;
                builder.Country = GetSelectedCountryCode();
                string alias = m_uxAlias.Text;

                // Parsing the built string can throw for a malformed name. The catch below handles
                // that the same way as failures in creation or installation.
                X500DistinguishedName x500name = new X500DistinguishedName(builder.ToString());
                X509Certificate2 cert = CertUtil.CreateCertificate(x500name, alias, 2048u);
                // The certificate goes first into the personal store and then into the third-party
                // root store, both for the local machine.
                CertUtil.InstallCertificate(cert, StoreName.My, StoreLocation.LocalMachine);
                CertUtil.InstallCertificate(cert, StoreName.AuthRoot, StoreLocation.LocalMachine);
                // Setting OK closes the modally shown form. Setting None in the catch keeps it
                // open so the user can retry.
                DialogResult = DialogResult.OK;
            }
            catch
            {
                MessageBox.Show("Unable to create self signed certificate. An internal error has occurred.", "Unable to create certificate", MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Requires a value of 1 to 255 characters. On failure it sets Cancel and an error mark; on
        /// success it clears the mark.
        /// </summary>
        private void ValidateCN(object sender, CancelEventArgs e)
        {
            string name = m_uxName.Text;
            if (String.IsNullOrEmpty(name))
            {
                m_uxErrorProvider.SetError(m_uxName, "You must input a value.");
                e.Cancel = true;
                return;
            }

            if (name.Length > 255)
            {
                m_uxErrorProvider.SetError(m_uxName, "Value cannot exceed 255 characters.");
                e.Cancel = true;
                return;
            }

            // The value must consist only of characters outside the control range 0x00-0x1F and
            // outside the listed punctuation, which includes the curly apostrophe. It must not
            // begin with a reserved device name such as CON or LPT1 followed by a dot or the end,
            // and it must not end with a dot. For example, "web.example" passes, while "CON",
            // "CON.txt" and "host." fail.
            if (!Regex.Match(name, @"^((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\.|$))(^((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\.|$))[^\x00-\x1F+""*,/:;<=>?\\|’])+((?<!\.)$)$))|^(CN=((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\.|$))(^((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\.|$))[^\x00-\x1F+""*,/:;<=>?\\|’])+((?<!\.)$)$)))$").Success)
            {
                m_uxErrorProvider.SetError(m_uxName, "Invalid Common Name (CN) value. See ICAO 9303 for valid CN values.");
                e.Cancel = true;
                return;
            }

            m_uxErrorProvider.SetError(m_uxName, String.Empty);
            e.Cancel = false;
        }

        /// <summary>
        /// Applies to the certificate name box the same character rules as ValidateCN, with no
        /// length limit.
        /// </summary>
        private void ValidateName(object sender, CancelEventArgs e)
        {
            string alias = m_uxAlias.Text;
            if (String.IsNullOrEmpty(alias))
            {
                m_uxErrorProvider.SetError(m_uxAlias, "You must input a value.");
                e.Cancel = true;
                return;
            }


            if (!Regex.Match(alias, @"^((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\.|$))(^((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\.|$))[^\x00-\x1F+""*,/:;<=>?\\|’])+((?<!\.)$)$))|^(O=((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\.|$))(^((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\.|$))[^\x00-\x1F+""*,/:;<=>?\\|’])+((?<!\.)$)$)))$").Success)
            {
                m_uxErrorProvider.SetError(m_uxAlias, "Invalid Organization (O) value. See ICAO 9303 for valid O values.");
                e.Cancel = true;
                return;
            }

            if (Regex.Match(alias, "^(CN=)$").Success)
            {
                m_uxErrorProvider.SetError(m_uxOrUnit, "Invalid Organization Unit (OU) value. String cannot be empty or only equal to the pattern 'OU='.");
                e.Cancel = true;
                return;
            }


            m_uxErrorProvider.SetError(m_uxAlias, String.Empty);
            e.Cancel = false;
        }

        /// <summary>
        /// Company is optional, so an empty box clears the error and passes. A non-empty value
        /// follows the CN character rules and additionally excludes "(", ")" and the straight
        /// apostrophe, so "Acme (UK)" is rejected here even though it would pass as a common name.
        /// </summary>
        private void ValidateCompany(object sender, CancelEventArgs e)
        {
            string company = m_uxCompany.Text;
            if (String.IsNullOrEmpty(company))
            {
                m_uxErrorProvider.SetError(m_uxCompany, String.Empty);
                e.Cancel = false;
                return;
            }

            if (Regex.Match(company, "^(OU=)$").Success)
            {
                m_uxErrorProvider.SetError(m_uxCompany, "Invalid Organization (O) value. See ICAO 9303 for valid O values.");
                e.Cancel = true;
                return;
            }

            if (Regex.Match(company, "^=").Success)
            {
                m_uxErrorProvider.SetError(m_uxCompany, "Invalid Organization (O) value. See ICAO 9303 for valid O values.");
                e.Cancel = true;
                return;
            }

            if (!Regex.Match(company, "^((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\\.|$))(^((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\\.|$))[^\\x00-\\x1F+\"*,/:;<=>?\\\\|’(\\)'])+((?<!\\.)$)$))|^(OU=((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\\.|$))(^((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\\.|$))[^\\x00-\\x1F+\"*,/:;<=>?\\\\|’(\\)'])+((?<!\\.)$)$)))$").Success)
            {
                m_uxErrorProvider.SetError(m_uxCompany, "Invalid Organization (O) value. See ICAO 9303 for valid O values.");
                e.Cancel = true;
                return;
            }

            m_uxErrorProvider.SetError(m_uxCompany, String.Empty);
            e.Cancel = false;
        }

        /// <summary>
        /// Unit is optional and follows the same rules as ValidateCompany, with its marks placed on
        /// the unit box.
        /// </summary>
        private void ValidateOrUnit(object sender, CancelEventArgs e)
        {
            string orUnit = m_uxOrUnit.Text;
            if (String.IsNullOrEmpty(orUnit))
            {
                m_uxErrorProvider.SetError(m_uxOrUnit, String.Empty);
                e.Cancel = false;
                return;
            }

            if (Regex.Match(orUnit, "^(OU=)$").Success)
            {
                m_uxErrorProvider.SetError(m_uxOrUnit, "Invalid Organization Unit (OU) value. String cannot be empty or only equal to the pattern 'OU='.");
                e.Cancel = true;
                return;
            }

            if (Regex.Match(orUnit, "^=").Success)
            {
                m_uxErrorProvider.SetError(m_uxOrUnit, "Invalid Organization Unit (OU) value. See ICAO 9303 for valid OU values.");
                e.Cancel = true;
                return;
            }

            if (!Regex.Match(orUnit, "^((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\\.|$))(^((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\\.|$))[^\\x00-\\x1F+\"*,/:;<=>?\\\\|’(\\)'])+((?<!\\.)$)$))|^(OU=((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\\.|$))(^((?!^(?:CON|PRN|AUX|NUL|COM[1-9]|LPT[1-9])(?=\\.|$))[^\\x00-\\x1F+\"*,/:;<=>?\\\\|’(\\)'])+((?<!\\.)$)$)))$").Success)
            {
                m_uxErrorProvider.SetError(m_uxOrUnit, "Invalid Organization Unit (OU) value. See ICAO 9303 for valid OU values.");
                e.Cancel = true;
                return;
            }

            m_uxErrorProvider.SetError(m_uxOrUnit, String.Empty);
            e.Cancel = false;
        }

        private void CountryMouseHover(object sender, EventArgs e)
        {
            // Shows the full text of the selected entry, which may be longer than the
            // 185-pixel-wide box can display.
            m_uxToolTip.Show(m_uxCountry.SelectedItem as string, m_uxCountry);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container exists only when InitializeComponent has run, hence the
            // null check.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_uxCancel = new System.Windows.Forms.Button();
            this.m_uxCreate = new System.Windows.Forms.Button();
            this.m_uxGenerateSelfSignedCert = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_uxCountry = new System.Windows.Forms.ComboBox();
            this.m_uxOrUnit = new System.Windows.Forms.TextBox();
            this.m_uxOUName = new System.Windows.Forms.Label();
            this.m_uxOName = new System.Windows.Forms.Label();
            this.m_uxCNName = new System.Windows.Forms.Label();
            this.m_uxCompany = new System.Windows.Forms.TextBox();
            this.m_uxName = new System.Windows.Forms.TextBox();
            this.m_uxAlias = new System.Windows.Forms.TextBox();
            this.m_uxAliasName = new System.Windows.Forms.Label();
            this.m_uxErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.m_uxToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_uxGenerateSelfSignedCert.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_uxErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // m_uxCancel
            // 
            this.m_uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_uxCancel.Location = new System.Drawing.Point(290, 313);
            this.m_uxCancel.Name = "m_uxCancel";
            this.m_uxCancel.Size = new System.Drawing.Size(75, 30);
            this.m_uxCancel.TabIndex = 7;
            this.m_uxCancel.Text = "Cancel";
            this.m_uxCancel.UseVisualStyleBackColor = true;
            // 
            // m_uxCreate
            // 
            this.m_uxCreate.Location = new System.Drawing.Point(209, 313);
            this.m_uxCreate.Name = "m_uxCreate";
            this.m_uxCreate.Size = new System.Drawing.Size(75, 30);
            this.m_uxCreate.TabIndex = 6;
            this.m_uxCreate.Text = "Create";
            this.m_uxCreate.UseVisualStyleBackColor = true;
            this.m_uxCreate.Click += new System.EventHandler(this.CreateClick);
            // 
            // m_uxGenerateSelfSignedCert
            // 
            this.m_uxGenerateSelfSignedCert.Controls.Add(this.label2);
            this.m_uxGenerateSelfSignedCert.Controls.Add(this.m_uxCountry);
            this.m_uxGenerateSelfSignedCert.Controls.Add(this.m_uxOrUnit);
            this.m_uxGenerateSelfSignedCert.Controls.Add(this.m_uxOUName);
            this.m_uxGenerateSelfSignedCert.Controls.Add(this.m_uxOName);
            this.m_uxGenerateSelfSignedCert.Controls.Add(this.m_uxCNName);
            this.m_uxGenerateSelfSignedCert.Controls.Add(this.m_uxCompany);
            this.m_uxGenerateSelfSignedCert.Controls.Add(this.m_uxName);
            this.m_uxGenerateSelfSignedCert.Controls.Add(this.m_uxAlias);
            this.m_uxGenerateSelfSignedCert.Controls.Add(this.m_uxAliasName);
            this.m_uxGenerateSelfSignedCert.Location = new System.Drawing.Point(12, 12);
            this.m_uxGenerateSelfSignedCert.Name = "m_uxGenerateSelfSignedCert";
            this.m_uxGenerateSelfSignedCert.Size = new System.Drawing.Size(353, 295);
            this.m_uxGenerateSelfSignedCert.TabIndex = 2;
            this.m_uxGenerateSelfSignedCert.TabStop = false;
            this.m_uxGenerateSelfSignedCert.Text = "Generate Self Signed Certificate";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(6, 136);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(128, 23);
            this.label2.TabIndex = 10;
            this.label2.Text = "Country (C):";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_uxCountry
            // 
            this.m_uxCountry.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_uxCountry.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.m_uxCountry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_uxCountry.Items.AddRange(new object[] {
            "Afghanistan (AFG)",
            "Åland Islands (ALA)",
            "Albania (ALB)",
            "Algeria (DZA)",
            "American Samoa (ASM)",
            "Andorra (AND)",
            "Angola (AGO)",
            "Anguilla (AIA)",
            "Antarctica (ATA)",
            "Antigua and Barbuda (ATG)",
            "Argentina (ARG)",
            "Armenia (ARM)",
            "Aruba (ABW)",
            "Australia (AUS)",
            "Austria (AUT)",
            "Azerbaijan (AZE)",
            "Bahamas (BHS)",
            "Bahrain (BHR)",
            "Bangladesh (BGD)",
            "Barbados (BRB)",
            "Belarus (BLR)",
            "Belgium (BEL)",
            "Belize (BLZ)",
            "Benin (BEN)",
            "Bermuda (BMU)",
            "Bhutan (BTN)",
            "Bolivia (Plurinational State of) (BOL)",
            "Bonaire, Sint Eustatius and Saba (BES)",
            "Bosnia and Herzegovina (BIH)",
            "Botswana (BWA)",
            "Bouvet Island (BVT)",
            "Brazil (BRA)",
            "British Indian Ocean Territory (IOT)",
            "Brunei Darussalam (BRN)",
            "Bulgaria (BGR)",
            "Burkina Faso (BFA)",
            "Burundi (BDI)",
            "Cabo Verde (CPV)",
            "Cambodia (KHM)",
            "Cameroon (CMR)",
            "Canada (CAN)",
            "Cayman Islands (CYM)",
            "Central African Republic (CAF)",
            "Chad (TCD)",
            "Chile (CHL)",
            "China (CHN)",
            "Christmas Island (CXR)",
            "Cocos (Keeling) Islands (CCK)",
            "Colombia (COL)",
            "Comoros (COM)",
            "Congo (COG)",
            "Congo (Democratic Republic of the) (COD)",
            "Cook Islands (COK)",
            "Costa Rica (CRI)",
            "Côte d\'Ivoire (CIV)",
            "Croatia (HRV)",
            "Cuba (CUB)",
            "Curaçao (CUW)",
            "Cyprus (CYP)",
            "Czechia (CZE)",
            "Denmark (DNK)",
            "Djibouti (DJI)",
            "Dominica (DMA)",
            "Dominican Republic (DOM)",
            "Ecuador (ECU)",
            "Egypt (EGY)",
            "El Salvador (SLV)",
            "Equatorial Guinea (GNQ)",
            "Eritrea (ERI)",
            "Estonia (EST)",
            "Ethiopia (ETH)",
            "Falkland Islands (Malvinas) (FLK)",
            "Faroe Islands (FRO)",
            "Fiji (FJI)",
            "Finland (FIN)",
            "France (FRA)",
            "French Guiana (GUF)",
            "French Polynesia (PYF)",
            "French Southern Territories (ATF)",
            "Gabon (GAB)",
            "Gambia (GMB)",
            "Georgia (GEO)",
            "Germany (DEU)",
            "Ghana (GHA)",
            "Gibraltar (GIB)",
            "Greece (GRC)",
            "Greenland (GRL)",
            "Grenada (GRD)",
            "Guadeloupe (GLP)",
            "Guam (GUM)",
            "Guatemala (GTM)",
            "Guernsey (GGY)",
            "Guinea (GIN)",
            "Guinea-Bissau (GNB)",
            "Guyana (GUY)",
            "Haiti (HTI)",
            "Heard Island and McDonald Islands (HMD)",
            "Holy See (VAT)",
            "Honduras (HND)",
            "Hong Kong (HKG)",
            "Hungary (HUN)",
            "Iceland (ISL)",
            "India (IND)",
            "Indonesia (IDN)",
            "Iran (Islamic Republic of) (IRN)",
            "Iraq (IRQ)",
            "Ireland (IRL)",
            "Isle of Man (IMN)",
            "Israel (ISR)",
            "Italy (ITA)",
            "Jamaica (JAM)",
            "Japan (JPN)",
            "Jersey (JEY)",
            "Jordan (JOR)",
            "Kazakhstan (KAZ)",
            "Kenya (KEN)",
            "Kiribati (KIR)",
            "Korea (Democratic People\'s Republic of) (PRK)",
            "Korea (Republic of) (KOR)",
            "Kuwait (KWT)",
            "Kyrgyzstan (KGZ)",
            "Lao People\'s Democratic Republic (LAO)",
            "Latvia (LVA)",
            "Lebanon (LBN)",
            "Lesotho (LSO)",
            "Liberia (LBR)",
            "Libya (LBY)",
            "Liechtenstein (LIE)",
            "Lithuania (LTU)",
            "Luxembourg (LUX)",
            "Macao (MAC)",
            "Macedonia (the former Yugoslav Republic of) (MKD)",
            "Madagascar (MDG)",
            "Malawi (MWI)",
            "Malaysia (MYS)",
            "Maldives (MDV)",
            "Mali (MLI)",
            "Malta (MLT)",
            "Marshall Islands (MHL)",
            "Martinique (MTQ)",
            "Mauritania (MRT)",
            "Mauritius (MUS)",
            "Mayotte (MYT)",
            "Mexico (MEX)",
            "Micronesia (Federated States of) (FSM)",
            "Moldova (Republic of) (MDA)",
            "Monaco (MCO)",
            "Mongolia (MNG)",
            "Montenegro (MNE)",
            "Montserrat (MSR)",
            "Morocco (MAR)",
            "Mozambique (MOZ)",
            "Myanmar (MMR)",
            "Namibia (NAM)",
            "Nauru (NRU)",
            "Nepal (NPL)",
            "Netherlands (NLD)",
            "New Caledonia (NCL)",
            "New Zealand (NZL)",
            "Nicaragua (NIC)",
            "Niger (NER)",
            "Nigeria (NGA)",
            "Niue (NIU)",
            "Norfolk Island (NFK)",
            "Northern Mariana Islands (MNP)",
            "Norway (NOR)",
            "Oman (OMN)",
            "Pakistan (PAK)",
            "Palau (PLW)",
            "Palestine, State of (PSE)",
            "Panama (PAN)",
            "Papua New Guinea (PNG)",
            "Paraguay (PRY)",
            "Peru (PER)",
            "Philippines (PHL)",
            "Pitcairn (PCN)",
            "Poland (POL)",
            "Portugal (PRT)",
            "Puerto Rico (PRI)",
            "Qatar (QAT)",
            "Réunion (REU)",
            "Romania (ROU)",
            "Russian Federation (RUS)",
            "Rwanda (RWA)",
            "Saint Barthélemy (BLM)",
            "Saint Helena, Ascension and Tristan da Cunha (SHN)",
            "Saint Kitts and Nevis (KNA)",
            "Saint Lucia (LCA)",
            "Saint Martin (French part) (MAF)",
            "Saint Pierre and Miquelon (SPM)",
            "Saint Vincent and the Grenadines (VCT)",
            "Samoa (WSM)",
            "San Marino (SMR)",
            "Sao Tome and Principe (STP)",
            "Saudi Arabia (SAU)",
            "Senegal (SEN)",
            "Serbia (SRB)",
            "Seychelles (SYC)",
            "Sierra Leone (SLE)",
            "Singapore (SGP)",
            "Sint Maarten (Dutch part) (SXM)",
            "Slovakia (SVK)",
            "Slovenia (SVN)",
            "Solomon Islands (SLB)",
            "Somalia (SOM)",
            "South Africa (ZAF)",
            "South Georgia and the South Sandwich Islands (SGS)",
            "South Sudan (SSD)",
            "Spain (ESP)",
            "Sri Lanka (LKA)",
            "Sudan (SDN)",
            "Suriname (SUR)",
            "Svalbard and Jan Mayen (SJM)",
            "Swaziland (SWZ)",
            "Sweden (SWE)",
            "Switzerland (CHE)",
            "Syrian Arab Republic (SYR)",
            "Taiwan (Province of China) (TWN)",
            "Tajikistan (TJK)",
            "Tanzania, United Republic of (TZA)",
            "Thailand (THA)",
            "Timor-Leste (TLS)",
            "Togo (TGO)",
            "Tokelau (TKL)",
            "Tonga (TON)",
            "Trinidad and Tobago (TTO)",
            "Tunisia (TUN)",
            "Turkey (TUR)",
            "Turkmenistan (TKM)",
            "Turks and Caicos Islands (TCA)",
            "Tuvalu (TUV)",
            "Uganda (UGA)",
            "Ukraine (UKR)",
            "United Arab Emirates (ARE)",
            "United Kingdom of Great Britain and Northern Ireland (GBR)",
            "United States Minor Outlying Islands (UMI)",
            "United States of America (USA)",
            "Uruguay (URY)",
            "Uzbekistan (UZB)",
            "Vanuatu (VUT)",
            "Venezuela (Bolivarian Republic of) (VEN)",
            "Viet Nam (VNM)",
            "Virgin Islands (British) (VGB)",
            "Virgin Islands (U.S.) (VIR)",
            "Wallis and Futuna (WLF)",
            "Western Sahara (ESH)",
            "Yemen (YEM)",
            "Zambia (ZMB)",
            "Zimbabwe (ZWE)"});
            this.m_uxCountry.Location = new System.Drawing.Point(140, 133);
            this.m_uxCountry.Name = "m_uxCountry";
            this.m_uxCountry.Size = new System.Drawing.Size(185, 24);
            this.m_uxCountry.Sorted = true;
            this.m_uxCountry.TabIndex = 9;
            this.m_uxCountry.MouseHover += new System.EventHandler(this.CountryMouseHover);
            // 
            // m_uxOrUnit
            // 
            this.m_uxOrUnit.Location = new System.Drawing.Point(140, 105);
            this.m_uxOrUnit.Name = "m_uxOrUnit";
            this.m_uxOrUnit.Size = new System.Drawing.Size(185, 22);
            this.m_uxOrUnit.TabIndex = 4;
            this.m_uxOrUnit.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateOrUnit);
            // 
            // m_uxOUName
            // 
            this.m_uxOUName.Location = new System.Drawing.Point(6, 108);
            this.m_uxOUName.Name = "m_uxOUName";
            this.m_uxOUName.Size = new System.Drawing.Size(128, 23);
            this.m_uxOUName.TabIndex = 8;
            this.m_uxOUName.Text = "Unit (OU):";
            this.m_uxOUName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_uxOName
            // 
            this.m_uxOName.Location = new System.Drawing.Point(6, 80);
            this.m_uxOName.Name = "m_uxOName";
            this.m_uxOName.Size = new System.Drawing.Size(128, 23);
            this.m_uxOName.TabIndex = 5;
            this.m_uxOName.Text = "Organization (O):";
            this.m_uxOName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_uxCNName
            // 
            this.m_uxCNName.Location = new System.Drawing.Point(6, 52);
            this.m_uxCNName.Name = "m_uxCNName";
            this.m_uxCNName.Size = new System.Drawing.Size(128, 23);
            this.m_uxCNName.TabIndex = 4;
            this.m_uxCNName.Text = "Common Name (CN):";
            this.m_uxCNName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_uxCompany
            // 
            this.m_uxCompany.Location = new System.Drawing.Point(140, 77);
            this.m_uxCompany.Name = "m_uxCompany";
            this.m_uxCompany.Size = new System.Drawing.Size(185, 22);
            this.m_uxCompany.TabIndex = 3;
            this.m_uxCompany.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateCompany);
            // 
            // m_uxName
            // 
            this.m_uxName.Location = new System.Drawing.Point(140, 49);
            this.m_uxName.Name = "m_uxName";
            this.m_uxName.Size = new System.Drawing.Size(185, 22);
            this.m_uxName.TabIndex = 2;
            this.m_uxName.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateCN);
            // 
            // m_uxAlias
            // 
            this.m_uxAlias.Location = new System.Drawing.Point(140, 21);
            this.m_uxAlias.Name = "m_uxAlias";
            this.m_uxAlias.Size = new System.Drawing.Size(185, 22);
            this.m_uxAlias.TabIndex = 1;
            this.m_uxAlias.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateName);
            // 
            // m_uxAliasName
            // 
            this.m_uxAliasName.Location = new System.Drawing.Point(6, 24);
            this.m_uxAliasName.Name = "m_uxAliasName";
            this.m_uxAliasName.Size = new System.Drawing.Size(128, 23);
            this.m_uxAliasName.TabIndex = 0;
            this.m_uxAliasName.Text = "Certificate Name:";
            this.m_uxAliasName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // m_uxErrorProvider
            // 
            this.m_uxErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.m_uxErrorProvider.ContainerControl = this;
            // 
            // m_uxToolTip
            // 
            this.m_uxToolTip.AutoPopDelay = 10000;
            this.m_uxToolTip.InitialDelay = 500;
            this.m_uxToolTip.ReshowDelay = 100;
            this.m_uxToolTip.UseAnimation = false;
            this.m_uxToolTip.UseFading = false;
            // 
            // CreateSelfSignedCertificateDialog
            // 
            this.AcceptButton = this.m_uxCreate;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.CancelButton = this.m_uxCancel;
            this.ClientSize = new System.Drawing.Size(377, 355);
            this.Controls.Add(this.m_uxGenerateSelfSignedCert);
            this.Controls.Add(this.m_uxCreate);
            this.Controls.Add(this.m_uxCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateSelfSignedCertificateDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Create Self Signed Certificate";
            this.Load += new System.EventHandler(this.CreateSelfSignedCertificateDialog_Load);
            this.m_uxGenerateSelfSignedCert.ResumeLayout(false);
            this.m_uxGenerateSelfSignedCert.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_uxErrorProvider)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
