/*
 * Resolves the platform's IListenToSmsRetriever through DependencyService and starts it; with no
 * registered implementation, nothing happens.
 */
using Microsoft.Maui.Controls;

namespace SOLNERIO.Services
{
    public static class CommonServices
    {
        public static void ListenToSmsRetriever()
        {
            DependencyService.Get<IListenToSmsRetriever>()?.ListenToSmsRetriever();
        }

        public interface IListenToSmsRetriever
        {
            void ListenToSmsRetriever();
        }
    }
}
