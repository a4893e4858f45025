using Xamarin.Forms;

namespace cylaza.Widgets
{
    /// <summary>
    /// Entry used by the login and registration forms; a platform renderer may style it.
    /// </summary>
    public class LoginEntry : Entry
    {
    }
}
