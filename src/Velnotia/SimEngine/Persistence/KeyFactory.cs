namespace Velnotia.SimEngine.Persistence
{
    /// <summary>
    /// Builds the stored keys from Constants: player values as PLAYER_&lt;name&gt;.
    /// </summary>
    public static class KeyFactory
    {
        /// <summary>
        /// Changing a constant changes its key, and values saved under the old key are no longer
        /// found.
        /// </summary>
        private static string Player(string name)
        {
            return Constants.PLAYER_PREFIX + "_" + name;
        }

        public static string getFirstTimeLoaded() { return Constants.IS_FIRST_TIME; }
        /// <summary>
        /// Each victim has its own key, IS_FIRST_TIME, "_" and the name as given. Different
        /// spellings of a name give different keys.
        /// </summary>
        public static string getFirstTimeSeen(string nameOfVictim) { return Constants.IS_FIRST_TIME + "_" + nameOfVictim; }
        public static string getPlayerPoints() { return Player(Constants.POINTS); }
        public static string getPlayerProgressLevel() { return Player(Constants.PROGRESS_LEVEL); }
        public static string getPlayerStatPoints() { return Player(Constants.STAT_POINTS); }
        public static string getPlayerAttackLevel() { return Player(Constants.ATTACK_LEVEL); }
        public static string getPlayerHPLevel() { return Player(Constants.HEALTH_LEVEL); }
        public static string getPlayerSpeedLevel() { return Player(Constants.SPEED_LEVEL); }
        public static string getPlayerFamilyMembers() { return Player(Constants.NUMBER_OF_FAMILY_MEMBERS); }
        public static string getPlayerHP() { return Player(Constants.HEALTH); }
        public static string getPlayerXP() { return Player(Constants.XP); }
        public static string getPlayerDamage() { return Player(Constants.DAMAGE); }
        public static string getPlayerWalkSpeed() { return Player(Constants.WALK_SPEED); }
        public static string getPlayerRunSpeed() { return Player(Constants.RUN_SPEED); }
        public static string getPlayerJumpDistance() { return Player(Constants.JUMP_DISTANCE); }
    }
}
