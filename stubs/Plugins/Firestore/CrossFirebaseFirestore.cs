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
            // Any path with a slash inside is split at its last slash into collection and id;
            // Firestore also rejects a path with an odd number of segments, such as a/b/c, which
            // here gives collection a/b and id c.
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
        readonly string field;
        readonly DateTimeOffset after;

        public Query(string collection, string field = null, DateTimeOffset after = default)
        {
            this.collection = collection;
            this.field = field;
            this.after = after;
        }

        public IQuery WhereGreaterThan(string field, object value)
        {
            // Only a DateTimeOffset value can be compared here, and chaining a second
            // WhereGreaterThan replaces the first filter, where Firestore would apply both.
            return new Query(collection, field, (DateTimeOffset)value);
        }

        public Task<IQuerySnapshot<T>> GetDocumentsAsync<T>(Source source)
        {
            var documents = FirestoreFile.Read(root =>
            {
                IEnumerable<KeyValuePair<string, JToken>> docs = FirestoreFile.Collection(root, collection);
                // By id, or by the compared field first when there is one, as Firestore orders.
                var ordered = docs.OrderBy(d => d.Key, StringComparer.Ordinal);
                if (field != null)
                {
                    // A document whose field is not a stored timestamp string makes ParseExact
                    // throw here; Firestore just leaves out documents whose field holds another
                    // type.
                    ordered = docs
                        .Where(d => d.Value[field] != null && FirestoreFields.ToTimestamp(d.Value[field]) > after)
                        .OrderBy(d => FirestoreFields.ToTimestamp(d.Value[field]))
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
            : base(collection)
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
                // Merge replaces each top-level field as a whole; Firestore's merge also merges
                // nested maps field by field.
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
                    // Field names are written as given, so a dotted name such as a.b becomes one
                    // top-level field; Firestore's update treats it as a path into nested maps.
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
                    // Only a stored integer is added to; a stored double counts as 0 here, while
                    // Firestore adds the increment to a stored double too.
                    return new JValue((stored != null && stored.Type == JTokenType.Integer ? (long)stored : 0) + increment.Increment);
                case DateTimeOffset time:
                    return Timestamp(time);
                default:
                    return JToken.FromObject(value);
            }
        }

        static JToken Timestamp(DateTimeOffset time) => new JValue(time.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture));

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
            return type == typeof(DateTimeOffset) ? ToTimestamp(token) : token.ToObject(type);
        }

        public static DateTimeOffset ToTimestamp(JToken token) =>
            DateTimeOffset.ParseExact((string)token, "o", CultureInfo.InvariantCulture, DateTimeStyles.None);
    }
}
