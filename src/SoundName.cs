/// <summary>
/// Every sound of the game; the names the game plays by string are spelled as these values.
/// </summary>
public enum SoundName
{
	Click,
	tank_buy,
	UpgradeBuy,
	UpgradeDelivered,
	LevelResourcePickedUp,
	Taran01,
	Taran02,
	TankHitAdditional,
	EngineStay,
	EngineRotate,
	EngineMove,
	EngineDrop,
	EngineUp,
	MachinegunShot,
	MaingunShot,
	RocketShot,
	EmsShot,
	ForceFieldShot,
	AirStrikeShot,
	RadarImpulseShot
}
