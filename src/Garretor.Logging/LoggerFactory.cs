/*
 * Gives the whole process one logger factory backed by NLog, set up from a config file on first
 * use.
 */
using Microsoft.Extensions.Logging;
using NLog;
using NLog.Extensions.Logging;
using System.IO;

namespace Garretor.Logging
{
    public static class LoggerFactory
    {
        /// <summary>
        /// The static constructor runs at most once, on first access to the class, so the file is
        /// loaded only once.
        /// </summary>
        static LoggerFactory()
        {
            LogManager.Setup().LoadConfigurationFromFile(Path.Combine(Directory.GetCurrentDirectory(), "NLog.config"));
        }

        /// <summary>
        /// 进程内共用的日志工厂，日志经由NLog输出，按首次使用时工作目录下的NLog.config配置
        /// </summary>
        public static ILoggerFactory Instance { get; } = new NLogLoggerFactory();
    }
}
