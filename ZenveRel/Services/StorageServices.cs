/*
 * Key-value storage that keeps every value as JSON text. SessionStorageService holds the values in
 * memory for the life of the process. LocalStorageService loads them from a file at construction
 * and rewrites the whole file after each SetItem, through the Saved hook.
 */
using System.Collections.Concurrent;
using System.IO;
using ZenveRel.Utils;

namespace ZenveRel.Services
{
    /// <summary>
    /// 本次运行的存储
    /// </summary>
    public interface ISessionStorageService
    {
        Task<T> GetItem<T>(string key);

        Task SetItem<T>(string key, T value);
    }

    /// <summary>
    /// 跨运行保留的存储
    /// </summary>
    public interface ILocalStorageService
    {
        Task<T> GetItem<T>(string key);

        Task SetItem<T>(string key, T value);
    }

    public class SessionStorageService : ISessionStorageService
    {
        protected ConcurrentDictionary<string, string> Items { get; set; } = new();

        public Task<T> GetItem<T>(string key)
        {
            // A missing key yields default(T), for example null for a string.
            return Task.FromResult(Items.TryGetValue(key, out var json) ? json.JsonToObj<T>() : default);
        }

        public Task SetItem<T>(string key, T value)
        {
            Items[key] = value.ToJson();
            Saved();
            return Task.CompletedTask;
        }

        protected virtual void Saved()
        {
        }
    }

    /// <summary>
    /// 保存在应用数据目录下的 JSON 文件里
    /// </summary>
    public class LocalStorageService : SessionStorageService, ILocalStorageService
    {
        private readonly string filePath;

        public LocalStorageService(string filePath)
        {
            this.filePath = filePath;
            if (File.Exists(filePath))
            {
                // Replaces the empty dictionary with the file's contents, so earlier values
                // survive a restart.
                Items = File.ReadAllText(filePath).JsonToObj<ConcurrentDictionary<string, string>>();
            }
        }

        protected override void Saved()
        {
            // Locking on this instance's path string serializes concurrent writes from the same
            // service.
            lock (filePath)
            {
                File.WriteAllText(filePath, Items.ToJson());
            }
        }
    }
}
