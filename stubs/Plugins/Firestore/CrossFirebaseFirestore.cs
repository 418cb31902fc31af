// Stand-in for Plugin.Firebase's CrossFirebaseFirestore: a small document store kept as JSON
// (firestore.json) in the device data folder and read again on each call, so a restart keeps it.
// Cache and Server read the same store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Firebase.Common;
using Plugins;

namespace Plugin.Firebase.Firestore
{
    public static class CrossFirebaseFirestore
    {
        public static IFirebaseFirestore Current { get; } = new StandInFirestore();
    }

    class StandInFirestore : IFirebaseFirestore
    {
        public IDocumentReference GetDocument(string documentPath)
        {
            int slash = documentPath.LastIndexOf('/');
            if (slash <= 0 || slash == documentPath.Length - 1)
            {
                throw new ArgumentException($"Not a document path: {documentPath}", nameof(documentPath));
            }
            return new DocumentReference(documentPath.Substring(0, slash), documentPath.Substring(slash + 1));
        }

        public ICollectionReference GetCollection(string collectionPath) => new CollectionReference(collectionPath);
    }

    class Query : IQuery
    {
        protected readonly string collection;
        readonly List<(string Field, object Value)> greaterThan;

        public Query(string collection, List<(string, object)> greaterThan)
        {
            this.collection = collection;
            this.greaterThan = greaterThan;
        }

        public IQuery WhereGreaterThan(string field, object value)
        {
            return new Query(collection, new List<(string, object)>(greaterThan) { (field, value) });
        }

        public Task<IQuerySnapshot<T>> GetDocumentsAsync<T>(Source source)
        {
            var documents = FirestoreFile.Read(root =>
            {
                IEnumerable<KeyValuePair<string, JToken>> docs = FirestoreFile.Collection(root, collection);
                foreach (var (field, value) in greaterThan)
                {
                    docs = docs.Where(d => FirestoreFields.Compare(d.Value[field], value) > 0);
                }
                // By id, or by the compared field first when there is one, as Firestore orders.
                var ordered = docs.OrderBy(d => d.Key, StringComparer.Ordinal);
                if (greaterThan.Count > 0)
                {
                    ordered = docs
                        .OrderBy(d => FirestoreFields.SortKey(d.Value[greaterThan[0].Field]))
                        .ThenBy(d => d.Key, StringComparer.Ordinal);
                }
                return ordered.Select(d => (IDocumentSnapshot<T>)new DocumentSnapshot<T>(FirestoreFields.ToObject<T>((JObject)d.Value))).ToList();
            });
            return Task.FromResult<IQuerySnapshot<T>>(new QuerySnapshot<T>(documents));
        }
    }

    class CollectionReference : Query, ICollectionReference
    {
        const string IdChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        public CollectionReference(string collection)
            : base(collection, new List<(string, object)>())
        {
        }

        public IDocumentReference CreateDocument()
        {
            return new DocumentReference(collection, RandomNumberGenerator.GetString(IdChars, 20));
        }
    }

    class DocumentReference : IDocumentReference
    {
        readonly string collection;

        public DocumentReference(string collection, string id)
        {
            this.collection = collection;
            Id = id;
        }

        public string Id { get; }

        public Task SetDataAsync(object data, SetOptions options)
        {
            var fields = FirestoreFields.FromObject(data);
            FirestoreFile.Write(root =>
            {
                var docs = FirestoreFile.Collection(root, collection);
                var document = options != null && options.IsMerge && docs[Id] is JObject existing ? existing : new JObject();
                FirestoreFields.Apply(document, fields);
                docs[Id] = document;
            });
            return Task.CompletedTask;
        }

        public Task UpdateDataAsync(params (string, object)[] data)
        {
            return Update(data.Select(d => new KeyValuePair<string, object>(d.Item1, d.Item2)));
        }

        public Task UpdateDataAsync(Dictionary<object, object> data)
        {
            return Update(data.Select(d => new KeyValuePair<string, object>(d.Key.ToString(), d.Value)));
        }

        Task Update(IEnumerable<KeyValuePair<string, object>> fields)
        {
            bool found = false;
            FirestoreFile.Write(root =>
            {
                if (FirestoreFile.Collection(root, collection)[Id] is JObject document)
                {
                    FirestoreFields.Apply(document, fields);
                    found = true;
                }
            });
            return found
                ? Task.CompletedTask
                : Task.FromException(new InvalidOperationException($"NOT_FOUND: no document to update: {collection}/{Id}"));
        }

        public Task DeleteDocumentAsync()
        {
            // Deleting a document that does not exist succeeds and changes nothing, as in Firestore.
            if (FirestoreFile.Read(root => root[collection]?[Id] != null))
            {
                FirestoreFile.Write(root => FirestoreFile.Collection(root, collection).Remove(Id));
            }
            return Task.CompletedTask;
        }

        public Task<IDocumentSnapshot<T>> GetDocumentSnapshotAsync<T>(Source source)
        {
            var data = FirestoreFile.Read(root =>
                FirestoreFile.Collection(root, collection)[Id] is JObject document ? FirestoreFields.ToObject<T>(document) : default(T));
            return Task.FromResult<IDocumentSnapshot<T>>(new DocumentSnapshot<T>(data));
        }
    }

    class QuerySnapshot<T> : IQuerySnapshot<T>
    {
        public QuerySnapshot(List<IDocumentSnapshot<T>> documents)
        {
            Documents = documents;
        }

        public IEnumerable<IDocumentSnapshot<T>> Documents { get; }
    }

    class DocumentSnapshot<T> : IDocumentSnapshot<T>
    {
        public DocumentSnapshot(T data)
        {
            Data = data;
        }

        public T Data { get; }
    }

    /// <summary>firestore.json: { collection path: { document id: { field: value } } }.</summary>
    static class FirestoreFile
    {
        const string FileName = "firestore.json";

        static readonly object gate = new object();

        public static T Read<T>(Func<JObject, T> read)
        {
            lock (gate)
            {
                return read(Load());
            }
        }

        public static void Write(Action<JObject> change)
        {
            lock (gate)
            {
                var root = Load();
                change(root);
                DeviceDataFolder.WriteFile(FileName, root.ToString(Formatting.Indented));
            }
        }

        /// <summary>The collection's documents; an empty collection is added when there is none.</summary>
        public static JObject Collection(JObject root, string collection)
        {
            if (!(root[collection] is JObject docs))
            {
                docs = new JObject();
                root[collection] = docs;
            }
            return docs;
        }

        static JObject Load()
        {
            var text = DeviceDataFolder.ReadFile(FileName);
            if (string.IsNullOrWhiteSpace(text))
            {
                return new JObject();
            }
            // Timestamps are kept as round-trip strings and converted only when mapped.
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            return JsonConvert.DeserializeObject<JObject>(text, settings) ?? new JObject();
        }
    }

    /// <summary>Maps objects to stored fields and back, by [FirestoreProperty] names.</summary>
    static class FirestoreFields
    {
        static string FieldName(PropertyInfo property) =>
            property.GetCustomAttribute<FirestorePropertyAttribute>()?.PropertyName ?? property.Name;

        static IEnumerable<PropertyInfo> Properties(Type type) =>
            type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0);

        public static List<KeyValuePair<string, object>> FromObject(object data)
        {
            return Properties(data.GetType())
                .Where(p => p.CanRead)
                .Select(p => new KeyValuePair<string, object>(FieldName(p), p.GetValue(data)))
                .ToList();
        }

        /// <summary>Writes the fields into the document; server timestamps all get the time of this write.</summary>
        public static void Apply(JObject document, IEnumerable<KeyValuePair<string, object>> fields)
        {
            var now = DateTimeOffset.UtcNow;
            foreach (var field in fields)
            {
                document[field.Key] = ToToken(field.Value, document[field.Key], now);
            }
        }

        static JToken ToToken(object value, JToken stored, DateTimeOffset now)
        {
            switch (value)
            {
                case null:
                    return JValue.CreateNull();
                case FieldValue fieldValue when fieldValue.IsServerTimestamp:
                    return Timestamp(now);
                case FieldValue increment:
                    if (stored != null && stored.Type == JTokenType.Float)
                    {
                        return new JValue((double)stored + increment.Increment);
                    }
                    return new JValue((stored != null && stored.Type == JTokenType.Integer ? (long)stored : 0) + increment.Increment);
                case DateTimeOffset time:
                    return Timestamp(time);
                case DateTime time:
                    return Timestamp(time);
                default:
                    return JToken.FromObject(value);
            }
        }

        static JToken Timestamp(DateTimeOffset time) => new JValue(time.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture));

        static bool TryTimestamp(JToken token, out DateTimeOffset time)
        {
            time = default;
            return token != null && token.Type == JTokenType.String
                && DateTimeOffset.TryParseExact((string)token, "o", CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
        }

        public static T ToObject<T>(JObject document)
        {
            object result = Activator.CreateInstance(typeof(T));
            foreach (var property in Properties(typeof(T)).Where(p => p.CanWrite))
            {
                if (document.TryGetValue(FieldName(property), out var token))
                {
                    property.SetValue(result, ToClr(token, property.PropertyType));
                }
            }
            return (T)result;
        }

        static object ToClr(JToken token, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (token.Type == JTokenType.Null)
            {
                return type.IsValueType && target == type ? Activator.CreateInstance(type) : null;
            }
            if (target == typeof(DateTimeOffset) || target == typeof(DateTime))
            {
                var time = TryTimestamp(token, out var parsed)
                    ? parsed
                    : DateTimeOffset.Parse((string)token, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
                return target == typeof(DateTime) ? (object)time.UtcDateTime : time;
            }
            return token.ToObject(type);
        }

        /// <summary>The order of a stored timestamp or number that passed a comparison.</summary>
        public static decimal SortKey(JToken stored) =>
            TryTimestamp(stored, out var time) ? time.UtcTicks : (decimal)stored;

        /// <summary>
        /// Compares a stored value with a query value: timestamps with DateTimeOffset or DateTime,
        /// numbers with numbers. A missing field or one of another kind is never greater (-1).
        /// </summary>
        public static int Compare(JToken stored, object value)
        {
            switch (value)
            {
                case DateTimeOffset _:
                case DateTime _:
                    var limit = value is DateTime dateTime ? new DateTimeOffset(dateTime) : (DateTimeOffset)value;
                    return TryTimestamp(stored, out var time) ? time.CompareTo(limit) : -1;
                case sbyte _:
                case byte _:
                case short _:
                case ushort _:
                case int _:
                case uint _:
                case long _:
                case ulong _:
                case float _:
                case double _:
                case decimal _:
                    if (stored == null || (stored.Type != JTokenType.Integer && stored.Type != JTokenType.Float))
                    {
                        return -1;
                    }
                    return ((double)stored).CompareTo(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                default:
                    throw new NotSupportedException($"The stand-in compares timestamps and numbers only, not {value?.GetType().Name ?? "null"}.");
            }
        }
    }
}
