/*
 * Carries a single error message string for the model layer.
 */
namespace cylaza.Model
{
    public class CylazaError
        {
        public string Message { get; set; }
        }
}
