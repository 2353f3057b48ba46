namespace Battle_Royale
{
	public enum ItemType
	{
		Weapon,
		Medkit
	}

	public enum WeaponMode
	{
		Unknown,
		Melee,
		Firearm,
		MaxMode
	}

	// Values go to the skin animator's WeaponType_int; Unknown is an unset view.
	public enum AnimWeapon
	{
		Unknown,
		NoWeapon,
		Pistol
	}

	// Values go to the skin animator's MeleeType_int; Unknown is an unset view.
	public enum AnimMelee
	{
		Unknown
	}

	// Ordered: NetGame adds bots while Stage < AfterFinish.
	public enum BattleStage
	{
		Unknown,
		Created,
		Wait,
		Countdown,
		Battle,
		AfterFinish,
		Ended
	}

	public enum BotState
	{
		Disabled,
		Lobby,
		Heli,
		HeliDropped,
		GoToNode,
		LookAround,
		Attack,
		Defence,
		Dead
	}

	public enum TargetType
	{
		Character,
		Car
	}

	// Same values as Settings.ControllerType (both read Settings.Controller).
	public enum UseTouchControllers
	{
		Classic = 0
	}
}
