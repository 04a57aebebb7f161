/*
 * Carries window-like state between whoever raises an event and its handlers. The state is
 * visibility, whether a dock change is in progress, position and size, the current dock side and
 * the allowed dock sides, a selected tab index, a folder path and an untyped value. Every property
 * is a plain field-backed get/set with no validation, so handlers see exactly what the raiser
 * stored.
 */
using System;
using Autodesk.AutoCAD.Windows;
using System.Drawing;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Events
{

    public class QueryEditorEventArgs : EventArgs
    {
        #region Properties

        private bool _visible;

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }
        private bool _isDockStateChanging;

        public bool IsDockStateChanging
        {
            get
            {
                return _isDockStateChanging;
            }
            set
            {
                _isDockStateChanging = value;
            }
        }
        private Point _location;

        public Point Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
            }
        }
        private Size _size;

        public Size Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }
        /// <summary>
        /// Same enum type as _dockEnabled. This field holds the current dock side, while that one
        /// holds the sides that are permitted.
        /// </summary>
        private DockSides _dock;

        public DockSides Dock
        {
            get
            {
                return _dock;
            }
            set
            {
                _dock = value;
            }
        }
        private DockSides _dockEnabled;

        public DockSides DockEnabled
        {
            get
            {
                return _dockEnabled;
            }
            set
            {
                _dockEnabled = value;
            }
        }
        /// <summary>
        /// There is no range check, so a handler that uses this as a tab index must compare it with
        /// the tab count itself. It is 0 until set.
        /// </summary>
        private int _selectedConfigTabIndex;

        public int SelectedConfigTabIndex
        {
            get
            {
                return _selectedConfigTabIndex;
            }
            set
            {
                _selectedConfigTabIndex = value;
            }
        }
        private string _configurationFolder;

        public string ConfigurationFolder
        {
            get
            {
                return _configurationFolder;
            }
            set
            {
                _configurationFolder = value;
            }
        }
        /// <summary>
        /// Untyped, so a handler must cast it to whatever type the raiser stored. It is null until
        /// set.
        /// </summary>
        private object _value;

        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves every field at its default: false for the flags, empty Point and Size, the zero
        /// DockSides value, 0 for the index, and null for the string and the object.
        /// </summary>
        public QueryEditorEventArgs()
        {
        }
        #endregion
    }
}
