/*
 * Static string fragments naming persisted player stats and animal types. They are static fields
 * rather than const, so they are read at runtime and could be reassigned.
 */
namespace Velnotia.SimEngine.Persistence
{
    public class Constants
    {
        public static string IS_FIRST_TIME = "IS_FIRST_TIME";
        /// <summary>
        /// The only entry named as a prefix; every other stat entry is a bare name.
        /// </summary>
        public static string PLAYER_PREFIX = "PLAYER";
        public static string POINTS = "POINTS";
        public static string STAT_POINTS = "STAT_POINTS";
        public static string PROGRESS_LEVEL = "PROGRESS_LEVEL";

        public static string ATTACK_LEVEL = "ATTACK_LEVEL";
        public static string HEALTH_LEVEL = "HEATH_LEVEL";
        public static string SPEED_LEVEL = "SPEED_LEVEL";
        public static string NUMBER_OF_FAMILY_MEMBERS = "NUMBER_OF_FAMILY_MEMBERS";

        public static string XP = "XP";
        public static string HEALTH = "HEALTH";
        public static string DAMAGE = "DAMAGE";
        public static string WALK_SPEED = "WALK_SPEED";
        public static string RUN_SPEED = "RUN_SPEED";
        public static string JUMP_DISTANCE = "JUMP_DISTANCE";

		/// <summary>
		/// Animal names, written in the same upper-case form as the stat names.
		/// </summary>
		public static string ZEBRA = "ZEBRA";
		public static string RABBIT = "RABBIT";
		public static string SHEEP = "SHEEP";
		public static string TIGER = "TIGER";
		public static string LION = "LION";
		public static string ELEPHANT = "ELEPHANT";
        public static string RHINO = "RHINO";
    }
}
