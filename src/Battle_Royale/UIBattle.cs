/*
 * Runs the in-match touch HUD. It shows or hides the controls from three display flags (battle,
 * parachute, car), the player's radio count and the touch-controller setting. It also turns button
 * presses and keyboard keys into per-frame input flags. Button OnDown handlers latch jump and
 * reload into private flags, and UpdateInput copies them into the public properties and then
 * clears them, so each press is seen by one UpdateInput call. UpdateState runs again whenever a
 * Set method is called, the controller setting changes or the radio count changes. A drag that
 * starts while the fire button is held sends its movement to Boot.UIRoot.Rotate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Battle_Royale
{
    public class UIBattle : BaseUI, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private Image   iconNoRadio;
        [SerializeField] private ButtonAdvanced btnRadio;
        [SerializeField] private Text    textRadio;
        [SerializeField] private ButtonAdvanced btnJump;
        [SerializeField] private ButtonAdvanced btnReload;
        [SerializeField] private ButtonAdvanced btnParachute;
        [SerializeField] private ButtonAdvanced btnJumpBig;
        [SerializeField] private ButtonAdvanced btnFire;
        [SerializeField] private Toggle   btnZoom;
        [SerializeField] private Image   reticle;
        [SerializeField] private RectTransform movingAnchor;
        [SerializeField] private ButtonAdvanced btnGetOut;

        /// <summary>
        /// Vertical anchoredPosition given to movingAnchor when the controller is not Classic; with
        /// the default, the anchor drops to y = -70, and Classic mode puts it back at 0.
        /// </summary>
        [SerializeField] private float   autoModeOffset = -70.0f;

        /// <summary>
        /// Latched by the button handlers and cleared in UpdateInput, so a press made between two
        /// UpdateInput calls is not lost.
        /// </summary>
        private bool         jump = false;
        private bool         reload = false;

        private bool         showBattle = false;
        private bool         showParachute = false;
        private bool         showCar = false;

        private SettingVar   controllerVar;
        private RectTransform rectTransform;
        
        private Vector3      prevDrag;
        /// <summary>
        /// True only for a drag that began while the fire button was held; only then does OnDrag
        /// send rotation.
        /// </summary>
        private bool         dragFire;

        private Profile      profile;

        public ButtonAdvanced BtnRadio               { get { return btnRadio; } }
        public ButtonAdvanced BtnParachute           { get { return btnParachute; } }
        public Toggle         BtnZoom                { get { return btnZoom; } }

        public bool           SprintDown             { get; private set; }
        public bool           JumpPressed            { get; private set; }
        public bool           ReloadPressed          { get; private set; }
        public bool           FireDown               { get; private set; }

        /// <summary>
        /// Any controller value other than Classic counts as auto mode, including values added
        /// later.
        /// </summary>
        public bool           IsInAutoMode           { get { return controllerVar.Int != (int)UseTouchControllers.Classic; } }
        public bool           IsInClassicMode        { get { return controllerVar.Int == (int)UseTouchControllers.Classic; } }

        protected override void OnSpawn()
        {
            rectTransform = transform as RectTransform;

            // Both jump buttons set the same latch, so whichever one is visible drives
            // JumpPressed.
            btnJump.OnDown            += (ButtonAdvanced button) => { jump = true; };
            btnReload.OnDown          += (ButtonAdvanced button) => { reload = true; };
            btnJumpBig.OnDown         += (ButtonAdvanced button) => { jump = true; };
            btnGetOut.OnDown          += (ButtonAdvanced button) => { Boot.NetGame.SelfPlayer.Character.InputGetOut(); };

            controllerVar = Settings.Inst.Controller;
            // The layout switches between the Classic and auto button sets as soon as the setting
            // changes.
            controllerVar.OnChanged += () => { UpdateState(); };

            showBattle = false;
            showParachute = false;

            profile = Boot.Data.Profile;
            // Shows or hides the radio button and count whenever the profile's radios change.
            Boot.Data.OnRadiosChanged += UpdateState;
            UpdateState();
        }

        public void SetBattle(bool val)
        {
            showBattle = val;
            UpdateState();
        }
        public void SetParachute(bool val)
        {
            showParachute = val;
            UpdateState();
        }
        public void SetCar(bool val)
        {
            showCar = val;
            UpdateState();
        }

        public void UpdateState()
        {
            reticle.gameObject.SetActive(showBattle);
            // With showBattle true and 0 radios, the no-radio icon shows, the button hides and the
            // text is empty; with 3 radios, the button shows and the text reads "3".
            iconNoRadio.gameObject.SetActive(showBattle && !(profile.radios > 0));
            btnRadio.gameObject.SetActive(showBattle && profile.radios > 0);
            textRadio.text = showBattle && profile.radios > 0 ? profile.radios.ToString() : string.Empty;
            // Classic mode shows the small jump button and the fire button, while other modes show
            // the big jump button and no fire button.
            btnJump.gameObject.SetActive(showBattle && controllerVar.Int == (int)UseTouchControllers.Classic);
            btnJumpBig.gameObject.SetActive(showBattle && controllerVar.Int != (int)UseTouchControllers.Classic);
            btnFire.gameObject.SetActive(showBattle && controllerVar.Int == (int)UseTouchControllers.Classic);
            btnReload.gameObject.SetActive(showBattle);
            btnParachute.gameObject.SetActive(showParachute);
            btnZoom.gameObject.SetActive(showBattle);
            btnGetOut.gameObject.SetActive(showCar);

            // Runs on every UpdateState, so the anchor follows mode changes even when nothing else
            // changed.
            movingAnchor.anchoredPosition = new Vector2(0, IsInAutoMode ? autoModeOffset : 0.0f);
        }

        public void UpdateInput()
        {
            SprintDown  = Input.GetKey(KeyCode.LeftShift);
            // Combines the latched touch press with a Space press made this frame.
            JumpPressed = jump   || Input.GetKeyDown(KeyCode.Space);
            ReloadPressed = reload || Input.GetKeyDown(KeyCode.R);
            // Fire is a held state, not a latch: it stays true while the button, Left Control or a
            // fire-drag is active.
            FireDown = btnFire.IsDown || Input.GetKey(KeyCode.LeftControl) || dragFire;

            // Clearing here makes each touch press a one-shot; without it, a jump or reload would
            // repeat every frame.
            jump   = false;
            reload = false;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Records whether fire was held at drag start and the starting world position, which
            // OnDrag uses for its deltas.
            dragFire = btnFire.IsDown;
            prevDrag = Utils.GetDragWorldPos(rectTransform, eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!dragFire)
                return;

            Vector3 vec = Utils.GetDragWorldPos(rectTransform, eventData);
            // Sends the world-space movement since the last event; for example, prev (10,5) and
            // now (13,4) give AddDrag(3,-1).
            Boot.UIRoot.Rotate.AddDrag(new Vector2(vec.x - prevDrag.x, vec.y - prevDrag.y));
            prevDrag = vec;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Ends aim steering until a new drag starts while fire is held.
            dragFire = false;
        }
    }

}
