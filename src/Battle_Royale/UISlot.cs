/*
 * Weapon slot cell of a slot bar. Init binds it to a SlotType and forwards its button clicks as
 * OnClick(type). Setters toggle the lock and selection markers, set the weapon icon and format the
 * ammo text, and SetEmpty clears the icon, text and selection.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public delegate void UISlotHandler(SlotType type);

    public class UISlot : BaseUI
    {
        [SerializeField] private ButtonAdvanced btnSlot;
        [SerializeField] private Image iconSelected;
        [SerializeField] private Image iconWeapon;
        [SerializeField] private Image lockImage;
        [SerializeField] private Text textSlot;

        public event UISlotHandler OnClick = (SlotType a) => { };
        
        /// <summary>
        /// Stays MaxType until Init assigns a real slot type.
        /// </summary>
        SlotType type = SlotType.MaxType;
        StringFast str = new StringFast(32);

        public SlotType Type
        {
            get { return type; }
        }

        public void Init(SlotType _type)
        {
            type = _type;
            // OnClick starts as an empty delegate, so this invoke needs no null check even when
            // nothing has subscribed.
            btnSlot.OnClick += (ButtonAdvanced button) => { OnClick(type); };
        }

        public void SetLocked(bool val)
        {
            lockImage.gameObject.SetActive(val);
        }

        public void SetSelected(bool val)
        {
            iconSelected.gameObject.SetActive(val);
        }

        public void SetWeaponIcon(Sprite sprite)
        {
            iconWeapon.gameObject.SetActive(true);
            iconWeapon.sprite = sprite;
        }

        /// <summary>
        /// Both zero gives an empty label. Clip 0 with ammo 12 shows "12", and clip 7 with ammo 30
        /// shows "7/30".
        /// </summary>
        public void SetAmmo(int clip, int ammo)
        {
            if (clip == 0 && ammo == 0)
            {
                textSlot.text = string.Empty;
            }
            else if (clip == 0)
            {
                textSlot.text = str.S(ammo).ToString();
            }
            else
            {
                textSlot.text = str.S(clip).A("/").A(ammo).ToString();
            }
        }

        public void SetEmpty()
        {
            iconWeapon.gameObject.SetActive(false);
            textSlot.text = string.Empty;
            SetSelected(false);
        }
    }
}
