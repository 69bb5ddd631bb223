/*
 * The change applies only to the running process, not to user or machine settings.
 */
using System.IO;

namespace System
{
    internal static class EnvironmentHelper
    {
        /// <summary>
        /// 将目录添加到当前进程的PATH环境变量，使放在其中的原生库能被找到
        /// </summary>
        /// <param name="path">要添加的目录</param>
        public static void SetEnvironmentVariableInProcess(string path)
        {
            var value = Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process);
            // The directory goes first, so it is searched before existing entries. Calling this
            // again adds it again.
            Environment.SetEnvironmentVariable("PATH", path + Path.PathSeparator + value, EnvironmentVariableTarget.Process);
        }
    }
}
