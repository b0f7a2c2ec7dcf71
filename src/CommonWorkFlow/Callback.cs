/*
 * Declares two callback delegate types: one with no argument and one taking a single typed
 * argument.
 */
namespace CommonWorkFlow
{
    public delegate void Callback();
    public delegate void Callback<T>(T arg);
}
