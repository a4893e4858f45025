/*
 * Exposes one async lookup, ObtenFacePassActual, that yields a string.
 */
using System.Threading.Tasks;

namespace LorvoNo.Services.Security
{
    public interface ISecurityService
    {
        Task<string> ObtenFacePassActual();
    }
}
