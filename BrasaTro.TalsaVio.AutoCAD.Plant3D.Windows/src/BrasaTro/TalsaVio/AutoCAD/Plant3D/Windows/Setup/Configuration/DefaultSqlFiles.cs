/*
 * Two observable collections built on CollectionBase hold configuration entries that are
 * identified by a Name property: one holds SQL-file entries and the other holds project entries.
 * Add looks up the name with the string indexer's linear scan, rejects a name that is already
 * present, appends the item, subscribes to the item's PropertyChanged event and raises
 * CollectionChanged. After that, any property change on an item is re-raised through the
 * collection's own PropertyChanged event, with the item as sender. Removing or clearing raises a
 * Remove or Reset notification. The generic enumerators walk the int indexer, so foreach and LINQ
 * see typed items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using System.Windows;
using System.Windows.Forms;

using BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows;
using System.ComponentModel;



namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Setup.Configuration
{
    #region Default Sql Files

    [Serializable()]
    public class DefaultSqlFiles : System.Collections.CollectionBase, System.Collections.Generic.IEnumerable<DefaultSqlFileObject>, INotifyCollectionChanged, System.ComponentModel.INotifyPropertyChanged
    {

        public DefaultSqlFiles() { }



        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Names are compared with ==, which is ordinal and case-sensitive, so "Base.sql" and
        /// "base.sql" are both accepted. A duplicate is not thrown as an error: the user sees a
        /// warning dialog and the list is left unchanged.
        /// </summary>
        public void Add(DefaultSqlFileObject _NewItem)
        {
            if (this[_NewItem.Name] != null)
            {
                System.Windows.Forms.MessageBox.Show(_NewItem.Name + " bestaat al in de lijst!" + System.Environment.NewLine + "SqlFile niet toegevoegd.", "Waarschuwing!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1, System.Windows.Forms.MessageBoxOptions.DefaultDesktopOnly);
                return;
            }
            List.Add(_NewItem);
            // Without this subscription, edits to an entry after it is added would never reach
            // listeners on the collection.
            _NewItem.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_NewItem_PropertyChanged);
            if (CollectionChanged != null) CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, _NewItem));
        }

        /// <summary>
        /// Forwards the item's event unchanged, so a handler must read sender to learn which entry
        /// changed.
        /// </summary>
        private void _NewItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, e);
            }
        }


        public void Remove(DefaultSqlFileObject _RemObject)
        {
            List.Remove(_RemObject);
            if (CollectionChanged != null) CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, _RemObject));
        }

        /// <summary>
        /// Add keeps names unique, so the first match found is the only one. If no name matches,
        /// nothing is removed and no event is raised.
        /// </summary>
        public void Remove(string sName)
        {
            int iInt = 0;
            DefaultSqlFileObject _Object = null;
            for (int index = 0; index < List.Count; index++)
            {
                if (((DefaultSqlFileObject)List[index]).Name == sName)
                {
                    _Object = (DefaultSqlFileObject)List[index];
                    iInt = index;
                    break;
                }
            }
            if (_Object != null)
            {
                List.RemoveAt(iInt);
                if (CollectionChanged != null) CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, _Object));
            }
        }

        public void Clear()
        {
            List.Clear();
            if (CollectionChanged != null) CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public DefaultSqlFileObject this[int iIndex]
        {
            get { return (DefaultSqlFileObject)List[iIndex]; }
        }

        /// <summary>
        /// Returns null rather than throwing when no entry has the name, and Add relies on this
        /// null for its duplicate test. The lookup is linear in the list length.
        /// </summary>
        public DefaultSqlFileObject this[string sName]
        {
            get
            {
                int iInt = 0;
                DefaultSqlFileObject _Object;
                for (iInt = 0; iInt < List.Count; iInt++)
                {
                    _Object = (DefaultSqlFileObject)List[iInt];
                    if (_Object.Name == sName)
                    {
                        return _Object;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Hides CollectionBase's non-generic enumerator, so foreach over a typed variable yields
        /// DefaultSqlFileObject without casts. Count is re-read on each step.
        /// </summary>
        public new IEnumerator<DefaultSqlFileObject> GetEnumerator()
        {
            for (int iInt = 0; iInt < Count; iInt++)
            {
                yield return this[iInt];
            }
        }

    }


    #endregion Default SQL Files



    #region Project List


    [Serializable()]
    public class ProjectList : System.Collections.CollectionBase, System.Collections.Generic.IEnumerable<ProjectListObject>, System.ComponentModel.INotifyPropertyChanged, System.Collections.Specialized.INotifyCollectionChanged
    {


        public ProjectList()
        {
        }



        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Orders entries by Name. The query is deferred: it is evaluated each time the result is
        /// enumerated and reflects the list's contents at that moment.
        /// </summary>
        public IEnumerable<ProjectListObject> Sorted()
        {

            IEnumerable<ProjectListObject> _SortedObjects;
            try
            {
                _SortedObjects = (from scmd in this.AsEnumerable() orderby scmd.Name select scmd);
            }
            catch (NullReferenceException)
            {
                _SortedObjects = null;
            }
            return _SortedObjects;

        }

        /// <summary>
        /// When no project has the name, FirstOrDefault returns null. Reading IsEnabled on it then
        /// throws NullReferenceException, which is caught and turned into false. For example, a
        /// list holding only "P1" with IsEnabled true returns true for "P1" and false for "P2".
        /// </summary>
        public bool ProjectIsEnabled(string sProjectName)
        {
            bool bOut;
            try
            {
                bOut = (from scmd in this.AsEnumerable() where scmd.Name == sProjectName select scmd).FirstOrDefault().IsEnabled;
            }
            catch (NullReferenceException)
            {
                bOut = false;
            }
            return bOut;
        }


        /// <summary>
        /// Unlike the SQL-file list, a duplicate name is skipped silently, with no message. The
        /// index returned by List.Add is stored but not read.
        /// </summary>
        public void Add(ProjectListObject _NewItem)
        {
            if (this[_NewItem.Name] != null)
            {
                return;
            }
            int iInt = List.Add(_NewItem);
            _NewItem.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_NewItem_PropertyChanged);
            // Exceptions thrown by CollectionChanged handlers are absorbed here, so a failing
            // listener does not undo or interrupt the add.
            try
            {
                if (CollectionChanged != null) CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, _NewItem));
            }
            catch
            {
            }
        }

        private void _NewItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Removes the stored entry that has the same name, which need not be the same instance as
        /// the argument. If no entry matches, the lookup yields null, and CollectionBase rejects
        /// null with an exception. The catch absorbs that exception, so no Remove event is raised.
        /// </summary>
        public void Remove(ProjectListObject _RemObject)
        {
            try
            {
                List.Remove(this[_RemObject.Name]);
                if (CollectionChanged != null) CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, _RemObject));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Looks up the first entry with an exact name match and removes it by index. An unknown
        /// name leaves the list unchanged and raises no event.
        /// </summary>
        public void Remove(string sName)
        {
            int iInt = 0;
            ProjectListObject _Object = null;
            for (int cInt = 0; cInt < List.Count; cInt++)
            {
                if (((ProjectListObject)List[cInt]).Name == sName)
                {
                    _Object = (ProjectListObject)List[cInt];
                    iInt = cInt;
                    break;
                }
            }
            if (_Object != null)
            {
                List.RemoveAt(iInt);
                if (CollectionChanged != null) CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, _Object));
            }
        }

        /// <summary>
        /// Raises Reset rather than one Remove per item, so listeners must re-read the whole list.
        /// </summary>
        public void Clear()
        {
            List.Clear();
            if (CollectionChanged != null) CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public ProjectListObject this[int iIndex]
        {
            get { return (ProjectListObject)List[iIndex]; }
        }

        /// <summary>
        /// Uses the same exact, case-sensitive comparison as Add, so a lookup must match the stored
        /// name's casing.
        /// </summary>
        public ProjectListObject this[string sName]
        {
            get
            {
                for (int iInt = 0; iInt < List.Count; iInt++)
                {
                    ProjectListObject _Object = (ProjectListObject)List[iInt];
                    if (_Object.Name == sName)
                    {
                        return _Object;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Walks the int indexer so LINQ in Sorted and ProjectIsEnabled receives typed
        /// ProjectListObject items.
        /// </summary>
        public new IEnumerator<ProjectListObject> GetEnumerator()
        {
            for (int iInt = 0; iInt < Count; iInt++)
            {
                yield return this[iInt];
            }
        }
    }

    #endregion Project List













}
