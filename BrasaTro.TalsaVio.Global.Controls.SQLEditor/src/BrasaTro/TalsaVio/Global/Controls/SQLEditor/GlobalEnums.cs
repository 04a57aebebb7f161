/*
 * Enumerations for the table-or-view object listing and the selected results tab.
 */
namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor
{
    public enum ObjectViewType
    {
        Tables,
        Views
    }

    public enum SelectedResultsTab
    {
        View,
        Results,
        ResultsMessage
    }
}
