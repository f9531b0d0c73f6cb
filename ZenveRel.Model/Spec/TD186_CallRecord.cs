using System;

namespace ZenveRel.Model.Spec
{
    /// <summary>
    /// Values 0 to 3 match the other two models' enums, but this is a separate type.
    /// </summary>
    public enum TD186_CallStatus
    {
        Normal = 0,
        Call = 1,
        GroupCall = 2,
        CancelCall = 3
    }

    public class TD186_CallRecord
    {

        /// <summary>
        /// 接收机ID号
        /// </summary>
        public string ExtensionID { get; set; }
        /// <summary>
        /// 系统ID号
        /// </summary>
        public string SystemID { get; set; }

        /// <summary>
        /// 几号键
        /// </summary>
        public string CallType { get; set; }

        /// <summary>
        /// 点击记录的时间
        /// </summary>
        public DateTime CallTime { get; set; }
    }

    /// <summary>
    /// Filter for TD186 call records. An unset CallTime_S or CallTime_E is DateTime.MinValue.
    /// </summary>
    public class TD186CallRecordSearchModel
    {

        /// <summary>
        /// 接收机ID号
        /// </summary>
        public string? ExtensionID { get; set; }
        /// <summary>
        /// 系统ID号
        /// </summary>
        public string? SystemID { get; set; }

        /// <summary>
        /// 几号键
        /// </summary>
        public string CallType { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public DateTime CallTime_S { get; set; }

        public DateTime CallTime_E { get; set; }
    }
}
