/*
 * Shared string constants: setting and session keys, status words, the password key names, one
 * system-ID key per model code, and the single model code this build is released for.
 */
namespace ZenveRel.Model
{
    public class AppConst
    {
        public const string IsConnected = "IsConnected";
        public const string Spec = "Spec";
        public const string Com = "Com";
        public const string RecentDevice = "UserRecentDevice";
        public const string ReturnUrl = "ReturnUrl";
        public const string Success = "Success";
        public const string Fail = "Fail";
        public const string Progress = "Progress";
        public const string Analyzing = "Analyzing";
        /// <summary>
        /// These three names equal the field names of Password, so each key and its matching field
        /// read the same.
        /// </summary>
        public const string Pwd_FreqRead = "Pwd_FreqRead";
        public const string Pwd_FreqWrite = "Pwd_FreqWrite";
        public const string Pwd_PowerOn = "Pwd_PowerOn";

        /// <summary>
        /// One system-ID key for each of the three model codes listed for ReleaseModel.
        /// </summary>
        public const string TD157_SystemId = "TD157_SystemId";
        public const string TD186_SystemId = "TD186_SystemId";
        public const string TD037_SystemId = "TD037_SystemId";

        /// <summary>
        /// 现阶段属于发布
        /// 一个发布应该只有一个型号
        /// TD157
        /// TD186
        /// TD037
        /// </summary>
        public const string ReleaseModel = "TD186";
        public const string ToolBar_AboutDlgStr = "";
    }
}
