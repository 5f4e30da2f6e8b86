/*
 * Kinds of accelerator: soft currency, hard currency, or XP.
 */
using UnityEngine;

namespace RalveZa
{
    public enum EAcceleratorType
    {
        SoftCurrency,
        HardCurrency,
        XP
    }
}
