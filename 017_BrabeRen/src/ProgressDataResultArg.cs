/*
 * Adds a typed Result to the progress result arguments passed to the base class. The constructor
 * without a result leaves Result at the default value of T, such as null for reference types.
 */
namespace BrabeRen
{
    public class ProgressDataResultArg<T> : ProgressResultArg, IProgressDataResultArg<T>
    {
        public ProgressDataResultArg(bool succeed, ErrorId error, string serialId, string name, int percent, bool endprogress, T result)
            : base(succeed, error, serialId, name, percent, endprogress)
        {
            Result = result;
        }

        public ProgressDataResultArg(bool succeed, ErrorId error, string serialId, string name, int percent, bool endprogress)
            : base(succeed, error, serialId, name, percent, endprogress)
        {
        }

        public T Result { get; private set; }

    }
}
