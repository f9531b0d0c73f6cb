using LiteDB;

namespace ZenveRel.Model.Spec
{
    /// <summary>
    /// Buzzer and lighting are int? defaulting to 2, and vibration is a bool here. TD186 keeps
    /// vibration as int?, so code shared across models has to handle both types.
    /// </summary>
    public class TD157_FunctionSetting
    {
        /// <summary>
        /// 发射机设备ID
        /// </summary>
        public string KeyboardID { get; set; }

        /// <summary>
        /// Has no initializer, so it starts at 0.
        /// </summary>
        public int Extension_AlarmDuration { get; set; }

        //报警（响铃1,静音0）
        /// <summary>
        ///默认情况下
        ///TD157有个Buzzer
        ///TD186有2个人，分别查
        /// </summary>
        public int? Extension_Buzzer { get; set; } = 2;
        //报警震动
        public bool Extension_Vibration { get; set; } = true;
        public bool Host_Vibration { get; set; } = true;
        public bool Host_Buzzer { get; set; } = true;
        //自动 1 or 2 or 3    
        //on 1   off 0
        public int? Extension_Lighting { get; set; } = 2;

        //呼叫时间限制
        public int Extension_ResponseTime { get; set; } = 60;
        //外部报警和电击报警
        public bool Extension_AlarmOverBorder { get; set; } = true;

    }
}
