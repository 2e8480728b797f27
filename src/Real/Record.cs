/*
 * Collects named string constants, such as keys that can index an Entity's Integer, Float or
 * String maps, so each key's spelling is written in one place.
 */
namespace Real
{
	public static class Record
	{
		public const string Tag         = "tag";

		public const string Appearance  = "appearance";

		public const string Orientation = "orientation";
		public const string X           = "x";
		public const string Y           = "y";
		public const string Z           = "z";

		public const string Name        = "name";
		public const string HP          = "hp";

		public const string OnCreate    = "onCreate";
		public const string OnDestroy   = "onDestroy";
		public const string OnFrame     = "onFrame";
		public const string OnActivate  = "onActivate";
	}
}
