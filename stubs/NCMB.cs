// Replacement for the NCMB backend: objects and files live in a local store folder (setting NCMB_STORE_PATH, default <persistentDataPath>/NCMB).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;

namespace NCMB {
    public delegate void NCMBQueryCallback<T>(List<T> objects, NCMBException error);
    public delegate void NCMBGetFileCallback(byte[] data, NCMBException error);

    public class NCMBException : Exception {
        public NCMBException(string message, Exception inner = null) : base(message, inner) { }
    }

    static class NCMBStore {
        const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";
        static DateTime lastDate;

        public static string Root {
            get {
                string path = Environment.GetEnvironmentVariable("NCMB_STORE_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(Application.persistentDataPath, "NCMB") : path;
            }
        }

        public static string ClassFolder(string className) => Path.Combine(Root, "classes", className);

        // Each save in this process gets a later createDate than the one before, so ordering by it keeps save order.
        public static DateTime Now() {
            var now = DateTime.UtcNow;
            now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerMillisecond));
            if (now <= lastDate) now = lastDate.AddMilliseconds(1);
            return lastDate = now;
        }

        public static string FormatDate(DateTime date) => date.ToString(DateFormat, CultureInfo.InvariantCulture);

        public static DateTime ParseDate(string text) =>
            DateTime.ParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

        /// <summary>
        /// Only strings come back as string here; numbers, booleans, arrays and nested objects stay
        /// LitJson JsonData, whereas the real SDK turns them into .NET values such as long, double,
        /// bool, lists and dictionaries.
        /// </summary>
        public static object Value(JsonData d) {
            if (d == null) return null;
            if (d.IsString) return (string)d;
            return d;
        }
    }

    public class NCMBObject {
        readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public NCMBObject(string className) { ClassName = className; }

        public string ClassName { get; }
        public string ObjectId { get; set; }
        public DateTime? CreateDate { get; internal set; }

        public object this[string key] {
            get => fields.TryGetValue(key, out var v) ? v : null;
            set => fields[key] = value;
        }

        // Writes <store>/classes/<className>/<objectId>.json. As the real call without a callback, a failure is only logged.
        public void SaveAsync() {
            try {
                // The id is made locally from the first 16 hex digits of a new Guid, unlike the
                // real backend, where the server assigns the objectId when the object is first
                // saved.
                if (ObjectId == null) ObjectId = Guid.NewGuid().ToString("N").Substring(0, 16);
                if (CreateDate == null) CreateDate = NCMBStore.Now();
                var data = new Dictionary<string, object> {
                    ["objectId"] = ObjectId,
                    ["createDate"] = NCMBStore.FormatDate(CreateDate.Value)
                };
                foreach (var field in fields) data[field.Key] = field.Value;
                string folder = NCMBStore.ClassFolder(ClassName);
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, ObjectId + ".json"), JsonMapper.ToJson(data));
            } catch (Exception e) {
                Debug.LogWarning("NCMB save failed: " + e.Message);
            }
        }

        internal static NCMBObject Read(string className, string file) {
            var obj = new NCMBObject(className);
            JsonData json = JsonMapper.ToObject(File.ReadAllText(file));
            foreach (string key in json.Keys) {
                if (key == "objectId") obj.ObjectId = (string)json[key];
                else if (key == "createDate") obj.CreateDate = NCMBStore.ParseDate((string)json[key]);
                else obj.fields[key] = NCMBStore.Value(json[key]);
            }
            return obj;
        }
    }

    public class NCMBQuery<T> where T : NCMBObject {
        readonly string className;
        bool newestFirst;

        public NCMBQuery(string className) { this.className = className; }

        public int Limit { get; set; } = 100;

        // The code orders by "createDate" alone.
        public NCMBQuery<T> OrderByDescending(string key) {
            newestFirst = true;
            return this;
        }

        // Calls back before returning: with the class's objects (none when the class has no folder), or with the error.
        public void FindAsync(NCMBQueryCallback<T> callback) {
            List<T> list = null;
            NCMBException error = null;
            try {
                string folder = NCMBStore.ClassFolder(className);
                IEnumerable<NCMBObject> all = Directory.Exists(folder)
                    ? Directory.GetFiles(folder, "*.json").OrderBy(f => f, StringComparer.Ordinal).Select(f => NCMBObject.Read(className, f)).ToList()
                    : new List<NCMBObject>();
                if (newestFirst) all = all.OrderByDescending(o => o.CreateDate).ToList();
                list = all.Take(Limit).Cast<T>().ToList();
            } catch (Exception e) {
                error = new NCMBException("NCMB query on " + className + " failed: " + e.Message, e);
            }
            callback(list, error);
        }
    }

    public class NCMBFile {
        public NCMBFile(string fileName) { FileName = fileName; }

        public string FileName { get; }

        // Calls back before returning with the bytes of <store>/files/<fileName>, or with an error when it cannot be read.
        public void FetchAsync(NCMBGetFileCallback callback) {
            byte[] data = null;
            NCMBException error = null;
            try {
                data = File.ReadAllBytes(Path.Combine(NCMBStore.Root, "files", FileName));
            } catch (Exception e) {
                error = new NCMBException("NCMB file " + FileName + " could not be read: " + e.Message, e);
            }
            callback(data, error);
        }
    }
}
