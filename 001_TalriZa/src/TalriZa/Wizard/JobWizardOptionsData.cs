using TalriZa.Home;

namespace TalriZa.Wizard
{
    /// <summary>
    /// 设置选项页面数据类
    /// </summary>
    public class JobWizardOptionsData
    {
        /// <summary>
        /// 保存原始备份任务对象 
        /// </summary>
        public UIJobData OriginalJobData { set; get; }
    }
}
