/*
 * ObtenFacePassActual returns an empty string. The async method awaits nothing, so it completes
 * immediately.
 */
using System.Threading.Tasks;

namespace LorvoNo.Services.Security
{
    public class SecurityService: ISecurityService
    {
		public SecurityService()
        {            
        }

        public async Task<string> ObtenFacePassActual()
        {
            return "";
        }
    }
}
