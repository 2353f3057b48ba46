/*
 * Floating health bar above a character. It is shown for a set time after StartShow, kept at the
 * character's head position on screen each frame, and hidden once the timer runs out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIEnemy : BaseUI
    {
        [SerializeField] private Image    imageHealth;
        private Character character;
        private float     showing;

        public override int PreSpawn { get { return 16; } }

        protected override void OnDespawn()
        {
            character = null;
        }

        /// <summary>
        /// A spawned bar starts full and hidden until StartShow.
        /// </summary>
        protected override void OnSpawn()
        {
            SetHealth(1.0f);
            Deactivate();
        }

        public void SetChar(Character _character)
        {
            character = _character;
        }

        public void SetHealth(float val)
        {
            imageHealth.fillAmount = Mathf.Clamp01(val);
        }

        public void StartShow()
        {
            // Each call restarts the full display time, so repeated hits keep the bar visible.
            showing = Boot.Data.Game.enemyBarTime;
            UpdatePos();
            Boot.WaitFrames(1, () => { Activate(); });
        }

        private void Update()
        {
            if (character == null)
                return;

            // Hides the bar once the timer has gone below zero; the countdown and positioning
            // still run in that frame.
            if (showing < 0.0f)
                Deactivate();

            showing -= Time.deltaTime;
            UpdatePos();
        }

        private void UpdatePos()
        {
            // Places the bar above the head: position plus up times (capsule height + bias); a
            // character at y 0 with height 2 and bias 0.3 gives world y 2.3.
            transform.position = Boot.CamMain.Cam.WorldToScreenPoint(character.transform.position + Vector3.up * (character.Capsule.height + Boot.Data.Game.enemyBarBias));
        }
    }
}
