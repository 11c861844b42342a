/*
 * Collects subject details for a self-signed certificate in a modal Windows Forms dialog, then
 * creates the certificate and installs it into two local machine stores. On load it fills in the
 * machine name from a DNS reverse lookup, the company from the registry and a default country, and
 * copies FriendlyName into its box. Each text box has a Validating handler that sets or clears an
 * ErrorProvider message and cancels on bad input. The OK handler reruns all of these handlers
 * through ValidateChildren before it builds the distinguished name, and it closes the form with OK
 * only when creation and both installs finish without an exception.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Cryptography;
using static Mirilix.Core.Utilities.Cryptography.DistinguishedName;

namespace Mirilix.Core.Utilities.UI
{
  /// <summary>
  /// Owns its designer controls through the components container; the Cancel button closes the form
  /// through its own DialogResult, while OK is set in code.
  /// </summary>
  public class CreateSelfSignedCertificateDialog : Form
  {
    /// <summary>
    /// Read once by the Load handler to fill in the friendly name box; later edits are not copied
    /// back here, because the OK handler reads the box directly.
    /// </summary>
    public string FriendlyName { get; set; }

    #region Constructors
    public CreateSelfSignedCertificateDialog()
    {
      InitializeComponent();
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// GetFQDN uses Dns.GetHostEntry to get the fully qualified domain
    /// name (FQDN) Machine name for the host running the application.
    /// DNS name resolution is maintained by the network's domain controller,
    /// which contains information about all of the computers in its domain.
    /// </summary>
    /// <returns>Fully Qualified Domain Name (FQDN) Machine Name for the host running the application.</returns>
    private string GetFQDN()
    {
      string hostName = Dns.GetHostName();
      // Only the first IPv4 address is used and IPv6 addresses are skipped; with no IPv4 address
      // the loop ends and the plain host name is returned.
      foreach (IPAddress ip in Dns.GetHostAddresses(hostName))
      {
        if (ip.AddressFamily == AddressFamily.InterNetwork)
        {
          string rv = string.Empty;

          try
          {
            // Reverse lookup of that address, so a host named web01 whose address resolves to
            // web01.corp.local yields the longer name.
            rv = Dns.GetHostEntry(ip).HostName;
          }
          catch
          {
            // Any lookup failure falls back to the short host name, so the box is not left empty.
            rv = hostName;
          }

          return rv;
        }
      }

      return hostName;
    }


    /// <summary>
    /// GetCompany retrieves the RegisteredOrganization name from the Machine
    /// Location: HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion
    /// </summary>
    /// <returns>The RegisteredOrganization for the Machine</returns>
    private string GetCompany()
    {
      using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
      {
        // GetValue returns null when the value is absent, and the company box then shows empty
        // text, which its validator accepts.
        return (string)key.GetValue(@"RegisteredOrganization");
      }
    }

    private void CreateSelfSignedCertificateDialog_Load(object sender, EventArgs e)
    {
      // Set defaults
      m_oFriendlyNameTextBox.Text = FriendlyName;
      m_oMachineNameTextBox.Text = GetFQDN();
      m_oCompanyNameTextBox.Text = GetCompany();
      // This index points into the list after Sorted has reordered it, so adding or removing
      // entries changes which country is preselected, and an index past the end throws.
      m_oCountryCodesComboBox.SelectedIndex = 234;

      // Set focus
      m_oFriendlyNameTextBox.Focus();
    }

    /// <summary>
    /// GetCountryCode retrieves the selected country code from the drop down
    /// list box.
    /// </summary>
    /// <returns>Selected country code.</returns>
    private string GetCountryCode()
    {
      string item = m_oCountryCodesComboBox.SelectedItem as string;
      Regex r = new Regex(@"^.* - (.*)$");
      // The greedy first part runs to the last " - ", so the capture is the code after it:
      // "GUINEA-BISSAU - GW" gives "GW" because the hyphen inside the name has no spaces around
      // it.
      return r.Match(item).Groups[1].ToString();
    }

    private void m_oOKButton_Click(object sender, EventArgs e)
    {
      // Raises Validating on the child controls, so the four text box handlers run even for boxes
      // the user never entered; any cancel leaves the dialog open with its error icons shown.
      if (this.ValidateChildren())
      {
        try
        {
          Builder dnBuilder = new Builder();
          dnBuilder.CommonName = m_oMachineNameTextBox.Text;
          // Company and department may be empty here, because their validators accept empty text.
          dnBuilder.OrganizationName = m_oCompanyNameTextBox.Text;
          dnBuilder.OrganizationUnit = m_oDepartmentNameTextBox.Text;
          dnBuilder.Country = this.GetCountryCode();
          string certificateFriendlyName = m_oFriendlyNameTextBox.Text;

          // X500DistinguishedName parses the builder's string and throws on a malformed one, which
          // sends control to the catch block.
          var certificate = CertUtil
                                                  .CreateCertificate(new System.Security.Cryptography.X509Certificates.X500DistinguishedName(dnBuilder.ToString()),
                                                                     certificateFriendlyName,
                                                                     2048u);
          // Installed first into the local machine personal store, then into the third-party root
          // store; both use LocalMachine.
          CertUtil
                     .InstallCertificate(certificate,
                                         System.Security.Cryptography.X509Certificates.StoreName.My,
                                         System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine);

          CertUtil
                     .InstallCertificate(certificate,
                                         System.Security.Cryptography.X509Certificates.StoreName.AuthRoot,
                                         System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine);
          // Setting DialogResult on the modal form closes it; the OK button has no DialogResult of
          // its own, so this line is the only path that returns OK.
          this.DialogResult = DialogResult.OK;
        }
        catch
        {
          MessageBox.Show("Please check your certificate information and try again.",
                          "Certificate Generation Failed", MessageBoxButtons.OK,
                          MessageBoxIcon.Error);
          // None keeps the dialog open so the user can edit the fields and retry; the exception
          // detail is discarded.
          this.DialogResult = DialogResult.None;
        }
      }
    }
    #endregion

    private void m_oMachineNameTextBox_Validating(object sender, CancelEventArgs e)
    {
      string name = m_oMachineNameTextBox.Text;
      if (string.IsNullOrEmpty(name))
      {
        m_oErrorProvider.SetError(m_oMachineNameTextBox, "Enter a Machine Name");
        // With AutoValidate set to EnableAllowFocusChange, cancelling never traps focus; it shows
        // the icon and makes ValidateChildren fail.
        e.Cancel = true;
      }
      else if (name.Length > 255)
      {
        m_oErrorProvider.SetError(m_oMachineNameTextBox, "Machine Name is too long");
        e.Cancel = true;
      }
      else
      {
        // Labels are separated by dots, and each label is 1 to 63 characters with no hyphen at
        // either end. The first label must start with a letter or '*', while later labels may
        // start with a digit. So "host-01.corp.local" and "*" pass, while "-host" and "1host"
        // fail.
        string machineNameRE = @"^[A-Za-z*]([A-Za-z0-9\-]{0,61}[A-Za-z0-9])?"
                          + @"(\.[A-Za-z0-9]([A-Za-z0-9\-]{0,61}[A-Za-z0-9])?)*$";
        Match match = Regex.Match(name, machineNameRE);
        if (!match.Success)
        {
          m_oErrorProvider.SetError(m_oMachineNameTextBox, "Enter a valid Machine Name");
          e.Cancel = true;
        }
        else
        {
          m_oErrorProvider.SetError(m_oMachineNameTextBox, string.Empty);
          e.Cancel = false;
        }
      }
    }

    private void m_oFriendlyNameTextBox_Validating(object sender, CancelEventArgs e)
    {
      string certName = m_oFriendlyNameTextBox.Text;
      if (string.IsNullOrEmpty(certName))
      {
        m_oErrorProvider.SetError(m_oFriendlyNameTextBox, "Enter a Friendly Name");
        e.Cancel = true;
      }
      else
      {
        // 64 char max length
        // Security req: only the following ASCII chars are allowed to prevent injection
        // \w \s \d <space> <dash> <comma> <point> <ampersand>
        string friendlyNameRE = @"^[A-Za-z*]([A-Z]|[a-z]|[0-9]|[&]|[-]|[ ]|[,]|[\.]){0,63}$";
        // The first character must be a letter or '*', followed by up to 63 characters from the
        // allowed set, so the longest accepted name is 64 characters.
        Match match = Regex.Match(certName, friendlyNameRE);
        if (!match.Success)
        {
          m_oErrorProvider.SetError(m_oFriendlyNameTextBox, "Enter a valid Friendly Name");
          e.Cancel = true;
        }
        else
        {
          // The pattern above cannot match a leading space, so in practice this check catches a
          // trailing space, as in "Web Cert "; tabs and line breaks are already excluded.
          string leadingTrailingWhitespacesRe = @"^[ \r\n\t]|[ \r\n\t]$";
          Match matchWs = Regex.Match(certName, leadingTrailingWhitespacesRe);
          if (matchWs.Success)
          {
            m_oErrorProvider.SetError(m_oFriendlyNameTextBox, "Enter a valid Friendly Name");
            e.Cancel = true;
          }
          else
          {
            m_oErrorProvider.SetError(m_oFriendlyNameTextBox, string.Empty);
            e.Cancel = false;
          }
        }
      }
    }


    private void m_oCompanyNameTextBox_Validating(object sender, CancelEventArgs e)
    {
      string orgName = m_oCompanyNameTextBox.Text;
      if (string.IsNullOrEmpty(orgName))
      {
        // An empty company is valid and clears any earlier error.
        m_oErrorProvider.SetError(m_oCompanyNameTextBox, null);
        e.Cancel = false;
      }
      else
      {
        // Security requirement: no leading or trailing whitespaces
        string leadingWhitespacesRe = @"^[ \r\n\t].+$";
        // Both whitespace patterns need at least two characters; a single space passes them but
        // then fails the final pattern, which must start with a letter.
        Match matchLeading = Regex.Match(orgName, leadingWhitespacesRe);
        if (matchLeading.Success)
        {
          m_oErrorProvider.SetError(m_oCompanyNameTextBox, "Enter a valid Company Name");
          e.Cancel = true;
        }
        else
        {
          string trailingWhitespacesRe = @"^.+[ \r\n\t]$";
          Match matchTrailing = Regex.Match(orgName, trailingWhitespacesRe);
          if (matchTrailing.Success)
          {
            m_oErrorProvider.SetError(m_oCompanyNameTextBox, "Enter a valid Company Name");
            e.Cancel = true;
          }
          else
          {
            // 64 char max length
            // Security req: only the following ASCII chars are allowed to prevent injection
            // \w \s \d <space> <dash> <comma> <exclamation> <point> <ampersand>
            string orgNameRE = @"^[A-Za-z]([A-Z]|[a-z]|[0-9]|[&]|[-]|[!]|[ ]|[,]|[\.]){0,63}$";
            // Unlike the friendly name, '*' may not come first but '!' is allowed; the longest
            // accepted name is 64 characters.
            Match match = Regex.Match(orgName, orgNameRE);
            if (!match.Success)
            {
              m_oErrorProvider.SetError(m_oCompanyNameTextBox, "Enter a valid Company Name");
              e.Cancel = true;
            }
            else
            {
              m_oErrorProvider.SetError(m_oCompanyNameTextBox, string.Empty);
              e.Cancel = false;
            }
          }
        }
      }
    }

    private void m_oDepartmentNameTextBox_Validating(object sender, CancelEventArgs e)
    {
      string orgUnitName = m_oDepartmentNameTextBox.Text;
      // The department follows the same rules as the company, with its own message, and an empty
      // department is accepted.
      if (string.IsNullOrEmpty(orgUnitName))
      {
        m_oErrorProvider.SetError(m_oDepartmentNameTextBox, null);
        e.Cancel = false;
      }
      else
      {
        // Security requirement: no leading or trailing whitespaces
        string leadingWhitespacesRe = @"^[ \r\n\t].+$";
        Match matchLeading = Regex.Match(orgUnitName, leadingWhitespacesRe);
        if (matchLeading.Success)
        {
          m_oErrorProvider.SetError(m_oDepartmentNameTextBox, "Enter a valid Department Name");
          e.Cancel = true;
        }
        else
        {
          string trailingWhitespacesRe = @"^.+[ \r\n\t]$";
          Match matchTrailing = Regex.Match(orgUnitName, trailingWhitespacesRe);
          if (matchTrailing.Success)
          {
            m_oErrorProvider.SetError(m_oDepartmentNameTextBox, "Enter a valid Department Name");
            e.Cancel = true;
          }
          else
          {
            // 64 char max length
            // Security req: only the following ASCII chars are allowed to prevent injection
            // \w \s \d <space> <dash> <comma> <exclamation> <point> <ampersand>
            string orgUnitNameRE = @"^[A-Za-z]([A-Z]|[a-z]|[0-9]|[&]|[-]|[!]|[ ]|[,]|[\.]){0,63}$";
            Match match = Regex.Match(orgUnitName, orgUnitNameRE);
            if (!match.Success)
            {
              m_oErrorProvider.SetError(m_oDepartmentNameTextBox, "Enter a valid Department Name");
              e.Cancel = true;
            }
            else
            {
              m_oErrorProvider.SetError(m_oDepartmentNameTextBox, string.Empty);
              e.Cancel = false;
            }
          }
        }
      }
    }

    private void m_oCountryCodesComboBox_MouseHover(object sender, EventArgs e)
    {
      // Shows the full selected entry, which can be wider than the 185 pixel box.
      m_oToolTip.Show(m_oCountryCodesComboBox.SelectedItem as string, m_oCountryCodesComboBox);
    }
    
    #region Destructors

    protected override void Dispose(bool disposing)
    {
      // The components container holds the error provider and tooltip, so disposing it releases
      // both.
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }
    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.m_oCancelButton = new System.Windows.Forms.Button();
      this.m_oOKButton = new System.Windows.Forms.Button();
      this.m_oCertificateInfoGroupBox = new System.Windows.Forms.GroupBox();
      this.m_oCountryCodesLabel = new System.Windows.Forms.Label();
      this.m_oCountryCodesComboBox = new System.Windows.Forms.ComboBox();
      this.m_oDepartmentNameTextBox = new System.Windows.Forms.TextBox();
      this.m_oDepartmentName = new System.Windows.Forms.Label();
      this.m_oCompanyNameLabel = new System.Windows.Forms.Label();
      this.m_oMachineNameLabel = new System.Windows.Forms.Label();
      this.m_oCompanyNameTextBox = new System.Windows.Forms.TextBox();
      this.m_oMachineNameTextBox = new System.Windows.Forms.TextBox();
      this.m_oFriendlyNameTextBox = new System.Windows.Forms.TextBox();
      this.m_oFriendlyNameLabel = new System.Windows.Forms.Label();
      this.m_oErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this.m_oToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.m_oCertificateInfoGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_oErrorProvider)).BeginInit();
      this.SuspendLayout();
      //
      // m_oCancelButton
      //
      this.m_oCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_oCancelButton.Location = new System.Drawing.Point(290, 313);
      this.m_oCancelButton.Name = "m_oCancelButton";
      this.m_oCancelButton.Size = new System.Drawing.Size(75, 30);
      this.m_oCancelButton.TabIndex = 7;
      this.m_oCancelButton.Text = "&Cancel";
      this.m_oCancelButton.UseVisualStyleBackColor = true;
      //
      // m_oOKButton
      //
      this.m_oOKButton.Location = new System.Drawing.Point(209, 313);
      this.m_oOKButton.Name = "m_oOKButton";
      this.m_oOKButton.Size = new System.Drawing.Size(75, 30);
      this.m_oOKButton.TabIndex = 6;
      this.m_oOKButton.Text = "&OK";
      this.m_oOKButton.UseVisualStyleBackColor = true;
      this.m_oOKButton.Click += new System.EventHandler(this.m_oOKButton_Click);
      //
      // m_oCertificateInfoGroupBox
      //
      this.m_oCertificateInfoGroupBox.Controls.Add(this.m_oCountryCodesLabel);
      this.m_oCertificateInfoGroupBox.Controls.Add(this.m_oCountryCodesComboBox);
      this.m_oCertificateInfoGroupBox.Controls.Add(this.m_oDepartmentNameTextBox);
      this.m_oCertificateInfoGroupBox.Controls.Add(this.m_oDepartmentName);
      this.m_oCertificateInfoGroupBox.Controls.Add(this.m_oCompanyNameLabel);
      this.m_oCertificateInfoGroupBox.Controls.Add(this.m_oMachineNameLabel);
      this.m_oCertificateInfoGroupBox.Controls.Add(this.m_oCompanyNameTextBox);
      this.m_oCertificateInfoGroupBox.Controls.Add(this.m_oMachineNameTextBox);
      this.m_oCertificateInfoGroupBox.Controls.Add(this.m_oFriendlyNameTextBox);
      this.m_oCertificateInfoGroupBox.Controls.Add(this.m_oFriendlyNameLabel);
      this.m_oCertificateInfoGroupBox.Location = new System.Drawing.Point(12, 12);
      this.m_oCertificateInfoGroupBox.Name = "m_oCertificateInfoGroupBox";
      this.m_oCertificateInfoGroupBox.Size = new System.Drawing.Size(353, 295);
      this.m_oCertificateInfoGroupBox.TabIndex = 2;
      this.m_oCertificateInfoGroupBox.TabStop = false;
      this.m_oCertificateInfoGroupBox.Text = "Certificate Information";
      //
      // m_oCountryCodesLabel
      //
      this.m_oCountryCodesLabel.Location = new System.Drawing.Point(6, 136);
      this.m_oCountryCodesLabel.Name = "m_oCountryCodesLabel";
      this.m_oCountryCodesLabel.Size = new System.Drawing.Size(128, 23);
      this.m_oCountryCodesLabel.TabIndex = 10;
      this.m_oCountryCodesLabel.Text = "Country Codes:";
      this.m_oCountryCodesLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
      //
      // m_oCountryCodesComboBox
      //
      this.m_oCountryCodesComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
      this.m_oCountryCodesComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      this.m_oCountryCodesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_oCountryCodesComboBox.Items.AddRange(new object[] {
            "AFGHANISTAN - AF",
            "ÅLAND ISLANDS - AX",
            "ALBANIA - AL",
            "ALGERIA - DZ",
            "AMERICAN SAMOA - AS",
            "ANDORRA - AD",
            "ANGOLA - AO",
            "ANGUILLA - AI",
            "ANTARCTICA - AQ",
            "ANTIGUA AND BARBUDA - AG",
            "ARGENTINA - AR",
            "ARMENIA - AM",
            "ARUBA - AW",
            "AUSTRALIA - AU",
            "AUSTRIA - AT",
            "AZERBAIJAN - AZ",
            "BAHAMAS - BS",
            "BAHRAIN - BH",
            "BANGLADESH - BD",
            "BARBADOS - BB",
            "BELARUS - BY",
            "BELGIUM - BE",
            "BELIZE - BZ",
            "BENIN - BJ",
            "BERMUDA - BM",
            "BHUTAN - BT",
            "BOLIVIA, PLURINATIONAL STATE OF - BO",
            "BONAIRE, SAINT EUSTATIUS AND SABA - BQ",
            "BOSNIA AND HERZEGOVINA - BA",
            "BOTSWANA - BW",
            "BOUVET ISLAND - BV",
            "BRAZIL - BR",
            "BRITISH INDIAN OCEAN TERRITORY - IO",
            "BRUNEI DARUSSALAM - BN",
            "BULGARIA - BG",
            "BURKINA FASO - BF",
            "BURUNDI - BI",
            "CAMBODIA - KH",
            "CAMEROON - CM",
            "CANADA - CA",
            "CAPE VERDE - CV",
            "CAYMAN ISLANDS - KY",
            "CENTRAL AFRICAN REPUBLIC - CF",
            "CHAD - TD",
            "CHILE - CL",
            "CHINA - CN",
            "CHRISTMAS ISLAND - CX",
            "COCOS (KEELING) ISLANDS - CC",
            "COLOMBIA - CO",
            "COMOROS - KM",
            "CONGO - CG",
            "CONGO, THE DEMOCRATIC REPUBLIC OF THE - CD",
            "COOK ISLANDS - CK",
            "COSTA RICA - CR",
            "CÔTE D\'IVOIRE - CI",
            "CROATIA - HR",
            "CUBA - CU",
            "CURAÇAO - CW",
            "CYPRUS - CY",
            "CZECH REPUBLIC - CZ",
            "DENMARK - DK",
            "DJIBOUTI - DJ",
            "DOMINICA - DM",
            "DOMINICAN REPUBLIC - DO",
            "ECUADOR - EC",
            "EGYPT - EG",
            "EL SALVADOR - SV",
            "EQUATORIAL GUINEA - GQ",
            "ERITREA - ER",
            "ESTONIA - EE",
            "ETHIOPIA - ET",
            "FALKLAND ISLANDS (MALVINAS) - FK",
            "FAROE ISLANDS - FO",
            "FIJI - FJ",
            "FINLAND - FI",
            "FRANCE - FR",
            "FRENCH GUIANA - GF",
            "FRENCH POLYNESIA - PF",
            "FRENCH SOUTHERN TERRITORIES - TF",
            "GABON - GA",
            "GAMBIA - GM",
            "GEORGIA - GE",
            "GERMANY - DE",
            "GHANA - GH",
            "GIBRALTAR - GI",
            "GREECE - GR",
            "GREENLAND - GL",
            "GRENADA - GD",
            "GUADELOUPE - GP",
            "GUAM - GU",
            "GUATEMALA - GT",
            "GUERNSEY - GG",
            "GUINEA-BISSAU - GW",
            "GUINEA - GN",
            "GUYANA - GY",
            "HAITI - HT",
            "HEARD ISLAND AND MCDONALD ISLANDS - HM",
            "HOLY SEE (VATICAN CITY STATE) - VA",
            "HONDURAS - HN",
            "HONG KONG - HK",
            "HUNGARY - HU",
            "ICELAND - IS",
            "INDIA - IN",
            "INDONESIA - ID",
            "IRAN, ISLAMIC REPUBLIC OF - IR",
            "IRAQ - IQ",
            "IRELAND - IE",
            "ISLE OF MAN - IM",
            "ISRAEL - IL",
            "ITALY - IT",
            "JAMAICA - JM",
            "JAPAN - JP",
            "JERSEY - JE",
            "JORDAN - JO",
            "KAZAKHSTAN - KZ",
            "KENYA - KE",
            "KIRIBATI - KI",
            "KOREA, DEMOCRATIC PEOPLE\'S REPUBLIC OF - KP",
            "KOREA, REPUBLIC OF - KR",
            "KUWAIT - KW",
            "KYRGYZSTAN - KG",
            "LAO PEOPLE\'S DEMOCRATIC REPUBLIC - LA",
            "LATVIA - LV",
            "LEBANON - LB",
            "LESOTHO - LS",
            "LIBERIA - LR",
            "LIBYAN ARAB JAMAHIRIYA - LY",
            "LIECHTENSTEIN - LI",
            "LITHUANIA - LT",
            "LUXEMBOURG - LU",
            "MACAO - MO",
            "MACEDONIA, THE FORMER YUGOSLAV REPUBLIC OF - MK",
            "MADAGASCAR - MG",
            "MALAWI - MW",
            "MALAYSIA - MY",
            "MALDIVES - MV",
            "MALI - ML",
            "MALTA - MT",
            "MARSHALL ISLANDS - MH",
            "MARTINIQUE - MQ",
            "MAURITANIA - MR",
            "MAURITIUS - MU",
            "MAYOTTE - YT",
            "MEXICO - MX",
            "MICRONESIA, FEDERATED STATES OF - FM",
            "MOLDOVA, REPUBLIC OF - MD",
            "MONACO - MC",
            "MONGOLIA - MN",
            "MONTENEGRO - ME",
            "MONTSERRAT - MS",
            "MOROCCO - MA",
            "MOZAMBIQUE - MZ",
            "MYANMAR - MM",
            "NAMIBIA - NA",
            "NAURU - NR",
            "NEPAL - NP",
            "NETHERLANDS - NL",
            "NEW CALEDONIA - NC",
            "NEW ZEALAND - NZ",
            "NICARAGUA - NI",
            "NIGER - NE",
            "NIGERIA - NG",
            "NIUE - NU",
            "NORFOLK ISLAND - NF",
            "NORTHERN MARIANA ISLANDS - MP",
            "NORWAY - NO",
            "OMAN - OM",
            "PAKISTAN - PK",
            "PALAU - PW",
            "PALESTINIAN TERRITORY, OCCUPIED - PS",
            "PANAMA - PA",
            "PAPUA NEW GUINEA - PG",
            "PARAGUAY - PY",
            "PERU - PE",
            "PHILIPPINES - PH",
            "PITCAIRN - PN",
            "POLAND - PL",
            "PORTUGAL - PT",
            "PUERTO RICO - PR",
            "QATAR - QA",
            "RÉUNION - RE",
            "ROMANIA - RO",
            "RUSSIAN FEDERATION - RU",
            "RWANDA - RW",
            "SAINT BARTHÉLEMY - BL",
            "SAINT HELENA, ASCENSION AND TRISTAN DA CUNHA - SH",
            "SAINT KITTS AND NEVIS - KN",
            "SAINT LUCIA - LC",
            "SAINT MARTIN (FRENCH PART) - MF",
            "SAINT PIERRE AND MIQUELON - PM",
            "SAINT VINCENT AND THE GRENADINES - VC",
            "SAMOA - WS",
            "SAN MARINO - SM",
            "SAO TOME AND PRINCIPE - ST",
            "SAUDI ARABIA - SA",
            "SENEGAL - SN",
            "SERBIA - RS",
            "SEYCHELLES - SC",
            "SIERRA LEONE - SL",
            "SINGAPORE - SG",
            "SINT MAARTEN (DUTCH PART) - SX",
            "SLOVAKIA - SK",
            "SLOVENIA - SI",
            "SOLOMON ISLANDS - SB",
            "SOMALIA - SO",
            "SOUTH AFRICA - ZA",
            "SOUTH GEORGIA AND THE SOUTH SANDWICH ISLANDS - GS",
            "SPAIN - ES",
            "SRI LANKA - LK",
            "SUDAN - SD",
            "SURINAME - SR",
            "SVALBARD AND JAN MAYEN - SJ",
            "SWAZILAND - SZ",
            "SWEDEN - SE",
            "SWITZERLAND - CH",
            "SYRIAN ARAB REPUBLIC - SY",
            "TAIWAN, PROVINCE OF CHINA - TW",
            "TAJIKISTAN - TJ",
            "TANZANIA, UNITED REPUBLIC OF - TZ",
            "THAILAND - TH",
            "TIMOR-LESTE - TL",
            "TOGO - TG",
            "TOKELAU - TK",
            "TONGA - TO",
            "TRINIDAD AND TOBAGO - TT",
            "TUNISIA - TN",
            "TURKEY - TR",
            "TURKMENISTAN - TM",
            "TURKS AND CAICOS ISLANDS - TC",
            "TUVALU - TV",
            "UGANDA - UG",
            "UKRAINE - UA",
            "UNITED ARAB EMIRATES - AE",
            "UNITED KINGDOM - GB",
            "UNITED STATES - US",
            "UNITED STATES MINOR OUTLYING ISLANDS - UM",
            "URUGUAY - UY",
            "UZBEKISTAN - UZ",
            "VANUATU - VU",
            "VENEZUELA, BOLIVARIAN REPUBLIC OF - VE",
            "VIET NAM - VN",
            "VIRGIN ISLANDS, BRITISH - VG",
            "VIRGIN ISLANDS, U.S. - VI",
            "WALLIS AND FUTUNA - WF",
            "WESTERN SAHARA - EH",
            "YEMEN - YE",
            "ZAMBIA - ZM",
            "ZIMBABWE - ZW"});
      this.m_oCountryCodesComboBox.Location = new System.Drawing.Point(140, 133);
      this.m_oCountryCodesComboBox.Name = "m_oCountryCodesComboBox";
      this.m_oCountryCodesComboBox.Size = new System.Drawing.Size(185, 24);
      this.m_oCountryCodesComboBox.Sorted = true;
      this.m_oCountryCodesComboBox.TabIndex = 9;
      this.m_oCountryCodesComboBox.MouseHover += new System.EventHandler(this.m_oCountryCodesComboBox_MouseHover);
      //
      // m_oDepartmentNameTextBox
      //
      this.m_oDepartmentNameTextBox.Location = new System.Drawing.Point(140, 105);
      this.m_oDepartmentNameTextBox.Name = "m_oDepartmentNameTextBox";
      this.m_oDepartmentNameTextBox.Size = new System.Drawing.Size(185, 22);
      this.m_oDepartmentNameTextBox.TabIndex = 4;
      this.m_oDepartmentNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.m_oDepartmentNameTextBox_Validating);
      //
      // m_oDepartmentName
      //
      this.m_oDepartmentName.Location = new System.Drawing.Point(6, 108);
      this.m_oDepartmentName.Name = "m_oDepartmentName";
      this.m_oDepartmentName.Size = new System.Drawing.Size(128, 23);
      this.m_oDepartmentName.TabIndex = 8;
      this.m_oDepartmentName.Text = "Department:";
      this.m_oDepartmentName.TextAlign = System.Drawing.ContentAlignment.TopRight;
      //
      // m_oCompanyNameLabel
      //
      this.m_oCompanyNameLabel.Location = new System.Drawing.Point(6, 80);
      this.m_oCompanyNameLabel.Name = "m_oCompanyNameLabel";
      this.m_oCompanyNameLabel.Size = new System.Drawing.Size(128, 23);
      this.m_oCompanyNameLabel.TabIndex = 5;
      this.m_oCompanyNameLabel.Text = "Company:";
      this.m_oCompanyNameLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
      //
      // m_oMachineNameLabel
      //
      this.m_oMachineNameLabel.Location = new System.Drawing.Point(6, 52);
      this.m_oMachineNameLabel.Name = "m_oMachineNameLabel";
      this.m_oMachineNameLabel.Size = new System.Drawing.Size(128, 23);
      this.m_oMachineNameLabel.TabIndex = 4;
      this.m_oMachineNameLabel.Text = "Machine:";
      this.m_oMachineNameLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
      //
      // m_oCompanyNameTextBox
      //
      this.m_oCompanyNameTextBox.Location = new System.Drawing.Point(140, 77);
      this.m_oCompanyNameTextBox.Name = "m_oCompanyNameTextBox";
      this.m_oCompanyNameTextBox.Size = new System.Drawing.Size(185, 22);
      this.m_oCompanyNameTextBox.TabIndex = 3;
      this.m_oCompanyNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.m_oCompanyNameTextBox_Validating);
      //
      // m_oMachineNameTextBox
      //
      this.m_oMachineNameTextBox.Location = new System.Drawing.Point(140, 49);
      this.m_oMachineNameTextBox.Name = "m_oMachineNameTextBox";
      this.m_oMachineNameTextBox.Size = new System.Drawing.Size(185, 22);
      this.m_oMachineNameTextBox.TabIndex = 2;
      this.m_oMachineNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.m_oMachineNameTextBox_Validating);
      //
      // m_oFriendlyNameTextBox
      //
      this.m_oFriendlyNameTextBox.Location = new System.Drawing.Point(140, 21);
      this.m_oFriendlyNameTextBox.Name = "m_oFriendlyNameTextBox";
      this.m_oFriendlyNameTextBox.Size = new System.Drawing.Size(185, 22);
      this.m_oFriendlyNameTextBox.TabIndex = 1;
      this.m_oFriendlyNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.m_oFriendlyNameTextBox_Validating);
      //
      // m_oFriendlyNameLabel
      //
      this.m_oFriendlyNameLabel.Location = new System.Drawing.Point(6, 24);
      this.m_oFriendlyNameLabel.Name = "m_oFriendlyNameLabel";
      this.m_oFriendlyNameLabel.Size = new System.Drawing.Size(128, 23);
      this.m_oFriendlyNameLabel.TabIndex = 0;
      this.m_oFriendlyNameLabel.Text = "Friendly Name:";
      this.m_oFriendlyNameLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
      //
      // m_oErrorProvider
      //
      this.m_oErrorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
      this.m_oErrorProvider.ContainerControl = this;
      //
      // m_oToolTip
      //
      this.m_oToolTip.AutoPopDelay = 10000;
      this.m_oToolTip.InitialDelay = 500;
      this.m_oToolTip.ReshowDelay = 100;
      this.m_oToolTip.UseAnimation = false;
      this.m_oToolTip.UseFading = false;
      //
      // CreateSelfSignedCertificateDialog
      //
      this.AcceptButton = this.m_oOKButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
      this.CancelButton = this.m_oCancelButton;
      this.ClientSize = new System.Drawing.Size(377, 355);
      this.Controls.Add(this.m_oCertificateInfoGroupBox);
      this.Controls.Add(this.m_oOKButton);
      this.Controls.Add(this.m_oCancelButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CreateSelfSignedCertificateDialog";
      this.ShowInTaskbar = false;
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Create a Self-Signed Certificate";
      this.Load += new System.EventHandler(this.CreateSelfSignedCertificateDialog_Load);
      this.m_oCertificateInfoGroupBox.ResumeLayout(false);
      this.m_oCertificateInfoGroupBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_oErrorProvider)).EndInit();
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Passed to the ErrorProvider and ToolTip constructors, and disposed in Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Button m_oCancelButton;
    private System.Windows.Forms.Button m_oOKButton;
    private System.Windows.Forms.GroupBox m_oCertificateInfoGroupBox;
    private System.Windows.Forms.Label m_oMachineNameLabel;
    private System.Windows.Forms.TextBox m_oCompanyNameTextBox;
    private System.Windows.Forms.TextBox m_oMachineNameTextBox;
    private System.Windows.Forms.TextBox m_oFriendlyNameTextBox;
    private System.Windows.Forms.Label m_oFriendlyNameLabel;
    private System.Windows.Forms.TextBox m_oDepartmentNameTextBox;
    private System.Windows.Forms.Label m_oDepartmentName;
    private System.Windows.Forms.Label m_oCompanyNameLabel;
    /// <summary>
    /// Shared by all four Validating handlers; each one sets or clears the message for its own
    /// control.
    /// </summary>
    private System.Windows.Forms.ErrorProvider m_oErrorProvider;
    private System.Windows.Forms.Label m_oCountryCodesLabel;
    /// <summary>
    /// DropDownList style stops free typing, so SelectedItem is one of the listed "NAME - CODE"
    /// strings that GetCountryCode splits.
    /// </summary>
    private System.Windows.Forms.ComboBox m_oCountryCodesComboBox;
    private System.Windows.Forms.ToolTip m_oToolTip;
    #endregion
  }
}
