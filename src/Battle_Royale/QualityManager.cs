/*
 * Applies the stored quality setting by picking one of three parameter sets. It divides the screen
 * resolution captured at spawn by that set's divider and sets the main camera's far clip plane.
 */
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Service for setting quality of game
    /// </summary>
	public class QualityManager : BaseObj
	{
		Resolution _sourceResolution;

		[SerializeField]
		QualityParams LQ;
		[SerializeField]
		QualityParams MQ;
		[SerializeField]
		QualityParams HQ;

		QualityParams _currentQ;

		protected override void OnSpawn()
		{
			_sourceResolution = Screen.currentResolution;
			UpdateQuality();
		}

		public void UpdateQuality()
		{
			int quality = Settings.Inst.Quality.Int;
			// Any value other than High or Medium falls back to LQ.
			_currentQ = quality == (int)Settings.QualityType.High ? HQ : quality == (int)Settings.QualityType.Medium ? MQ : LQ;
			Screen.SetResolution(_sourceResolution.width / _currentQ.ResolutionDivider, _sourceResolution.height / _currentQ.ResolutionDivider, true);
			Boot.CamMain.Cam.farClipPlane = _currentQ.ViewDistance;
		}
	}
}
