/*
 * Holds server and credential settings and turns them into SQL Server connection strings.
 * GetConnectionStringToDB builds on GetConnectionString and only adds the database name, so both
 * use the same server and login choice.
 */
using System.Data.SqlClient;

namespace Mirilix.Studio.Administration.Models
{
  public class ConnectionStringModel
  {
    public string Server { get; set; }
    public string User { get; set; }
    public string Password { get; set; }
    public string ServiceAccountName { get; set; }
    public string ServiceAccountPassword { get; set; }
    public bool UseWindowsAuthentication { get; set; }
    public bool UseSQLAuthentication { get; set; }

    public string GetConnectionString()
    {
      SqlConnectionStringBuilder lConnBuilder = new SqlConnectionStringBuilder();
      lConnBuilder.DataSource = Server ?? string.Empty;

      // Windows authentication wins when both flags are set; when neither is set, the string
      // carries only the data source.
      if (UseWindowsAuthentication)
      {
        lConnBuilder.IntegratedSecurity = true;
      }
      else if (UseSQLAuthentication)
      {
        lConnBuilder.IntegratedSecurity = false;
        lConnBuilder.UserID = User ?? string.Empty;
        lConnBuilder.Password = Password ?? string.Empty;
      }


      return lConnBuilder.ToString();
    }

    public string GetConnectionStringToDB(string databaseName)
    {
      // Parsing the base string back into a builder keeps its authentication keys while the
      // catalog is added.
      SqlConnectionStringBuilder lConnBuilder = new SqlConnectionStringBuilder(GetConnectionString());
      lConnBuilder.InitialCatalog = databaseName;
      return lConnBuilder.ToString();
    }
  }
}
