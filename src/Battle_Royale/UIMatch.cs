/*
 * Match HUD. It shows the target and victim counters and the match text and controls the minimap.
 * The minimap is created as a child on spawn and hidden, and the map button stays disabled until
 * ActiveBtnMap. A map press is latched and exposed through MapPressed for one UpdateInput call,
 * and the M key also sets it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMatch : BaseUI
    {
        [SerializeField] private ButtonAdvanced btnMap;
        [SerializeField] private Text  textTargets;
        [SerializeField] private Text  textVictims;
        [SerializeField] private Text  textMatch;

        [Header("Localization")]
        [SerializeField] private Text labelTargets;
        [SerializeField] private Text labelVictims;

        public bool    MapPressed  { get; private set; }

        private bool map = false;

        private UIMiniMap miniMap;

        /// <summary>
        /// Reused formatting buffer with capacity 32, shared by both counters.
        /// </summary>
        StringFast str = new StringFast(32);

        protected override void OnSpawn()
        {
            miniMap = Boot.Create<UIMiniMap>(transform);
            miniMap.SetEnabled(false);
            btnMap.OnDown += (ButtonAdvanced button) => 
            {
                map = true;
                // Flips the map's visibility from its current state, while ActiveMap flips its own
                // tracking flag, so the two toggle together on each press.
                miniMap.SetEnabled(!miniMap.gameObject.activeSelf);

                miniMap.ActiveMap();
            };

            // The button stays disabled until ActiveBtnMap is called.
            btnMap.enabled = false;

            SetTargets(0);
            SetVictims(0);
            SetMatch(string.Empty);
        }

        public void InitLocalization(string locLabelTargets, string locLabelVictims)
        {
            labelTargets.text = locLabelTargets;
            labelVictims.text = locLabelVictims;
        }

        public void SetTargets(int val)
        {
            textTargets.text = str.S(val).ToString();
        }
        public void SetVictims(int val)
        {
            textVictims.text = str.S(val).ToString();
        }
        public void SetMatch(string val)
        {
            textMatch.text = val;
        }
        public void ActiveBtnMap()
        {
            btnMap.enabled = true;
        }

        public void UpdateInput()
        {
            // True for a latched button press or an M press this frame, then the latch is cleared.
            MapPressed = map || Input.GetKeyDown(KeyCode.M);

            map = false;
        }
    }
}
