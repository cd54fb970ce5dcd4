// Stand-in for the Xbox 360's Thread.SetProcessorAffinity(int[]), which pins a thread to one of
// the console's hardware threads. .NET has no such call; here it does nothing and the operating
// system schedules the thread.
namespace System.Threading
{
    static class ProcessorAffinity
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads)
        {
        }
    }
}
