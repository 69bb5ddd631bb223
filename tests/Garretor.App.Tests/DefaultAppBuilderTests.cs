using System;
using System.IO;
using Xunit;

namespace Garretor.App.Tests
{
    public class DefaultAppBuilderTests : IDisposable
    {
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        private readonly string _startFolder = Directory.GetCurrentDirectory();

        public DefaultAppBuilderTests()
        {
            File.WriteAllText(Path.Combine(_folder, "appsettings.json"), "{\"Name\":\"json\"}");
            File.WriteAllText(Path.Combine(_folder, "NLog.config"), "<nlog />");
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(_startFolder);
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void Config_LoadsAppSettingsOfWorkingFolder()
        {
            var builder = new DefaultAppBuilder();

            builder.Config(new string[0], _folder);

            Assert.Equal("json", builder.GetConfiguration()["Name"]);
        }
    }
}
