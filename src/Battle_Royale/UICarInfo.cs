/*
 * Floating health bar for a car. It follows the car's UIPos on screen, fills by a clamped health
 * value, is colored by whether someone is in the car, and hides itself after a timed display.
 * StartShow resets the timer, and Update counts it down and moves the bar each frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UICarInfo : BaseUI
    {
        [SerializeField] private Image    imageHealth;
        [SerializeField] private Color    colorFree;
        [SerializeField] private Color    colorHasChar;

        private float     showing;
        private Car       car;

        public override int PreSpawn { get { return 16; } }

        protected override void OnDespawn()
        {
            car = null;
        }

        /// <summary>
        /// A freshly spawned bar starts full and hidden until StartShow.
        /// </summary>
        protected override void OnSpawn()
        {
            SetHealth(1.0f);
            Deactivate();
        }

        public void SetCar(Car _car)
        {
            car = _car;
        }

        public void SetHealth(float val)
        {
            // Clamp01 keeps the fill in range, so 1.4 fills fully and -0.2 empties the bar.
            imageHealth.fillAmount = Mathf.Clamp01(val);
        }

        public void StartShow()
        {
            // Each call restarts the full display time, so repeated hits keep the bar visible.
            showing = Boot.Data.Game.enemyBarTime;
            UpdatePos();
            // The bar is positioned first and made visible one frame later, so it does not appear
            // at a stale spot.
            Boot.WaitFrames(1, () => { Activate(); });
        }

        private void Update()
        {
            if (car == null)
                return;

            // Hides the bar once the timer has gone below zero; the countdown and positioning
            // below still run in that frame.
            if (showing < 0.0f)
                Deactivate();

            showing -= Time.deltaTime;
            UpdatePos();

            imageHealth.color = car.HasChar ? colorHasChar : colorFree;
        }

        private void UpdatePos()
        {
            transform.position = Boot.CamMain.Cam.WorldToScreenPoint(car.UIPos.position);
        }
    }
}
