// TaldeDex.Debug is a namespace: callers only alias it (using Debug = TaldeDex.Debug;) and use
// nothing in it. Being a namespace, "using TaldeDex;" does not bring it in, so it never clashes
// with UnityEngine.Debug. Code inside namespace TaldeDex must write UnityEngine.Debug.
namespace TaldeDex.Debug
{
}
