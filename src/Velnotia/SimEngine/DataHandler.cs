/*
 * Typed getters and setters for saved player progress, each reading or writing one key built by
 * KeyFactory through a single static IOPlayerPrefs store. Instances hold no state of their own, so
 * any number of DataHandler objects read and write the same data. Values never written come back
 * as PlayerPrefs defaults: 0 for ints, 0 for floats, and false for bools. No setter here calls
 * PlayerPrefs.Save.
 */
using Velnotia.SimEngine.Persistence;

namespace Velnotia.SimEngine
{
    public class DataHandler
    {
        /// <summary>
        /// Static, so every instance shares this one store, created when the class is first used.
        /// </summary>
        private static DataIoInterface prefs = new IOPlayerPrefs();

        #region Premitives ...

        /// <summary>
        /// Returns false on a fresh install, because the stored int is missing and reads as 0.
        /// </summary>
        public bool getIsFirstTimeLoaded()
        {
            return prefs.GetBool(KeyFactory.getFirstTimeLoaded());
        }

        public void setIsFirstTimeLoaded(bool val)
        {
            prefs.SetBool(KeyFactory.getFirstTimeLoaded(), val);
        }

        /// <summary>
        /// Points, stat points and progress level each have their own key and start at 0 until set.
        /// </summary>
        public int getPlayerPoints()
        {
            return prefs.GetInt(KeyFactory.getPlayerPoints());
        }

        public void setPlayerPoints(int val)
        {
            prefs.SetInt(KeyFactory.getPlayerPoints(), val);
        }

        public int getPlayerProgressLevel()
        {
            return prefs.GetInt(KeyFactory.getPlayerProgressLevel());
        }

        public void setPlayerProgressLevel(int val)
        {
            prefs.SetInt(KeyFactory.getPlayerProgressLevel(), val);
        }

        public int getPlayerStatPoints()
        {
            return prefs.GetInt(KeyFactory.getPlayerStatPoints());
        }


        public void setPlayerStatPoints(int val)
        {
            prefs.SetInt(KeyFactory.getPlayerStatPoints(), val);
        }

        public int getPlayerAttackLevel()
        {
            return prefs.GetInt(KeyFactory.getPlayerAttackLevel());
        }

        public void setPlayerAttackLevel(int val)
        {
            prefs.SetInt(KeyFactory.getPlayerAttackLevel(), val);
        }

        /// <summary>
        /// The health level uses the key from getPlayerHPLevel, which is separate from the
        /// current-health key from getPlayerHP.
        /// </summary>
        public int getPlayerHealthLevel()
        {
            return prefs.GetInt(KeyFactory.getPlayerHPLevel());
        }

        public void setPlayerHealthLevel(int val)
        {
            prefs.SetInt(KeyFactory.getPlayerHPLevel(), val);
        }

        public int getPlayerSpeedLevel()
        {
            return prefs.GetInt(KeyFactory.getPlayerSpeedLevel());
        }

        public void setPlayerSpeedLevel(int val)
        {
            prefs.SetInt(KeyFactory.getPlayerSpeedLevel(), val);
        }

        /// <summary>
        /// The Level name reads the key from getPlayerFamilyMembers; there is no separate
        /// family-members count here.
        /// </summary>
        public int getPlayerFamilyMembersLevel()
        {
            return prefs.GetInt(KeyFactory.getPlayerFamilyMembers());
        }

        public void setPlayerFamilyMembersLevel(int val)
        {
            prefs.SetInt(KeyFactory.getPlayerFamilyMembers(), val);
        }

        public int getPlayerHealth()
        {
            return prefs.GetInt(KeyFactory.getPlayerHP());
        }

        public void setPlayerHealth(int val)
        {
            prefs.SetInt(KeyFactory.getPlayerHP(), val);
        }

        public int getPlayerXP()
        {
            return prefs.GetInt(KeyFactory.getPlayerXP());
        }

        public void setPlayerXP(int val)
        {
            prefs.SetInt(KeyFactory.getPlayerXP(), val);
        }

        public int getPlayerDamage()
        {
            return prefs.GetInt(KeyFactory.getPlayerDamage());
        }

        public void setPlayerDamage(int val)
        {
            prefs.SetInt(KeyFactory.getPlayerDamage(), val);
        }

        /// <summary>
        /// Float stats start at 0f when unset, so callers need their own defaults before the first
        /// save.
        /// </summary>
        public float getPlayerWalkSpeed()
        {
            return prefs.GetFloat(KeyFactory.getPlayerWalkSpeed());
        }

        public void setPlayerWalkSpeed(float val)
        {
            prefs.SetFloat(KeyFactory.getPlayerWalkSpeed(), val);
        }

        public float getPlayerRunSpeed()
        {
            return prefs.GetFloat(KeyFactory.getPlayerRunSpeed());
        }

        public void setPlayerRunSpeed(float val)
        {
            prefs.SetFloat(KeyFactory.getPlayerRunSpeed(), val);
        }

        public float getPlayerJumpDistance()
        {
            return prefs.GetFloat(KeyFactory.getPlayerJumpDistance());
        }

        public void setPlayerJumpDistance(float val)
        {
            prefs.SetFloat(KeyFactory.getPlayerJumpDistance(), val);
        }

        /// <summary>
        /// Each victim name gets its own key, so getSeenVictim("ZEBRA") is false until
        /// setSeenVictim("ZEBRA") has run.
        /// </summary>
        public bool getSeenVictim(string nameOfVictim)
        {
            return prefs.GetBool(KeyFactory.getFirstTimeSeen(nameOfVictim));
        }

        /// <summary>
        /// Only ever writes true; nothing in this class sets a victim back to unseen.
        /// </summary>
        public void setSeenVictim(string nameOfVictim)
        {
            prefs.SetBool(KeyFactory.getFirstTimeSeen(nameOfVictim), true);
        }

        #endregion
    }
}
