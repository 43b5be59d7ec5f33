/// <summary>
/// Chooses when a setting is applied automatically.
/// </summary>
public enum AutoApplySchedule
{
	/// <summary>
	/// Automatically apply the setting on Start
	/// </summary>

	OnStart,

	/// <summary>
	/// Automatically apply the setting on Awake
	/// </summary>

	OnAwake,

	/// <summary>
	/// User provided custom control script is required
	/// </summary>

	Never,
};
