/*
 * Declares two interfaces, neither of which has any members.
 */
namespace CommonWorkFlow.SDKManager
{
    public interface IinteractionEntity
    {
    }

    public interface ISupervisorCore
    {
    }
}
