/*
 * Configuration wrapper holding an app version string and a forced-update flag.
 */
namespace cylaza.Model
{
    public class CDNConfig
    {
        public App App { get; set; }
    }

    public class App
    {
        public string AppVersion { get; set; }
        public bool ForcedUpdate { get; set; }
    }
}
