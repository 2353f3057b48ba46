/*
 * Declares a BaseUI panel type that adds no members of its own.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class UIIndicators : BaseUI
    {
        
    }
}
