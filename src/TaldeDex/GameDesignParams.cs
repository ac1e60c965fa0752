// TaldeDex.GameDesignParams is only imported next to "using TaldeDex;"; the attribute itself is
// TaldeDex.GameDesignParamAttribute, so nothing is declared here that could clash with it.
namespace TaldeDex.GameDesignParams
{
}
