/*
 * Minimap that scales world X and Z by per-axis factors into map coordinates. ActiveMap toggles
 * live tracking, caches the player's character and the stage controller, places the ring and
 * person icons, and scrolls Content so the person is centered in the viewport. While tracking is
 * on, Update moves the person icon and resizes the ring from the zone radius.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMiniMap : BaseUI
    {
        [SerializeField] private RectTransform personIcon;
        [SerializeField] private RectTransform battleRingIcon;
        [SerializeField] private RectTransform zeroCoord;
        [SerializeField] private RectTransform ViewPort;
        [SerializeField] private RectTransform Content;

        [SerializeField] private float ScalePersonIconModX;
        [SerializeField] private float ScalePersonIconModZ;

        [SerializeField] private float ScaleBattleRingModX;
        [SerializeField] private float ScaleBattleRingModZ;

        private Vector2 PersonPosXZ;
        private bool    active;
        private Transform character;
        private StageController stageController;

        private void Update()
        {
            if (!active)
                return;

            // Example: a character at x 100, z -40 with both factors 0.5 gives an icon position of
            // (50, -20).
            personIcon.anchoredPosition = new Vector2(character.position.x * ScalePersonIconModX, character.position.z * ScalePersonIconModZ);
            // Only the ring's size follows the radius here; its position is set in ActiveMap.
            battleRingIcon.sizeDelta = new Vector2(stageController.ZRadius*ScaleBattleRingModX, stageController.ZRadius * ScaleBattleRingModZ);
        }

        protected override void OnSpawn()
        {
            base.OnSpawn();
        }
        public void UpdateInput()
        {

        }

        public void ActiveMap()
        {
            active = !active;

            character = Boot.NetGame.SelfPlayer.Character.transform;
            // Both references are cached on every call, including the call that turns tracking
            // off.
            stageController = Boot.Stager;

            // The ring is centered using ZCenter's x and y with the person-icon factors.
            battleRingIcon.anchoredPosition = new Vector2(stageController.ZCenter.x * ScalePersonIconModX, stageController.ZCenter.y * ScalePersonIconModZ);
            personIcon.anchoredPosition = new Vector2(character.position.x * ScalePersonIconModX, character.position.z * ScalePersonIconModZ);

            // zeroCoord is moved onto the person icon, so its anchoredPosition gives the person's
            // offset inside Content.
            zeroCoord.position = personIcon.position;

            // Example: a 400x300 viewport with zeroCoord at (120, -80) gives (-120+200, 80-150) =
            // (80, -70); this runs only here, not in Update.
            Content.anchoredPosition = new Vector2(-zeroCoord.anchoredPosition.x + ViewPort.rect.size.x / 2f,-zeroCoord.anchoredPosition.y- ViewPort.rect.size.y / 2f );
        }
    }
}
