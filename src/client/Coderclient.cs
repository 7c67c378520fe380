/*
 * RegisterAll takes a coder and registers nothing into it.
 */
using Aio;
using SYSALIN;

namespace client
{
    public sealed class Coderclient
    {
        public static void RegisterAll(Aio.Coder coder)
        {
        }
    }
}
