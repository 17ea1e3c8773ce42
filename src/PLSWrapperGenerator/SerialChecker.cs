// Stand-in for the licence check. No serial can be had, so it always refuses: the program runs
// unregistered and its unregistered limits stay in force.
namespace PLSWrapperGenerator
{
    public static class SerialChecker
    {
        public static bool IsRegistered()
        {
            return false;
        }
    }
}
