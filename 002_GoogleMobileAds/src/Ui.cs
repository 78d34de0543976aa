/// <summary>
/// Interface text ids; each member is named after its id.
/// </summary>
public enum Ui
{
	UI_2550 = 2550,
	UI_2505 = 2505,
	UI_2506 = 2506,
	UI_2507 = 2507,
	UI_396 = 396,
	UI_395 = 395,
	UI_2551 = 2551,
	UI_2501 = 2501,
	UI_2500 = 2500,
}
