namespace cylaza
{
    /// <summary>
    /// FontAwesome glyphs, shown with the "FontAwesomeFamily" font.
    /// </summary>
    public static class FontAwesomeXamarin
    {
        public const string FACircle = "\uf111";
        public const string FADownload = "\uf019";
    }
}
