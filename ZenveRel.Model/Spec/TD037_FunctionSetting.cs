/*
 * Receiver function settings for a TD037, kept as one LiteDB document. Each on/off flag is a pair:
 * a public bool marked BsonIgnore, and a private int that BsonField gives a stored name such as
 * Monday1Int. The document therefore holds 1 or 0 while code works with bools. Four timing slots,
 * numbered 1, 2, 8 and 9, repeat one shape: an hour, a minute, seven weekday flags, an IsOpen flag
 * and a nullable DateTime. Defaults come only from property initializers, and nothing here checks
 * ranges.
 */
using LiteDB;
using System;

namespace ZenveRel.Model.Spec
{
    public class TD037_FunctionSetting
    {
        /// <summary>
        /// 发射机设备ID
        /// </summary>
        public string KeyboardID { get; set; }
        /// <summary> 
        /// 系统ID号
        /// </summary>
        public string? ExtensionID { get; set; } = "1";

        //发射机设备名称
        public string? Extension_Name { get; set; }

        //背光
        [BsonField("ExtensionLightingInt")]
        private int extensionLightingRaw;
        /// <summary>
        /// Only a stored 1 reads as true; any other value, such as 2, reads false, and assigning
        /// writes back 1 or 0.
        /// </summary>
        [BsonIgnore]
        public bool Extension_Lighting { get => extensionLightingRaw == 1; set => extensionLightingRaw = value ? 1 : 0; }

        /// <summary>
        /// 响应时间
        /// </summary>
        public int Extension_ResponseTime { get; set; } = 60;

        /// <summary>
        /// 声音模式
        /// </summary>
        public int Extension_Sound { get; set; } = 1;
        /// <summary>
        /// 门铃模式
        /// </summary>
        public int Extension_Bell { get; set; } = 1;

        /// <summary>
        /// 震动
        /// 自动 1 or 2 or 3    
        /// on 1  off 0
        /// </summary>
        public int Extension_Vibration { get; set; }

        //功能。它是旧的功能名称
        //目前使用。它是定制的名称
        //Physical_key
        public int Key_Call { get; set; }

        /// <summary>
        /// Key_Cancel through Key_Lousy, like Key_Call, are plain ints with no initializer and no
        /// range check, so each starts at 0.
        /// </summary>
        public int Key_Cancel { get; set; }

        public int Key_Pay { get; set; }

        public int Key_Waiter { get; set; }

        public int Key_Order { get; set; }

        public int Key_Water { get; set; }

        public int Key_Help { get; set; }

        public int Key_Cleaner { get; set; }

        public int Key_Emergent { get; set; }

        public int Key_Perfect { get; set; }

        public int Key_Good { get; set; }

        public int Key_Average { get; set; }

        public int Key_Lousy { get; set; }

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
        public int Hour1 { get; set; }
        /// <summary>
        /// Hour1 and Minute1 are kept as separate, unchecked ints; an hour of 25 would be stored
        /// exactly as given.
        /// </summary>
        public int Minute1 { get; set; }

        //软件处理
        //4 星期设置
        [BsonIgnore]
        public bool Monday1 { get => monday1Raw == 1; set => monday1Raw = value ? 1 : 0; }
        /// <summary>
        /// Each weekday getter and setter follows the same 1/0 rule as Extension_Lighting and uses
        /// the matching raw field declared below.
        /// </summary>
        [BsonIgnore]
        public bool Tuesday1 { get => tuesday1Raw == 1; set => tuesday1Raw = value ? 1 : 0; }
        [BsonIgnore]
        public bool Wednesday1 { get => wednesday1Raw == 1; set => wednesday1Raw = value ? 1 : 0; }
        [BsonIgnore]
        public bool Thursday1 { get => thursday1Raw == 1; set => thursday1Raw = value ? 1 : 0; }
        [BsonIgnore]
        public bool Friday1 { get => friday1Raw == 1; set => friday1Raw = value ? 1 : 0; }
        [BsonIgnore]
        public bool Saturday1 { get => saturday1Raw == 1; set => saturday1Raw = value ? 1 : 0; }
        [BsonIgnore]
        public bool Sunday1 { get => sunday1Raw == 1; set => sunday1Raw = value ? 1 : 0; }

        /// <summary>
        /// Renaming a BsonField string changes the stored key, so documents written under the old
        /// name would no longer fill this field.
        /// </summary>
        [BsonField("Monday1Int")]
        private int monday1Raw;

        [BsonField("Tuesday1Int")]
        private int tuesday1Raw;

        [BsonField("Wednesday1Int")]
        private int wednesday1Raw;

        [BsonField("Thursday1Int")]
        private int thursday1Raw;

        [BsonField("Friday1Int")]
        private int friday1Raw;

        [BsonField("Saturday1Int")]
        private int saturday1Raw;

        [BsonField("Sunday1Int")]
        private int sunday1Raw;

        /// <summary>
        /// isOpen1Raw is the on/off flag for timing slot 1; a fresh instance holds 0 here, so
        /// IsOpen1 starts false.
        /// </summary>
        [BsonField("IsOpen1Int")]
        private int isOpen1Raw;

        /// <summary>
        /// Setting IsOpen1 to true writes 1 into isOpen1Raw and reading then gives true; a stored 3
        /// would read as false.
        /// </summary>
        [BsonIgnore]
        public bool IsOpen1 { get => isOpen1Raw == 1; set => isOpen1Raw = value ? 1 : 0; }


        //软件所需
        ///<summary>
        ///时间设置1
        ///</summary>
        public DateTime? Extension_Timing1 { get; set; }

        //TD037
        public int Hour2 { get; set; }
        /// <summary>
        /// Slot 2 mirrors slot 1 field for field, so keeping the slots alike means changing each of
        /// them together.
        /// </summary>
        public int Minute2 { get; set; }

        /// <summary>
        /// Slot 2 weekday flags: as in slot 1, each one maps to a single raw int declared after the
        /// properties.
        /// </summary>
        [BsonIgnore]
        public bool Monday2 { get => monday2Raw == 1; set => monday2Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Tuesday2 { get => tuesday2Raw == 1; set => tuesday2Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Wednesday2 { get => wednesday2Raw == 1; set => wednesday2Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Thursday2 { get => thursday2Raw == 1; set => thursday2Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Friday2 { get => friday2Raw == 1; set => friday2Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Saturday2 { get => saturday2Raw == 1; set => saturday2Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Sunday2 { get => sunday2Raw == 1; set => sunday2Raw = value ? 1 : 0; }


        /// <summary>
        /// Stored names end in 2Int for this slot, keeping them apart from slot 1's keys in the
        /// same document.
        /// </summary>
        [BsonField("Monday2Int")]
        private int monday2Raw;

        [BsonField("Tuesday2Int")]
        private int tuesday2Raw;

        [BsonField("Wednesday2Int")]
        private int wednesday2Raw;

        [BsonField("Thursday2Int")]
        private int thursday2Raw;

        [BsonField("Friday2Int")]
        private int friday2Raw;

        [BsonField("Saturday2Int")]
        private int saturday2Raw;

        [BsonField("Sunday2Int")]
        private int sunday2Raw;

        [BsonField("IsOpen2Int")]
        private int isOpen2Raw;

        /// <summary>
        /// IsOpen2 follows the IsOpen1 rule: a raw 1 reads true, and anything else reads false.
        /// </summary>
        [BsonIgnore]
        public bool IsOpen2 { get => isOpen2Raw == 1; set => isOpen2Raw = value ? 1 : 0; }


        ///<summary>
        ///时间设置2
        ///</summary>
        public DateTime? Extension_Timing2 { get; set; }

        //TD037
        public int Hour8 { get; set; }
        /// <summary>
        /// Slot 8 follows the same pattern with its own Hour8 and Minute8.
        /// </summary>
        public int Minute8 { get; set; }

        [BsonIgnore]
        public bool Monday8 { get => monday8Raw == 1; set => monday8Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Tuesday8 { get => tuesday8Raw == 1; set => tuesday8Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Wednesday8 { get => wednesday8Raw == 1; set => wednesday8Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Thursday8 { get => thursday8Raw == 1; set => thursday8Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Friday8 { get => friday8Raw == 1; set => friday8Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Saturday8 { get => saturday8Raw == 1; set => saturday8Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Sunday8 { get => sunday8Raw == 1; set => sunday8Raw = value ? 1 : 0; }


        /// <summary>
        /// With the slot number in each stored name, as in Monday8Int, the four slots never share a
        /// key.
        /// </summary>
        [BsonField("Monday8Int")]
        private int monday8Raw;

        [BsonField("Tuesday8Int")]
        private int tuesday8Raw;

        [BsonField("Wednesday8Int")]
        private int wednesday8Raw;

        [BsonField("Thursday8Int")]
        private int thursday8Raw;

        [BsonField("Friday8Int")]
        private int friday8Raw;

        [BsonField("Saturday8Int")]
        private int saturday8Raw;

        [BsonField("Sunday8Int")]
        private int sunday8Raw;

        [BsonField("IsOpen8Int")]
        private int isOpen8Raw;

        [BsonIgnore]
        public bool IsOpen8 { get => isOpen8Raw == 1; set => isOpen8Raw = value ? 1 : 0; }


        ///<summary>
        ///时间设置8
        ///</summary>
        public DateTime? Extension_Timing8 { get; set; }

        //TD037
        public int Hour9 { get; set; }
        /// <summary>
        /// Slot 9, the last timing slot in this class, repeats the same layout.
        /// </summary>
        public int Minute9 { get; set; }

        /// <summary>
        /// Any mix of weekday flags may be set; nothing here requires at least one day when IsOpen9
        /// is true.
        /// </summary>
        [BsonIgnore]
        public bool Monday9 { get => monday9Raw == 1; set => monday9Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Tuesday9 { get => tuesday9Raw == 1; set => tuesday9Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Wednesday9 { get => wednesday9Raw == 1; set => wednesday9Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Thursday9 { get => thursday9Raw == 1; set => thursday9Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Friday9 { get => friday9Raw == 1; set => friday9Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Saturday9 { get => saturday9Raw == 1; set => saturday9Raw = value ? 1 : 0; }

        [BsonIgnore]
        public bool Sunday9 { get => sunday9Raw == 1; set => sunday9Raw = value ? 1 : 0; }


        /// <summary>
        /// Stored as Monday9Int through Sunday9Int plus IsOpen9Int, each 1 or 0 when written
        /// through the bool properties.
        /// </summary>
        [BsonField("Monday9Int")]
        private int monday9Raw;

        [BsonField("Tuesday9Int")]
        private int tuesday9Raw;

        [BsonField("Wednesday9Int")]
        private int wednesday9Raw;

        [BsonField("Thursday9Int")]
        private int thursday9Raw;

        [BsonField("Friday9Int")]
        private int friday9Raw;

        [BsonField("Saturday9Int")]
        private int saturday9Raw;

        [BsonField("Sunday9Int")]
        private int sunday9Raw;

        [BsonField("IsOpen9Int")]
        private int isOpen9Raw;

        [BsonIgnore]
        public bool IsOpen9 { get => isOpen9Raw == 1; set => isOpen9Raw = value ? 1 : 0; }


        ///<summary>
        ///时间设置9
        ///</summary>
        public DateTime? Extension_Timing9 { get; set; }

        //TD037
        public int Language { get; set; } = 0;//0英语
        /// <summary>
        /// MenuLock keeps its flag here under the stored name MenuLockInt; a new object starts with
        /// 0, so it starts unlocked.
        /// </summary>
        [BsonField("MenuLockInt")]
        private int menuLockRaw;

        /// <summary>
        /// Assigning true writes 1, and reading compares with 1, so only an exact 1 counts as
        /// locked.
        /// </summary>
        [BsonIgnore]
        public bool MenuLock { get => menuLockRaw==1; set => menuLockRaw=value? 1 : 0; }

    }
}
