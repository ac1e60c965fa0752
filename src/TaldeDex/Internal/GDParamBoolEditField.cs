/*
 * A MonoBehaviour with no members, so attaching it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TaldeDex.Internal {
	public class GDParamBoolEditField : MonoBehaviour {

	}
}
