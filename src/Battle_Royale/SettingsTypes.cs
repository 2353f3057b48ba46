namespace Battle_Royale
{
	public partial class Settings
	{
		// Values of Settings.Controller.
		public enum ControllerType
		{
			Classic = 0,
			Advanced = 1
		}

		// Values of Settings.Quality (QualityManager: 0 LQ, 1 MQ, 2 HQ).
		public enum QualityType
		{
			Low = 0,
			Medium = 1,
			High = 2
		}
	}
}
