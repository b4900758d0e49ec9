namespace miraVan.Global
{
    // App-wide values that outlive any page.
    public static class AppOrientation
    {
        public static string Orientation { get; set; }
    }
}
