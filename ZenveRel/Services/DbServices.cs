/*
 * Persists one settings object per type in the shared LiteDB database. GetItem and OnSave address
 * a collection named after the type and always use document id 1, so each save replaces the
 * previous one. SystemIDServices and PasswordServices add their own storage on the same database.
 * CallRecordServices, AvaloniaFileService and AppService have no members.
 */
using LiteDB;

namespace ZenveRel.Services
{
    /// <summary>
    /// 业务类的基类：设置都保存在应用数据目录下的同一个 LiteDB 文件里，每种设置一条
    /// </summary>
    public abstract class DbServices
    {
        protected DbServices(LiteDatabase db)
        {
            Db = db;
        }

        protected LiteDatabase Db { get; }

        /// <summary>
        /// 读取 T 类型保存的设置，没有时为 null
        /// </summary>
        public T GetItem<T>()
        {
            // Collections are keyed by typeof(T).Name, so two types with the same simple name in
            // different namespaces share one collection.
            return Db.GetCollection<T>(typeof(T).Name).FindById(1);
        }

        /// <summary>
        /// 保存 T 类型的设置
        /// </summary>
        public bool OnSave<T>(T item)
        {
            // Upsert inserts or replaces id 1. The result is always true; failures surface as
            // exceptions.
            Db.GetCollection<T>(typeof(T).Name).Upsert(1, item);
            return true;
        }
    }

    /// <summary>
    /// 发射机设置
    /// </summary>
    public class TransmitterSetServices : DbServices
    {
        public TransmitterSetServices(LiteDatabase db) : base(db) { }
    }

    /// <summary>
    /// 功能设置
    /// </summary>
    public class FunctuinSetServices : DbServices
    {
        public FunctuinSetServices(LiteDatabase db) : base(db) { }
    }

    /// <summary>
    /// 系统ID
    /// </summary>
    public class SystemIDServices : DbServices
    {
        public SystemIDServices(LiteDatabase db) : base(db) { }

        public void Save(string systemId)
        {
            // Stores an untyped document with _id 1 in the SystemID collection; each save
            // overwrites the single stored ID.
            Db.GetCollection("SystemID").Upsert(new BsonDocument { ["_id"] = 1, ["SystemId"] = systemId });
        }

        public string GetSystemId()
        {
            // Returns null when nothing has been saved yet.
            return Db.GetCollection("SystemID").FindById(1)?["SystemId"].AsString;
        }
    }

    /// <summary>
    /// 各机型连接设备的密码
    /// </summary>
    public class PasswordServices : DbServices
    {
        /// <summary>
        /// 出厂密码
        /// </summary>
        public const string FactoryPassword = "1";

        public PasswordServices(LiteDatabase db) : base(db) { }

        /// <summary>
        /// The collection name comes from LiteDB's default for LoginPassWord. A machineType's
        /// record is found by query.
        /// </summary>
        private ILiteCollection<ZenveRel.Model.Spec.LoginPassWord> Passwords => Db.GetCollection<ZenveRel.Model.Spec.LoginPassWord>();

        public string GetPasswordStr(string machineType)
        {
            return Passwords.FindOne(p => p.machineType == machineType)?.password;
        }

        public void Save(string machineType, string oldPassword, string password)
        {
            // Creates the record on the first save for a machine type; later saves reuse the found
            // record.
            var item = Passwords.FindOne(p => p.machineType == machineType) ?? new ZenveRel.Model.Spec.LoginPassWord { machineType = machineType };
            item.oldpassword = oldPassword;
            item.password = password;
            Passwords.Upsert(item);
        }

        /// <summary>
        /// 恢复出厂密码
        /// </summary>
        public void InitPassword(string machineType)
        {
            // The current password, possibly null, becomes oldpassword, and the password resets to
            // FactoryPassword.
            Save(machineType, GetPasswordStr(machineType), FactoryPassword);
        }
    }

    /// <summary>
    /// 呼叫记录
    /// </summary>
    public class CallRecordServices
    {
    }

    /// <summary>
    /// 文件服务
    /// </summary>
    public class AvaloniaFileService
    {
    }

    public class AppService
    {
    }
}
