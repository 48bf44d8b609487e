namespace MILATIA.Core.Optionals
    {
    /// <summary>
    /// A value that may be absent. <see cref="Parallel.Common.Interfaces.IResult{T}"/> derives from it;
    /// what an optional offers is declared by the interfaces combined with it there.
    /// </summary>
    /// <typeparam name="T">The contained value's type.</typeparam>
    public interface IOptional<out T>
        {
        }
    }
