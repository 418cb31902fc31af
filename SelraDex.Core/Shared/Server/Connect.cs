/*
 * Static helpers that read and write Firestore documents through CrossFirebaseFirestore.Current,
 * with each document addressed as a "Collection/DocumentId" path string. The write methods store
 * the model first and then set a "LatestTime" field to the server timestamp through the
 * single-field UpdateDocument. GetAllLatestdocumentsServer relies on that stamp to find documents
 * changed after a given time. Reads choose Source.Cache or Source.Server. Writes and
 * single-document reads pass exceptions on, while list reads return an empty list on failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Firebase.Firestore;

namespace SelraDex.Core.Shared.Server
{
    public static class Connect
    {
        //Crud Using Model and data fetchig using linq and task
        public static async Task AddDocumentToCollectionCustomId<T>(string CollectionName, string DocumentId,T model)
        {
            try
            {
                // Writes the model under a caller-chosen ID, passing null for the set options
                // where the other writers pass SetOptions.Merge, and then stamps LatestTime.
                IFirebaseFirestore db = CrossFirebaseFirestore.Current;
                // For example, collection "users" and document "a1" give the path "users/a1".
                var filepath = CollectionName + '/' + DocumentId;
                IDocumentReference doc = db.GetDocument(filepath);
                string id = doc.Id;
                await doc.SetDataAsync(model,null);
                // This must follow SetDataAsync, because the field update fails on a document that
                // does not yet exist.
                await UpdateDocument(CollectionName, id, "LatestTime", FieldValue.ServerTimestamp());

            }
            catch (Exception ex)
            {
                string message = ex.Message;
                throw;
            }
        }

        public static async Task<string> AddDocumentToCollectionAutoId<T>(string CollectionName, T model)
        {
            // The ID is generated on the client when CreateDocument builds the reference. The
            // model is merged in and stamped, and the new ID is returned, or "" on failure.
            IFirebaseFirestore db = CrossFirebaseFirestore.Current;
            // Starting empty lets the catch block tell whether a reference was already created and
            // may need deleting.
            string id="";
            try
            {
                //setoptions merge is used to prevent deletion of data in specified document
                IDocumentReference doc = db.GetCollection(CollectionName).CreateDocument();
                id = doc.Id;
                await doc.SetDataAsync(model, SetOptions.Merge());
                await UpdateDocument(CollectionName, id, "LatestTime", FieldValue.ServerTimestamp());
                return doc.Id;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                if (id != "")//delete the doc if the serverTIme was not updated
                {
                    IDocumentReference doc = db.GetDocument(CollectionName + '/' + id);
                    // If this delete also throws, that exception leaves the method and "" is not
                    // returned.
                    await doc.DeleteDocumentAsync();
                }
                // Callers must treat an empty string as the failure signal, since no exception
                // reaches them.
                return "";
            }
        }
        public static async Task UpdateDocument<T>(string CollectionName, string documentId, T model)
        {
            // Merges the model's fields into the document and keeps fields the model does not
            // carry, then refreshes LatestTime so change queries pick the document up again.
            IFirebaseFirestore db = CrossFirebaseFirestore.Current;
            try
            {
                var filepath = CollectionName + '/' + documentId;
                IDocumentReference doc = db.GetDocument(filepath);
                await doc.SetDataAsync(model, SetOptions.Merge());
                await UpdateDocument(CollectionName, doc.Id, "LatestTime", FieldValue.ServerTimestamp());
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                throw;
            }
        }
        public static async Task UpdateDocument(string CollectionName, string documentId, string PropertyName,object PropertyValue)
        {
            // The other writers call this to stamp LatestTime. It sends a single field/value pair
            // as a field update.
            IFirebaseFirestore db = CrossFirebaseFirestore.Current;
            try
            {
                var filepath = CollectionName + '/' + documentId;
                IDocumentReference doc = db.GetDocument(filepath);
                (string, object)[] propValues = { (PropertyName, PropertyValue) };
               
                // UpdateDataAsync fails when the document does not exist, and that failure is
                // passed on to the caller.
                await doc.UpdateDataAsync(propValues);
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                throw;
            }
        }

        public static async Task<List<T>> GetAlldocumentsCache<T>(string CollectionName)
        {
            // Reads only what the local cache holds, so offline data can be returned. An empty
            // list means either that nothing is cached or that the read failed.
            IFirebaseFirestore db = CrossFirebaseFirestore.Current;
            try
            {
                var collection = db.GetCollection(CollectionName);
                var query = await collection.GetDocumentsAsync<T>(Source.Cache);
                var document = query.Documents;
                List<T> model = new List<T>();
                model.AddRange(document.Select((data) => data.Data));
                return model;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                return new List<T>();
            }
        }
        public static async Task<List<T>> GetAlldocumentsServer<T>(string CollectionName)
        {
            // Same as the cache read, but fetched from the server, and it fails rather than
            // falling back when the server cannot be reached.
            IFirebaseFirestore db = CrossFirebaseFirestore.Current;
            try
            {
                var collection = db.GetCollection(CollectionName);
                var query = await collection.GetDocumentsAsync<T>(Source.Server);
                var document = query.Documents;
                List<T> model = new List<T>();
                model.AddRange(document.Select((data) => data.Data));
                return model;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                return new List<T>();
            }
        }
        //Get documents of any generic type(eg. from firestore to GooglrAd class)
        public static async Task<List<IDocumentSnapshot<T>>> GetAlldocumentsSnapshotServer<T>(string CollectionName)
        {
            // Returns the snapshots rather than only their data, so callers also get each
            // document's ID and metadata.
            IFirebaseFirestore db = CrossFirebaseFirestore.Current;
            try
            {
                var collection =  db.GetCollection(CollectionName);
                var query = await collection.GetDocumentsAsync<T>(Source.Server);
                var document = query.Documents;
                return document.ToList();
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                return new List<IDocumentSnapshot<T>>();
            }
        }
        //Get a particular id document
        public static async Task<List<T>> GetDocumentsWithIdsServer<T>(string CollectionName,List<string >ids)
        {
            // Reads one document per ID from the server, one after another in list order. An ID
            // whose read throws is skipped, so for ids [a, b, c] where b fails, the result holds
            // the data of a and c, and positions no longer line up with the ids.
            List<IDocumentSnapshot<T>> snapshots = new List<IDocumentSnapshot<T>>();
            IFirebaseFirestore db = CrossFirebaseFirestore.Current;
            foreach (string id in ids)
            {
                try
                {
                    var filepath = CollectionName + '/' + id;
                    IDocumentReference document = db.GetDocument(filepath);
                    IDocumentSnapshot<T> snapshot = await Task.FromResult(await document.GetDocumentSnapshotAsync<T>(Source.Server));
                    snapshots.Add(snapshot);
                }
                catch (Exception ex)
                {
                    string message = ex.Message;
                }
            }
            return await Task.FromResult(GetElements(snapshots));
        }
        private static List<T>GetElements<T>(List<IDocumentSnapshot<T>> docs)
        {
            // Copies each snapshot's Data in order and skips any snapshot whose Data access
            // throws.
            List<T> myElements = new List<T>();
            foreach (var document in docs)
            {
                try
                {
                    myElements.Add(document.Data);
                }
                catch (Exception ex)
                {
                    continue;
                }
            }
            return myElements;
        }
        public static async Task<List<T>> GetBatchDocumentsServer<T>(string CollectionName, int limit,T model)
        {
            // Reads the whole collection from the server, the same way GetAlldocumentsServer does,
            // and returns an empty list on failure.
            IFirebaseFirestore db = CrossFirebaseFirestore.Current;
            try
            {
                var collection = db.GetCollection(CollectionName);
                var query = await collection.GetDocumentsAsync<T>(Source.Server);
                var document = query.Documents;
                List<T> data = new List<T>();
                data.AddRange(document.Select((item) => item.Data));
                return data;
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                return new List<T>();
            }
        }
        public static async Task WriteIncreament<T>(string CollectionName, string documentId,string property,long value)
        {
            try
            {
                // The increment and the timestamp go in one UpdateDataAsync, so both are applied
                // together on the server. A field at 5 with value 3 becomes 8, and a negative
                // value decrements. The document must already exist.
                IFirebaseFirestore db = CrossFirebaseFirestore.Current;
                (string, object)[] propValues =
                {
                    (property,FieldValue.IntegerIncrement(value)),
                    ("LatestTime",FieldValue.ServerTimestamp())
                };
                var filePath = CollectionName + '/' + documentId;
                IDocumentReference doc = db.GetDocument(filePath);
                await doc.UpdateDataAsync(propValues);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public static async Task WriteIncreament(string CollectionName, string documentId,Dictionary<string,long>propValues)
        {
            try
            {
                // Each key is incremented by its own value, so {"views": 1, "likes": 2} adds 1 and
                // 2 to those fields. An empty dictionary updates only LatestTime.
                IFirebaseFirestore db = CrossFirebaseFirestore.Current;
                Dictionary<object, object> myPropValues = new Dictionary<object, object>();
                foreach (var prop in propValues.Keys) myPropValues.Add(prop, FieldValue.IntegerIncrement(propValues[prop]));
                // If the caller's dictionary already has a "LatestTime" key, this Add throws
                // ArgumentException, and no update is sent.
                myPropValues.Add("LatestTime", FieldValue.ServerTimestamp());
                var filePath = CollectionName + '/' + documentId;
                IDocumentReference doc = db.GetDocument(filePath);
                await doc.UpdateDataAsync(myPropValues); 
            }
            catch (Exception)
            {
                throw;
            }
        }
        public static async Task<List<T>> GetAllLatestdocumentsServer<T>(string CollectionName,DateTimeOffset latestTime)
        {
            // Returns documents whose LatestTime is strictly later than latestTime. A document
            // stamped exactly at that time is excluded, and documents without a LatestTime field
            // do not match the filter.
            IFirebaseFirestore db = CrossFirebaseFirestore.Current;
            try
            {
               return  (await db.GetCollection(CollectionName).WhereGreaterThan("LatestTime",latestTime).GetDocumentsAsync<T>(Source.Server)).Documents.Select((data) => data.Data).ToList();
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                return new List<T>();
            }
        }
        public static async Task<T> GetDocumentCache<T>(string CollectionName, string documentId)
        {
            try
            {
                // Reads the document only from the local cache. Errors are thrown to the caller
                // instead of being turned into a default value.
                var filepath = CollectionName + '/' + documentId;
                IDocumentReference doc = CrossFirebaseFirestore.Current.GetDocument(filepath);
                return (await doc.GetDocumentSnapshotAsync<T>(Source.Cache)).Data;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        //Get Document from server
        public static async Task<T> GetDocumentServer<T>(string CollectionName, string documentId)
        {
            try
            {
                // Reads a single document from the server and hands back its Data. Any failure is
                // thrown to the caller.
                return (await CrossFirebaseFirestore.Current.GetDocument(CollectionName + '/' + documentId).GetDocumentSnapshotAsync<T>(Source.Server)).Data;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
