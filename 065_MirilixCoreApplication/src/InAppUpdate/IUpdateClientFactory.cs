using System.Threading.Tasks;

namespace Mirilix.Core.Application.InAppUpdate
{
    public interface IUpdateClientFactory
    {
        Task<IUpdateClient> CreateClient();
    }
}
