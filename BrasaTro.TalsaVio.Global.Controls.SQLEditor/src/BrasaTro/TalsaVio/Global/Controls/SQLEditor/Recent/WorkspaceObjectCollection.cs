/*
 * Keeps WorkspaceObject entries in the CollectionBase list and finds them by position, or by a
 * string matched against either their name or their connection string.
 */
using System.Collections;
using System.Collections.Generic;

namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.Recent
{
	public class WorkspaceObjectCollection : CollectionBase, IEnumerable<WorkspaceObject>
	{
		#region Constructor

		public WorkspaceObjectCollection()
		{

		}

		#endregion

		public void Add(WorkspaceObject _NewObject) {
			List.Add(_NewObject);
		}

		public void Add(string _sConnectionString,string sName)
		{
			WorkspaceObject oWorkspaceObject = new WorkspaceObject(_sConnectionString, sName);

		    List.Add(oWorkspaceObject);
		}

		public WorkspaceObject this[int iIndex]
		{
			get
			{
				// Any failure, such as an out-of-range index, returns null instead of throwing.
				try
				{

					return (WorkspaceObject)List[iIndex];
				}
				catch
				{
					return null;
				}

			}
		}

		public WorkspaceObject this[string sName]
		{
			get
			{
				for (var index = 0; index < List.Count; index++)
				{
					var oWObject = (WorkspaceObject) List[index];
					// The first entry whose name or connection string equals sName wins; null when
					// none match.
					if (oWObject.Name == sName || oWObject.ConnectionString==sName)
					{
						return oWObject;
					}
				}
				return null;
			}
		}

		IEnumerator<WorkspaceObject> IEnumerable<WorkspaceObject>.GetEnumerator()
		{
			foreach (var oItem in List)
			{
				// Entries that are not WorkspaceObject are skipped rather than cast.
				var oWorkspaceObject = oItem as WorkspaceObject;
				if (oWorkspaceObject != null)
				{
					yield return oWorkspaceObject;
				}
			}

		}
	}
}
