/*
 * Declares a DeepCopy that returns the implementing type itself.
 */
namespace Welvidor.IRTParams
{
    public interface ICopyable<T>
    {
        T DeepCopy();
    }
}
