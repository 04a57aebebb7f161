/*
 * Defines the application feature levels as integer enum values.
 */
namespace Brasatro.Talsavio.Licensing.AutoCAD.Plant3D.vellaLin
{
	/// <summary>
	/// Evaluation is -1, so XE at 0 is the enum's default value.
	/// </summary>
	public enum ApplicationFeatures{Evaluation = -1, XE = 0, SE =1, PE =2, VIEW_ONLY = 3, SYNC_DATABASE = 4}	
}
