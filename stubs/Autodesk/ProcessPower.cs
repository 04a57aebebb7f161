// Stand-in for the AutoCAD Plant 3D host (Autodesk.ProcessPower.*): the Plant project, its parts,
// drawings and data links held in memory, read from a plain project file. Each part's database
// is an SQLite file that PnPDatabase names.
//
// Project file, one item a line ('#' starts a comment; paths are relative to the file's folder):
//   Project <name>
//   Part <type> <database file>
//   Drawing <type> <drawing file>
//   Object <hex handle> [name=value;name=value...]    (an object of the drawing above it)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.ProcessPower.DataLinks;
using Autodesk.ProcessPower.DataObjects;

namespace Autodesk.ProcessPower.PlantInstance
{
    public static class PlantApplication
    {
        public static ProjectManager.PlantProject CurrentProject { get; private set; }

        /// <summary>Opens a Plant project file as the current project.</summary>
        public static ProjectManager.PlantProject OpenProject(string fileName)
        {
            CurrentProject = ProjectManager.PlantProject.Load(fileName);
            return CurrentProject;
        }
    }
}

namespace Autodesk.ProcessPower.ProjectManager
{
    public static class ProjectPartType
    {
        public const string Piping = "Piping";
    }

    /// <summary>A project part (Piping, PnId, ...).</summary>
    public class Project
    {
        internal Project(PlantProject owner, string partType, string databaseFile)
        {
            Owner = owner;
            PartType = partType;
            DataLinksManager = new DataLinksManager(this, new PnPDatabase(databaseFile));
        }

        internal PlantProject Owner { get; }
        internal string PartType { get; }
        public string ProjectName { get { return Owner.ProjectName; } }
        public DataLinksManager DataLinksManager { get; }
    }

    internal class PlantDrawing
    {
        internal string PartType;
        internal string FileName;
        internal int Id;
        internal readonly List<KeyValuePair<long, List<KeyValuePair<string, string>>>> Objects =
            new List<KeyValuePair<long, List<KeyValuePair<string, string>>>>();
    }

    public class PlantProject
    {
        readonly Dictionary<string, Project> _parts = new Dictionary<string, Project>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<PlantDrawing> Drawings = new List<PlantDrawing>();

        public string ProjectName { get; private set; }
        public string FileName { get; private set; }
        public IDictionary<string, Project> ProjectParts { get { return _parts; } }
        /// <summary>The parts' data link managers, found by "folder\PartType*".</summary>
        public DataLinksManagerCollection DataLinksManagers { get { return new DataLinksManagerCollection(this); } }

        internal static PlantProject Load(string fileName)
        {
            PlantProject project = new PlantProject { FileName = Path.GetFullPath(fileName) };
            string folder = Path.GetDirectoryName(project.FileName);
            PlantDrawing drawing = null;
            foreach (string raw in File.ReadAllLines(fileName))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] f = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                switch (f[0])
                {
                    case "Project": project.ProjectName = line.Substring(8).Trim(); break;
                    case "Part":
                        string database = Path.Combine(folder, f[2]);
                        project._parts[f[1]] = f[1] == ProjectPartType.Piping
                            ? new P3dProjectParts.PipingProject(project, f[1], database) : new Project(project, f[1], database);
                        break;
                    case "Drawing":
                        drawing = new PlantDrawing { PartType = f[1], FileName = Path.Combine(folder, f[2]), Id = project.Drawings.Count + 1 };
                        project.Drawings.Add(drawing);
                        break;
                    case "Object":
                        List<KeyValuePair<string, string>> properties = f.Length < 3 ? null : f[2].Split(';')
                            .Select(p => p.Split(new[] { '=' }, 2)).Select(p => new KeyValuePair<string, string>(p[0], p.Length > 1 ? p[1] : "")).ToList();
                        drawing.Objects.Add(new KeyValuePair<long, List<KeyValuePair<string, string>>>(Convert.ToInt64(f[1], 16), properties));
                        break;
                }
            }
            return project;
        }

        internal PlantDrawing FindDrawing(string fileName)
        {
            string full = Path.GetFullPath(fileName);
            return Drawings.Find(d => string.Equals(d.FileName, full, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class DataLinksManagerCollection
    {
        readonly PlantProject _project;
        internal DataLinksManagerCollection(PlantProject project) { _project = project; }

        public DataLinksManager this[string pattern]
        {
            get
            {
                string type = pattern.Substring(pattern.LastIndexOfAny(new[] { '\\', '/' }) + 1).TrimEnd('*');
                Project part = _project.ProjectParts.Values.FirstOrDefault(p => p.PartType.StartsWith(type, StringComparison.OrdinalIgnoreCase));
                return part == null ? null : part.DataLinksManager;
            }
        }
    }

    public static class PnPProjectUtils
    {
        /// <summary>The project part of the active drawing; throws when it is no project drawing.</summary>
        public static Project GetProjectPartForCurrentDocument()
        {
            Database database = HostApplicationServices.WorkingDatabase;
            if (database == null || database.Drawing == null) throw new AutoCAD.Runtime.Exception("The drawing is not part of a Plant project");
            return PlantInstance.PlantApplication.CurrentProject.ProjectParts[database.Drawing.PartType];
        }

        /// <summary>The part type of a drawing, empty for a drawing that is no project drawing.</summary>
        public static string GetProjectPartTypeFromDrawingFile(Database database)
        {
            return database == null || database.Drawing == null ? "" : database.Drawing.PartType;
        }
    }
}

namespace Autodesk.ProcessPower.P3dProjectParts
{
    public class PipingProject : ProjectManager.Project
    {
        internal PipingProject(ProjectManager.PlantProject owner, string partType, string databaseFile)
            : base(owner, partType, databaseFile)
        {
            DataLinksManager3d = new PnP3dDataLinkManager.DataLinksManager3d(DataLinksManager.GetPnPDatabase());
        }

        public PnP3dDataLinkManager.DataLinksManager3d DataLinksManager3d { get; }
    }
}

namespace Autodesk.ProcessPower.PnP3dDataLinkManager
{
    public class DataLinksManager3d
    {
        internal DataLinksManager3d(PnPDatabase database) { ProjectPartsRepository = new PnP3dPartsRepository.PartsRepository(database); }
        public PnP3dPartsRepository.PartsRepository ProjectPartsRepository { get; }
    }
}

namespace Autodesk.ProcessPower.PnP3dPartsRepository
{
    public class PartsRepository
    {
        internal PartsRepository(PnPDatabase database) { Database = database; }
        public PnPDatabase Database { get; }
    }
}

namespace Autodesk.ProcessPower.DataObjects
{
    /// <summary>A project part's database: an SQLite file.</summary>
    public class PnPDatabase
    {
        internal PnPDatabase(string fileName) { DBEngine = new PnPDBEngine(Path.GetFullPath(fileName)); }
        public PnPDBEngine DBEngine { get; }
        /// <summary>The stand-in keeps no pending changes: its data is written at once.</summary>
        public bool HasChanges() { return false; }
        public void AcceptChanges() { }
    }

    public class PnPDBEngine
    {
        internal PnPDBEngine(string fileName)
        {
            DbName = fileName;
            Connection = new PnPConnection("Data Source=" + fileName);
        }

        public string DbName { get; }
        public PnPConnection Connection { get; }
    }

    public class PnPConnection
    {
        internal PnPConnection(string connectionString) { ConnectionString = connectionString; }
        public string ConnectionString { get; }
    }
}

namespace Autodesk.ProcessPower.DataLinks
{
    public class DLException : System.Exception
    {
        public DLException() : base("Data link error") { }
        public DLException(string message) : base(message) { }
    }

    public class PpObjectId
    {
        internal PpObjectId(DBObject dbObject) { Object = dbObject; }
        internal DBObject Object { get; }
        public long dbHandle { get { return Object.Handle.Value; } }
    }

    /// <summary>Links drawing objects to the rows of a project part's data.</summary>
    public class DataLinksManager
    {
        readonly ProjectManager.Project _part;
        readonly PnPDatabase _database;

        internal DataLinksManager(ProjectManager.Project part, PnPDatabase database) { _part = part; _database = database; }

        public string Name { get { return _database.DBEngine.DbName; } }

        public static DataLinksManager GetManager(Database database)
        {
            if (database == null || database.Drawing == null) throw new DLException("The drawing is not part of a Plant project");
            return PlantInstance.PlantApplication.CurrentProject.ProjectParts[database.Drawing.PartType].DataLinksManager;
        }

        public PnPDatabase GetPnPDatabase() { return _database; }

        public int GetDrawingId(Database database)
        {
            if (database == null || database.Drawing == null) throw new DLException("The drawing is not part of a Plant project");
            return database.Drawing.Id;
        }

        public void RefreshLinkMap(int drawingId) { }

        public PpObjectId MakeAcPpObjectId(ObjectId id) { return new PpObjectId(id.Object); }

        /// <summary>The properties of the object's data row; DLException if it has none.</summary>
        public List<KeyValuePair<string, string>> GetAllProperties(PpObjectId id, bool bDisplayName)
        {
            if (id.Object == null || id.Object.PlantProperties == null) throw new DLException("No data row is linked to the object");
            return new List<KeyValuePair<string, string>>(id.Object.PlantProperties);
        }

        /// <summary>
        /// Rows are found here by the PnPID property of objects listed in the project file, not
        /// read from the part's database as Plant 3D does, and bDisplayName is ignored, where Plant
        /// 3D uses it to choose display names over property names.
        /// </summary>
        public List<KeyValuePair<string, string>> GetAllProperties(int rowId, bool bDisplayName)
        {
            foreach (ProjectManager.PlantDrawing drawing in _part.Owner.Drawings)
                foreach (KeyValuePair<long, List<KeyValuePair<string, string>>> item in drawing.Objects)
                    if (item.Value != null && item.Value.Any(p => p.Key == "PnPID" && p.Value == rowId.ToString()))
                        return new List<KeyValuePair<string, string>>(item.Value);
            throw new DLException("No data row " + rowId);
        }

        public int FindAcPpRowId(ObjectId id)
        {
            string rowId = id.Object == null || id.Object.PlantProperties == null ? null
                : id.Object.PlantProperties.Where(p => p.Key == "PnPID").Select(p => p.Value).FirstOrDefault();
            if (rowId == null) throw new DLException("No data row is linked to the object");
            return Convert.ToInt32(rowId);
        }
    }
}
