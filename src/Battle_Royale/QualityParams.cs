using System;

namespace Battle_Royale
{
	// One quality level of QualityManager.
	[Serializable]
	public class QualityParams
	{
		public int ResolutionDivider = 1;
		public float ViewDistance = 1000f;
	}
}
