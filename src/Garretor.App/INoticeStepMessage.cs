namespace Garretor.App
{
    /// <summary>
    /// EndStep finds its step by the exact name given to BeginStep.
    /// </summary>
    public interface INoticeStepMessage
    {
        /// <summary>
        /// 开始一个用于通知进度的步骤
        /// </summary>
        /// <param name="stepName">步骤名称</param>
        void BeginStep(string stepName);

        /// <summary>
        /// 结束一个用于通知进度的步骤
        /// </summary>
        /// <param name="stepName">步骤名称</param>
        void EndStep(string stepName);
    }
}
