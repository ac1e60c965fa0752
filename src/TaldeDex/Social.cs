// TaldeDex.Social is only imported (using TaldeDex.Social;); nothing in it is used.
namespace TaldeDex.Social
{
}
