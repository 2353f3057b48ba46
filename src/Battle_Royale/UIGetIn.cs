/*
 * Get-in button that follows a car's UIPos on screen; pressing it asks the player's own character
 * to enter that car.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class UIGetIn : BaseUI
    {
        [SerializeField] private ButtonAdvanced btnGetIn;
        private Car car;

        public override int PreSpawn { get { return 16; } }

        protected override void OnSpawn()
        {
            // The car is read when the button is pressed, so a car set after spawn is used.
            btnGetIn.OnDown += (ButtonAdvanced button) => { Boot.NetGame.SelfPlayer.Character.InputGetIn(car); };
            Deactivate();
        }
        protected override void OnDespawn()
        {
            car = null;
        }

        public void SetCar(Car _car)
        {
            car = _car;
        }

        private void Update()
        {
            // Without a car, the button keeps its last position.
            if (car == null)
                return;
            transform.position = Boot.CamMain.Cam.WorldToScreenPoint(car.UIPos.position);
        }
    }
}
