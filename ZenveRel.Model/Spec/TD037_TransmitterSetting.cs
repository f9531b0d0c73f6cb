using LiteDB;
using System;

namespace ZenveRel.Model.Spec
{
    /// <summary>
    /// Transmitter settings for TD037. Unlike in TD037_FunctionSetting, IsOpen1 and IsOpen2 are
    /// plain ints here, so whatever int is assigned is kept as it is.
    /// </summary>
    public class TD037_TransmitterSetting
    {
        /// <summary>
        /// 发射机设备ID
        /// </summary>
        public string KeyboardID { get; set; }
        //发射机设备名称
        public string? Extension_Name { get; set; }
        public string? EquipmentName { get; set; }
        /// <summary>
        /// 设置日期
        /// 随机时间
        /// </summary>
        public DateTime SetDate { get; set; }

        //TD037与其他机型不同
        //其他机型只能在命令中描述为1到3
        //TD037处理键， 3号开启时间设置1.开启 0. 不 flg1
        //4 星期设置
        //5,6小时7,8min
        //开启归电话号码  按键1或2的记录
        public int IsOpen1 { get; set; }
        //4 星期设置
        //5,6小时7,8min
        public int Hour1 { get; set; }
        public int Minute1 { get; set; }
        //开启归电话号码  按键1或2的记录
        public string? CallNumber1 { get; set; }

        //TD037
        public int IsOpen2 { get; set; }
        //软件处理5,6小时7,8min
        public int Hour2 { get; set; }
        public int Minute2 { get; set; }
        //开启归电话号码  按键1或2的记录
        public string? CallNumber2 { get; set; }

        //TD037
        public int Language { get; set; } = 0;//0英语

        public int Extension_Sound { get; set; } = 1;
        /// <summary>
        /// Starts as "0000" unless assigned, and is held as a plain string.
        /// </summary>
        public string passwordStr {  get; set; } = "0000";
    }
}
