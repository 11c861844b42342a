using System.Data.SqlClient;
using Mirilix.Studio.Administration.Models;
using Xunit;

namespace Mirilix.Tests.StudioAdministration
{
    /// <summary>The administration program's models that run without SQL Server or IIS: the connection string
    /// it builds from the settings page.</summary>
    public class AdministrationModelTests
    {
        [Fact]
        public void ConnectionStringFollowsTheChosenAuthentication()
        {
            var model = new ConnectionStringModel { Server = "localhost", User = "sa", Password = "pw", UseSQLAuthentication = true };
            var sql = new SqlConnectionStringBuilder(model.GetConnectionString());
            Assert.Equal("localhost", sql.DataSource);
            Assert.False(sql.IntegratedSecurity);
            Assert.Equal("sa", sql.UserID);
            Assert.Equal("pw", sql.Password);

            // Windows authentication wins when both are set, and then no credentials go in.
            model.UseWindowsAuthentication = true;
            sql = new SqlConnectionStringBuilder(model.GetConnectionStringToDB("Studio"));
            Assert.True(sql.IntegratedSecurity);
            Assert.Equal("", sql.UserID);
            Assert.Equal("Studio", sql.InitialCatalog);

            // No server set: an empty data source, not an error.
            Assert.Equal("", new SqlConnectionStringBuilder(new ConnectionStringModel().GetConnectionString()).DataSource);
        }
    }
}
