/*
 * Holds identifying data for one Plant 3D component: a class name, a unique identifier, an entity
 * handle, an ID, a model ID and a flag for registry presence. The values are plain settable
 * properties with no validation.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;

using Autodesk.ProcessPower.DataObjects;
using Autodesk.ProcessPower.DataLinks;
using Autodesk.ProcessPower.PnP3dDataLinkManager;
using Autodesk.ProcessPower.PnP3dPartsRepository;

using Autodesk.AutoCAD.EditorInput;

namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.Components
{
    internal class Component
    {
        internal Component()
        {
        }

        /// <summary>
        /// Fills only PnPGuid. Every other property keeps its default until a caller sets it.
        /// </summary>
        internal Component(string sUniqueIdentifier)
        {
            PnPGuid = sUniqueIdentifier;
        }

        internal string PnPClassName { get; set; }

        internal string PnPGuid { get; set; }

        internal string EntityHandle { get; set; }

        internal string PnPID { get; set; }

        internal string ModelID { get; set; }

        /// <summary>
        /// Backing field for ExistsInRegistry. It starts false and changes only through the setter.
        /// </summary>
        private bool _ExistsInRegistry;
        internal bool ExistsInRegistry
        {
            get
            {
                return _ExistsInRegistry;
            }
            set
            {
                _ExistsInRegistry = value;
            }
        }
    }
}
