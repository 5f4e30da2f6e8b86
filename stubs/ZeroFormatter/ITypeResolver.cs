// Stand-in for ZeroFormatter's ITypeResolver and DefaultResolver: the key under which formatters
// are registered (Formatter<TTypeResolver, T>).
namespace ZeroFormatter.Formatters
{
    public interface ITypeResolver
    {
    }

    public class DefaultResolver : ITypeResolver
    {
    }
}
