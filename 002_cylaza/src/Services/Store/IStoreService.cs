namespace cylaza.Services.Store
{
    /// <summary>
    /// The app's page in the platform store (DependencyService).
    /// </summary>
    public interface IStoreService
    {
        string GetStoreURL();
    }
}
