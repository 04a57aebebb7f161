// Stand-in for the AutoCAD Plant 3D host (Autodesk.AutoCAD.DatabaseServices): a drawing's
// database and its objects, held in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.ProcessPower.PlantInstance;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public delegate void DatabaseIOEventHandler(object sender, DatabaseIOEventArgs e);

    public class DatabaseIOEventArgs : EventArgs
    {
        public DatabaseIOEventArgs(string fileName) { FileName = fileName; }
        public string FileName { get; }
    }

    public enum OpenMode { ForRead, ForWrite, ForNotify }

    /// <summary>A drawing: the objects of its Plant project drawing, if it has one.</summary>
    public class Database
    {
        internal readonly List<DBObject> Objects = new List<DBObject>();

        internal Database(string fileName)
        {
            ProcessPower.ProjectManager.PlantProject project = PlantApplication.CurrentProject;
            Drawing = project == null ? null : project.FindDrawing(fileName);
            if (Drawing != null)
                foreach (KeyValuePair<long, List<KeyValuePair<string, string>>> item in Drawing.Objects)
                    Objects.Add(new DBObject(this, new Handle(item.Key), item.Value));
        }

        internal ProcessPower.ProjectManager.PlantDrawing Drawing { get; }
        public TransactionManager TransactionManager { get; } = new TransactionManager();
        public event DatabaseIOEventHandler BeginSave;
        public event DatabaseIOEventHandler SaveComplete;

        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
        {
            // In this stub createIfNotFound and identifier are ignored, so an unknown handle
            // always throws; AutoCAD throws there only when createIfNotFound is false.
            DBObject found = Objects.Find(o => o.Handle.Value == objHandle.Value);
            if (found == null) throw new Runtime.Exception("eUnknownHandle");
            return found.ObjectId;
        }

        /// <summary>Saves the drawing: raises BeginSave and SaveComplete (the objects stay in memory).</summary>
        public void SaveAs(string fileName)
        {
            BeginSave?.Invoke(this, new DatabaseIOEventArgs(fileName));
            SaveComplete?.Invoke(this, new DatabaseIOEventArgs(fileName));
        }
    }

    public static class HostApplicationServices
    {
        public static Database WorkingDatabase
        {
            get
            {
                ApplicationServices.Document document = ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                return document == null ? null : document.Database;
            }
        }
    }

    public class TransactionManager
    {
        public Transaction StartTransaction() { return new Transaction(); }
    }

    public class Transaction : IDisposable
    {
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            if (id.IsNull || id.IsErased) throw new Runtime.Exception("eWasErased");
            return id.Object;
        }

        /// <summary>
        /// Commit and Abort do nothing in this stub, whereas AutoCAD commits or rolls back the
        /// changes made through the transaction.
        /// </summary>
        public void Commit() { }
        public void Abort() { }
        public void Dispose() { }
    }

    public struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public override string ToString() { return Value.ToString("X"); }
    }

    public struct ObjectId
    {
        internal ObjectId(DBObject dbObject) { Object = dbObject; }
        internal DBObject Object { get; }
        public bool IsNull { get { return Object == null; } }
        public bool IsErased { get { return Object != null && Object.IsErased; } }
    }

    /// <summary>A drawing object; the Plant properties are those of its project data row, if any.</summary>
    public class DBObject
    {
        internal DBObject(Database database, Handle handle, List<KeyValuePair<string, string>> properties)
        {
            Database = database;
            Handle = handle;
            PlantProperties = properties;
        }

        internal List<KeyValuePair<string, string>> PlantProperties { get; }
        public Database Database { get; }
        public Handle Handle { get; }
        public ObjectId ObjectId { get { return new ObjectId(this); } }
        public ObjectId Id { get { return ObjectId; } }
        /// <summary>The stand-in's drawings erase no objects.</summary>
        public bool IsErased { get { return false; } }
    }

    public class ObjectIdCollection : IEnumerable
    {
        readonly List<ObjectId> _ids = new List<ObjectId>();
        public int Count { get { return _ids.Count; } }
        public ObjectId this[int index] { get { return _ids[index]; } }
        public int Add(ObjectId id) { _ids.Add(id); return _ids.Count - 1; }
        public IEnumerator GetEnumerator() { return _ids.GetEnumerator(); }
    }

    public class DBObjectCollection : IEnumerable
    {
        readonly List<DBObject> _objects = new List<DBObject>();
        public int Count { get { return _objects.Count; } }
        public int Add(DBObject value) { _objects.Add(value); return _objects.Count - 1; }
        public IEnumerator GetEnumerator() { return _objects.GetEnumerator(); }
    }

    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(DBObject dbObject) { DBObject = dbObject; }
        public DBObject DBObject { get; }
    }

    /// <summary>Associative arrays: the stand-in's drawings hold none.</summary>
    public static class AssocArray
    {
        public static bool IsAssociativeArray(ObjectId id) { return false; }
    }
}
