/*
 * An empty class with only a parameterless constructor; it carries no data.
 */
namespace BrasaTro.TalsaVio.AutoCAD.Plant3D.Addins.UI.Events
{

    public class Plant3DCommandEventArgs
    {

        public Plant3DCommandEventArgs()
        {
        }

    }

}
