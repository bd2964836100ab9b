/*
 * Contract for reading the server's system info, which carries its version text.
 */
using DM.API.Model;

namespace DM.API.Resources
{
    public interface ISystemInfoResource
    {
        SystemInfo Get();
    }
}
