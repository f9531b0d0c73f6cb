/*
 * TD157 radio settings whose defaults come from initializers, such as TOT 4, squelch level 5 and
 * the low-battery reminder on.
 */
using LiteDB;

namespace ZenveRel.Model.Spec
{
    public class TD157_Settings
    {
        //语音提示
        public int VoicePrompts { get; set; }

        //TOT
        public int TOT { get; set; } = 4;

        //超时警报
        public int TimeoutAlert { get; set; } = 5;
        //静噪等级
        public int SquelchLevel { get; set; } = 5;

        //低电量提醒
        public bool IsLowBattery { get; set; } = true;

        //软解密 TD XXX->Device
        public bool IsScrambEnable { get; set; }

        //声控开关
        public bool IsVox { get; set; }

        /// <summary>
        /// The VOX threshold and delay start at 5 and 2; no range check is made here.
        /// </summary>
        public int Threshold2_Vox { get; set; } = 5;

        public int DelayTime2_Vox { get; set; } = 2;

        /// <summary>
        /// Key_FP1 and Key_FP2 default to 1 and 5.
        /// </summary>
        public int Key_FP1 { get; set; } = 1;

        public int Key_FP2 { get; set; } = 5;
    }
}
