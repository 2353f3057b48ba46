/*
 * Button that asks the Purchaser on the shop UI to buy the product whose ID is set in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Battle_Royale
{
    public class UICashPack : MonoBehaviour
    {
        [SerializeField] private string      productId;
        private ButtonAdvanced           btn;

        private void Awake()
        {
            btn = GetComponent<ButtonAdvanced>();
        }
        private void Start()
        {
            // The shop and its Purchaser are looked up at click time, not when the handler is
            // attached.
            btn.OnClick += (ButtonAdvanced button) => { 
                Boot.Get<UIShop>().GetComponent<Purchaser>().BuyProductID(productId); };
        }

    }
}
