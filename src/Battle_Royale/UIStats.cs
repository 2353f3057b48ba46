/*
 * Debug stats overlay. Callers set three of the text fields, and the top-right one shows a frame
 * rate that Update counts over fpsPeriod seconds of unscaled real time. OnSpawn hides the parent
 * objects of all four fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIStats : BaseUI
    {
        [SerializeField] private Text textTopLeft;
        [SerializeField] private Text textTopRight;
        [SerializeField] private Text textBottomLeft;
        [SerializeField] private Text textBottomRight;

        [SerializeField] private float fpsPeriod = 0.5f;

        int frames;
        float nextTime;
        int fps;

        StringFast str = new StringFast(32);

        protected override void OnSpawn()
        {
            textTopLeft.transform.parent.gameObject.SetActive(false);
            textTopRight.transform.parent.gameObject.SetActive(false);
            textBottomLeft.transform.parent.gameObject.SetActive(false);
            textBottomRight.transform.parent.gameObject.SetActive(false);

            frames = 0;
            // Uses realtimeSinceStartup, so pausing or changing the time scale does not affect the
            // measurement.
            nextTime = Time.realtimeSinceStartup + fpsPeriod;
            fps = 0;
        }

        public void SetTopLeft(string text)
        {
            textTopLeft.text = text;
        }

        public void SetBottomLeft(string text)
        {
            textBottomLeft.text = text;
        }

        public void SetBottomRight(string text)
        {
            textBottomRight.text = text;
        }

        void Update()
        {
            frames++;
            if (Time.realtimeSinceStartup < nextTime)
            {
                return;
            }
            // Frames divided by the period length: 30 frames over 0.5 s gives 60. nextTime
            // advances by fpsPeriod rather than resetting to now, which keeps the windows on a
            // fixed grid.
            fps = (int)(frames / fpsPeriod);
            frames = 0;
            nextTime += fpsPeriod;

            textTopRight.text = str.S(fps).ToString();
        }
    }
}
