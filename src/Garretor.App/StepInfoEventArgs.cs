/*
 * Carries one progress step's name and times; the same instance is raised at start and again at
 * end, with EndTime set only at the end.
 */
using System;

namespace Garretor.App
{
    public class StepInfoEventArgs : EventArgs
    {

        /// <summary>
        /// EndTime keeps its default value until it is set, so a new instance reports IsStart as
        /// true.
        /// </summary>
        public StepInfoEventArgs(string stepName, DateTime beginTime)
        {
            StepName = stepName;
            BeginTime = beginTime;
        }

        /// <summary>
        /// 步骤名称
        /// </summary>
        public string StepName { get; set; }


        /// <summary>
        /// 是否为开始步骤
        /// </summary>
        public bool IsStart => EndTime == default(DateTime);

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
    }
}
