namespace cylaza.Services.Settings
{
    /// <summary>
    /// Opens the platform settings screens (DependencyService).
    /// </summary>
    public interface ISettingsService
    {
        void OpenGPSSettings();
    }
}
