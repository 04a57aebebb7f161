// Basic System Assemblies
using System;


namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Windows.Confirm
{
	/// <summary>
	/// Allows the User to designate whether the Class should confirm the Explode History
	/// </summary>
	[Flags]
	public enum ExplodeArrayEnum : int
	{
		/// <summary>
		/// Complete Silence and Don't Explode
		/// </summary>
		NeverConfirm = 0,
		
		/// <summary>
		/// Confirm and Explode
		/// </summary>
		AlwaysConfirm = 1,
		
		/// <summary>
		/// Confirm on First Time Encounter
		/// </summary>
		FirstTimeConfirm = 2,
		
		/// <summary>
		/// Silence and Explode
		/// </summary>
		Explode = 3
	}
}
