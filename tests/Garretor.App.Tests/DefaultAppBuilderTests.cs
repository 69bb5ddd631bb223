/*
 * Tests DefaultAppBuilder against a fresh temporary folder that holds a minimal appsettings.json
 * and NLog.config. xUnit creates a new instance for each test, so the constructor writes the files
 * and Dispose undoes the directory change and deletes the folder. The tests cover folder
 * switching, both Config overloads, ConfigAsync, step events, missing-file errors and NLog output.
 */
using Microsoft.Extensions.Configuration;
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Garretor.App.Tests
{
    public class DefaultAppBuilderTests : IDisposable
    {
        /// <summary>
        /// A random name under the temp path keeps test runs from sharing files. FullName is the
        /// form compared with the working directory.
        /// </summary>
        private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        /// <summary>
        /// Config changes the process working directory, so the original is saved here for Dispose
        /// to restore.
        /// </summary>
        private readonly string _startFolder = Directory.GetCurrentDirectory();
        private readonly DefaultAppBuilder _builder = new DefaultAppBuilder();

        public DefaultAppBuilderTests()
        {
            File.WriteAllText(Path.Combine(_folder, "appsettings.json"), "{\"Name\":\"json\"}");
            File.WriteAllText(Path.Combine(_folder, "NLog.config"), "<nlog />");
        }

        /// <summary>
        /// The directory is restored first because Windows refuses to delete the folder a process
        /// is currently in.
        /// </summary>
        public void Dispose()
        {
            Directory.SetCurrentDirectory(_startFolder);
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Extra source passed as the callback, showing that the caller's values are merged with
        /// appsettings.json.
        /// </summary>
        private static void AddMemory(IConfigurationBuilder builder)
        {
            builder.AddInMemoryCollection(new Dictionary<string, string?> { ["Memory"] = "memory" });
        }

        [Fact]
        public void Config_SwitchesFolderLoadsAppSettingsAndAddsNativeFolderToPath()
        {
            _builder.Config(new string[0], _folder);

            Assert.Equal(_folder, Directory.GetCurrentDirectory());
            Assert.Equal("json", _builder.GetConfiguration()["Name"]);
            var native = Path.Combine(AppContext.BaseDirectory, "runtimes", "win-x64", "native");
            Assert.Contains(native, Environment.GetEnvironmentVariable("PATH")!.Split(Path.PathSeparator));
        }

        [Fact]
        public void Config_RunsCallersBuildConfigInBothOverloads()
        {
            _builder.Config(new string[0], _folder, AddMemory);
            var obsolete = new DefaultAppBuilder();
            // This overload takes the callback before the folder and must give the same merged
            // result.
            obsolete.Config(new string[0], AddMemory, _folder);

            foreach (var builder in new[] { _builder, obsolete })
            {
                Assert.Equal("json", builder.GetConfiguration()["Name"]);
                Assert.Equal("memory", builder.GetConfiguration()["Memory"]);
            }
        }

        [Fact]
        public async Task ConfigAsync_LoadsAppSettings()
        {
            await _builder.ConfigAsync(new string[0], _folder);

            Assert.Equal("json", _builder.GetConfiguration()["Name"]);
        }

        [Fact]
        public void StepMessage_ReportsEachStepStartAndEnd()
        {
            var steps = new List<string>();
            _builder.StepMessage += (sender, step) => steps.Add(step.StepName + (step.IsStart ? ":开始" : ":结束"));

            _builder.Config(new string[0], _folder);
            _builder.BeginStep("自定义");
            _builder.EndStep("自定义");

            // Config reports its two built-in steps in order, each start before its end.
            Assert.Equal(new[] { "基础配置:开始", "基础配置:结束", "添加环境变量:开始", "添加环境变量:结束", "自定义:开始", "自定义:结束" }, steps);
            // The name stays taken after EndStep, so reusing it throws.
            var ex = Assert.Throws<Exception>(() => _builder.BeginStep("自定义"));
            Assert.Equal("存在相同的步骤名称:自定义", ex.Message);
        }

        [Fact]
        public void Config_ThrowsWithoutAppSettingsOrNLogConfig()
        {
            File.Delete(Path.Combine(_folder, "NLog.config"));
            // NLog.config is checked while appsettings.json still exists. StartsWith allows extra
            // text after the message.
            var ex = Assert.Throws<Exception>(() => _builder.Config(new string[0], _folder));
            Assert.StartsWith("缺少NLog.config文件,初始化失败", ex.Message);

            File.Delete(Path.Combine(_folder, "appsettings.json"));
            ex = Assert.Throws<Exception>(() => new DefaultAppBuilder().Config(new string[0], _folder));
            Assert.Equal("缺少appsettings.json文件,初始化失败", ex.Message);
        }

        [Fact]
        public void Config_LogsStepsAndErrorsThroughNLog()
        {
            // Touching Instance runs the file-based setup now, so it cannot later replace the
            // in-memory configuration below.
            _ = Logging.LoggerFactory.Instance;
            var memory = new MemoryTarget { Layout = "${level}|${message}" };
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(memory);
            LogManager.Configuration = config;

            _builder.Config(new string[0], _folder);
            File.Delete(Path.Combine(_folder, "appsettings.json"));
            Assert.Throws<Exception>(() => new DefaultAppBuilder().Config(new string[0], _folder));

            Assert.Contains("Info|基础配置:开始", memory.Logs);
            Assert.Contains("Info|添加环境变量:结束", memory.Logs);
            // The failure is logged at Fatal level with the message Config, after all step
            // entries.
            Assert.Equal("Fatal|Config", memory.Logs.Last());
        }
    }
}
