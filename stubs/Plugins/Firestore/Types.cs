// Stand-in for Plugin.Firebase's Firestore types: the document interfaces, sources, set options,
// field values, and the attribute that names a property's stored field.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Firebase.Common
{
    /// <summary>Names the stored field of a property; without it the property name is used.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class FirestorePropertyAttribute : Attribute
    {
        public FirestorePropertyAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }
}

namespace Plugin.Firebase.Firestore
{
    /// <summary>Marks a class stored as a Firestore document.</summary>
    public interface IFirestoreObject
    {
    }

    /// <summary>Where a read comes from; the stand-in's cache and server are the same store.</summary>
    public enum Source
    {
        Cache,
        Server
    }

    public class SetOptions
    {
        SetOptions(bool merge)
        {
            IsMerge = merge;
        }

        internal bool IsMerge { get; }

        /// <summary>Keeps the stored fields the new data does not name.</summary>
        public static SetOptions Merge() => new SetOptions(true);
    }

    /// <summary>A value worked out by the store when it writes the field.</summary>
    public class FieldValue
    {
        FieldValue(bool isServerTimestamp, long increment)
        {
            IsServerTimestamp = isServerTimestamp;
            Increment = increment;
        }

        internal bool IsServerTimestamp { get; }

        internal long Increment { get; }

        /// <summary>The time of the write.</summary>
        public static FieldValue ServerTimestamp() => new FieldValue(true, 0);

        /// <summary>Adds to the stored number (a missing field counts as 0).</summary>
        public static FieldValue IntegerIncrement(long value) => new FieldValue(false, value);
    }

    public interface IFirebaseFirestore
    {
        /// <summary>A document by its path, "Collection/documentId".</summary>
        IDocumentReference GetDocument(string documentPath);

        ICollectionReference GetCollection(string collectionPath);
    }

    public interface IQuery
    {
        /// <summary>Only documents whose field holds a timestamp later than the given DateTimeOffset.</summary>
        IQuery WhereGreaterThan(string field, object value);

        Task<IQuerySnapshot<T>> GetDocumentsAsync<T>(Source source);
    }

    public interface ICollectionReference : IQuery
    {
        /// <summary>A reference to a new document with a random id; it exists once written.</summary>
        IDocumentReference CreateDocument();
    }

    public interface IDocumentReference
    {
        string Id { get; }

        /// <summary>Writes the object's properties; null options replace the document, Merge merges.</summary>
        Task SetDataAsync(object data, SetOptions options);

        /// <summary>Sets the given fields; fails when the document does not exist.</summary>
        Task UpdateDataAsync(params (string, object)[] data);

        /// <summary>Sets the given fields; fails when the document does not exist.</summary>
        Task UpdateDataAsync(Dictionary<object, object> data);

        Task DeleteDocumentAsync();

        Task<IDocumentSnapshot<T>> GetDocumentSnapshotAsync<T>(Source source);
    }

    public interface IQuerySnapshot<T>
    {
        IEnumerable<IDocumentSnapshot<T>> Documents { get; }
    }

    public interface IDocumentSnapshot<T>
    {
        /// <summary>The document's fields mapped to T; default(T) when the document does not exist.</summary>
        T Data { get; }
    }
}
