/*
 * Tests ProtectAppConfig and ConstantBase against a throwaway config file. The constructor writes
 * the file to the temp folder before each test, and Dispose deletes it after. The file holds two
 * connection strings, FBMSConnection and Other, plus an appSettings entry VerifyURL, so a test can
 * check which entries a call changes and which it leaves alone.
 */
using System;
using System.Configuration;
using System.IO;
using Xunit;

namespace BrideDex.Utility.Tests
{
    public class ConfigTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance gives each test its own file, so no test sees another's edits.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config");

        public ConfigTests()
        {
            File.WriteAllText(this.path,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n" +
                "  <connectionStrings>\n" +
                "    <add name=\"FBMSConnection\" connectionString=\"Server=old\" />\n" +
                "    <add name=\"Other\" connectionString=\"Server=other\" />\n" +
                "  </connectionStrings>\n" +
                "  <appSettings>\n    <add key=\"VerifyURL\" value=\"http://old/\" />\n  </appSettings>\n" +
                "</configuration>\n");
        }

        public void Dispose()
        {
            File.Delete(this.path);
        }

        [Fact]
        public void AppDataTypeIsTheConfiguredDataType()
        {
            Assert.Equal(ComDbName.MySQL, ConstantBase.APP_DATA_TYPE);
        }

        [Fact]
        public void OpenConfigFileGivesATypedSectionOrNullForTheWrongType()
        {
            ConnectionStringsSection section = ProtectAppConfig.OpenConfigFile<ConnectionStringsSection>(this.path, "connectionStrings");
            Assert.Equal("Server=other", section.ConnectionStrings["Other"].ConnectionString);
            // Asking for the connectionStrings section as an AppSettingsSection gives null, not an
            // exception.
            Assert.Null(ProtectAppConfig.OpenConfigFile<AppSettingsSection>(this.path, "connectionStrings"));
        }

        [Fact]
        public void UpdateConnectionStringChangesFBMSConnectionOrVerifyURLOnly()
        {
            Assert.True(ProtectAppConfig.UpdateConnectionString(this.path, "connectionStrings", "Server=new"));
            Assert.True(ProtectAppConfig.UpdateConnectionString(this.path, "appSettings", "http://new/"));
            // Per these asserts, only connectionStrings and appSettings are handled. The first
            // changes FBMSConnection and leaves Other as it was, the second changes VerifyURL, and
            // any other section name returns false.
            Assert.False(ProtectAppConfig.UpdateConnectionString(this.path, "system.data", "x"));
            ConnectionStringsSection connections = ProtectAppConfig.OpenConfigFile<ConnectionStringsSection>(this.path, "connectionStrings");
            Assert.Equal("Server=new", connections.ConnectionStrings["FBMSConnection"].ConnectionString);
            Assert.Equal("Server=other", connections.ConnectionStrings["Other"].ConnectionString);
            AppSettingsSection settings = ProtectAppConfig.OpenConfigFile<AppSettingsSection>(this.path, "appSettings");
            Assert.Equal("http://new/", settings.Settings["VerifyURL"].Value);
        }

        [Fact]
        public void UnprotectingUnprotectedSectionsSavesNothing()
        {
            byte[] before = File.ReadAllBytes(this.path);
            ProtectAppConfig.UnProtectConfigFiles(this.path, "RsaProtectedConfigurationProvider", "All");
            // The byte-for-byte comparison shows the file is not rewritten when no section is
            // protected.
            Assert.Equal(before, File.ReadAllBytes(this.path));
        }
    }
}
