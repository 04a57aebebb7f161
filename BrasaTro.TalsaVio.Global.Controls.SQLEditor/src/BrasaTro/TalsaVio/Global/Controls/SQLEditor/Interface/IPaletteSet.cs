namespace BrasaTro.TalsaVio.Global.Controls.SQLEditor.Interface
{
    /// <summary>
    /// Lets a parent attach a palette set and close either the panel or the whole set.
    /// </summary>
    public interface IPaletteSet
    {
        /// <summary>
        /// parent tarafından referans edilmesi gerekiyor ki paletteset işlemi yapabilelim.
        /// </summary>
        object PaletteSet { get; set; }

        string PaletteName { get; }

        void Close();
        void ClosePaletteSet();
    }
}
