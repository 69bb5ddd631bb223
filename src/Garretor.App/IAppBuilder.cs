using Microsoft.Extensions.Configuration;
using System;
using System.Threading.Tasks;

namespace Garretor.App
{
    /// <summary>
    /// A call with args and a string workingPath binds to the two-parameter Config, since the
    /// others would need a default argument substituted.
    /// </summary>
    public interface IAppBuilder
    {
        /// <summary>
        /// 根据程序执行参数，执行程序的初始化配置
        /// <para>加载配置文件，添加环境变量</para>
        /// </summary>
        /// <param name="args"></param>
        /// <param name="workingPath">工作目录</param>
        void Config(string[] args, string? workingPath = null);

        /// <summary>
        /// 根据程序执行参数，执行程序的初始化配置
        /// <para>加载配置文件，添加环境变量</para>
        /// </summary>
        /// <param name="args"></param>
        /// <param name="buildConfig">可以自行设置配置文件的加载</param>
        /// <param name="workingPath">工作目录</param>
        [Obsolete]
        void Config(string[] args, Action<IConfigurationBuilder>? buildConfig = null, string? workingPath = null);

        /// <summary>
        /// 根据程序执行参数，执行程序的初始化配置
        /// <para>加载配置文件，添加环境变量</para>
        /// </summary>
        /// <param name="args">程序执行参数</param>
        /// <param name="workingPath">工作目录</param>
        /// <param name="buildConfig">可以自行设置配置文件的加载</param>
        
        void Config(string[] args, string? workingPath = null, Action<IConfigurationBuilder>? buildConfig = null);

        /// <summary>
        /// 根据程序执行参数，执行程序的初始化配置
        /// <para>加载配置文件，添加环境变量</para>
        /// </summary>
        /// <param name="args"></param>
        /// <param name="workingPath">工作目录</param>
        Task ConfigAsync(string[] args, string? workingPath = null);

        /// <summary>
        /// 设置步骤信息传递事件
        /// </summary>
        event EventHandler<StepInfoEventArgs> StepMessage;
    }
}
