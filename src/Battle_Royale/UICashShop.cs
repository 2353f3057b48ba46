/*
 * Cash-shop panel whose spawn step only runs the BaseUI spawn logic.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UICashShop : BaseUI
    {
        protected override void OnSpawn()
        {
            base.OnSpawn();
        }
    }
}
