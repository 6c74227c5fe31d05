/*
 * Defines a single parameterless action that callers run through Execute.
 */
namespace SydeMex.CyriTia.Demo.WPF.Common
{
    public interface IOperation
    {
        void Execute();
    }
}
