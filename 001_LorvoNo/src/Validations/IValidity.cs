/*
 * Contract for objects that carry a settable IsValid flag.
 */
namespace LorvoNo.Validations
{
    public interface IValidity
    {
        bool IsValid { get; set; }
    }
}
