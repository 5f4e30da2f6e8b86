/*
 * Holds an override path and a disable-on-export flag as plain data with no behaviour.
 */
using UnityEngine;


public class UIExporterPrefabRoot : MonoBehaviour
{
    public string overridePath = string.Empty;

    public bool disableOnExport = true;
}
