public static class Global
{
	public static int lives = 3;
	public static int score = 0;
	public static int money = 0;
	public static float rage = 0;

	public static int locId = 0;
	public static string[] loc = { "Docks", "Market", "Station", "Factory", "Rooftops", "Temple" };
	public static string[] locName = { "Old Docks", "Night Market", "Subway Station", "Steel Factory", "City Rooftops", "Mountain Temple" };
	public static int[] locCost = { 0, 300, 600, 1000, 1500, 2500 };
	public static int[] locOwn = null;

	public static string[] weaponNames = { "Fists", "Knuckles", "Stick", "Bat", "Pipe", "Wrench", "Hammer", "Chain", "Nunchaku", "Sai",
		"Baton", "Machete", "Katana", "Axe", "Spear", "Sledge", "Staff", "Trident", "Scythe", "Claymore" };
	public static int[] weaponCost = { 0, 100, 150, 200, 250, 300, 400, 500, 600, 700,
		800, 900, 1000, 1200, 1400, 1600, 1800, 2000, 2500, 3000 };
	public static int[] weaponOwn = null;
	public static int equip = 0;

	public static bool music = true;
	public static bool sound = true;
	public static bool ads = true;

	static Global ()
	{
		NewSave ();
	}
	// What the save holds, as a new game has it.
	public static void NewSave ()
	{
		money = 0;
		locOwn = new int[6];
		locOwn [0] = 1;
		weaponOwn = new int[20];
		weaponOwn [0] = 1;
		equip = 0;
	}
}
