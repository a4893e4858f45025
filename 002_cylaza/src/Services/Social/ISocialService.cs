namespace cylaza.Services.Social
{
    /// <summary>
    /// Tells whether each sharing app is installed (DependencyService).
    /// </summary>
    public interface ISocialService
    {
        bool isFacebook();
        bool isTwitter();
        bool isWhatsapp();
    }
}
