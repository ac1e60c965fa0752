/*
 * On Awake, hands every MonoBehaviour on this object and its children, inactive ones included, to
 * RemoteGameDesign.ProcessInstanceParams.
 */
using UnityEngine;

namespace TaldeDex
{
    public class GameDesignParamOverride : MonoBehaviour
    {
        public string nameOverride = string.Empty;

        private void Awake()
        {
            var components = this.GetComponentsInChildren<MonoBehaviour>(true);
            foreach (var component in components)
            {
                RemoteGameDesign.ProcessInstanceParams(component);
            }
        }
    }
}
