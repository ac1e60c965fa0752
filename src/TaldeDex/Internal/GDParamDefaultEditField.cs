/*
 * A MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeDex.Internal;

namespace TaldeDex.Internal {
	public class GDParamDefaultEditField : MonoBehaviour {

	}
}
