using System;

namespace ZenveRel.Model.Spec
{
    /// <summary>
    /// Values are fixed at 0 to 3. These are separate enums from TD157_CallStatus and
    /// TD186_CallStatus, so a value added here is not seen there.
    /// </summary>
    public enum TD037_CallStatus
    {
        Normal = 0,
        Call = 1,
        GroupCall = 2,
        CancelCall = 3
    }

    public class TD037_CallRecord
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
        /// 电话号码
        /// </summary>
        public string CallType { get; set; }
        //是否为组播呼叫
        public string GroupID { get; set; }
        /// <summary>
        /// Nullable, unlike the other string members of this record.
        /// </summary>
        public string? ExtensionIDList { get; set; }

        /// <summary>
        /// 点击记录的时间
        /// </summary>
        public DateTime CallTime { get; set; }
    }

    /// <summary>
    /// Filter for TD037 call records. CallTime_S and CallTime_E are not nullable, so an unset bound
    /// is DateTime.MinValue.
    /// </summary>
    public class TD037CallRecordSearchModel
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
        /// 电话号码
        /// </summary>
        public string CallType { get; set; }

        public DateTime CallTime_S { get; set; }

        public DateTime CallTime_E { get; set; }
    }
}
