/*
 * Builds the app configuration from appsettings.json in the working directory, then registers a
 * native runtime folder through an environment helper, reporting each phase as a named progress
 * step. BeginStep stores a step record by name and raises StepMessage; EndStep stamps that same
 * record's end time and raises it again. Config must finish before Configuration or
 * GetConfiguration is read. Step names are kept for the builder's lifetime, so a second Config
 * call on one instance throws when it begins the same step again.
 */
using Garretor.Logging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;

namespace Garretor.App
{
    public class DefaultAppBuilder : IAppBuilder, INoticeStepMessage
    {
        public DefaultAppBuilder()
        {
            // The logger is created lazily, so LoggerFactory.Instance is first touched on the
            // first log call rather than at construction.
            _logger = new Lazy<ILogger>(() => LoggerFactory.Instance.CreateLogger<DefaultAppBuilder>());
        }

        private readonly Lazy<ILogger> _logger;
        private readonly ConcurrentDictionary<string, StepInfoEventArgs> _steps = new ConcurrentDictionary<string, StepInfoEventArgs>();

        internal IConfiguration Configuration { get; set; }

        public void Config(string[] args, string? workingPath = null)
        {
            // The string-typed second argument rules out the obsolete overload, so this call binds
            // to the (args, workingPath, buildConfig) overload.
            Config(args, workingPath, null);
        }


        [Obsolete]
        public void Config(string[] args, Action<IConfigurationBuilder>? buildConfig = null, string? workingPath = null)
        {
            try
            {
                ConfigBase(args, buildConfig, workingPath);
                ConfigEnvironment(args);
            }
            catch (Exception ex)
            {
                _logger.Value.LogCritical(ex, nameof(Config));
                throw ex;
            }
        }

        public void Config(string[] args, string? workingPath = null, Action<IConfigurationBuilder>? buildConfig = null)
        {
            try
            {
                ConfigBase(args, buildConfig, workingPath);
                ConfigEnvironment(args);
            }
            catch (Exception ex)
            {
                _logger.Value.LogCritical(ex, nameof(Config));
                throw ex;
            }
        }

        public async Task ConfigAsync(string[] args, string? workingPath = null)
        {
            // Runs the synchronous Config on the thread pool; its exceptions surface when the
            // returned task is awaited.
            await Task.Run(() => Config(args, workingPath)).ConfigureAwait(false);
        }

        private void ConfigBase(string[] args, Action<IConfigurationBuilder>? buildConfig, string? workingPath = null)
        {
            if (!string.IsNullOrEmpty(workingPath))
            {
                // This changes the process-wide current directory, and every file lookup below
                // depends on it.
                Directory.SetCurrentDirectory(workingPath);
            }
            BeginStep("基础配置");
            var jsonPath = Path.Combine(Directory.GetCurrentDirectory(), "appsettings.json");
            // Both appsettings.json and NLog.config must exist in the current directory; a missing
            // file throws before Configuration is assigned.
            if (!File.Exists(jsonPath))
            {
                throw new Exception("缺少appsettings.json文件,初始化失败");
            }

            var nlogPath = Path.Combine(Directory.GetCurrentDirectory(), "NLog.config");
            if (!File.Exists(nlogPath))
            {
                throw new Exception("缺少NLog.config文件,初始化失败,你可以引入Kintai.Logging.NLog.Config包以快速使用默认配置");
            }

            IConfigurationBuilder configBuilder = new ConfigurationBuilder()
                .SetBasePath(Directory.GetCurrentDirectory())
                .AddJsonFile(jsonPath, optional: true, reloadOnChange: true);
            // The callback runs after the JSON source is added, so any sources it adds come later
            // and override matching keys from appsettings.json.
            buildConfig?.Invoke(configBuilder);
            Configuration = configBuilder.Build();
            EndStep("基础配置");
        }

        private void ConfigEnvironment(string[] args)
        {
            // In a 64-bit process this gives BaseDirectory/runtimes/win-x64/native; otherwise it
            // uses win-x86.
            var envPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                             "runtimes", Environment.Is64BitProcess ? "win-x64" : "win-x86", "native");

            BeginStep("添加环境变量");
            _logger.Value.LogInformation("环境变量:" + envPath);
            System.EnvironmentHelper.SetEnvironmentVariableInProcess(envPath);
            EndStep("添加环境变量");
        }

        public event EventHandler<StepInfoEventArgs>? StepMessage;

        public void BeginStep(string stepName)
        {
            _logger.Value.LogInformation(stepName + ":开始");
            var step = new StepInfoEventArgs(stepName, DateTime.Now);
            if (!_steps.TryAdd(stepName, step))
                throw new Exception("存在相同的步骤名称:" + stepName);
            StepMessage?.Invoke(this, step);
        }

        public void EndStep(string stepName)
        {
            _logger.Value.LogInformation(stepName + ":结束");
            // An unknown step name is only logged, and no event is raised.
            if (_steps.TryGetValue(stepName, out var step))
            {
                // Setting EndTime turns IsStart false on the same object that listeners received
                // when the step began.
                step.EndTime = DateTime.Now;
                StepMessage?.Invoke(this, step);
            }
        }
    }
}
