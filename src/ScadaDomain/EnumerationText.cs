namespace Syrofen.ScadaDomain {
    using Syrofen.Support.Library;

    /// <summary>
    /// The display text of the domain's enumerations.
    /// </summary>
    public static class EnumerationText {
        public static string GetConnectionTypeString(DataSourceType datasourceType) {
            return TextManager.Current[datasourceType.ToString()];
        }
    }
}
